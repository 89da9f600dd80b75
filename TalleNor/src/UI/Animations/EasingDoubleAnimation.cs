/*
 * Animates a double by asking an EasingEquation for the value at each clock tick. Each call passes
 * the elapsed seconds, the start value, the change to the end value and the duration in seconds.
 * While From or To is NaN it counts as unset, and the origin or destination supplied by the
 * animation system is used instead. A change callback copies the equation into a private field,
 * and ElasticEaseOut stands in whenever no equation is set.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace TalleNor.UI.Animations
{
    public class EasingDoubleAnimation : DoubleAnimationBase
    {
        /// <summary>
        /// NaN is the unset marker, which GetCurrentValueCore replaces with defaultOriginValue;
        /// ToProperty uses the same marker for the destination.
        /// </summary>
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From",
                                        typeof (double),
                                        typeof (EasingDoubleAnimation),
                                        new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To",
                                                                                            typeof (double),
                                                                                            typeof (EasingDoubleAnimation),
                                                                                            new PropertyMetadata(
                                                                                                double.NaN));

        /// <summary>
        /// Read on every frame instead of the dependency property. It starts as ElasticEaseOut
        /// because the property's default is null and its callback only runs once a value is set.
        /// </summary>
        private EasingEquation _equation = new ElasticEaseOut();

        public static readonly DependencyProperty EasingEquationProperty =
            DependencyProperty.Register("EasingEquation",
                                        typeof (EasingEquation),
                                        typeof (EasingDoubleAnimation),
                                        new PropertyMetadata(HandleEasingEquationChanged));
        /// <summary>
        /// Setting EasingEquation to null leaves this field null until the next frame puts an
        /// ElasticEaseOut back.
        /// </summary>
        private static void HandleEasingEquationChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EasingDoubleAnimation easingDoubleAnimation = sender as EasingDoubleAnimation;
            if (easingDoubleAnimation != null)
            {
                easingDoubleAnimation._equation = (EasingEquation) e.NewValue;
            }
        }

        public double From
        {
            get { return (double)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public double To
        {
            get { return (double)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        public EasingEquation EasingEquation
        {
            get { return (EasingEquation)GetValue(EasingEquationProperty); }
            set { SetValue(EasingEquationProperty, value); }
        }

        public EasingDoubleAnimation()
        {
        }

        public EasingDoubleAnimation(double from, double to)
        {
            From = from;
            To = to;
        }

        public EasingDoubleAnimation(double from, double to, Duration duration)
        {
            From = from;
            To = to;
            Duration = duration;
        }

        /// <summary>
        /// A Duration without a TimeSpan, such as Automatic, uses the clock's natural duration of
        /// one second. For example, From 2, To 1, 500 ms with SineEaseOut gives 2 − sin 45° ≈ 1.29
        /// at 250 ms.
        /// </summary>
        protected override double GetCurrentValueCore(double defaultOriginValue, double defaultDestinationValue, AnimationClock animationClock)
        {
            if (_equation == null)
            {
                _equation = new ElasticEaseOut();
            }

            double from = (double.IsNaN(From) ? defaultOriginValue : From);
            double to = (double.IsNaN(To) ? defaultDestinationValue : To);
            Duration duration = Duration.HasTimeSpan ? Duration : animationClock.NaturalDuration;
            // Equations take the change rather than the end value: From 0, To 1 over 500 ms passes
            // b 0, c 1, d 0.5. CurrentTime is read with .Value, so it must hold a value while the
            // clock runs.
            return _equation.GetCurrentValue(animationClock.CurrentTime.Value.TotalSeconds, from, to - from, duration.TimeSpan.TotalSeconds);
        }

        /// <summary>
        /// Freezable copies such as Clone start from this empty instance, and the property values
        /// are then copied onto it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new EasingDoubleAnimation();
        }
    }
}
