using System;
using System.Windows;
using System.Windows.Controls;

namespace LanleDor.UI.Windows
{
    /// <summary>
    /// Provides the user interface and logic to retrieve a user password
    /// </summary>
    public partial class PasswordWindow : Window
    {
        /// <summary>
        /// Creates a new password input dialog.
        /// </summary>
        public PasswordWindow()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes with a true result only on a match; a mismatch leaves it open with
            // no message.
            if (IsValid())
                DialogResult = true;
        }

        private bool IsValid()
        {
            // Ordinal, case-sensitive match. If Password was never set, no input matches, because
            // Equals(null) returns false.
            return passwordBox.Password.Equals(Password);
        }

        #region Properties

        /// <summary>
        /// Gets/Sets the required password that the contents of the password box must match.
        /// </summary>
        public string Password { get; set; }

        #endregion
    }
}
