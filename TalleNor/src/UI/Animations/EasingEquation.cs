/*
 * Easing curves for EasingDoubleAnimation. Each maps elapsed time t, from 0 to the duration d,
 * onto a value that moves from about the start b to b + c, where c is the change. InOut curves
 * ease in and then out, and OutIn curves ease out and then in; in both, each half covers c/2. The
 * Out and In curves of the exponential, circular and sine families expose their formula as a
 * static CurrentValue, which the OutIn classes reuse for their halves. ElasticEaseOut alone is
 * configurable, through dependency properties that are mirrored into fields its formula reads.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalleNor.UI.Animations
{
    /// <summary>
    /// Every concrete subclass overrides CreateInstanceCore with a new instance of its own type, as
    /// Freezable requires.
    /// </summary>
    public abstract class EasingEquation : Freezable
    {
        protected EasingEquation()
        {
        }

        /// <summary>
        /// t is the elapsed time, b the start value, c the total change and d the duration, with t
        /// and d in the same unit; EasingDoubleAnimation passes seconds.
        /// </summary>
        public abstract double GetCurrentValue(double t, double b, double c, double d);
    }

    public class LinearEquation : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // For example, t 0.25, b 2, c −1 and d 0.5 give −1 × 0.5 + 2 = 1.5, halfway.
            return c * t / d + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new LinearEquation();
        }
    }

    public class ExpoEaseOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }

        public static double  CurrentValue(double t, double b, double c, double d)
        {
            // 1 − 2^(−10t/d) only reaches 1 − 1/1024 ≈ 0.999 at t = d, so that exact time returns
            // b + c directly; at t = 0 the formula already gives b.
            return (t == d) ? b + c : c*(-Math.Pow(2, -10*t/d) + 1) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ExpoEaseOut();
        }
    }
    public  class ExpoEaseIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }
        public static double CurrentValue(double t, double b, double c, double d)
        {
            // At t = 0 the power is still 2^−10 ≈ 0.001 of c, not zero, so that time returns
            // exactly b; at t = d it is 2^0 and the result is b + c.
            return (t == 0) ? b : c*Math.Pow(2, 10*(t/d - 1)) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ExpoEaseIn();
        }
    }

    public class ExpoEaseInOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }

        public static double CurrentValue(double t, double b, double c, double d)
        {
            if (t == 0)
                return b;
            if (t == d)
                return b + c;
            // The assignment inside the test rescales t to half-durations, 0 to 2. Below 1, the
            // ease-in half covers b to b + c/2. Otherwise --t brings t back to 0..1 for the
            // ease-out half, which starts at 2 − 2^0 = 1, that is at b + c/2, so the halves meet.
            if ((t /= d/2) < 1)
                return c/2*Math.Pow(2, 10*(t - 1)) + b;
            return c/2*(-Math.Pow(2, -10*--t) + 2) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ExpoEaseInOut();
        }
    }

    public class ExpoEaseOutIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // The first half runs the Out curve at double speed over half the change, and t × 2 −
            // d restarts the In curve at 0 from the midpoint. With b 0, c 1, d 1 and t 0.25, this
            // gives 0.5 × (1 − 2^−5) ≈ 0.484; at t 0.5 the In curve returns its b, 0.5.
            if (t < d / 2)
                return ExpoEaseOut.CurrentValue(t * 2, b, c / 2, d);
            return ExpoEaseIn.CurrentValue(t * 2 - d, b + c / 2, c / 2, d);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ExpoEaseOutIn();
        }
    }
    
    public class CircEaseOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }

        public static double CurrentValue(double t, double b, double c, double d)
        {
            // The assignment makes t run from −1 to 0, so √(1 − t²) traces a quarter circle from 0
            // to 1. A t outside 0..d makes 1 − t² negative, and Math.Sqrt then returns NaN.
            return c * Math.Sqrt(1 - (t = t/d - 1) * t) + b;
        }
        protected override Freezable CreateInstanceCore()
        {
            return new CircEaseOut();
        }
    }

    public class CircEaseIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }
        public static double CurrentValue(double t, double b, double c, double d)
        {
            // t becomes 0..1, and 1 − √(1 − t²) rises slowly and then steeply; at t = d/2 it is
            // about 0.134 of c.
            return -c * (Math.Sqrt(1 - (t = t / d) * t) - 1) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CircEaseIn();
        }
    }

    public class CircEaseInOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // t is in half-durations here. The first branch is the circular ease-in scaled to c/2.
            // The second shifts t by −2 so it runs from −1 to 0, and adds c/2 for the ease-out
            // half; both branches give b + c/2 at the midpoint.
            if ((t /= d / 2) < 1)
                return -c / 2 * (Math.Sqrt(1 - t * t) - 1) + b;
            return c / 2 * (Math.Sqrt(1 - (t -= 2) * t) + 1) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CircEaseInOut();
        }
    }

    public class CircEaseOutIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // Same split as ExpoEaseOutIn, with circular halves.
            if (t < d / 2)
                return CircEaseOut.CurrentValue(t * 2, b, c / 2, d);
            return CircEaseIn.CurrentValue(t * 2 - d, b + c / 2, c / 2, d);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CircEaseOutIn();
        }
    }

    public class SineEaseOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }

        public static double CurrentValue(double t, double b, double c, double d)
        {
            // A quarter sine: at t = d/2 the result is b + sin 45° × c ≈ b + 0.707c.
            return c*Math.Sin(t/d*(Math.PI/2)) + b;
        }
        
        protected override Freezable CreateInstanceCore()
        {
            return new SineEaseOut();
        }
    }
    public class SineEaseIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            return CurrentValue(t, b, c, d);
        }
        public static double CurrentValue(double t, double b, double c, double d)
        {
            // c − c·cos rises from 0 to c; at t = d/2 it is about 0.293c.
            return -c * Math.Cos(t / d * (Math.PI / 2)) + c + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SineEaseIn();
        }
    }

    public class SineEaseInOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // In the first half, sin(πt/2) with t from 0 to 1 gives b to b + c/2. In the second
            // half, --t returns t to 0..1, and 2 − cos(πt/2) climbs from 1 to 2, that is from b +
            // c/2 to b + c.
            if ((t /= d / 2) < 1)
                return c / 2 * Math.Sin(Math.PI * t / 2) + b;
            return -c / 2 * (Math.Cos(Math.PI * --t / 2) - 2) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SineEaseInOut();
        }
    }

    public class SineEaseOutIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // Same split as ExpoEaseOutIn, with sine halves.
            if (t < d / 2)
                return SineEaseOut.CurrentValue(t * 2, b, c / 2, d);
            return SineEaseIn.CurrentValue(t * 2 - d, b + c / 2, c / 2, d);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SineEaseOutIn();
        }
    }
    public class ElasticEaseIn : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // t is normalised to 0..1, and the end returns b + c exactly. p is the oscillation
            // period, 0.3 of the duration, and a = p/4 shifts the phase by a quarter period. After
            // t −= 1, the envelope 2^(10t) grows from about 0.001 to 1, so the swings widen toward
            // the end, where sin(−π/2) turns the result into b + c.
            if ((t /= d) == 1) return b + c;

            double p = d * .3;
            double a = p / 4;
            return -(c * Math.Pow(2, 10 * (t -= 1)) *
                     Math.Sin((t * d - a) * (2 * Math.PI) / p)) + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ElasticEaseIn();
        }
    }

    public class ElasticEaseInOut : EasingEquation
    {
        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            if ((t /= d / 2) == 2) return b + c;
            // t is in half-durations here, and the period is 0.45 of the duration. The first half
            // grows toward b + c/2 with half amplitude. The second half, with t shifted to 0..1,
            // decays by 2^(−10t) around b + c and starts from b + c/2, so the halves meet.
            double p = d * (.3 * 1.5);
            double a = p / 4;
            if (t < 1) return -.5 * (c * Math.Pow(2, 10 * (t -= 1)) *
                      Math.Sin((t * d - a) * (2 * Math.PI) / p)) + b;

            return c * Math.Pow(2, -10 * (t -= 1)) *
                   Math.Sin((t * d - a) * (2 * Math.PI) / p) * .5 + c + b;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ElasticEaseInOut();
        }
    }

    public class ElasticEaseOut : EasingEquation
    {
        protected override Freezable CreateInstanceCore()
        {
            return new ElasticEaseOut();
        }
        /// <summary>
        /// The defaults, AllowNegative true, Bounciness 0.3 and Stretchiness 4, come from the
        /// property metadata and equal the initial field values.
        /// </summary>
        public ElasticEaseOut()
        {
        }

        public ElasticEaseOut(bool allowNegative)
        {
            AllowNegative = allowNegative;
        }

        public ElasticEaseOut(bool allowNegative, double bounciness, double stretchiness)
        {
            AllowNegative = allowNegative;
            Bounciness = bounciness;
            Stretchiness = stretchiness;
        }

        public static readonly DependencyProperty AllowNegativeProperty =
            DependencyProperty.Register("AllowNegative",
                                        typeof (bool),
                                        typeof (ElasticEaseOut),
                                        new PropertyMetadata(true, HandleAllowNegativeChanged));

        /// <summary>
        /// The initial values of these mirrors match the metadata defaults, because the change
        /// callbacks only run when a value differs from the current one.
        /// </summary>
        private bool _bAllowNeg = true;
        private static void HandleAllowNegativeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ElasticEaseOut elasticEaseOut = sender as ElasticEaseOut;
            if (elasticEaseOut != null)
            {
                elasticEaseOut._bAllowNeg = (bool)e.NewValue;
            }
        }

        public bool AllowNegative
        {
            get { return (bool)GetValue(AllowNegativeProperty); }
            set { SetValue(AllowNegativeProperty, value); }
        }

        public static readonly DependencyProperty BouncinessProperty =
            DependencyProperty.Register("Bounciness",
                                        typeof (double),
                                        typeof (ElasticEaseOut),
                                        new PropertyMetadata(.3, HandleBouncinessChanged));
        /// <summary>
        /// Bounciness is the oscillation period as a fraction of the duration; smaller values give
        /// faster swings.
        /// </summary>
        private double _bounciness = .3;
        private static void HandleBouncinessChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ElasticEaseOut elasticEaseOut = sender as ElasticEaseOut;
            if (elasticEaseOut != null)
            {
                elasticEaseOut._bounciness = (double)e.NewValue;
            }
        }

        public double Bounciness
        {
            get { return (double)GetValue(BouncinessProperty); }
            set { SetValue(BouncinessProperty, value); }
        }

        public static readonly DependencyProperty StretchinessProperty =
            DependencyProperty.Register("Stretchiness",
                                        typeof (double),
                                        typeof (ElasticEaseOut),
                                        new PropertyMetadata(4.0, HandleStretchinessChanged));

        /// <summary>
        /// Stretchiness divides the period into the phase shift a. The default 4 gives a quarter
        /// period, so the sine starts at −1 and the curve at b; 2 gives sin(−π) = 0, so the curve
        /// starts at b + c.
        /// </summary>
        private double _stretchiness = 4;

        private static void HandleStretchinessChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ElasticEaseOut elasticEaseOut = sender as ElasticEaseOut;
            if (elasticEaseOut != null)
            {
                elasticEaseOut._stretchiness = (double)e.NewValue;
            }
        }

        public double Stretchiness
        {
            get { return (double)GetValue(StretchinessProperty); }
            set { SetValue(StretchinessProperty, value); }
        }

        public override double GetCurrentValue(double t, double b, double c, double d)
        {
            // With the defaults, d 1 and t 0.1: p is 0.3, a is 0.075, and the sine argument is
            // 0.025 × 2π / 0.3 = 30°. The result is b + c × (1 + 2^−1 × 0.5) = b + 1.25c, an
            // overshoot.
            if ((t /= d) == 1)
                return b + c;
            var p = d * _bounciness;
            var a = p / _stretchiness;
            var n = c * Math.Pow(2, -10 * t) * Math.Sin((((t * d) - a) * (2 * Math.PI)) / p) + c + b;

            // When AllowNegative is false, results below zero, not below b, are raised to 0.
            if (!_bAllowNeg)
            {
                if (n < 0)
                    n = 0;
            }

            return n;
        }
    }
}
