using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines the behavior that can be applied to a list box.
    /// </summary>
    public static class ListBoxBehavior
    {
        /// <summary>
        /// The two properties are independent. Each one subscribes its handler when set true and
        /// unsubscribes it when set false.
        /// </summary>
        public static DependencyProperty SelectFirstOnLoadProperty = DependencyProperty.RegisterAttached("SelectFirstOnLoad", typeof(bool), typeof(ListBoxBehavior), new UIPropertyMetadata(false, OnSelectFirstOnLoadPropertyChanged));
        public static DependencyProperty UnselectItemOnClickProperty = DependencyProperty.RegisterAttached("UnselectItemOnClick", typeof(bool), typeof(ListBoxBehavior), new UIPropertyMetadata(false, OnUnselectItemOnClickPropertyChanged));

        public static bool GetSelectFirstOnLoad(ListBox listBox)
        {
            return (bool)listBox.GetValue(SelectFirstOnLoadProperty);
        }
        public static void SetSelectFirstOnLoad(ListBox listBox, bool value)
        {
            listBox.SetValue(SelectFirstOnLoadProperty, value);
        }

        public static bool GetUnselectItemOnClick(ListBox listBox)
        {
            return (bool)listBox.GetValue(UnselectItemOnClickProperty);
        }
        public static void SetUnselectItemOnClick(ListBox listBox, bool value)
        {
            listBox.SetValue(UnselectItemOnClickProperty, value);
        }

        /// <summary>
        /// Handles the <see cref="SelectFirstOnLoadProperty"/> changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnSelectFirstOnLoadPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // if the sender object is not of type ListBox, then return
            if (!(sender is ListBox))
                return;

            // otherwise, cast to list box
            ListBox listBox = sender as ListBox;

            // get the value of the SelectFirstOnLoad property; set
            // the appropriate loaded event handler
            bool newValue = GetSelectFirstOnLoad(listBox);
            // Loaded can fire more than once, and the first item is selected again each time.
            if (newValue)
                listBox.Loaded += new RoutedEventHandler(OnSelectFirstOnLoaded);
            else
                listBox.Loaded -= new RoutedEventHandler(OnSelectFirstOnLoaded);
        }

        private static void OnUnselectItemOnClickPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // if the sender object is not of type ListBox, then return
            if (!(sender is ListBox))
                return;

            // otherwise, cast to list box
            ListBox listBox = sender as ListBox;

            // get the value of the UnselectItemOnClick property; set
            // the appropriate mouse button up event handler
            bool newValue = GetUnselectItemOnClick(listBox);
            if (newValue)
                listBox.MouseLeftButtonUp += new MouseButtonEventHandler(OnUnselectItemOnClick);
            else
                listBox.MouseLeftButtonUp -= new MouseButtonEventHandler(OnUnselectItemOnClick);
        }

        /// <summary>
        /// Handles the <see cref="SelectFirstOnLoadProperty"/> loaded event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnSelectFirstOnLoaded(object sender, RoutedEventArgs e)
        {
            // if the sender object is not of type ListBox, then return
            if (!(e.OriginalSource is ListBox))
                return;

            // select the first item in the ListBox
            ListBox listBox = e.OriginalSource as ListBox;
            // An empty list leaves the selection as it is.
            if (listBox.Items.Count > 0)
                listBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Every left-button release that reaches the list box clears the selection, not only
        /// clicks on an item that is already selected.
        /// </summary>
        private static void OnUnselectItemOnClick(object sender, MouseButtonEventArgs e)
        {
            // if the sender object is not of type ListBox, then return
            if (!(e.Source is ListBox))
                return;

            // unselect the item
            ListBox listBox = e.Source as ListBox;
            // -1 means no item is selected, and SelectedItem becomes null.
            listBox.SelectedIndex = -1;
        }
    }
}
