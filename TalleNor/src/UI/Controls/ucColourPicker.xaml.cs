/*
 * Lets the user pick a colour by dragging over an image, moving four channel sliders or clicking
 * swatch rectangles. The image's pixels are copied into a grid of RGB values, and the x_adj and
 * y_adj factors convert between canvas coordinates and pixel indices. Dragging reads the pixel
 * under the pointer, while slider changes search the grid for a matching pixel and move the marker
 * there. Every path sets SelectedColour, whose setter writes the value back to the sliders and
 * preview and raises PropertyChanged. The shared _bFindColour flag stops slider writes from
 * feeding back into the colour, and stops the search from moving the marker during a drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace TalleNor.UI.Controls
{
	/// <summary>
	/// Interaction logic for ucColourPicker.xaml
	/// </summary>
	public partial class ucColourPicker : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Used both as the per-channel tolerance in the near-match search and as the offset
		/// subtracted from a point to place the marker ellipse's top-left corner.
		/// </summary>
		const int NEAR_COLOUR_MATCH = 5;

		private bool _bMouseDown = false;
		private double x_adj;
		private double y_adj;
		private Color selectedColour = Colors.White;
		/// <summary>
		/// When false, s_ValueChanged ignores slider changes and UpdateBindings skips the pixel
		/// search.
		/// </summary>
		private bool _bFindColour = true;

		class RGB
		{
			public int R { get; set; }
			public int G { get; set; }
			public int B { get; set; }
		}

		public ucColourPicker()
		{
			InitializeComponent();

			this.Loaded += new RoutedEventHandler(ucColourPicker_Loaded);

			// Bindings in the XAML resolve against this control's own properties.
			this.DataContext = this;	// for properties...
		}

		public ImageSource ColourPickerImage
		{
			get { return this.ColourImage.Source; }
			set { this.ColourImage.Source = value; 
				// The cache is rebuilt before UpdateBindings, so the search runs over the new
				// image's pixels.
				this.ColourImage.UpdateLayout(); FillRGBCache(); UpdateBindings();}
		}

		void ucColourPicker_Loaded(object sender, RoutedEventArgs e)
		{
			FillRGBCache();
		}

		/// <summary>
		/// Indexed [x, y] in image pixels; null until the first fill, and 0 by 0 when the image is
		/// not a BitmapSource.
		/// </summary>
		RGB[,] cached;

		private void FillRGBCache()
		{
			BitmapSource source = this.ColourImage.Source as BitmapSource;

			if (source == null)
			{
				cached = new RGB[0, 0];
				return;
			}

			try
			{
				int width = source.PixelWidth;
				int height = source.PixelHeight;

				int bytesPerPixel = (source.Format.BitsPerPixel / 8);

				// Rows are taken as packed with no padding, so 100 pixels at 32 bits gives 400
				// bytes per row.
				int stride = width * bytesPerPixel;
				
				byte[] pixelBits = new byte[height * stride];
				cached = new RGB[width, height];

				source.CopyPixels(pixelBits, stride, 0);

				int x, y, index;
				byte B, G, R, A;

				for (x = 0; x < width; x++)
				{
					for (y = 0; y < height; y++)
					{
						try
						{
							// Bytes are read in blue, green, red, alpha order; alpha is not kept.
							index = y * stride + x * bytesPerPixel;
							B = pixelBits[index + 0];
							G = pixelBits[index + 1];
							R = pixelBits[index + 2];
							A = pixelBits[index + 3];

							cached[x, y] = new RGB()
							{
								R = R,
								B = B,
								G = G,
							};
						}
						catch { }
					}
				}

				// With no canvas size, the factors are left at zero, and the next drag or search
				// recomputes them.
				if (cnvImage.Width > 0 && cnvImage.Height > 0)
				{
					CalcAdjustments();
				}
				else
				{
					x_adj = 0;
					y_adj = 0;
				}

			}
			catch { }
		}

		/// <summary>
		/// Divides the highest pixel index by the canvas size. A 256-pixel image on a 128-wide
		/// canvas gives 255/128 ≈ 1.99, so pointer x 64 reads pixel 127.
		/// </summary>
		private void CalcAdjustments()
		{
			x_adj = cached.GetUpperBound(0) / this.cnvImage.Width;
			y_adj = cached.GetUpperBound(1) / cnvImage.Height;
		}

		public Color SelectedColour
		{
			get { return this.selectedColour; }
			set 
			{
				// An equal value changes nothing and raises no event.
				if (this.selectedColour != value)
				{
					this.selectedColour = value;

					this.UpdateBindings();
					OnPropertyChanged("SelectedColour");
				}
			}
		}

		private void Canvas_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			_bMouseDown = true;
			// The capture brings the MouseUp here even when the button is released outside.
			cnvImage.CaptureMouse();
			// A single click selects the colour under the pointer, the same as a drag.
			Canvas_MouseMove(sender, e);
		}

		private void UpdateBindings()
		{
			// Clearing the flag stops each of the four slider writes from rebuilding
			// SelectedColour from partly updated sliders.
			bool bFind = _bFindColour;
			_bFindColour = false;

			this.sRed.Value = SelectedColour.R;
			this.sGreen.Value = SelectedColour.G;
			this.sBlue.Value = SelectedColour.B;
			this.sAlpha.Value = selectedColour.A;

			_bFindColour = bFind;

			if (_bFindColour)
			{
				FindColour();
			}

			this.rPreview.Fill = new SolidColorBrush(this.SelectedColour);
		}

		private void Canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (!_bMouseDown) return;

			try
			{
				if (x_adj <= 0 || y_adj <= 0)
				{
					CalcAdjustments();
				}

				double x = System.Windows.Input.Mouse.GetPosition(cnvImage).X;
				double y = System.Windows.Input.Mouse.GetPosition(cnvImage).Y;

				// Keeps the pixel index inside the grid; at x equal to the canvas width, the index
				// becomes the upper bound.
				if (x < 0) x = 0;
				if (y < 0) y = 0;
				if (x > cnvImage.Width) x = (int)cnvImage.Width;
				if (y > cnvImage.Height) y = (int)cnvImage.Height;

				int xAdj = (int)(x * x_adj);
				int yAdj = (int)(y * y_adj);

				this.ellipsePixel.SetValue(Canvas.LeftProperty, x - NEAR_COLOUR_MATCH);
				this.ellipsePixel.SetValue(Canvas.TopProperty, y - NEAR_COLOUR_MATCH);
				this.cnvImage.InvalidateVisual();

				// Keeps UpdateBindings from moving the marker away from the pointer. The finally
				// block restores the flag even if the lookup throws.
				this._bFindColour = false;
				var rgb = cached[xAdj, yAdj];
				// Alpha comes from the slider because the cache holds no alpha.
				this.SelectedColour = Color.FromArgb((byte)sAlpha.Value, (byte)rgb.R, (byte)rgb.G, (byte)rgb.B);
			}
			catch { }
			finally
			{
				this._bFindColour = true;
			}
		}

		private void Canvas_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			_bMouseDown = false;
			cnvImage.ReleaseMouseCapture();
		}

		private void s_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (!(this.IsLoaded)) return;
			if (!_bFindColour) return;
			this.SelectedColour = Color.FromArgb((byte)sAlpha.Value, (byte)sRed.Value, (byte)sGreen.Value, (byte)sBlue.Value);
			FindColour();
		}	

		/// <summary>
		/// Scans column by column for the first pixel that exactly matches the sliders, then for
		/// the first near match, and places the marker there.
		/// </summary>
		private void FindColour()
		{
			try
			{
				// finds the right pixel in the image...
				if (cached == null) FillRGBCache();

				if (x_adj <= 0 || y_adj <= 0)
				{
					CalcAdjustments();
				}

				int x_max = cached.GetUpperBound(0);
				int y_max = cached.GetUpperBound(1);

				for (int x = 0; x <= x_max; x++)
				{
					for (int y = 0; y <= y_max; y++)
					{
						// Dividing a pixel index by the factor inverts the drag mapping: pixel 127
						// with a factor of 1.99 gives canvas position 63.
						if (cached[x, y].R == sRed.Value && cached[x, y].G == sGreen.Value && cached[x, y].B == sBlue.Value)
						{
							// we have a match
							x = (int)(x / x_adj);
							y = (int)(y / y_adj);

							this.ellipsePixel.SetValue(Canvas.LeftProperty, (double)(x - NEAR_COLOUR_MATCH));
							this.ellipsePixel.SetValue(Canvas.TopProperty, (double)(y - NEAR_COLOUR_MATCH));

							return;
						}
					}
				}

				// find close matches...
				for (int x = 0; x <= x_max; x++)
				{
					for (int y = 0; y <= y_max; y++)
					{
						// Each channel must differ by less than 5, so a slider value of 100
						// accepts 96 through 104.
						if (Math.Abs(cached[x, y].R - sRed.Value) < NEAR_COLOUR_MATCH &&
							Math.Abs(cached[x, y].G - sGreen.Value) < NEAR_COLOUR_MATCH &&
							Math.Abs(cached[x, y].B - sBlue.Value) < NEAR_COLOUR_MATCH)
						{
							// we have a match
							x = (int)(x / x_adj);
							y = (int)(y / y_adj);

							this.ellipsePixel.SetValue(Canvas.LeftProperty, (double)(x - NEAR_COLOUR_MATCH));
							this.ellipsePixel.SetValue(Canvas.TopProperty, (double)(y - NEAR_COLOUR_MATCH));

							return;
						}
					}
				}
			}
			catch { }
		}

		private void Rectangle_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;
			if (rect == null) return;
			SolidColorBrush b = rect.Fill as SolidColorBrush;
			if (b == null) return;

			// Going through the setter updates the sliders, the preview and the marker.
			this.SelectedColour = b.Color;

		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name)
		{
			// Copying the delegate first means a handler removed after the check is not invoked
			// through null.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}


	}
}
