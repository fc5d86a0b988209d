/*
 * A WPF About window that binds to itself to show the product version, product key, account ID, a
 * change log link and a list of documents. The product key and account ID raise PropertyChanged
 * only when the assigned value differs from the stored one, storing a placeholder in place of an
 * empty value. The view button starts the selected document's value through the shell, so its
 * default handler opens it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Collections;

namespace LanleDor.UI.Windows
{
    /// <summary>
    /// Provides the user interface and logic for the AboutWindow
    /// </summary>
    public partial class AboutWindow : Window, INotifyPropertyChanged
    {
        #region Fields
        string productKey;
        string accountID;
        /// <summary>
        /// The public PropertyChanged event adds and removes handlers on this field, and
        /// OnPropertyChanged invokes it.
        /// </summary>
        public event PropertyChangedEventHandler propertyChanged;
        #endregion

        #region Constructors
        public AboutWindow()
        {
            InitializeComponent();
            // Created before DataContext is set; each entry's Value is what gets launched when it
            // is selected.
            Documents = new Dictionary<string, string>();
            DataContext = this;
        }
        #endregion

        private void viewDocumentButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCurrentlySelectedDocumentation();
        }

        private void OpenCurrentlySelectedDocumentation()
        {
            // Nothing happens with no selection; SelectedValue is cast to KeyValuePair, so the
            // list must be bound to Documents entries.
            if (documentationListView.IsItemSelected())
            {
                Process.Start(new ProcessStartInfo(((KeyValuePair<string, string>)documentationListView.SelectedValue).Value) { UseShellExecute = true });
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (propertyChanged != null)
                propertyChanged(this, e);
        }

        #region Properties
        /// <summary>
        /// Gets the current system version to display.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                // Taken from Windows Forms' Application.ProductVersion, the running executable's
                // version information.
                return System.Windows.Forms.Application.ProductVersion;
            }
        }

        /// <summary>
        /// Stored on the hyperlink control itself, so it needs InitializeComponent to have run and
        /// raises no PropertyChanged.
        /// </summary>
        public string ChangeLogURL
        {
            get { return this.changeLogHyperLink.NavigateUrl; }
            set { this.changeLogHyperLink.NavigateUrl = value; }
        }

        public string ProductKey
        {
            get { return productKey; }
            set
            {
                // The comparison happens before the placeholder swap: from the initial null,
                // setting "" stores "No Product Key Installed" and notifies; setting "" again
                // differs from the placeholder, so it notifies again, while setting null first
                // changes nothing.
                if (!string.Equals(value, productKey))
                {
                    productKey = value;

                    if (string.IsNullOrEmpty(productKey))
                        productKey = "No Product Key Installed";

                    OnPropertyChanged(new PropertyChangedEventArgs("ProductKey"));
                }
            }
        }

        public string AccountID
        {
            get { return accountID; }
            set
            {
                // Same comparison and placeholder rule as ProductKey.
                if (!string.Equals(value, accountID))
                {
                    accountID = value;

                    if (string.IsNullOrEmpty(accountID))
                        accountID = "No Account ID Installed";
                    
                    OnPropertyChanged(new PropertyChangedEventArgs("AccountID"));
                }
            }
        }

        public IDictionary<string, string> Documents
        {
            get;
            private set;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        #endregion
    }
}
