/*
 * Provides two attached boolean properties for text boxes. FocusOnLoad focuses the box and selects
 * its text when it loads, and SelectAllOnFocus selects all text each time the box gets focus.
 * Setting either to true subscribes a shared static handler, and setting it to false unsubscribes
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines the behavior that can be applied to a text box.
    /// </summary>
    public static class TextBoxBehavior
    {
        /// <summary>
        /// Defines the FocusOnLoad dependancy property.
        /// This property is used to focus a text box on loaded event.
        /// </summary>
        public static readonly DependencyProperty FocusOnLoadProperty =
            DependencyProperty.RegisterAttached("FocusOnLoad", typeof(bool), typeof(TextBoxBehavior), 
            new PropertyMetadata(default(bool), FocusOnLoad_PropertyChanged));

        /// <summary>
        /// Defines the SelectAllOnFocus dependancy property.
        /// This property is used to select all text on focus (if set).
        /// </summary>
        public static readonly DependencyProperty SelectAllOnFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnFocus", typeof(bool), typeof(TextBoxBehavior),
            new PropertyMetadata(default(bool), SelectAllOnFocus_PropertyChanged));

        /// <summary>
        /// The accessors accept any DependencyObject, but only a TextBox gets behavior from the
        /// value; on other elements it is stored and ignored.
        /// </summary>
        public static bool GetFocusOnLoad(DependencyObject obj)
        {
            return (bool)obj.GetValue(FocusOnLoadProperty);
        }
        public static void SetFocusOnLoad(DependencyObject obj, bool value)
        {
            obj.SetValue(FocusOnLoadProperty, value);
        }
        public static bool GetSelectAllOnFocus(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectAllOnFocusProperty);
        }
        public static void SetSelectAllOnFocus(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectAllOnFocusProperty, value);
        }

        /// <summary>
        /// The callback fires only when the value actually changes, so setting true twice does not
        /// attach a second handler.
        /// </summary>
        private static void FocusOnLoad_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;

                bool newValue = (bool)e.NewValue;

                // Removal works with a new delegate because delegates to the same static method
                // compare equal.
                if (newValue)
                    textBox.Loaded += new RoutedEventHandler(TextBox_Loaded);
                else
                    textBox.Loaded -= new RoutedEventHandler(TextBox_Loaded);
            }
        }
        private static void SelectAllOnFocus_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;

                bool newValue = (bool)e.NewValue;

                if (newValue)
                    textBox.GotFocus += new RoutedEventHandler(TextBox_GotFocus);
                else
                    textBox.GotFocus -= new RoutedEventHandler(TextBox_GotFocus);
            }
        }

        private static void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is TextBox))
                return;

            TextBox textBox = e.OriginalSource as TextBox;

            // The property is read again at load time rather than relying on the subscription
            // alone.
            if (GetFocusOnLoad(textBox))
            {
                // Focusing raises GotFocus first, so with SelectAllOnFocus also set the text is
                // selected twice, with the same result.
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private static void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles, so the handler acts only when the text box itself is where focus
            // landed.
            if (!(e.OriginalSource is TextBox))
                return;

            TextBox textBox = e.OriginalSource as TextBox;

            if (GetSelectAllOnFocus(textBox))
                textBox.SelectAll();
        }
    }
}
