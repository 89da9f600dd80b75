/*
 * Checks the easing equations with a start value b of 1, a change c of 2 and a duration d of 4. It
 * tests first at both ends of every equation, then at one point inside each family's curve.
 */
using TalleNor.UI.Animations;
using Xunit;

namespace Tests
{
    public class EasingTests
    {
        private const double b = 1, c = 2, d = 4;

        [Fact]
        public void EveryEquationRunsFromBToBPlusC()
        {
            EasingEquation[] equations =
            {
                new LinearEquation(),
                new ExpoEaseIn(), new ExpoEaseOut(), new ExpoEaseInOut(), new ExpoEaseOutIn(),
                new CircEaseIn(), new CircEaseOut(), new CircEaseInOut(), new CircEaseOutIn(),
                new SineEaseIn(), new SineEaseOut(), new SineEaseInOut(), new SineEaseOutIn(),
                new ElasticEaseIn(), new ElasticEaseOut(), new ElasticEaseInOut(),
                new BounceEaseIn(), new BounceEaseOut(), new BounceEaseInOut(), new BounceEaseOutIn()
            };
            foreach (EasingEquation e in equations)
            {
                // At time 0 the value may be off by a thousandth of c, but at time d it must equal
                // b plus c to within 1e-9.
                Assert.True(System.Math.Abs(e.GetCurrentValue(0, b, c, d) - b) < 1e-3 * c, e.GetType().Name + " at 0");
                Assert.True(System.Math.Abs(e.GetCurrentValue(d, b, c, d) - (b + c)) < 1e-9, e.GetType().Name + " at d");
            }
        }

        [Fact]
        public void EachFamilyFollowsItsCurveBetween()
        {
            Assert.Equal(b + c / 4, new LinearEquation().GetCurrentValue(d / 4, b, c, d), 9);
            Assert.Equal(b + c * (1 - 1 / 32.0), new ExpoEaseOut().GetCurrentValue(d / 2, b, c, d), 9);
            Assert.Equal(b + c * (1 - System.Math.Sqrt(0.75)), new CircEaseIn().GetCurrentValue(d / 2, b, c, d), 9);
            Assert.Equal(b + c * System.Math.Sqrt(0.5), new SineEaseOut().GetCurrentValue(d / 2, b, c, d), 9);
            // With b 1 and c 2, the elastic curve at half time is 3.03125, past the end value of
            // 3, and the bounce curve is 2.53125.
            Assert.Equal(b + c * 1.015625, new ElasticEaseOut().GetCurrentValue(d / 2, b, c, d), 9);
            Assert.Equal(b + c * 0.765625, new BounceEaseOut().GetCurrentValue(d / 2, b, c, d), 9);
            Assert.Equal(b + c / 2, new ExpoEaseOutIn().GetCurrentValue(d / 2, b, c, d), 9);
        }
    }
}
