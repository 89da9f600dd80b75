using System;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Media.Media3D;


namespace TalleNor.UI.Animations
{
    /// <summary>
    /// Each coordinate is eased separately with the same equation, so X, Y and Z all share one
    /// timing curve.
    /// </summary>
    public class EasingPoint3DAnimation : Point3DAnimationBase
    {
        /// <summary>
        /// This keeps _equation in step with the dependency property. It runs only when the
        /// property changes.
        /// </summary>
        private static void HandleEasingEquationChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EasingPoint3DAnimation a = sender as EasingPoint3DAnimation;
            if (a != null)
            {
                a._equation = (EasingEquation)e.NewValue;
            }
        }

        /// <summary>
        /// FromProperty
        /// </summary>
        public static readonly DependencyProperty FromProperty =
                DependencyProperty.Register("From", typeof(Point3D?), typeof(EasingPoint3DAnimation), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the point this animation uses as a starting point for 
        /// its interpolation.
        /// </summary>
        public Point3D? From
        {
            get { return (Point3D?)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        /// <summary>
        /// ToProperty
        /// </summary>
        public static readonly DependencyProperty ToProperty =
                DependencyProperty.Register("To", typeof(Point3D?), typeof(EasingPoint3DAnimation), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the point this animation uses as it's destination value.
        /// </summary>
        public Point3D? To
        {
            get { return (Point3D?)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the EasingEquation property.
        /// </summary>
        public static readonly DependencyProperty EasingEquationProperty =
        DependencyProperty.Register("EasingEquation", typeof(EasingEquation),
                typeof(EasingPoint3DAnimation), new PropertyMetadata(HandleEasingEquationChanged));

        /// <summary>
        /// Gets or sets the easing equation of this animation.
        /// ElasticEaseOut is the default.
        /// </summary>
        public EasingEquation EasingEquation
        {
            get { return (EasingEquation)GetValue(EasingEquationProperty); }
            set { SetValue(EasingEquationProperty, value); }
        }

        /// <summary>
        /// This default applies until EasingEquation is set. Until then, reading the EasingEquation
        /// property returns null, even though ElasticEaseOut is in use.
        /// </summary>
        private EasingEquation _equation = new ElasticEaseOut();

        public EasingPoint3DAnimation() : base() { }
        /// <summary>
        /// This sets From, To and Duration through their properties, so the values are stored as
        /// dependency properties.
        /// </summary>
        public EasingPoint3DAnimation(Point3D fromValue, Point3D toValue, Duration duration)
            : base()
        {
            this.From = fromValue;
            this.To = toValue;
            this.Duration = duration;
        }

        /// <summary>
        /// A null From or To falls back to the origin or destination value supplied by the
        /// animation system.
        /// </summary>
        protected override Point3D GetCurrentValueCore(Point3D defaultOriginValue, Point3D defaultDestinationValue, AnimationClock animationClock)
        {
            Point3D vFrom = From == null ? defaultOriginValue : (Point3D)From;
            Point3D vTo = To == null ? defaultDestinationValue : (Point3D)To;

            // Time and duration are both in seconds. The change passed in is vTo - vFrom. A Duration
            // without a TimeSpan, such as Automatic, uses the clock's natural duration of one
            // second. The clock must have a current time, or reading it throws.
            Duration duration = this.Duration.HasTimeSpan ? this.Duration : animationClock.NaturalDuration;
            double vx = _equation.GetCurrentValue(
                    animationClock.CurrentTime.Value.TotalSeconds,
                    vFrom.X,
                    vTo.X - vFrom.X,
                    duration.TimeSpan.TotalSeconds);

            double vy = _equation.GetCurrentValue(
                    animationClock.CurrentTime.Value.TotalSeconds,
                    vFrom.Y,
                    vTo.Y - vFrom.Y,
                    duration.TimeSpan.TotalSeconds);

            double vz = _equation.GetCurrentValue(
                    animationClock.CurrentTime.Value.TotalSeconds,
                    vFrom.Z,
                    vTo.Z - vFrom.Z,
                    duration.TimeSpan.TotalSeconds);


            return new Point3D(vx, vy, vz);
        }

        /// <summary>
        /// Freezable cloning needs a new instance of this exact type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new EasingPoint3DAnimation();
        }
    }
}
