namespace TalleNor.Extension.Geometry
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Gets the angle between 2 points
        /// </summary>
        public static double AngleBetween(this System.Windows.Point P1, System.Windows.Point P2)
        {
            // Argument order is passed through unchanged, so P1.AngleBetween(P2) equals Angle(P1,
            // P2).
            return TalleNor.Misc.Math_Misc.Angle(P1, P2);
        }
    }
}
