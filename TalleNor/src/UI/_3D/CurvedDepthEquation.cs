/*
 * Gives each point a depth of sin(x·XFreq·π)·sin(y·YFreq·π)·MaxDepth, which ranges between
 * -MaxDepth and MaxDepth.
 */
using System;
using System.Windows;

namespace TalleNor.UI._3D
{
    /// <summary>
    /// Curved in the XY plane, according to sin wave.
    /// </summary>
    public class CurvedDepthEquation : DepthVariantEquation
    {
        public double MaxDepth
        {
            get
            { return this.depth; }
            set
            { this.depth = value; }
        }

        public  double XFreq
        {
            get
            { return this.xfreq; }
            set
            { this.xfreq = value; }
        }

        public double YFreq
        {
            get
            { return this.yfreq; }
            set
            { this.yfreq = value; }
        }

        private double xfreq = 2;
        private double yfreq = 2;
        private double depth = 2;

        public double DepthAtPoint(Point p)
        {
            // With the defaults of 2, point (0.25,0.25) gives 1·1·2 = 2, and any point where
            // x·XFreq or y·YFreq is a whole number gives 0.
            return Math.Sin(p.X * XFreq * Math.PI) * Math.Sin(p.Y * YFreq * Math.PI) * MaxDepth;
        }

    }
}
