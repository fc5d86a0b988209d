/*
 * Converts a System.Drawing icon into a WPF ImageSource by building a bitmap source from the
 * icon's native handle, using the whole icon at its own size.
 */
using System.Drawing;
using System.Windows.Media;
using LanleDor.UI.Printing;
using System.Windows.Interop;
using System.Windows;

namespace LanleDor.UI
{
    public static class IconExtensions
    {
        public static ImageSource ToImageSource(this Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(
                            icon.Handle,
                            Int32Rect.Empty,
                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
