using System;

namespace LanleDor.Diagnostics
{
    /// <summary>
    /// A report of an error, as shown to the user and submitted.
    /// </summary>
    public class ErrorReport
    {
        public ErrorReport()
        {
            this.Component = ErrorComponent.Other;
            this.Severity = ErrorSeverity.Normal;
        }

        public ErrorReport(Exception exception)
            : this()
        {
            this.Summary = exception.Message;
            this.Description = exception.ToString();
        }

        public string Component { get; set; }
        public string Severity { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
    }
}
