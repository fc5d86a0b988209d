using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;

namespace LanleDor.UI
{
    /// <summary>
    /// Defines the 'Hyperlink' user control.
    /// </summary>
    public partial class HyperLink : UserControl, INotifyPropertyChanged
    {
        private string text;
        private string navigateUrl;

        /// <summary>
        /// Create a new hyperlink instance.
        /// </summary>
        public HyperLink()
        {
            InitializeComponent();

            // 'mark' the root grid panel as the data-context; this is
            // used for the label's binding
            this.DataContext = this;
        }

        /// <summary>
        /// Handles the mouse left button up event for the internal
        /// label control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Navigation happens on mouse release over the label. There is no keyboard path.
            this.Navigate();
        }

        /// <summary>
        /// Navigates to the hyperlink if we have a well 
        /// formed absolute URI.
        /// </summary>
        private void Navigate()
        {
            // RelativeOrAbsolute also accepts relative strings, and a null URL fails the check, so
            // nothing happens. Process.Start hands the string to the shell, which opens a web
            // address in the default browser.
            if (Uri.IsWellFormedUriString(this.NavigateUrl, UriKind.RelativeOrAbsolute))
                Process.Start(new ProcessStartInfo(this.NavigateUrl) { UseShellExecute = true });
        }

        /// <summary>
        /// Fires the property changed event is any of the dependent properties
        /// have changed through calls to the Text and 
        /// NavigateUrl properties.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (propertyChanged != null)
                propertyChanged(this, e);
        }

        /// <summary>
        /// Gets or sets the text for this hyperlink.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                // The value must not be null, because Equals is called on it. Only a real change
                // notifies the label binding.
                if (!value.Equals(this.text))
                {
                    this.text = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Text"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the URL to navigate to for this hyperlink.
        /// </summary>
        public string NavigateUrl
        {
            get
            {
                return this.navigateUrl;
            }
            set
            {
                // Same rule as Text: the value must not be null, and only a real change raises
                // PropertyChanged.
                if (!value.Equals(this.navigateUrl))
                {
                    this.navigateUrl = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("NavigateUrl"));
                }
            }
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// This public backing event and PropertyChanged are the same delegate, so handlers added
        /// through either name receive every notification.
        /// </summary>
        public event PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this.propertyChanged += value;
            }
            remove
            {
                this.propertyChanged -= value;
            }
        }
        #endregion
    }
}
