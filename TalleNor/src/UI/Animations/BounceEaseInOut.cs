using System.Linq;
using System.Windows;

namespace TalleNor.UI.Animations
{
    public class BounceEaseInOut : EasingEquation
    {
        #region Public Methods

        
        /// <summary>
        /// This method returns the value of a bouncing object with acceleration.
        /// Simulates the effect at an object bouncing at beginning and at the end of the animation.
        /// </summary>
        /// <param name="t">Specifies the time that has passed from the beginning of the animation.</param>
        /// <param name="b">Specifies the beginning value of the animation.</param>
        /// <param name="c">Specifies the value at the end of the animation.</param>
        /// <param name="d">Specifies the duration of the animation.</param>
        /// <returns>The calculated value for the given time.</returns>
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // Each half runs a full bounce at double speed, scaled by 0.5. The first half goes
            // from b to b + c/2, and the second continues from there. With d = 2 and t = 1, the
            // second branch gives b + c/2, so the halves meet.
            if (t < d / 2)
            {
                return BounceEaseIn.CurrentValue(t * 2, 0, c, d) * .5 + b;
            }
            else
            {
                return BounceEaseOut.CurrentValue(t * 2 - d, 0, c, d) * .5 + c * .5 + b;
            }
        }

        #endregion

        #region Base Class Overrides
        protected override Freezable CreateInstanceCore()
        {
            return new BounceEaseInOut();
        }

        #endregion

    }
}
