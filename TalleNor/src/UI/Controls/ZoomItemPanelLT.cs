/*
 * A StackPanel whose children grow as the pointer nears them along the stack and shrink back when
 * it leaves. SetChildren runs on load and on every change of visual children. It gives each
 * FrameworkElement child its small size, its alignment, a RotateTransform at ChildAngle, a fresh
 * ScaleTransform as LayoutTransform and a storyboard of two eased animations for that scale,
 * keeping the pairs in _childSB. MouseMove writes each child's scale directly, MouseLeave runs
 * Reset to animate every scale back to 1, and MouseEnter stops those storyboards so direct writes
 * show again. Dependency property callbacks mirror values into private fields that the handlers
 * read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TalleNor.UI.Animations;

namespace TalleNor.UI.Controls
{
    public class ZoomItemPanelLT : StackPanel
    {
        /// <summary>
        /// Pairs a child with the storyboard that eases its scale back to 1. Began is set once
        /// Reset has started the storyboard and is never cleared, so Stop calls only skip
        /// storyboards that were never begun.
        /// </summary>
        private class FESB
        {
            public FrameworkElement FrameworkElement;
            public Storyboard Storyboard;
            public bool Began = false;    
            public FESB(FrameworkElement fe, Storyboard sb)
            {
                FrameworkElement = fe;
                Storyboard = sb;
            }
        }

        /// <summary>
        /// Private mirrors of the dependency properties, kept current by their change callbacks and
        /// read by the mouse-move handler; the initial values match the metadata defaults.
        /// </summary>
        private double _sr = 1.0;
        private double _sh = 30.0;
        private double _sw = 30.0;
        private double _lh = 65.0;
        private double _lw = 65.0;
        private bool _animEnabled = true;

        public bool AnimationEnabled
        {
            get { return (bool)GetValue(AnimationEnabledProperty); }
            set { SetValue(AnimationEnabledProperty, value); }
        }

        public static readonly DependencyProperty AnimationEnabledProperty =
            DependencyProperty.Register("AnimationEnabled",
                                        typeof (bool),
                                        typeof (ZoomItemPanelLT),
                                        new PropertyMetadata(true, AnimationEnabledChanged));

        /// <summary>
        /// Turning this off only stops MouseMove from rescaling; MouseEnter and MouseLeave still
        /// stop and start the storyboards.
        /// </summary>
        private static void AnimationEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel._animEnabled = (bool)e.NewValue;
        }

        #region ChildAngle

        /// <summary>
        /// The registered callback pushes the new angle to the children's RotateTransforms through
        /// ChildAngleChanged(double), whether it comes from this setter, a binding or a style.
        /// </summary>
        public double ChildAngle
        {
            get { return (double)GetValue(ChildAngleProperty); }
            set
            {
                SetValue(ChildAngleProperty, value);
            }
        }

        public static readonly DependencyProperty ChildAngleProperty =
            DependencyProperty.Register("ChildAngle",
                                        typeof(double),
                                        typeof(ZoomItemPanelLT),
                                        new PropertyMetadata(0.0, ChildAngleChanged));

        private static void ChildAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        { 
            ((ZoomItemPanelLT)d).ChildAngleChanged((double)e.NewValue);
        }

        #endregion | ChildAngle |

        #region Children Size

        public double SmallHeight
        {
            get
            {
                return (double)GetValue(SmallHeightProperty);
            }
            // SetValue runs SmallHeightChanged, which only resizes the children. This setter also
            // calls SetChildren, which rebuilds every transform and storyboard and resets each
            // scale to 1. A binding or style reaches only the callback.
            set
            {
                SetValue(SmallHeightProperty, value);
                _sh = value;
                SetChildren();
            }
        }
        public static readonly DependencyProperty SmallHeightProperty =
            DependencyProperty.Register("SmallHeight",
                                        typeof (double),
                                        typeof (ZoomItemPanelLT),
                                        new PropertyMetadata(30.0, SmallHeightChanged));
        static void SmallHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel._sh = (double)e.NewValue;
            panel.SetSizes();
        }

        public double SmallWidth
        {
            get
            {
                return (double)GetValue(SmallWidthProperty);
            }
            // The same pair of steps as SmallHeight: the callback resizes, then SetChildren
            // rebuilds.
            set
            {
                SetValue(SmallWidthProperty, value);
                _sw = value;
                SetChildren();
            }
        }
        public static readonly DependencyProperty SmallWidthProperty =
            DependencyProperty.Register("SmallWidth",
                                        typeof(double),
                                        typeof(ZoomItemPanelLT),
                                        new PropertyMetadata(30.0, SmallWidthChanged));
        
        static void SmallWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel._sw = (double)e.NewValue;
            panel.SetSizes();
        }

        public double LargeHeight
        {
            get { return (double)GetValue(LargeHeightProperty); }
            set
            {
                SetValue(LargeHeightProperty, value);
                _lh = value;
            }
        }
        /// <summary>
        /// LargeHeight enters the zoom only through the ratio LargeHeight / SmallHeight; changing
        /// it resizes nothing until the next mouse move.
        /// </summary>
        public static readonly DependencyProperty LargeHeightProperty =
            DependencyProperty.Register("LargeHeight",
                                        typeof(double),
                                        typeof(ZoomItemPanelLT),
                                        new PropertyMetadata(65.0, LargeHeightChanged));

        static void LargeHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel._lh = (double)e.NewValue;
        }

        public double LargeWidth
        {
            get { return (double)GetValue(LargeWidthProperty); }
            set
            {
                SetValue(LargeWidthProperty, value);
                _lw = value;
            }
        }
        public static readonly DependencyProperty LargeWidthProperty =
            DependencyProperty.Register("LargeWidth",
                                        typeof(double),
                                        typeof(ZoomItemPanelLT),
                                        new PropertyMetadata(65.0, LargeWidthChanged));

        static void LargeWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel._lw = (double)e.NewValue;
        } 
        #endregion | Children Size |

        #region ChildAlignment
        /// <summary>
        /// Null leaves the child alignments untouched. Top and Bottom set only VerticalAlignment,
        /// and Left and Right only HorizontalAlignment, so a value set earlier on the other axis
        /// stays.
        /// </summary>
        public Dock? ChildAlignment
        {
            get { return (Dock?)GetValue(ChildAlignmentProperty); }
            set
            {
                // SetValue runs ChildAlignmentChanged only when the value changes; the call after
                // it reapplies the alignment even when the value is unchanged.
                SetValue(ChildAlignmentProperty, value);

                SetChildAlignments();
            }
        }
        public static readonly DependencyProperty ChildAlignmentProperty =
            DependencyProperty.Register("ChildAlignment",
                                        typeof(Dock?),
                                        typeof(ZoomItemPanelLT),
                                        new PropertyMetadata(Dock.Top, ChildAlignmentChanged));

        static void ChildAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel.SetChildAlignments(); 
        } 
        #endregion

        #region SensitivityRadius

        /// <summary>
        /// Larger values spread the zoom over more pixels. A value of 0 turns every nonzero offset
        /// into infinity, which then hits the 90° cap.
        /// </summary>
        public double SensitivityRadius
        {
            get { return (double)GetValue(SensitivityRadiusProperty); }
            set
            {
                SetValue(SensitivityRadiusProperty, value);
                _sr = value;
            }
        }
        public static readonly DependencyProperty SensitivityRadiusProperty =
            DependencyProperty.Register("SensitivityRadius",
                                        typeof(double),
                                        typeof(ZoomItemPanelLT),
                                        new PropertyMetadata(1.0, SensitivityRadiusChanged));
        static void SensitivityRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZoomItemPanelLT panel = (ZoomItemPanelLT)d;
            panel._sr = (double)e.NewValue;
        }

        #endregion | SensitivityRadius | ------------------------------------------

        /// <summary>
        /// The handlers are attached here. The storyboards they use exist only after Loaded or a
        /// child change has run SetChildren; until then _childSB is empty and the handlers do
        /// nothing to it.
        /// </summary>
        public ZoomItemPanelLT()
        {
            Loaded += ZoomItemPanelLT_Loaded;
            MouseEnter += ZoomItemPanelLT_MouseEnter;
            MouseMove += ZoomItemPanelLT_MouseMove;
            MouseLeave += ZoomItemPanelLT_MouseLeave;
        }

        /// <summary>
        /// Stop releases the end values the storyboards hold after Reset; while those are held, the
        /// animated ScaleX and ScaleY would override the values MouseMove writes.
        /// </summary>
        void ZoomItemPanelLT_MouseEnter(object sender, MouseEventArgs e)
        {
            foreach (FESB fesb in _childSB)
            {
                if (fesb.Began)
                {
                    fesb.Storyboard.Stop();
                }
            }
        }
        void ZoomItemPanelLT_MouseLeave(object sender, MouseEventArgs e)
        {
            Reset();
        }

        #region Animation Control

        /// <summary>
        /// The cast holds because SetChildren adds only EasingDoubleAnimations. Both animations
        /// start from the current ScaleX, which MouseMove keeps equal to ScaleY, so a child at 2.01
        /// eases back to 1 over 500 ms. The LayoutTransform must still be the ScaleTransform that
        /// SetChildren assigned.
        /// </summary>
        public void Reset()
        {
            foreach (FESB fesb in _childSB)
            {
                foreach (EasingDoubleAnimation edbAnim in fesb.Storyboard.Children)
                {
                    edbAnim.From = ((ScaleTransform)fesb.FrameworkElement.LayoutTransform).ScaleX;
                }
                fesb.Storyboard.Begin();
                fesb.Began = true;
            }
        }
        #endregion

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        private double _PiDiv180 = (Math.PI / 180.0);
        /// <summary>
        /// The last pointer position that passed the move threshold; it starts at (0, 0).
        /// </summary>
        Point dif_p = new Point();
        void ZoomItemPanelLT_MouseMove(object sender, MouseEventArgs e)
        {
            // When disabled, the scales stay as they are, but leaving the panel still animates
            // them back to 1.
            if (_animEnabled == false) return;

            Point pt = e.GetPosition(this);

            // Moves of under 3 pixels along the stack's axis are ignored. dif_p is not updated in
            // that case, so small steps add up until they reach 3.
            double tmpX = dif_p.X - pt.X;
            double tmpY = dif_p.Y - pt.Y;
            if (Orientation == Orientation.Horizontal)
            {
                if (tmpX > -SPEEDUP_MIN_MOVE && tmpX < SPEEDUP_MIN_MOVE) return;
            }
            else
            {
                if (tmpY > -SPEEDUP_MIN_MOVE && tmpY < SPEEDUP_MIN_MOVE) return;
            }

            dif_p = pt;

            // The peak scale comes from the height ratio alone and is applied to both axes; with
            // the defaults, 65 / 30 ≈ 2.17. Far from the pointer the scale is 1, the small size.
            // A SmallHeight of 0 makes it infinite.
            double max_multiplier = _lh / _sh; // Children's enlarge factor

            foreach (UIElement ue in Children)
            {
                FrameworkElement fe = ue as FrameworkElement; if (fe == null) continue;

                double rotation = 0.0;
                // Read in the child's own coordinates, so the offset is measured from that child's
                // origin.
                Point pt2 = e.GetPosition(fe);
                double radialPoint = 0.0;

                // When ChildAngle turns the children nearer to vertical, the cross axis is used
                // instead: Y in a horizontal stack, X in a vertical one.
                if (_bMoreVertical)
                {
                    radialPoint = (Orientation== Orientation.Horizontal ? pt2.Y : pt2.X) - rotation;
                }
                else
                {
                    radialPoint = (Orientation == Orientation.Horizontal ? pt2.X : pt2.Y) - rotation;
                }

                // Pixels divided by SensitivityRadius are used directly as degrees, folded to
                // positive and capped at 90. For example, 30 px with a radius of 1 gives cos 30° ≈
                // 0.866, so the scale is about 1 + 1.17 × 0.866 ≈ 2.01. From 90 px on the scale is
                // 1, and a radius of 2 doubles that reach.
                radialPoint /= _sr;

                if (radialPoint < 0) radialPoint *= -1;
                if (radialPoint > 90.0) radialPoint = 90.0;

                double multiplier;
                // The cosine peaks at the pointer. When SmallHeight is not below LargeHeight, the
                // sine is used instead, so items keep the small size at the pointer and move toward
                // the height ratio with distance.
                if (_sh < _lh) multiplier = Math.Cos(radialPoint * _PiDiv180);
                else multiplier = Math.Sin(radialPoint * _PiDiv180);

                if (multiplier < 0)
                {
                    multiplier = 0;
                }
                
                ((ScaleTransform)fe.LayoutTransform).ScaleX = 1 + (max_multiplier - 1) * multiplier;
                ((ScaleTransform)fe.LayoutTransform).ScaleY = 1 + (max_multiplier - 1) * multiplier;
            }
        }

        /// <summary>
        /// Set by ChildAngleChanged; it is false for the default angle of 0.
        /// </summary>
        bool _bMoreVertical = false;
        double _ca = 0.0;
        /// <summary>
        /// Folds the angle for the axis test only. The sign is dropped and one 360 is subtracted,
        /// so −100 and 100 count as vertical and 400 becomes 40, horizontal; 45, 135, 225 and 315
        /// themselves count as horizontal. The RotateTransforms get newAngle unchanged, and only
        /// children whose RenderTransform is a RotateTransform, as SetChildren gives them, are
        /// updated.
        /// </summary>
        void ChildAngleChanged(double newAngle)
        {
            _ca = newAngle;
            if (_ca < 0) _ca *= -1;
            if (_ca > 360) _ca -= 360;

            if ((_ca > 45.0 && _ca < 135.0) || (_ca > 225.0 && _ca < 315.0)) _bMoreVertical = true;
            else _bMoreVertical = false;

            foreach (UIElement ue in this.Children)
            {
                RotateTransform rotateTransform = ue.RenderTransform as RotateTransform;
                if (rotateTransform != null) rotateTransform.Angle = newAngle;
            }
        }

        /// <summary>
        /// Applies ChildAlignment to every UIElement child, not only to FrameworkElements.
        /// </summary>
        private void SetChildAlignments()
        {
            foreach (UIElement ue in Children)
            {
                if (ChildAlignment.HasValue == true)
                {
                    switch (ChildAlignment.Value)
                    {
                        case Dock.Top:
                            ue.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
                            break;
                        case Dock.Bottom:
                            ue.SetValue(VerticalAlignmentProperty, VerticalAlignment.Bottom);
                            break;
                        case Dock.Left:
                            ue.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
                            break;
                        case Dock.Right:
                            ue.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Any added or removed child rebuilds every child: sizes return to small, scales return to
        /// 1 and the storyboards are replaced.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            SetChildren();
        }

        /// <summary>
        /// Resizes only; scales, rotations and storyboards are left as they are.
        /// </summary>
        void SetSizes()
        {
            foreach (UIElement ue in Children)
            {
                FrameworkElement fe = ue as FrameworkElement;
                if (fe != null)
                {
                    fe.Width = SmallWidth;
                    fe.Height = SmallHeight;
                }
            }
        }

        private const int SPEEDUP_MIN_MOVE = 3;

        /// <summary>
        /// Storyboards that were begun are stopped before their entries are dropped, which releases
        /// their hold on the old transforms.
        /// </summary>
        void SetChildren()
        {
            foreach (FESB fesb in _childSB)
            {
                if (fesb.Began)
                {
                    fesb.Storyboard.Stop();
                }
            }

            _childSB.Clear();

            foreach (UIElement ue in Children)
            {
                FrameworkElement fe = ue as FrameworkElement;
                if (fe != null)
                {
                    // The explicit Width and Height fix each child at the small size; all
                    // enlargement comes from the LayoutTransform.
                    fe.Width = SmallWidth;
                    fe.Height = SmallHeight;

                    if (ChildAlignment.HasValue == true)
                    {
                        switch (ChildAlignment.Value)
                        {
                            case Dock.Top:
                                ue.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
                                break;
                            case Dock.Bottom:
                                ue.SetValue(VerticalAlignmentProperty, VerticalAlignment.Bottom);
                                break;
                            case Dock.Left:
                                ue.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
                                break;
                            case Dock.Right:
                                ue.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
                                break;
                        }
                    }

                    // Rotation is a RenderTransform about the centre and does not affect layout,
                    // while the scale is a LayoutTransform. An enlarged child therefore pushes its
                    // neighbours along the stack, but a rotated one does not.
                    ue.RenderTransformOrigin = new Point(.5, .5);
                    RotateTransform rt = new RotateTransform(ChildAngle);
                    ue.RenderTransform = rt;

                    fe.LayoutTransform = new ScaleTransform(1.0, 1.0); 

                    Storyboard sb = new Storyboard();
                    // To 1 returns the child to its small size; Reset overwrites From 0 with the
                    // current scale before each Begin.
                    EasingDoubleAnimation dAnimX = new EasingDoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(500.0)));
                    EasingDoubleAnimation dAnimY = new EasingDoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(500.0)));

                    dAnimX.EasingEquation = new SineEaseOut();
                    dAnimY.EasingEquation = new SineEaseOut();

                    Storyboard.SetTarget(dAnimX, fe);
                    Storyboard.SetTarget(dAnimY, fe);

                    // The path reaches the ScaleTransform through the element, so it animates the
                    // transform assigned just above.
                    Storyboard.SetTargetProperty(dAnimX, new PropertyPath("(FrameworkElement.LayoutTransform).(ScaleTransform.ScaleX)"));
                    Storyboard.SetTargetProperty(dAnimY, new PropertyPath("(FrameworkElement.LayoutTransform).(ScaleTransform.ScaleY)"));

                    sb.Children.Add(dAnimX);
                    sb.Children.Add(dAnimY);

                    _childSB.Add(new FESB(fe, sb));                    
                }
            }
        }

        /// <summary>
        /// Rebuilds once the panel is loaded, so the ChildAngle, sizes and alignment set by then
        /// are applied.
        /// </summary>
        private void ZoomItemPanelLT_Loaded(object sender, RoutedEventArgs e)
        {
            SetChildren();
        }

        /// <summary>
        /// Holds one entry per FrameworkElement child, in child order; SetChildren rebuilds it, and
        /// MouseEnter and Reset walk it.
        /// </summary>
        private List<FESB> _childSB = new List<FESB>();
    }
}
