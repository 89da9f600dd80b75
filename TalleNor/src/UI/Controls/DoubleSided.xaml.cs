/*
 * A WPF user control that shows two visuals, one on each face of a 3D scene, and turns both
 * together about the X, Y and Z axes. Each rotation dependency property has a change callback that
 * copies the new angle into the matching front and back rotation and then moves the camera. The
 * Flip overloads fill in defaults and animate one rotation property to a multiple of 180 degrees.
 * Restore drops those animations and puts every angle back to zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using TalleNor.UI.Animations;
using TalleNor.Misc;

namespace TalleNor.UI.Controls
{
    /// <summary>
    /// Interaction logic for DoubleSided.xaml
    /// </summary>
    public partial class DoubleSided : UserControl
    {
        /// <summary>
        /// Forwards straight to VFront's Visual, so it is a plain CLR property and cannot be the
        /// target of a binding; the same holds for BackContent.
        /// </summary>
        public Visual FrontContent {
            get { return VFront.Visual; }
            set { VFront.Visual = value; }
        }
        public Visual BackContent {
            get { return VBack.Visual; }
            set { VBack.Visual = value; }
        }

        public double RotationX {
            get { return (double)GetValue(RotationXProperty);  }
            set { SetValue(RotationXProperty, value);  }
        }
        public static readonly DependencyProperty RotationXProperty
            = DependencyProperty.Register("RotationX", typeof(double), typeof(DoubleSided), new PropertyMetadata(0.0, RotationXChanged));
        private static void RotationXChanged(DependencyObject p, DependencyPropertyChangedEventArgs e) {
            DoubleSided t = p as DoubleSided;
            if(t != null) {
                // Only X is wrapped into the range -360 up to but not including 360, so 450
                // becomes 90 and -400 becomes -40. The stored RotationX keeps the unwrapped value,
                // and SetCameraPos reads that value.
                double v = (double)e.NewValue;
                while(v >= 360) v -= 360;
                while(v < -360) v += 360;
                t.FrontRotationX.Angle = v;
                t.BackRotationX.Angle = v;
                t.SetCameraPos();
            }
        }

        public double RotationY {
            get { return (double)GetValue(RotationYProperty); }
            set { SetValue(RotationYProperty, value); }
        }
        public static readonly DependencyProperty RotationYProperty
            = DependencyProperty.Register("RotationY", typeof(double), typeof(DoubleSided), new PropertyMetadata(0.0, RotationYChanged));
        private static void RotationYChanged(DependencyObject p, DependencyPropertyChangedEventArgs e) {
            DoubleSided t = p as DoubleSided;
            if (t != null) {
                double v = (double)e.NewValue;
                // Y and Z pass through unwrapped, so repeated flips in one direction keep growing
                // the angle, for example to 540 and then 720.
                t.FrontRotationY.Angle = v;
                t.BackRotationY.Angle = v;
                t.SetCameraPos();
            }
        }

        public double RotationZ {
            get { return (double)GetValue(RotationZProperty); }
            set { SetValue(RotationZProperty, value); }
        }
        public static readonly DependencyProperty RotationZProperty
            = DependencyProperty.Register("RotationZ", typeof(double), typeof(DoubleSided), new PropertyMetadata(0.0, RotationZChanged));
        private static void RotationZChanged(DependencyObject p, DependencyPropertyChangedEventArgs e) {
            DoubleSided t = p as DoubleSided;
            if (t != null) {
                double v = (double)e.NewValue;
                t.FrontRotationZ.Angle = v;
                t.BackRotationZ.Angle = v;
                t.SetCameraPos();
            }
        }

        public bool PanCamera {
            get { return (bool)GetValue(PanCameraProperty); }
            set { SetValue(PanCameraProperty, value); }
        }
        /// <summary>
        /// There is no change callback, so switching this on moves the camera only at the next
        /// rotation change.
        /// </summary>
        public static readonly DependencyProperty PanCameraProperty
            = DependencyProperty.Register("PanCamera", typeof(bool), typeof(DoubleSided), new PropertyMetadata(true));
        /// <summary>
        /// Each axis gives 5 - 2.5·cos(2θ): 2.5 when its angle is a multiple of 180, 7.5 at 90 or
        /// 270, and 5 at 45. The camera takes the largest of the three, so it backs away while a
        /// face is edge-on. With PanCamera off, the position is left as it was.
        /// </summary>
        private void SetCameraPos() {
            if(PanCamera) {
                double drx = 5 - (2.5 * Math.Cos(Math_Misc.DegreesToRad(RotationX*2.0)));
                double dry = 5 - (2.5 * Math.Cos(Math_Misc.DegreesToRad(RotationY * 2.0)));
                double drz = 5 - (2.5 * Math.Cos(Math_Misc.DegreesToRad(RotationZ * 2.0)));
                double r = drx;
                r = dry > r ? dry : r;
                r = drz > r ? drz : r;
                camera1.Position = new Point3D(0.0, 0.0, r);
            }
        }


        /// <summary>
        /// Selects which rotation property Flip animates.
        /// </summary>
        public enum Axis { X, Y, Z};

        public DoubleSided()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The shorter overloads fill in the Y axis, two seconds, clockwise and an elastic ease-out
        /// as defaults, and all of them end in the easing overload.
        /// </summary>
        public void Flip() {
            Flip(Axis.Y, new Duration(new TimeSpan(0, 0, 2)), true);
        }
        public void Flip(Axis a) {
            Flip(a, new Duration(new TimeSpan(0, 0, 2)), true);
        }
        public void Flip(Axis a, bool Clockwise) {
            Flip(a, new Duration(new TimeSpan(0, 0, 2)), Clockwise);
        }
        public void Flip(Axis a, Duration duration) {
            Flip(a, duration, true);
        }
        public void Flip(Axis a, Duration duration, bool Clockwise) {
            Flip(a, duration, Clockwise, new ElasticEaseOut(true, 0.6, 4.0));
        }
        public void Flip(Axis a, Duration duration, bool Clockwise, EasingEquation e) {
            EasingDoubleAnimation anim = new EasingDoubleAnimation();
            anim.EasingEquation = e;
            anim.Duration = duration;
            switch (a) {
                case Axis.X:
                    anim.From = RotationX;
                    if (Clockwise) anim.To = RotationX + 180;
                    else anim.To = RotationX - 180;
                    // Rounding keeps each flip landing on a face even after an interrupted flip.
                    // From 100, clockwise gives 280, which rounds to 360 (1.56 rounds to 2).
                    // Counter-clockwise gives -80, which rounds to 0.
                    anim.To = Math.Round(anim.To / 180) * 180;
                    // The new animation replaces any one already running on the property, and From
                    // reads the current animated value, so an interrupted flip carries on from
                    // where it stands.
                    BeginAnimation(RotationXProperty, anim);
                    break;
                case Axis.Y:
                    anim.From = RotationY;
                    if (Clockwise) anim.To = RotationY + 180;
                    else anim.To = RotationY - 180;
                    anim.To = Math.Round(anim.To / 180) * 180;
                    BeginAnimation(RotationYProperty, anim);
                    break;
                case Axis.Z:
                    anim.From = RotationZ;
                    if (Clockwise) anim.To = RotationZ + 180;
                    else anim.To = RotationZ - 180;
                    anim.To = Math.Round(anim.To / 180) * 180;
                    BeginAnimation(RotationZProperty, anim);
                    break;
            }
        }

        /// <summary>
        /// Jumps straight back to the front without animating. A flip's held value would outrank
        /// the local values, so its animation is removed first.
        /// </summary>
        public void Restore() {
            BeginAnimation(RotationXProperty, null);
            BeginAnimation(RotationYProperty, null);
            BeginAnimation(RotationZProperty, null);
            // Each value that actually changes fires its callback, which resets the transforms and
            // recomputes the camera. With PanCamera on and all angles at zero, the camera distance
            // is 2.5.
            RotationX = RotationY = RotationZ = 0.0;
        }
    }
}
