using System;
using System.Windows;
using LanleDor.Diagnostics;
using LanleDor.UI.Diagnostics;

namespace LanleDor.UI.Diagnostics
{
    public class WindowErrorResponder : IErrorResponder
    {
        /// <summary>
        /// Blocks until the modal dialog closes. Closing through the timer or the title bar returns
        /// Default, whatever allowContinue was.
        /// </summary>
        public ErrorResponse GetResponse(Exception ex, bool allowContinue = false,
            string component = "Other", string severity = "Normal")
        {
            ErrorReportWindow w = new ErrorReportWindow();
            ErrorReport report = new ErrorReport(ex);
            report.Component = component;
            report.Severity = severity;
            w.ErrorReport = report;
            w.AllowContinue = allowContinue;
            if (w.ShowDialog() == true)
                return w.ErrorResponse;
            else
                return ErrorResponse.Default;
        }
    }
}
