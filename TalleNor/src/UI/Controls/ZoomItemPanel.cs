/*
 * Makes the children of a stack grow toward the pointer and shrink back when it leaves. Each
 * dependency property callback copies its value into a private field, and MouseMove reads those
 * fields. Loading, adding or removing a child, and changing SmallWidth or SmallHeight all run
 * SetChildren. SetChildren resets every child to the small size, applies alignment and rotation,
 * and builds one shrink storyboard per child. MouseEnter stops the storyboards that were started,
 * so that sizes written by MouseMove show. MouseMove sizes each child by its distance from the
 * pointer, and MouseLeave calls Reset to animate each child back down.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalleNor.UI.Animations;

namespace TalleNor.UI.Controls
{
    /// <summary>
    /// Sizes of FrameworkElement children are driven by this panel, so sizes set on the children
    /// themselves are overwritten by SetChildren and MouseMove.
    /// </summary>
    public class ZoomItemPanel : StackPanel
    {
        /// <summary>
        /// When false, MouseMove returns at once and children keep whatever size they have; the
        /// callback mirrors the value into _animEnabled.
        /// </summary>
        public static readonly DependencyProperty AnimationEnabledProperty =
            DependencyProperty.Register("AnimationEnabled", typeof(bool), typeof(ZoomItemPanel),
                new PropertyMetadata(true, AnimationEnabledChanged));
        public bool AnimationEnabled
        {
            get { return (bool)GetValue(AnimationEnabledProperty); }
            set { SetValue(AnimationEnabledProperty, value); }
        }
        private static void AnimationEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target._animEnabled = (bool)e.NewValue;
        }

        /// <summary>
        /// Rotation in degrees applied to every child through the RotateTransform that SetChildren
        /// creates; it also decides which axis MouseMove measures the pointer distance on.
        /// </summary>
        public static readonly DependencyProperty ChildAngleProperty =
            DependencyProperty.Register("ChildAngle", typeof(double), typeof(ZoomItemPanel),
                new PropertyMetadata(0.0, ChildAngleChanged));
        public double ChildAngle
        {
            get { return (double)GetValue(ChildAngleProperty); }
            // The registered callback rotates existing children and updates _bMoreVertical, so
            // values from the setter, bindings or styles all reach them.
            set { SetValue(ChildAngleProperty, value); }
        }
        private static void ChildAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target.ChildAngleChanged((double)e.NewValue);
        }

        /// <summary>
        /// Default 30 matches the initial value of _sh, so the field and the property agree before
        /// any change.
        /// </summary>
        public static readonly DependencyProperty SmallHeightProperty =
            DependencyProperty.Register("SmallHeight", typeof(double), typeof(ZoomItemPanel),
                new PropertyMetadata(30.0, SmallHeightChanged));
        public double SmallHeight
        {
            get { return (double)GetValue(SmallHeightProperty); }
            // The callback rebuilds every child and storyboard through SetChildren, so the shrink
            // targets the new size whether it comes from this setter, a binding or a style.
            set { SetValue(SmallHeightProperty, value); }
        }
        private static void SmallHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target._sh = (double)e.NewValue;
			target.SetChildren();
        }

        public static readonly DependencyProperty SmallWidthProperty =
            DependencyProperty.Register("SmallWidth", typeof(double), typeof(ZoomItemPanel),
                new PropertyMetadata(30.0, SmallWidthChanged));
        public double SmallWidth
        {
            get { return (double)GetValue(SmallWidthProperty); }
			set { SetValue(SmallWidthProperty, value); }
        }
        private static void SmallWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target._sw = (double)e.NewValue;
			target.SetChildren();
        }

        /// <summary>
        /// Not a final height but the most that is added on top of SmallHeight at the pointer: with
        /// the defaults, a child under the pointer reaches 30 + 65 = 95. The callback only updates
        /// _lh, so the new value is used from the next pointer move.
        /// </summary>
        public static readonly DependencyProperty LargeHeightProperty =
            DependencyProperty.Register("LargeHeight", typeof(double), typeof(ZoomItemPanel),
                new PropertyMetadata(65.0, LargeHeightChanged));
        public double LargeHeight
        {
            get { return (double)GetValue(LargeHeightProperty); }
            set { SetValue(LargeHeightProperty, value); _lh = value; }
        }
        private static void LargeHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target._lh = (double)e.NewValue;
        }

        public static readonly DependencyProperty LargeWidthProperty =
            DependencyProperty.Register("LargeWidth", typeof(double), typeof(ZoomItemPanel),
                new PropertyMetadata(65.0, LargeWidthChanged));
        public double LargeWidth
        {
            get { return (double)GetValue(LargeWidthProperty); }
            set { SetValue(LargeWidthProperty, value); _lw = value; }
        }
        private static void LargeWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target._lw = (double)e.NewValue;
        }

        /// <summary>
        /// Null leaves the children's alignment as it is; any Dock value is pushed onto the
        /// existing children at once.
        /// </summary>
        public static readonly DependencyProperty ChildAlignmentProperty =
            DependencyProperty.Register("ChildAlignment", typeof(Dock?), typeof(ZoomItemPanel),
                new PropertyMetadata(null, ChildAlignmentChanged));
        public Dock? ChildAlignment
        {
            get { return (Dock?)GetValue(ChildAlignmentProperty); }
            set { SetValue(ChildAlignmentProperty, value); SetChildAlignments(); }
        }
        private static void ChildAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target.SetChildAlignments();
        }

        /// <summary>
        /// Pointer distances are divided by this before they become an angle. With 1, a child whose
        /// centre is 90 or more units away stays at its small size; with 2, that reach becomes 180.
        /// </summary>
        public static readonly DependencyProperty SensitivityRadiusProperty =
            DependencyProperty.Register("SensitivityRadius", typeof(double), typeof(ZoomItemPanel),
                new PropertyMetadata(1.0, SensitivityRadiusChanged));
        public double SensitivityRadius
        {
            get { return (double)GetValue(SensitivityRadiusProperty); }
            set { SetValue(SensitivityRadiusProperty, value); _sr = value; }
        }
        private static void SensitivityRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (ZoomItemPanel)d;
            target._sr = (double)e.NewValue;
        }

        /// <summary>
        /// These mirror the dependency properties so MouseMove reads plain fields on every move;
        /// their initial values equal the registered defaults.
        /// </summary>
        private double _sr = 1;
        private double _sh = 30;
        private double _sw = 30;
        private double _lh = 65;
        private double _lw = 65;
        /// <summary>
        /// Converts the clamped distance, which is treated as degrees, into radians for Math.Cos
        /// and Math.Sin.
        /// </summary>
        private double _PiDiv180 = (Math.PI / 180.0);
        /// <summary>
        /// Last pointer position that caused a resize; it starts at (0,0) and only moves when the
        /// threshold below is passed.
        /// </summary>
        private Point dif_p = new Point();
        private bool _animEnabled = true;
        /// <summary>
        /// Minimum travel along the panel's axis before children are resized again.
        /// </summary>
        private const int SPEEDUP_MIN_MOVE = 3;
        private double _ca;
        /// <summary>
        /// True when the normalised angle lies strictly between 45 and 135 or between 225 and 315,
        /// so that MouseMove measures on the child's cross axis.
        /// </summary>
        private bool _bMoreVertical;

		/// <summary>
		/// One entry per FrameworkElement child, rebuilt from scratch by SetChildren.
		/// </summary>
		private List<FESB> _childSB = new List<FESB>();

        /// <summary>
        /// Pairs a child with its shrink storyboard.
        /// </summary>
        class FESB
        {
            public FrameworkElement FrameworkElement;
            public Storyboard Storyboard;
            /// <summary>
            /// Set once Begin has been called, so Stop is only called on storyboards that were
            /// started.
            /// </summary>
            public bool Began;

            public FESB(FrameworkElement fe, Storyboard sb)
            {
                this.FrameworkElement = fe;
                this.Storyboard = sb;
            }
        }

		public ZoomItemPanel()
		{
			Loaded += new RoutedEventHandler(ZoomItemPanel_Loaded);
			MouseEnter += new MouseEventHandler(ZoomItemPanel_MouseEnter);
			MouseMove += new MouseEventHandler(ZoomItemPanel_MouseMove);
			MouseLeave += new MouseEventHandler(ZoomItemPanel_MouseLeave);
		}

        /// <summary>
        /// Stopping the started storyboards releases their hold on Width and Height, so that the
        /// values MouseMove writes become visible.
        /// </summary>
        private void ZoomItemPanel_MouseEnter(object sender, MouseEventArgs e)
        {
			foreach (FESB fesb in _childSB)
			{
				if (fesb.Began)
					fesb.Storyboard.Stop();
			}
        }

        private void ZoomItemPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Each animation in a storyboard gets the child's current size on its own axis as From. The
        /// storyboard then runs over 500 ms to the sizes captured in SetChildren.
        /// </summary>
        public void Reset()
        {
			// Runs over the storyboards built by the last SetChildren, so children added since
			// then only get one after the next rebuild.
			foreach (FESB fesb in _childSB)
			{
				foreach (EasingDoubleAnimation eda in fesb.Storyboard.Children)
				{
					// The target property path tells the width animation from the height one, so
					// each starts from the child's current size on its own axis.
					eda.From = Storyboard.GetTargetProperty(eda).PathParameters[0] == WidthProperty
						? fesb.FrameworkElement.ActualWidth : fesb.FrameworkElement.ActualHeight;
				}
				fesb.Storyboard.Begin();
				// Marks the storyboard as started so that MouseEnter and SetChildren stop it.
				fesb.Began = true;
			}
        }

        /// <summary>
        /// Sets Width and Height of each FrameworkElement child from the distance between the
        /// pointer and that child's centre.
        /// </summary>
        private void ZoomItemPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_animEnabled)
                return;

            var p = e.GetPosition(this);
            var dif_X = (dif_p.X - p.X);
            var dif_Y = (dif_p.Y - p.Y);

            // Horizontal panels compare X; vertical ones compare Y, the axis the pointer moves along.
            if (Orientation == Orientation.Horizontal)
            {
                // A move of less than 3 units on the panel's axis is ignored. For example, going
                // from X 100 to 102 does nothing. dif_p is not updated in that case, so slow moves
                // add up until they reach 3.
                if (dif_X > -SPEEDUP_MIN_MOVE && dif_X < SPEEDUP_MIN_MOVE)
                    return;
            }
            else
            {
                if (dif_Y > -SPEEDUP_MIN_MOVE && dif_Y < SPEEDUP_MIN_MOVE)
                    return;
            }
            dif_p = p;

            foreach (var child in Children)
            {
                var fe = child as FrameworkElement;
                if (fe != null)
                {
                    // This is half the child's width; despite the name, it is the child's centre
                    // on X.
                    var parentCenter = fe.ActualWidth / 2.0d;
                    var mousePos = e.GetPosition(fe);
                    double distanceFromCenter = 0;
                    // For a child turned toward vertical, the distance is read on the other axis.
                    // Positions on the Y axis are measured from half the height.
                    if (_bMoreVertical)
                        distanceFromCenter = (Orientation == Orientation.Horizontal ? mousePos.Y - fe.ActualHeight / 2.0d : mousePos.X - parentCenter);
                    else
                        distanceFromCenter = (Orientation == Orientation.Horizontal ? mousePos.X - parentCenter : mousePos.Y - fe.ActualHeight / 2.0d);

                    // Worked example: the pointer is 20 units left of centre with _sr 1, which
                    // gives -20, then 20 after the sign flip, so the angle is 20 degrees.
                    distanceFromCenter = (distanceFromCenter / _sr);
                    if (distanceFromCenter < 0)
                        distanceFromCenter *= -1;
                    // The clamp keeps the angle in the range 0 to 90 degrees, where cos falls from
                    // 1 to 0 and sin rises from 0 to 1.
                    if (distanceFromCenter > 90)
                        distanceFromCenter = 90;

                    #region farkli boyut, trigonometirik algoritma
                    // When small is not larger than large, the child is tallest at the pointer.
                    // With the defaults at 20 degrees, cos is about 0.94, which gives 30 + 61.1,
                    // about 91.1. At 90 degrees it gives 30.
                    if (_sh <= _lh)
                    {
                        var n_h = Math.Cos(distanceFromCenter * _PiDiv180) * _lh;
                        if (n_h < 0)
                            n_h = 0;
                        fe.Height = _sh + n_h;
                    }
                    else
                    {
                        // When small is larger than large, the relation is reversed. For example,
                        // with small 65 and large 30, the child is 30 tall at the pointer and 30 +
                        // 65 = 95 at 90 degrees.
                        var n_h = (Math.Sin(distanceFromCenter * _PiDiv180) * _sh);
                        if (n_h < 0)
                            n_h = 0;
                        fe.Height = _lh + n_h;
                    }
                    // Width uses the same rule with SmallWidth and LargeWidth, so both sizes
                    // follow the same angle.
                    if (_sw <= _lw)
                    {
                        var n_w = Math.Cos(distanceFromCenter * _PiDiv180) * _lw;
                        if (n_w < 0)
                            n_w = 0;
                        fe.Width = _sw + n_w;
                    }
                    else
                    {
                        var n_w = Math.Sin(distanceFromCenter * _PiDiv180) * _sw;
                        if (n_w < 0)
                            n_w = 0;
                        fe.Width = _lw + n_w;
                    }
                    #endregion

                }
            }
        }

        /// <summary>
        /// Worked example: -100 becomes 100, which counts as more vertical. 45 exactly does not
        /// count, because the bounds are exclusive. A value above 360 has 360 subtracted once.
        /// </summary>
        private void ChildAngleChanged(double newAngle)
        {
            _ca = newAngle;
            if (_ca < 0)
                _ca *= -1;
            if (_ca > 360)
                _ca -= 360;

            if ((_ca > 45 && _ca < 135)
            || (_ca > 225 && _ca < 315))
                _bMoreVertical = true;
            else
                _bMoreVertical = false;
            // Existing rotations receive the raw new angle, not the normalised one; only children
            // that already hold a RotateTransform are changed.
            foreach (UIElement child in Children)
            {
                var rt = child.RenderTransform as RotateTransform;
                if (rt != null)
                    rt.Angle = newAngle;
            }
        }

        /// <summary>
        /// Bottom and Top set only vertical alignment, and Left and Right set only horizontal
        /// alignment, so the other axis keeps its previous value.
        /// </summary>
        private void SetChildAlignments()
        {
            foreach (UIElement child in Children)
            {
                if (ChildAlignment != null)
                {
                    switch (ChildAlignment)
                    {
                        case Dock.Bottom:
                            child.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
                            break;
                        case Dock.Left:
                            child.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                            break;
                        case Dock.Right:
                            child.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                            break;
                        case Dock.Top:
                            child.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Any child added or removed rebuilds all sizes and storyboards, so every child starts
        /// back at the small size.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            SetChildren();
        }

        /// <summary>
        /// Stops the old storyboards, then gives each FrameworkElement child the small size, the
        /// alignment, a centred rotation and a fresh shrink storyboard. Children that are not
        /// FrameworkElements are skipped and get no entry.
        /// </summary>
        private void SetChildren()
        {
			foreach (FESB fesb in _childSB)
			{
				if (fesb.Began)
					fesb.Storyboard.Stop();
			}

			_childSB.Clear();

            foreach (UIElement child in Children)
            {
                var fe = child as FrameworkElement;
                if (fe != null)
                {
                    // These sizes become the To values of the storyboards below, which is where
                    // Reset animates back to.
                    fe.Width = SmallWidth;
                    fe.Height = SmallHeight;

                    if (ChildAlignment != null)
                    {
                        switch (ChildAlignment)
                        {
                            case Dock.Bottom:
                                child.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
                                break;
                            case Dock.Left:
                                child.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                                break;
                            case Dock.Right:
                                child.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                                break;
                            case Dock.Top:
                                child.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
                                break;
                        }
                    }
                    // Rotating about the centre keeps the child in its slot whatever ChildAngle
                    // is.
                    child.RenderTransformOrigin = new Point(0.5, 0.5);
                    var rotateTransform = new RotateTransform(ChildAngle);
                    child.RenderTransform = rotateTransform;

                    var childSB = new Storyboard();
                    // The second argument is the small height just assigned, and the 500 ms
                    // duration is the shrink time. Reset overwrites From before each run.
                    EasingDoubleAnimation heightAnim = new EasingDoubleAnimation(0, fe.Height, new Duration(new TimeSpan(0, 0, 0, 0, 500)));
                    heightAnim.EasingEquation = new SineEaseOut();
                    Storyboard.SetTarget(heightAnim, fe);
                    Storyboard.SetTargetProperty(heightAnim, new PropertyPath(HeightProperty));

                    EasingDoubleAnimation widthAnim = new EasingDoubleAnimation(0, fe.Width, new Duration(new TimeSpan(0, 0, 0, 0, 500)));
                    widthAnim.EasingEquation = new SineEaseOut();
                    Storyboard.SetTarget(widthAnim, fe);
                    Storyboard.SetTargetProperty(widthAnim, new PropertyPath(WidthProperty));

                    childSB.Children.Add(heightAnim);
                    childSB.Children.Add(widthAnim);

					// New entries have Began false, so nothing is stopped for them until Reset
					// starts them.
					_childSB.Add(new FESB(fe, childSB));
                }
            }
        }

		/// <summary>
		/// Builds sizes and storyboards once the panel is loaded.
		/// </summary>
		private void ZoomItemPanel_Loaded(object sender, RoutedEventArgs e)
		{
			SetChildren();
		}
    }
}
