/*
 * Extends the WPF ListView with column auto-fitting and header-click sorting for a GridView view.
 * Once the control has loaded, it hooks size changes to AutoFitHeaders. It also catches clicks
 * bubbling up from any button inside it and uses the button's CommandParameter string as the
 * property to sort by. The sort field remembers the last sort, so clicking the same property again
 * flips its direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace LanleDor.UI
{
	public class ListView : System.Windows.Controls.ListView {
		private SortDescription sort = new SortDescription("", ListSortDirection.Ascending);

		public ListView() {
			Loaded += new RoutedEventHandler(ListView_Loaded);
		}

		private void ListView_Loaded(object sender, EventArgs e) {
			SizeChanged += new SizeChangedEventHandler(ListView_SizeChanged);
			this.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent,
				new RoutedEventHandler(ListView_Sort)
			);
			AutoFitHeaders();
			// Removing the handler keeps a later Loaded from attaching the size and click handlers
			// a second time.
			Loaded -= new RoutedEventHandler(ListView_Loaded);
		}

		private void ListView_SizeChanged(object sender, SizeChangedEventArgs e) {
			AutoFitHeaders();
		}

		private void ListView_Sort(object sender, RoutedEventArgs e) {
			try {
				ButtonBase button = e.OriginalSource as ButtonBase;
				string propertyName = button.CommandParameter as string;
				if (string.IsNullOrEmpty(propertyName) == false) Sort(propertyName);
			}
			catch (Exception exception) { LanleDor.Diagnostics.ErrorReporting.GetResponse(exception); }
		}

		public bool IsFirstColumnCommandColumn { get; set; }

		// adjusts widths of columns to take up the resized listview area; only a GridView is supported
		public void AutoFitHeaders() {
			// A View that is not a GridView throws, and this applies inside the Loaded and
			// SizeChanged handlers too.
			if (View is GridView) {
				GridView gridView = View as GridView;
				if (IsFirstColumnCommandColumn) {
					// A command first column keeps its own width, and 30 pixels are always held
					// back; e.g. ActualWidth 630, first column 60 and four columns give (630 - 60
					// - 30) / 3 = 180 for each other column.
					double desiredColumnWidth = (this.ActualWidth - gridView.Columns[0].Width - 30) / (gridView.Columns.Count - 1);
					if (desiredColumnWidth > 0) {
						for (int i = 1; i < gridView.Columns.Count; i++) gridView.Columns[i].Width = desiredColumnWidth;
					}
				}
				else {
					double desiredColumnWidth = (this.ActualWidth - 30) / gridView.Columns.Count;
					if (desiredColumnWidth > 0) {
						foreach (var column in gridView.Columns) column.Width = desiredColumnWidth;
					}
				}
			}
			else throw new InvalidOperationException("Property 'View' is not of type 'GridView'.");
		}

		public void Sort(string propertyName) {
			ListSortDirection sortDirection = ListSortDirection.Ascending;
			// The starting sort has an empty name, so the first sort of any property is ascending;
			// the same name again flips the direction, and a new name starts ascending.
			if (propertyName.Equals(sort.PropertyName)) {
				sortDirection = sort.Direction == ListSortDirection.Ascending ?
					ListSortDirection.Descending : ListSortDirection.Ascending;
			}
			Sort(propertyName, sortDirection);
		}

		public void Sort(string propertyName, ListSortDirection sortDirection) {
			var view = (System.Windows.Data.CollectionView)
				System.Windows.Data.CollectionViewSource.GetDefaultView(ItemsSource);
			// Only one sort description is kept on the ItemsSource default view, and it is stored
			// so the one-argument overload can toggle it.
			sort = new SortDescription(propertyName, sortDirection);
			view.SortDescriptions.Clear();
			view.SortDescriptions.Add(sort);
		}
	}
}
