using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace TalleNor.UI.Controls
{
    /// <summary>
    /// Adorner which draws a geometry highlighting using specific image icon in the middle. 
    /// </summary>
    public class ImageAdorner : Adorner
    {
        /// <summary>
        /// Image source to adorn with.
        /// </summary>
        ImageSource _img;
        /// <summary>
        /// Controls whether or not the visual edges of the adorner (the highlight rect) are drawn.
        /// </summary>
        public bool ShowEdges = true;

        /// <summary>
        /// Create an image adorner
        /// </summary>
        /// <param name="a">the element to adorn</param>
        /// <param name="img">the image source used for the adornment</param>
        public ImageAdorner(UIElement a, ImageSource img)
            : base(a)
        {
            _img = img;
            // Turning off hit testing lets mouse input pass through the overlay to the adorned
            // element.
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The drawing routine for this adorner.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle starts at the element's origin and uses DesiredSize, not RenderSize,
            // so it follows the measured size.
            Rect r = new Rect(AdornedElement.DesiredSize);
            // An alpha of 160 out of 255 keeps the element partly visible under the tint.
            var mask = new SolidColorBrush(Color.FromArgb(160, 100, 100, 150));
            var pen = new Pen(Brushes.Blue, 2);
            drawingContext.DrawRectangle(mask, null, r);

            // The corner ticks are 4 units long and point inward from each corner. They are drawn
            // after the mask so they sit on top of it.
            if (ShowEdges)
            {
                drawingContext.DrawLine(pen, r.TopLeft, new Point(r.TopLeft.X, r.TopLeft.Y + 4));
                drawingContext.DrawLine(pen, r.TopLeft, new Point(r.TopLeft.X + 4, r.TopLeft.Y));

                drawingContext.DrawLine(pen, r.TopRight, new Point(r.TopRight.X, r.TopRight.Y + 4));
                drawingContext.DrawLine(pen, r.TopRight, new Point(r.TopRight.X - 4, r.TopRight.Y));

                drawingContext.DrawLine(pen, r.BottomLeft, new Point(r.BottomLeft.X, r.BottomLeft.Y - 4));
                drawingContext.DrawLine(pen, r.BottomLeft, new Point(r.BottomLeft.X + 4, r.BottomLeft.Y));

                drawingContext.DrawLine(pen, r.BottomRight, new Point(r.BottomRight.X, r.BottomRight.Y - 4));
                drawingContext.DrawLine(pen, r.BottomRight, new Point(r.BottomRight.X - 4, r.BottomRight.Y));
            }

            // The image is drawn last, stretched to the full rectangle, so it covers both the mask
            // and the ticks.
            drawingContext.DrawImage(_img, r);
        }
    }
}
