/*
 * Draws a selection rectangle over the adorned element, filled with translucent blue (alpha 64 of
 * 255) and edged with a 2-unit dash-dot LightSteelBlue pen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace TalleNor.UI.Controls
{
    public class SelectAdorner : Adorner
    {
        private Brush _brush = new SolidColorBrush(Color.FromArgb(64, 0, 0, 255));
        public Brush FillBrush
        {
            get 
            { return _brush; }
            set
            {
                _brush = value;
                // Invalidating makes OnRender run again with the new brush.
                this.InvalidateVisual();
            }
        }

        private Pen _pen = new Pen(Brushes.LightSteelBlue, 2);
        public Pen EdgePen
        {
            get
            { return _pen; }
            set
            {
                _pen = value;
                this.InvalidateVisual();
            }
        }

        public SelectAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // Replaces the solid pen from the field initializer with a dash-dot one.
            _pen = new Pen();
            _pen.Brush = Brushes.LightSteelBlue;
            _pen.Thickness = 2;
            _pen.DashStyle = DashStyles.DashDot;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle spans the adorner's DesiredSize from its own origin.
            drawingContext.DrawRectangle(_brush, _pen, new Rect(new Point(0, 0), this.DesiredSize));


            base.OnRender(drawingContext);
        }

    }
}
