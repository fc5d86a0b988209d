using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanleDor.UI
{
    public static class ControlExtensions
    {
        public static ScrollViewer FindScroll(this DependencyObject obj)
        {
            // Returns a ScrollViewer only when it sits directly inside a Border that is the first
            // visual child; otherwise, with no visual child at all included, returns null.
            Border child = VisualTreeHelper.GetChildrenCount(obj) > 0 ? VisualTreeHelper.GetChild(obj, 0) as Border : null;
            if (child != null)
              return child.Child as ScrollViewer;

            return null;
        }
    }
}
