using System;
using System.Windows;

namespace TalleNor.Misc
{
    public class Math_Misc
    {
        /// <summary>
        /// Calculates angle between line and X axes. 
        /// Result will have range [0; 360] degrees
        /// </summary>
        /// <param name="p1">Start point of the line</param>
        /// <param name="p2">End point of the line</param>
        /// <returns>Angle in degrees</returns>
        public static double Angle(Point p1, Point p2)
        {
            return Angle(p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Angle measured counter-clockwise from +X in [0, 360); e.g. (0,0)-&gt;(-1,-1): atan(1)+pi
        /// = 225 degrees.
        /// </summary>
        public static double Angle(double px1, double py1, double px2, double py2)
        {
            double pxRes = px2 - px1;
            double pyRes = py2 - py1;
            double angle = 0.0d;

            // Calculate the angle from the X axes
            if (pxRes == 0.0)
            {
                if (pyRes > 0.0)
                    angle = Math.PI / 2.0;
                else
                    angle = Math.PI * 3.0 / 2.0;
            }
            else if (pyRes == 0.0)
            {
                if (pxRes > 0.0)
                    angle = 0.0;
                else
                    angle = Math.PI;
            }
            else
            {
                // Atan only covers -90..90 degrees, so left-side quadrants add pi and the
                // lower-right quadrant adds 2*pi to stay positive.
                if (pxRes < 0.0)
                    angle = Math.Atan(pyRes / pxRes) + Math.PI;
                else if (pyRes < 0.0)
                    angle = Math.Atan(pyRes / pxRes) + (2 * Math.PI);
                else
                    angle = Math.Atan(pyRes / pxRes);
            }

            // Convert to Degrees
            angle = angle * 180 / Math.PI;
            
            return angle;
        }

        public static double RadToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        public static double DegreesToRad(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
