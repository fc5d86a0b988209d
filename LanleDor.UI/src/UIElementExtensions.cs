using System.Windows;

namespace LanleDor.UI
{
	public static class UIElementExtensions
	{
		public static void SetVisibility(this UIElement element, bool isVisible) {
			// Hidden, unlike Collapsed, keeps the element's layout space.
			element.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;
		}
	}
}
