using System.Windows.Controls.Primitives;

namespace LanleDor.UI
{
	public static class SelectorExtensions
	{
		public static bool IsItemSelected(this Selector selector) {
			// A SelectedIndex of -1 means nothing is selected.
			return selector.SelectedIndex > -1;
		}
	}
}
