/*
 * Modal WPF dialog that shows an ErrorReport and records the user's choice as ErrorResponse. The
 * buttons that pick Continue, Stop or Default set DialogResult to true, which closes the window.
 * On load, a 10-second timer starts that closes the window through the Dispatcher unless the mouse
 * has entered. Sending a report locks the options grid, shows progress, and hands the report to
 * the static ErrorReporting submission provider with EndSubmit as the callback. EndSubmit unlocks
 * the grid and reports success or failure. DataContext is the window itself, so XAML binds
 * straight to its properties.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net.Mail;
using System.Timers;
using LanleDor.Diagnostics;

namespace LanleDor.UI.Diagnostics
{
    /// <summary>
    /// Interaction logic for ErrorReportWindow.xaml
    /// </summary>
    public partial class ErrorReportWindow : Window
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. After 10000 ms (10 s) it
        /// closes the dialog unless the mouse has entered the window first. It is released when the
        /// window closes, however it closes.
        /// </summary>
        private readonly Timer closeTimer = new Timer(10000);

        /// <summary>
        /// Registered without metadata, so its default is false until the caller sets it.
        /// </summary>
        public static readonly DependencyProperty AllowContinueProperty =
            DependencyProperty.Register("AllowContinue", typeof(bool), typeof(ErrorReportWindow));

        public static readonly DependencyProperty ErrorReportProperty =
            DependencyProperty.Register("ErrorReport", typeof(ErrorReport), typeof(ErrorReportWindow));
      
        /// <summary>
        /// Starts as Default so a close by title bar or timer leaves Default; each button
        /// overwrites it before setting DialogResult.
        /// </summary>
        public ErrorResponse ErrorResponse { get; private set; } = ErrorResponse.Default;

        public ErrorReportWindow()
        {
            // An exception whose message contains "shut down" is swallowed, leaving the window
            // without a report or DataContext; any other exception reaches the caller.
            try
            {
                InitializeComponent();
                // Gives bindings a non-null report until the caller assigns the real one.
                ErrorReport = new ErrorReport();
                DataContext = this;
            }
            catch (Exception ex) when (ex.Message.Contains("shut down"))
            {
            }
        }
        
        private void sendReportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A synchronous failure from BeginSendReport, after its own UI rollback, is shown
                // in an error box instead of escaping the click handler.
                BeginSendReport();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            this.ErrorResponse = ErrorResponse.Continue;
            // On a modal window this closes it and makes ShowDialog return true, so ErrorResponse
            // must be set first.
            this.DialogResult = true;
        }

        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            this.ErrorResponse = ErrorResponse.Stop;
            this.DialogResult = true;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.ErrorResponse = ErrorResponse.Default;
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            closeTimer.Elapsed += CloseTimer_Elapsed;
            // Tying disposal to Closed releases the timer on every path that closes the window.
            Closed += (s, args) => closeTimer.Dispose();
            closeTimer.Start();
        }

        private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The timer is only stopped, never restarted, so once the mouse enters, the window
            // waits for the user.
            closeTimer.Stop();
        }

        private void CloseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Close must run on the window's thread. A close without DialogResult makes ShowDialog
            // return false.
            this.Dispatcher.Invoke(() => { Close(); });
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no submission provider is registered.
            ErrorReporting.ErrorReportSubmissionProvider?.CancelSubmit();
        }

        private void BeginSendReport()
        {
            try
            {
                progressGrid.Visibility = Visibility.Visible;
                reportOptionsGrid.IsEnabled = false;
                // EndSubmit is the completion callback that unlocks the grid. If BeginSubmit
                // throws, the catch restores the grid and rethrows to the click handler.
                ErrorReporting.ErrorReportSubmissionProvider?.BeginSubmit(ErrorReport, EndSubmit);
            }
            catch
            {
                progressGrid.Visibility = Visibility.Hidden;
                reportOptionsGrid.IsEnabled = true;
                throw;
            }
        }

        private void EndSubmit(IAsyncResult result)
        {
            // Only ErrorReportSubmitAsyncResult is handled; any other result type gets no UI
            // change.
            if (result is ErrorReportSubmitAsyncResult)
            {
                ErrorReportSubmitAsyncResult submitResult = result as ErrorReportSubmitAsyncResult;

                // Dispatcher.Invoke runs the unlock on the window's thread, whatever thread calls
                // back.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    progressGrid.Visibility = Visibility.Hidden;
                    reportOptionsGrid.IsEnabled = true;
                }));

                // An exception takes precedence. Success is shown only when there is no exception
                // and IsCompleted is true; otherwise no message appears.
                if (submitResult.Exception != null)
                    MessageBox.Show(string.Format("The send operation failed with the following error: {0}", submitResult.Exception.Message),
                        "Failure Sending Report", MessageBoxButton.OK, MessageBoxImage.Warning);
                else if (result.IsCompleted)
                    MessageBox.Show("The error report was successfully sent to LanleDor.", "Error Report Sent!",
                        MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        #region Properties
        public ErrorReport ErrorReport
        {
            get { return (ErrorReport)GetValue(ErrorReportProperty); }
            set { SetValue(ErrorReportProperty, value); }
        }

        public bool AllowContinue
        {
            get { return (bool)GetValue(AllowContinueProperty); }
            set { SetValue(AllowContinueProperty, value); }
        }

        public bool CanSubmitReport
        {
            // Read from static state at each get, so it is true only while a submission provider
            // is registered.
            get { return ErrorReporting.ErrorReportSubmissionProvider != null; }
        }

        #endregion

    }
}
