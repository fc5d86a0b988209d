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
            // visual child; otherwise returns null.
            Border child = VisualTreeHelper.GetChild(obj, 0) as Border;
            if (child != null)
              return child.Child as ScrollViewer;

            return null;
        }
    }
}
