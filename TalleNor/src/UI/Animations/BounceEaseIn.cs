using System.Linq;
using System.Windows;

namespace TalleNor.UI.Animations
{
    public class BounceEaseIn : EasingEquation
    {

        #region Public Methods

        /// <summary>
        /// This method returns the value of a bouncing object with acceleration.
        /// Simulates the effect at an object bouncing at the beginning of the animation.
        /// </summary>
        /// <param name="t">Specifies the time that has passed from the beginning of the animation.</param>
        /// <param name="b">Specifies the beginning value of the animation.</param>
        /// <param name="c">Specifies the value at the end of the animation.</param>
        /// <param name="d">Specifies the duration of the animation.</param>
        /// <returns>The calculated value for the given time.</returns>
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // This mirrors ease-out by running it backwards in time and flipping the result. At t
            // = 0 it gives c - c + b = b, and at t = d it gives c - 0 + b = b + c.
            return c - BounceEaseOut.CurrentValue(d - t, 0, c, d) + b;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// This static version lets the in-out and out-in equations reuse the curve without
        /// creating an instance.
        /// </summary>
        public static double CurrentValue(double t, double b, double c, double d)
        {
            return c - BounceEaseOut.CurrentValue(d - t, 0, c, d) + b;
        }
        
        #endregion

        #region Base Class Overrides

        protected override Freezable CreateInstanceCore()
        {
            return new BounceEaseIn();
        }

        #endregion
    }
}
