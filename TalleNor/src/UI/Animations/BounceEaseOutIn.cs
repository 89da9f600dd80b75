using System.Linq;
using System.Windows;

namespace TalleNor.UI.Animations
{
    public class BounceEaseOutIn : EasingEquation
    {

        #region Public Methods

        /// <summary>
        /// This method returns the value of a bouncing object with acceleration.
        /// Simulates the effect at an object bouncing at the middle of the animation.
        /// </summary>
        /// <param name="t">Specifies the time that has passed from the beginning of the animation.</param>
        /// <param name="b">Specifies the beginning value of the animation.</param>
        /// <param name="c">Specifies the value at the end of the animation.</param>
        /// <param name="d">Specifies the duration of the animation.</param>
        /// <returns>The calculated value for the given time.</returns>
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // Ease-out covers the first half from b to b + c/2. Ease-in then covers the second
            // half from b + c/2 to b + c. Here b is passed straight through instead of being added
            // afterwards.
            if (t < d / 2)
            {
                return BounceEaseOut.CurrentValue(t * 2, b, c / 2, d);
            }
            else
            {
                return BounceEaseIn.CurrentValue((t * 2) - d, b + c / 2, c / 2, d);
            }
        }

        #endregion

        #region Base Class Overrides
        protected override Freezable CreateInstanceCore()
        {
            return new BounceEaseOutIn();
        }

        #endregion
    }
}
