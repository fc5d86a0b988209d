/*
 * Re-reads an ItemsControl's bound ItemsSource from its source; an unbound control is left
 * unchanged.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace LanleDor.UI
{
	public static class ItemsControlExtensions
	{
		public static void ForceBind(this ItemsControl control) {
			BindingExpression binding = control.GetBindingExpression(
				ItemsControl.ItemsSourceProperty
			);
			if (binding != null)
				binding.UpdateTarget();
		}
	}
}
