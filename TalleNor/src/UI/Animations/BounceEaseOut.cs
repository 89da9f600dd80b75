using System.Linq;
using System.Windows;

namespace TalleNor.UI.Animations {
    public class BounceEaseOut : EasingEquation
    {

        #region Public Methods

        /// <summary>
        /// This method returns the value of a bouncing object with acceleration.
        /// Simulates the effect at an object bouncing and gradually coming to a stop
        /// at the end of the animation.
        /// </summary>
        /// <param name="t">Specifies the time that has passed from the beginning of the animation.</param>
        /// <param name="b">Specifies the beginning value of the animation.</param>
        /// <param name="c">Specifies the value at the end of the animation.</param>
        /// <param name="d">Specifies the duration of the animation.</param>
        /// <returns>The calculated value for the given time.</returns>
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return BounceEaseOut.CurrentValue(t, b, c, d);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// This method returns the value of a bouncing object with acceleration.
        /// Simulates the effect at an object bouncing and gradually coming to a stop
        /// at the end of the animation.
        /// </summary>
        /// <param name="t">Specifies the time that has passed from the beginning of the animation.</param>
        /// <param name="b">Specifies the beginning value of the animation.</param>
        /// <param name="c">Specifies the value at the end of the animation.</param>
        /// <param name="d">Specifies the duration of the animation.</param>
        /// <returns>The calculated value for the given time.</returns>
        public static double CurrentValue(double t, double b, double c, double d)
        {
            // Dividing t by d turns it into a fraction from 0 to 1, and the breaks at 1/2.75,
            // 2/2.75 and 2.5/2.75 split that range into one rising curve and three smaller
            // bounces. At t = 0 this returns b, and at t = d it returns b + c.
            if ((t /= d) < (1 / 2.75))
            {
                return c * (7.5625 * t * t) + b;
            }
            else if (t < (2 / 2.75))
            {
                // Each later branch moves t to the centre of its arc. The added constant is the
                // arc's lowest point, so the pieces join up. At t = 1/2.75, both this branch and
                // the first give 1.
                return c * (7.5625 * (t -= (1.5 / 2.75)) * t + 0.75) + b;
            }
            else if (t < (2.5 / 2.75))
            {
                return c * (7.5625 * (t -= (2.25 / 2.75)) * t + 0.9375) + b;
            }
            else
            {
                return c * (7.5625 * (t -= (2.625 / 2.75)) * t + 0.984375) + b;
            }
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Freezable needs this to create new instances when it clones.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BounceEaseOut();
        }

        #endregion
    }
}
