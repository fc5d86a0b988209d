using System.Windows;
using System.Windows.Controls;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines the behavior that can be applied to a combo box.
    /// </summary>
    public static class ComboBoxBehavior
    {
        /// <summary>
        /// Defaults to false. Setting it true subscribes to Loaded and setting it false
        /// unsubscribes. WPF calls the change callback only when the value really changes, so
        /// setting true twice does not subscribe twice.
        /// </summary>
        public static DependencyProperty SelectFirstOnLoad = DependencyProperty.RegisterAttached("SelectFirstOnLoad", typeof(bool), typeof(ComboBoxBehavior), new UIPropertyMetadata(false, OnSelectFirstOnLoadChanged));

        public static bool GetSelectFirstOnLoad(ComboBox obj)
        {
            return (bool)obj.GetValue(SelectFirstOnLoad);
        }
        public static void SetSelectFirstOnLoad(ComboBox obj, bool value)
        {
            obj.SetValue(SelectFirstOnLoad, value);
        }

        /// <summary>
        /// Handle the <see cref="SelectFirstOnLoad"/> dependency property changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnSelectFirstOnLoadChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // if the sender object is not of type ComboBox, then return
            if (!(sender is ComboBox))
                return;

            // get the ComboBox
            ComboBox comboBox = sender as ComboBox;

            // get the value of the SelectFirstOnLoad property
            bool newValue = GetSelectFirstOnLoad(comboBox);

            // set the appropriate event
            if (newValue)
                comboBox.Loaded += new RoutedEventHandler(OnSelectFirstOnLoaded);
            else
                comboBox.Loaded -= new RoutedEventHandler(OnSelectFirstOnLoaded);
        }

        /// <summary>
        /// Handle the <see cref="SelectFirstOnLoad"/> Loaded event. This
        /// will set the ComboBox's SelectedIndex to zero.
        /// </summary>
        private static void OnSelectFirstOnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded is a direct event, so OriginalSource is the combo box the handler was
            // attached to.
            if (!(e.OriginalSource is ComboBox))
                return;

            // An empty list leaves the selection as it is. Loaded can fire again when the control
            // is re-added to the tree, and each time the first item is selected again.
            ComboBox comboBox = e.OriginalSource as ComboBox;

            // select the first item in the ComboBox if
            // items are available
            if (comboBox.Items.Count > 0)
                comboBox.SelectedIndex = 0;
        }
    }
}
