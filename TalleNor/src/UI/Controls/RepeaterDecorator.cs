/*
 * Draws its single child as a grid of Rows by Columns copies. Measuring multiplies the child's
 * size by the counts. Arranging places the real child in the top-left cell, and rendering paints a
 * VisualBrush of the child into every cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalleNor.UI.Controls
{
    public class RepeaterDecorator : Decorator
    {
        private int _rows = 1;
        private int _cols = 1;

        public int Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                // The desired size and the child's cell depend on Rows and Columns too.
                InvalidateMeasure();
                InvalidateVisual();
            }
        }

        public int Columns
        {
            get { return _cols; }
            set
            {
                _cols = value;
                InvalidateMeasure();
                InvalidateVisual();
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (Child == null)
                return new Size(0, 0);

            Child.Measure(constraint);
            // A 50x20 child with 3 columns and 2 rows asks for 150x40.
            return new Size(Child.DesiredSize.Width * _cols, Child.DesiredSize.Height * _rows);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Child == null)
                return new Size(0, 0);

            // The child gets exactly one cell: the final size split evenly by the counts.
            Child.Arrange(new Rect(0, 0, arrangeSize.Width / _cols, arrangeSize.Height / _rows));
            return arrangeSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            VisualBrush brush = new VisualBrush(Child);
            double w = this.ActualWidth / _cols;
            double h = this.ActualHeight / _rows;

            for (int j = 0; j < _rows; j++)
            {
                for (int i = 0; i < _cols; i++)
                {
                    // Cell (i, j) starts at w*i, h*j, so the copies tile the whole ActualWidth by
                    // ActualHeight.
                    drawingContext.DrawRectangle(brush, null, new Rect(w * i, h * j, w, h));
                }
            }
        }
    }
}
