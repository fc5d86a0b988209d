/*
 * A WPF dialog where the user describes a problem, picks a severity and sends an error report
 * through the ErrorReporting submission provider. The window is its own DataContext and exposes an
 * ErrorReport instance and a shared severity map for binding. Clicking send validates the
 * description, disables the input controls, shows progress, fills in summary and severity, and
 * hands the report to the provider with EndSubmit as the callback. EndSubmit re-enables the
 * controls on the dispatcher and tells the user whether the send worked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using LanleDor.Diagnostics;
using System.Timers;

namespace LanleDor.UI.Diagnostics
{
    public partial class CustomErrorReportWindow : Window
    {
        #region Fields

        /// <summary>
        /// Shared by every window through Severities; each entry pairs an ErrorSeverity value with
        /// the sentence shown to the user for it.
        /// </summary>
        static readonly Dictionary<string, string> SeveritiesDictionary = new Dictionary<string, string>()
        {
            { ErrorSeverity.Blocker, "The application is preventing me from using it as intended." },
            { ErrorSeverity.Crash, "The application is crashing or locks up." },
            { ErrorSeverity.Trival, "I've noticed a spelling or technical mistake." },
            { ErrorSeverity.Normal, "I have a problem not described here." }
        };

        #endregion

        #region Dependency Properties

        /// <summary>
        /// A dependency property, so bindings see the new report that the constructor assigns.
        /// </summary>
        public static readonly DependencyProperty ErrorReportProperty = DependencyProperty.Register("ErrorReport",
                                       typeof(ErrorReport), typeof(CustomErrorReportWindow));

        #endregion

        #region Constructors

        public CustomErrorReportWindow()
        {
            InitializeComponent();

            // Checked at construction, so a missing provider fails when the window is created
            // rather than when the user presses send.
            if (ErrorReporting.ErrorReportSubmissionProvider == null)
                throw new NullReferenceException("Unable to submit report. No error report submission provider has been configured and initialized.");

            this.ErrorReport = new ErrorReport();
            // Bindings in the XAML resolve against this window's ErrorReport and Severities
            // properties.
            this.DataContext = this;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Any exception from validation or from starting the send, including the one
        /// BeginSendReport rethrows, is shown in a message box instead of propagating.
        /// </summary>
        private void sendReportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsValid())
                    BeginSendReport();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// System.Timers events arrive on a thread-pool thread, and a WPF window may only be closed
        /// on its own thread, so Close is marshalled through the Dispatcher.
        /// </summary>
        private void CloseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate ()
            {
                this.Close();
            });
        }

        /// <summary>
        /// Does nothing when no provider is set.
        /// </summary>
        private void cancelSubmitButton_Click(object sender, RoutedEventArgs e)
        {
            ErrorReporting.ErrorReportSubmissionProvider?.CancelSubmit();
        }

        /// <summary>
        /// Determines whether the user has provided enough input to submit an error report.
        /// </summary>
        /// <returns>True if user input valid; false otherwise.</returns>
        private bool IsValid()
        {
            // Only null or empty fails; a description made of spaces is accepted.
            if (string.IsNullOrEmpty(descriptionTextBox.Text))
            {
                MessageBox.Show("A description must be supplied.", "Invalid Input", MessageBoxButton.OK, MessageBoxImage.Information);
                descriptionTextBox.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initiates sending  process and sets up state variables.  Additionally, handles any remaining activities upon completing
        /// the send.
        /// </summary>
        private void BeginSendReport()
        {
            // If anything throws, the progress display and disabled controls are undone before
            // rethrowing, so the form is usable again after the click handler shows the error.
            try
            {
                progressGrid.Visibility = Visibility.Visible;
                reportOptionsGrid.IsEnabled = false;
                sendReportButton.IsEnabled = false;

                // The summary is the prefix plus the description as cut down by
                // StringUtilities.Truncate with a limit of 25.
                this.ErrorReport.Summary = "(User Submitted) " + StringUtilities.Truncate(this.ErrorReport.Description, 25, true);
                this.ErrorReport.Severity = (string)severityComboBox.SelectedValue;

                // BeginSubmit returns without waiting; the controls stay disabled until EndSubmit
                // runs.
                ErrorReporting.ErrorReportSubmissionProvider?.BeginSubmit(this.ErrorReport, EndSubmit);
            }
            catch
            {
                progressGrid.Visibility = Visibility.Collapsed;
                reportOptionsGrid.IsEnabled = true;
                sendReportButton.IsEnabled = true;
                throw;
            }
        }

        /// <summary>
        /// Completion callback passed to BeginSubmit; control changes go through Dispatcher.Invoke
        /// so it can run on any thread.
        /// </summary>
        private void EndSubmit(IAsyncResult result)
        {
            if (result is ErrorReportSubmitAsyncResult)
            {
                ErrorReportSubmitAsyncResult customResult = result as ErrorReportSubmitAsyncResult;

                // Make sure to always re-enable UI elements
                this.Dispatcher.Invoke(() =>
                {
                    progressGrid.Visibility = Visibility.Collapsed;
                    reportOptionsGrid.IsEnabled = true;
                    sendReportButton.IsEnabled = true;
                });

                // An exception on the result takes priority over IsCompleted; with neither, no
                // message is shown.
                if (customResult.Exception != null)
                    MessageBox.Show(string.Format("The send operation failed with the following error: {0}", customResult.Exception.Message), "Failure Sending Report", MessageBoxButton.OK, MessageBoxImage.Warning);

                else if (result.IsCompleted)
                    MessageBox.Show("The error report was successfully sent to LanleDor.", "Error Report Sent!", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        #endregion

        #region Properties

        public ErrorReport ErrorReport
        {
            get { return (ErrorReport)GetValue(ErrorReportProperty); }
            set { SetValue(ErrorReportProperty, value); }
        }

        /// <summary>
        /// Every window returns the same static dictionary.
        /// </summary>
        public Dictionary<string, string> Severities
        {
            get { return SeveritiesDictionary; }
        }

        #endregion
    }
}
