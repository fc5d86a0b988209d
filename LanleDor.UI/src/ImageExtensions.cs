/*
 * Turns WPF visuals into image data: CreateImage draws an element onto a white bitmap at 96 DPI,
 * and ToJPEGBytes encodes a bitmap image as a single-frame JPEG byte array.
 */
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace LanleDor.UI
{
	public static class ImageExtensions {
		public static byte[] ToJPEGBytes(this BitmapImage image) {
			MemoryStream bytes = new MemoryStream();
			JpegBitmapEncoder encoder = new JpegBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(image));
			encoder.Save(bytes);
			return bytes.ToArray();
		}

		public static BitmapSource CreateImage(this UIElement source) {
			DrawingVisual drawingVisual = new DrawingVisual();

			double actualHeight = source.RenderSize.Height;
			double actualWidth = source.RenderSize.Width;

			// The pixel size truncates RenderSize to whole pixels and adds 20 rows; both fills
			// below cover that same taller rectangle.
			RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)actualWidth, (int)actualHeight + 20, 96, 96, PixelFormats.Pbgra32);
			VisualBrush sourceBrush = new VisualBrush(source);
			using (DrawingContext drawingContext = drawingVisual.RenderOpen()) {
				// White is drawn first so transparent parts of the element come out white in the
				// bitmap.
				drawingContext.DrawRectangle(
					Brushes.White,
					null,
					new Rect(
						new Point(0, 0),
						new Point(actualWidth, actualHeight + 20)
					)
				);
				drawingContext.DrawRectangle(
					sourceBrush,
					null,
					new Rect(
						new Point(0, 0),
						new Point(actualWidth, actualHeight + 20)
					)
				);
			}
			renderTarget.Render(drawingVisual);
			return renderTarget;
		}
	}
}
