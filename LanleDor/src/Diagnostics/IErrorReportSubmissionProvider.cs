/*
 * Declares an asynchronous contract for submitting error reports and cancelling a submission.
 */
using System;

namespace LanleDor.Diagnostics
{
    public interface IErrorReportSubmissionProvider
    {
        void BeginSubmit(ErrorReport errorReport, AsyncCallback callback = null);
        void CancelSubmit();
    }
}
