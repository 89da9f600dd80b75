/*
 * Ignores the point and returns a new uniform random depth between 0 and MaxDepth on each call, so
 * the same point gets a different depth each time.
 */
using System;
using System.Windows;

namespace TalleNor.UI._3D
{
    public class RandomDepthEquation : DepthVariantEquation
    {
        public double MaxDepth
        {
            get
            { return this.depth; }
            set
            { this.depth = value; }
        }

        private double depth = 2;

        private System.Random r = new Random();

        public double DepthAtPoint(Point p)
        {
            return r.NextDouble() * MaxDepth;
        }
    }
}
