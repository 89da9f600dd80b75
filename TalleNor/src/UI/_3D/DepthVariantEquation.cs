/*
 * Contract that maps a 2D point to a depth, with a settable maximum depth.
 */
using System.Windows;

namespace TalleNor.UI._3D
{
    public interface DepthVariantEquation
    {
        double DepthAtPoint(Point p);
        double MaxDepth { set; }
    }
}
