/*
 * Lays children out in one row or column and magnifies the child under the pointer, moving and
 * scaling children only through render transforms. MeasureOverride and ArrangeOverride give each
 * child its natural size at the origin and record the panel size and the summed child lengths.
 * UpdateChildren then finds the child under the pointer and its neighbours and works out one scale
 * per child. It passes each child's offset and scale to AnimateTo. Pointer moves re-run arrange
 * only while no animation is running. The animating flag is cleared when the X animation
 * completes, or at once for an immediate update.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TalleNor.UI.Animations;

namespace TalleNor.UI.Controls
{
	public class ZoomItemPanel2: Panel
	{
		/// <summary>
		/// The ratio between the scale of the hovered child and that of an unaffected child:
		/// currentSc divided by normalSc equals Zoom.
		/// </summary>
		public static readonly DependencyProperty ZoomProperty
			= DependencyProperty.Register("Zoom"
			, typeof(double)
			, typeof(ZoomItemPanel2)
			, new UIPropertyMetadata(2.0)
			);

		public double Zoom
		{
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		/// <summary>
		/// Only used when the pointer has just entered or left. MouseEnter and MouseLeave overwrite
		/// it with 0 and 1000.
		/// </summary>
		public static readonly DependencyProperty AnimationMillisecondsProperty
			= DependencyProperty.Register("AnimationMilliseconds"
			, typeof(int)
			, typeof(ZoomItemPanel2)
			, new UIPropertyMetadata(125)
			);

		public int AnimationMilliseconds
		{
			get { return (int)GetValue(AnimationMillisecondsProperty); }
			set { SetValue(AnimationMillisecondsProperty, value); }
		}

		/// <summary>
		/// True gives every child an equal share of the panel length; false keeps natural
		/// proportions, all multiplied by panel length divided by the total child length.
		/// </summary>
		public static readonly DependencyProperty ScaleToFitProperty
			= DependencyProperty.Register("ScaleToFit"
			, typeof(bool)
			, typeof(ZoomItemPanel2)
			, new UIPropertyMetadata(true)
			);

		public bool ScaleToFit
		{
			get { return (bool)GetValue(ScaleToFitProperty); }
			set { SetValue(ScaleToFitProperty, value); }
		}

		public static readonly DependencyProperty OrientationProperty
			= DependencyProperty.Register("Orientation"
			, typeof(Orientation)
			, typeof(ZoomItemPanel2)
			, new UIPropertyMetadata(Orientation.Horizontal, OrientationOrEdgeChanged)
			);

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// Runs for a change from the setter, a binding, a style or a trigger. Clearing the
		/// transforms makes ArrangeOverride rebuild them with an origin for the new axis. It only
		/// builds a group when RenderTransform is not already a TransformGroup.
		/// </summary>
		private static void OrientationOrEdgeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ZoomItemPanel2 panel = (ZoomItemPanel2)d;
			foreach (UIElement child in panel.Children)
			{
				child.RenderTransform = null;
			}
			panel.InvalidateArrange();
		}

		/// <summary>
		/// True pins children to the top edge (horizontal) or left edge (vertical); false pins them
		/// to the bottom or right, with the scale origin on that edge.
		/// </summary>
		public static readonly DependencyProperty TopOrLeftProperty
			= DependencyProperty.Register("TopOrLeft"
			, typeof(bool)
			, typeof(ZoomItemPanel2)
			, new UIPropertyMetadata(true, OrientationOrEdgeChanged)
			);

		/// <summary>
		/// A change gets the same rebuild as Orientation, so the origin moves to the other edge.
		/// </summary>
		public bool TopOrLeft
		{
			get { return (bool)GetValue(TopOrLeftProperty); }
			set { SetValue(TopOrLeftProperty, value); }
		}

		/// <summary>
		/// Set by UpdateChildren and cleared by animation_Completed; while set, pointer moves do
		/// not request a new arrange.
		/// </summary>
		private bool animating;
		/// <summary>
		/// Panel size from the last arrange, read by UpdateChildren.
		/// </summary>
		private Size ourSize;
		/// <summary>
		/// Sums of the children's desired sizes, used as the natural row or column length.
		/// </summary>
		private double totalChildWidth;
		private double totalChildHeight;

		public ZoomItemPanel2()
		{
			// A transparent brush makes the empty parts of the panel hit-testable, so mouse events
			// also fire between and beside children.
			this.Background = Brushes.Transparent;
			this.MouseMove += new MouseEventHandler(ZoomItemPanel2_MouseMove);
			this.MouseEnter += new MouseEventHandler(ZoomItemPanel2_MouseEnter);
			this.MouseLeave += new MouseEventHandler(ZoomItemPanel2_MouseLeave);
		}

		/// <summary>
		/// Pointer leaving makes the next update animate back over 1000 ms.
		/// </summary>
		private void ZoomItemPanel2_MouseLeave(object sender, MouseEventArgs e)
		{
			AnimationMilliseconds = 1000;
			InvalidateArrange();
		}

		/// <summary>
		/// Zero makes the update on entry apply at once.
		/// </summary>
		private void ZoomItemPanel2_MouseEnter(object sender, MouseEventArgs e)
		{
			AnimationMilliseconds = 0;
			InvalidateArrange();
		}

		/// <summary>
		/// Pointer state seen by the previous UpdateChildren; a change between updates is what
		/// selects a non-zero duration.
		/// </summary>
		private bool wasMouseOver;
		/// <summary>
		/// Each move re-runs arrange and UpdateChildren so the magnification follows the pointer.
		/// </summary>
		private void ZoomItemPanel2_MouseMove(object sender, MouseEventArgs e)
		{
			if (!animating)
				InvalidateArrange();
		}

		/// <summary>
		/// Children are measured without limits. Their widths are summed and heights maxed for a
		/// row, or the other way round for a column. Example: children 40x20 and 60x30 in a row
		/// give 100x30.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			bool horiz = Orientation == Orientation.Horizontal;
			Size result = new Size(0, 0);
			Size infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);
			
			foreach (UIElement child in Children)
			{
				child.Measure(infinite);
				if (horiz)
				{
					result.Width += child.DesiredSize.Width;
					result.Height = Math.Max(result.Height,child.DesiredSize.Height);
				}
				else
				{
					result.Width = Math.Max(result.Width, child.DesiredSize.Width);
					result.Height += child.DesiredSize.Height;
				}
			}
			// The summed size is only reported when a dimension is unbounded; otherwise the panel
			// claims all the space offered.
			if (double.IsInfinity(availableSize.Height) || double.IsInfinity(availableSize.Width))
				return result;
			else
				return availableSize;
		}

		/// <summary>
		/// Every child is arranged at the origin at its desired size; its real position and scale
		/// come from the render transform set in UpdateChildren.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (Children == null || Children.Count == 0) return finalSize;

			ourSize = finalSize;
			totalChildWidth = 0;
			totalChildHeight = 0;
			bool horiz = Orientation == Orientation.Horizontal;

			// setup the children's transform properties
			foreach (UIElement child in Children)
			{
				// A child that already holds a TransformGroup keeps it. Clearing RenderTransform,
				// as the Orientation and TopOrLeft callback does, forces a new one with a fresh
				// origin.
				if (!(child.RenderTransform is TransformGroup))
				{
					if (horiz)
						child.RenderTransformOrigin = new Point(0, TopOrLeft ? 0 : 1);
					else
						child.RenderTransformOrigin = new Point(TopOrLeft ? 0 : 1, 0);
					// AnimateTo relies on this order: scale at index 0, translate at index 1.
					TransformGroup tg = new TransformGroup();
					child.RenderTransform = tg;
					tg.Children.Add(new ScaleTransform());
					tg.Children.Add(new TranslateTransform());
				}
				child.Arrange(new Rect(
					0
					, 0
					, child.DesiredSize.Width
					, child.DesiredSize.Height
					));
				totalChildWidth += child.DesiredSize.Width;
				totalChildHeight += child.DesiredSize.Height;
			}

			// Runs after the totals are complete, because UpdateChildren divides by them.
			UpdateChildren();

			return finalSize;
		}

		private void UpdateChildren()
		{
			if (Children == null || Children.Count == 0) return;

			// Set before any animation starts, so pointer moves during the update and its
			// animations do not queue another arrange.
			animating = true;
			bool horiz = Orientation == Orientation.Horizontal;
			// Equal slot per child under ScaleToFit. For example, a width of 400 with 4 children
			// gives 100.
			double avgHeight = ourSize.Height / Children.Count;
			double avgWidth = ourSize.Width / Children.Count;

			// The factor that makes natural lengths fill the panel. For example, with a width of
			// 400 and children totalling 200, it is 2.
			double hz = ourSize.Width / totalChildWidth;
			double vz = ourSize.Height / totalChildHeight;

			// figure out which child we're mousing over
			UIElement prev = null;
			UIElement current = null;
			UIElement next = null;
			double horizOffset = 0;
			double vertOffset = 0;
			double relativeX = 0;
			double relativeY = 0;
			double mouseOffsetS = 0;
			if (IsMouseOver)
			{
				double mouseX = Mouse.GetPosition(this).X;
				double mouseY = Mouse.GetPosition(this).Y;

				// Walks the slots until the slot end passes the pointer. For example, with 4 slots
				// of 100 and mouseX 150, current is the second child, prev the first and next the
				// third. horizOffset is 100 and the loop stops after next. If the pointer lies
				// past every slot, current stays null and prev is the last child.
				foreach (UIElement child in Children)
				{
					if (current == null)
					{
						horizOffset = relativeX;
						vertOffset = relativeY;
					}
					relativeX += ScaleToFit ? avgWidth : child.DesiredSize.Width * hz;
					relativeY += ScaleToFit ? avgHeight : child.DesiredSize.Height * vz;
					if (horiz)
					{
						if (mouseX < relativeX && current == null)
							current = child;
					}
					else
					{
						if (mouseY < relativeY && current == null)
							current = child;
					}
					if (current == null)
						prev = child;
					if (next == null && current != child && current != null)
					{
						next = child;
						break;
					}
				}

				// Fraction of the way through the hovered slot. In the example, (150 - 100) / 100
				// = 0.5.
				if (current != null)
				{
					if (horiz)
						mouseOffsetS = (mouseX - horizOffset) / (ScaleToFit ? avgWidth : current.DesiredSize.Width * hz);
					else
						mouseOffsetS = (mouseY - vertOffset) / (ScaleToFit ? avgHeight : current.DesiredSize.Height * vz);
				}
			}

			double currentZoom = Zoom;

			// compute the scale for each child
			double prevScale = 0;
			// Counts the extra scale units beyond 1 that the magnified children add. In the middle
			// case, prev adds (Zoom-1)(1-s) and next adds (Zoom-1)s, which sum to Zoom-1. With
			// Zoom 2, the total is 2. With the pointer outside the panel, every term is 0.
			if (current != null)
				prevScale += currentZoom-1;
			if (prev == null)
				prevScale += next == null ? 0 : mouseOffsetS * (currentZoom-1);
			else if (next == null)
				prevScale += (currentZoom-1) * (1 - mouseOffsetS);
			else
				prevScale += currentZoom-1;


			// Dividing by N + extra keeps the slots summing to N. For example, with N=4, Zoom 2
			// and s 0.5: prevSc 1, currentSc about 1.333, nextSc 1 and normalSc about 0.667, which
			// add up to 4.
			double prevSc = (Children.Count * (1 + (currentZoom-1) * (1 - mouseOffsetS))) / (Children.Count + prevScale);
			double currentSc = (currentZoom * Children.Count) / (Children.Count + prevScale);
			double nextSc = (Children.Count * (1 + (currentZoom-1) * mouseOffsetS)) / (Children.Count + prevScale);
			double normalSc = (Children.Count) / (Children.Count + prevScale);

			// animate each child
			if(!ScaleToFit && IsMouseOver)
			{
				if (horiz)
				{
					double scaledWidth = 0;
					double scaledChildSumWidth = 0;
					if (prev != null)
					{
						scaledWidth += prevSc * prev.DesiredSize.Width * hz;
						scaledChildSumWidth += prev.DesiredSize.Width;
					}
					if (current != null)
					{
						scaledWidth += currentSc * current.DesiredSize.Width * hz;
						scaledChildSumWidth += current.DesiredSize.Width;
					}
					if (next != null)
					{
						scaledWidth += nextSc * next.DesiredSize.Width * hz;
						scaledChildSumWidth += next.DesiredSize.Width;
					}
					double normalSum = (totalChildWidth - scaledChildSumWidth) * hz * normalSc;
					// The result is normalSc = (panel width - scaledWidth) / ((totalChildWidth -
					// scaledChildSumWidth) * hz).
					normalSc *= (ourSize.Width - scaledWidth) / normalSum;
				}
				else
				{
					double scaledHeight = 0;
					double scaledChildSumHeight = 0;
					if (prev != null)
					{
						scaledHeight += prevSc * prev.DesiredSize.Height * vz;
						scaledChildSumHeight += prev.DesiredSize.Height;
					}
					if (current != null)
					{
						scaledHeight += currentSc * current.DesiredSize.Height * vz;
						scaledChildSumHeight += current.DesiredSize.Height;
					}
					if (next != null)
					{
						scaledHeight += nextSc * next.DesiredSize.Height * vz;
						scaledChildSumHeight += next.DesiredSize.Height;
					}
					double normalSum = (totalChildHeight - scaledChildSumHeight) * vz * normalSc;
					normalSc *= (ourSize.Height - scaledHeight) / normalSum;
				}
			}


			// save current scale and position information for each child
			relativeX = 0;
			relativeY = 0;

			// if we just start/stopped mousing, start animating
			double duration = 0;
			// Animation only when the pointer has just entered or left; updates during hovering
			// apply immediately.
			if (wasMouseOver != IsMouseOver)
				duration = AnimationMilliseconds;

			foreach (UIElement child in Children)
			{
				double sc = normalSc;
				if (child == prev)
					sc = prevSc;
				else if (child == current)
					sc = currentSc;
				else if (child == next)
					sc = nextSc;
				// Gives every child the same base slot whatever its natural size. A child of zero
				// length, such as a collapsed one, keeps its scale.
				if (ScaleToFit)
				{
					// Converts the slot scale into a scale of the child's own size. For example, a
					// 50-wide child in a 100 slot with a slot scale of 1.333 gets about 2.667.
					if (horiz)
						sc *= child.DesiredSize.Width > 0 ? avgWidth / child.DesiredSize.Width : 1;
					else
						sc *= child.DesiredSize.Height > 0 ? avgHeight / child.DesiredSize.Height : 1;
				}
				else
				{
					if (horiz)
						sc *= hz;
					else
						sc *= vz;
				}

				// Each child starts where the previous rendered child ended, because the offset
				// advances by the desired length times the final scale.
				if (horiz)
				{
					AnimateTo(child
						, relativeX
						, TopOrLeft ? 0 : ourSize.Height - child.DesiredSize.Height
						, sc
						, duration
						);
					relativeX += child.DesiredSize.Width * sc;
				}
				else
				{
					AnimateTo(child
						, TopOrLeft ? 0 : ourSize.Width - child.DesiredSize.Width
						, relativeY
						, sc
						, duration
						);
					relativeY += child.DesiredSize.Height * sc;
				}
			}

			// Recorded last, so the next update can tell whether hover state changed.
			wasMouseOver = IsMouseOver;
		}

		/// <summary>
		/// Expects the TransformGroup built in ArrangeOverride on every child.
		/// </summary>
		private void AnimateTo(UIElement child, double x, double y, double s, double duration)
		{
			TransformGroup tg = (TransformGroup)child.RenderTransform;
			ScaleTransform scaler = (ScaleTransform)tg.Children[0];
			TranslateTransform translater = (TranslateTransform)tg.Children[1];
			// Passing null removes running animations so the local values assigned next become
			// visible; the flag is then cleared at once.
			if (duration == 0)
			{
				translater.BeginAnimation(TranslateTransform.XProperty, null);
				translater.BeginAnimation(TranslateTransform.YProperty, null);
				scaler.BeginAnimation(ScaleTransform.ScaleXProperty, null);
				scaler.BeginAnimation(ScaleTransform.ScaleYProperty, null);
				translater.X = x;
				translater.Y = y;
				scaler.ScaleX = s;
				scaler.ScaleY = s;
				animation_Completed(null, null);
			}
			else
			{
				// Only the X animation carries the completion handler, so animating clears when
				// that one ends.
				translater.BeginAnimation(TranslateTransform.XProperty, MakeAnimation(x, duration, new EventHandler(animation_Completed)));
				translater.BeginAnimation(TranslateTransform.YProperty, MakeAnimation(y, duration));
				scaler.BeginAnimation(ScaleTransform.ScaleXProperty, MakeAnimation(s, duration));
				scaler.BeginAnimation(ScaleTransform.ScaleYProperty, MakeAnimation(s, duration));
			}
		}

		private DoubleAnimation MakeAnimation(double to, double duration)
		{
			return MakeAnimation(to, duration, null);
		}

		/// <summary>
		/// Only To is set, so each animation starts from the property's current value. It spends
		/// 20% of the time accelerating and 70% decelerating.
		/// </summary>
		private DoubleAnimation MakeAnimation(double to, double duration, EventHandler endEvent)
		{
			DoubleAnimation animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds(duration));
			animation.AccelerationRatio = 0.2;
			animation.DecelerationRatio = 0.7;
			if(endEvent != null)
				animation.Completed += endEvent;
			return animation;
		}

		/// <summary>
		/// Re-enables arrange requests from pointer moves.
		/// </summary>
		private void animation_Completed(object sender, EventArgs e)
		{
			animating = false;
		}
	}
}
