using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines a image button control.
    /// </summary>
    public partial class ImageButton : UserControl
    {
        /// <summary>
        /// The dependency properties exist so XAML and bindings can feed the CLR properties below.
        /// Those CLR properties are stored separately.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty;
        public static readonly DependencyProperty ImageSourceProperty;

        static ImageButton()
        {
            // The change callback copies the dependency property value into the CommandParameter
            // auto-property. Setting the CLR property directly does not update the dependency
            // property.
            ImageButton.CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ImageButton), new PropertyMetadata(null, OnCommandParameterPropertyChanged));
            ImageButton.ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null, OnImageSourcePropertyChanged));
            // Overrides IsEnabled so enabling and disabling switch the image between colour and
            // grey. No image means no change.
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledPropertyChanged)));
        }

        #region Static Events

        /// <summary>
        /// Handles the IsEnabledProperty set status change to perform
        /// the necessary image button adjustments.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnIsEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // check for the ImageButton class type
            if (sender is ImageButton)
            {
                // cast to an image button
                ImageButton button = sender as ImageButton;

                // check e.NewValue
                if (button.ImageSource != null)
                    ImageButton.ApplyGrayscale(button, Convert.ToBoolean(e.NewValue));
            }
        }

        /// <summary>
        /// Handles the CommandParameter changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnCommandParameterPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ImageButton)
            {
                // cast to an image button
                ImageButton button = sender as ImageButton;

                // set the command parameter
                button.CommandParameter = e.NewValue;
            }
        }

        /// <summary>
        /// Handles the image source changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnImageSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The image is set from the dependency property only while the inner Image is empty.
            // After that, new values are ignored apart from reapplying greyscale.
            if (sender is ImageButton)
            {
                // cast to an image button
                ImageButton button = sender as ImageButton;

                if (button.ImageSource == null)
                    button.ImageSource = e.NewValue as ImageSource;

                // apply the grayscale
                ImageButton.ApplyGrayscale(button, button.IsEnabled);
            }
        }

        /// <summary>
        /// When disabled, the current bitmap is wrapped in a Gray32Float conversion. When enabled,
        /// the original bitmap is unwrapped again.
        /// </summary>
        private static void ApplyGrayscale(ImageButton button, bool isEnabled)
        {
            // if enabled, color the button
            if (isEnabled)
            {
                // the image is grayscaled, use the source
                if (button.ImageSource is FormatConvertedBitmap)
                    button.ImageSource = ((FormatConvertedBitmap)button.ImageSource).Source;
                else if (button.ImageSource is BitmapSource)
                    return;

                // always remove the opacity mask when enabled
                button.OpacityMask = null;
            }
            else
            {
                // Image sources that are not bitmaps are reloaded from their ToString text,
                // which must therefore be a valid URI.
                BitmapSource source = null;

                // Test FormatConvertedBitmap first, because it is also a BitmapSource.
                // Returning when the image is already grey keeps repeated disabling from
                // wrapping it twice.
                if (button.ImageSource is FormatConvertedBitmap)
                    return;
                else if (button.ImageSource is BitmapSource)
                    source = (BitmapSource)button.ImageSource;
                else
                    source = new BitmapImage(new Uri(button.ImageSource.ToString()));

                // Gray32Float has no alpha channel. The original bitmap is used as an opacity
                // mask so transparent pixels stay transparent.
                button.ImageSource = new FormatConvertedBitmap(source, PixelFormats.Gray32Float, null, 0);
                button.OpacityMask = new ImageBrush(((FormatConvertedBitmap)button.ImageSource).Source);
            }
        }

        #endregion

        /// <summary>
        /// Defines the Click event.
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// Create a new image button instance.
        /// </summary>
        public ImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the left mouse button up event by raising the click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Fires on any left release over the control, even if the press began elsewhere. WPF
            // sends no mouse input to a disabled element, so a disabled button never clicks.
            this.OnClick(new RoutedEventArgs());
        }

        /// <summary>
        /// Handles the protected OnClick base class event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClick(RoutedEventArgs e)
        {
            // Click is a plain CLR event, so it does not bubble up the element tree.
            if (Click != null)
                Click(this, e);
        }

        /// <summary>
        /// Gets or sets the image source.
        /// </summary>
        public ImageSource ImageSource
        {
            // Reads and writes the inner Image directly. While disabled, this returns the grey
            // wrapper rather than the original bitmap.
            get
            {
                return this.image.Source;
            }
            set
            {
                this.image.Source = value;
            }
        }

        /// <summary>
        /// Gets or sets the command parameter for the command that this button is bound to.
        /// </summary>
        public object CommandParameter { get; set; }
    }
}
