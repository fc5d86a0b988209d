/*
 * Attached property that, when true, makes pressing Return push a TextBox's Text binding to its
 * source at once, whatever the binding's update trigger. Setting it true subscribes a static
 * PreviewKeyDown handler; setting it false removes that handler. The handler acts only for TextBox
 * senders and only on their Text binding.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls;

namespace LanleDor.UI.Input
{
    public static class InputBindingsManager
    {
        public static readonly DependencyProperty UpdateSourceOnEnterProperty =
            DependencyProperty.RegisterAttached(
                "UpdateSourceOnEnter",
                typeof(bool), typeof(InputBindingsManager),
                new PropertyMetadata(false, OnUpdateSourceOnEnterPropertyChanged));

        public static void SetUpdateSourceOnEnter(DependencyObject obj, bool value)
        {
            obj.SetValue(UpdateSourceOnEnterProperty, value);
        }

        public static bool GetUpdateSourceOnEnter(DependencyObject obj)
        {
            return (bool)obj.GetValue(UpdateSourceOnEnterProperty);
        }

        private static void OnUpdateSourceOnEnterPropertyChanged(
            DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is UIElement element)
            {
                // The handler is static and captures nothing. The callback fires only when the
                // value actually changes, so setting true twice cannot subscribe twice.
                if ((bool)e.NewValue)
                    element.PreviewKeyDown += HandlePreviewKeyDown;
                else
                    element.PreviewKeyDown -= HandlePreviewKeyDown;
            }
        }

        private static void HandlePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var input = sender as DependencyObject;
                BindingExpression bindingExpression = null;

                if (input != null)
                {
                    // Other element types leave the expression null, so Return does nothing for
                    // them.
                    if (input is TextBox)
                        bindingExpression = BindingOperations.GetBindingExpression(input, TextBox.TextProperty);

                    // e.Handled stays false, so Return still reaches the control and later
                    // handlers.
                    bindingExpression?.UpdateSource();
                }
            }
        }
    }
}
