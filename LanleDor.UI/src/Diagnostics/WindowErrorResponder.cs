using System;
using System.Windows;
using LanleDor.Diagnostics;

namespace LanleDor.UI.Diagnostics
{
    public class WindowErrorResponder : IErrorResponder
    {
        /// <summary>
        /// Blocks until the modal dialog closes. Closing through the timer or the title bar returns
        /// Default, whatever allowContinue was.
        /// </summary>
        public ErrorResponse GetResponse(Exception ex, bool allowContinue = false,
            string component = ErrorComponent.Other, string severity = ErrorSeverity.Normal)
        {
            ErrorReportWindow window = new ErrorReportWindow();
            ErrorReport report = new ErrorReport(ex);
            report.Component = component;
            report.Severity = severity;
            window.ErrorReport = report;
            window.AllowContinue = allowContinue;
            if (window.ShowDialog() == true)
                return window.ErrorResponse;
            else
                return ErrorResponse.Default;
        }
    }
}
