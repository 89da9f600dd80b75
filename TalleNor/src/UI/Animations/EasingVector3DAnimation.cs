using System;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Media.Media3D;


namespace TalleNor.UI.Animations
{
    /// <summary>
    /// All three components use one easing equation, so the vector's X, Y and Z move on the same
    /// timing curve.
    /// </summary>
    public class EasingVector3DAnimation:Vector3DAnimationBase
    {
        /// <summary>
        /// This copies a new EasingEquation into _equation. It is called only when the dependency
        /// property changes value.
        /// </summary>
        private static void HandleEasingEquationChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EasingVector3DAnimation a = sender as EasingVector3DAnimation;
            if (a != null)
            {
                a._equation = (EasingEquation)e.NewValue;
            }
        }

        /// <summary>
        /// FromProperty
        /// </summary>
        public static readonly DependencyProperty FromProperty =
                DependencyProperty.Register("From", typeof(Vector3D?), typeof(EasingVector3DAnimation), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Vector this animation uses as a starting point for 
        /// its interpolation.
        /// </summary>
        public Vector3D? From
        {
            get { return (Vector3D?)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        /// <summary>
        /// ToProperty
        /// </summary>
        public static readonly DependencyProperty ToProperty =
                DependencyProperty.Register("To", typeof(Vector3D?), typeof(EasingVector3DAnimation), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Vector this animation uses as it's destination value.
        /// </summary>
        public Vector3D? To
        {
            get { return (Vector3D?)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the EasingEquation property.
        /// </summary>
        public static readonly DependencyProperty EasingEquationProperty =
        DependencyProperty.Register("EasingEquation", typeof(EasingEquation),
                typeof(EasingVector3DAnimation), new PropertyMetadata(HandleEasingEquationChanged));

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
        /// This is used until EasingEquation is assigned. Until then, reading the EasingEquation
        /// property gives null, even though ElasticEaseOut drives the animation.
        /// </summary>
        private EasingEquation _equation = new ElasticEaseOut();

        public EasingVector3DAnimation()
            : base() { }
        /// <summary>
        /// This stores From, To and Duration as dependency property values.
        /// </summary>
        public EasingVector3DAnimation(Vector3D fromValue, Vector3D toValue, Duration duration)
            : base()
        {
            this.From = fromValue;
            this.To = toValue;
            this.Duration = duration;
        }

        /// <summary>
        /// If From or To is null, the default origin or destination from the animation system is
        /// used instead.
        /// </summary>
        protected override Vector3D GetCurrentValueCore(Vector3D defaultOriginValue, Vector3D defaultDestinationValue, AnimationClock animationClock)
        {
            Vector3D vFrom = From == null ? defaultOriginValue : (Vector3D)From;
            Vector3D vTo = To == null ? defaultDestinationValue : (Vector3D)To;

            // Both arguments are in seconds, and the third argument is the change vTo - vFrom.
            // A Duration without a TimeSpan, such as Automatic, uses the clock's natural duration of
            // one second. The clock must have a current time, or reading it throws.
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


            return new Vector3D(vx, vy, vz);
        }

        /// <summary>
        /// The Freezable clone machinery calls this to get a fresh object of this type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new EasingVector3DAnimation();
        }
    }
}
