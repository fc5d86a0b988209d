/*
 * Validation rule that converts the input to Int32 and accepts it when NetUtils.IsPortValid
 * approves. Any conversion failure reports a non-integer error.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using LanleDor.Net;

namespace LanleDor.UI.Validation
{
    public class PortValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // Convert.ToInt32 turns null into 0 and parses strings with the current culture,
                // not cultureInfo. Text that is not a number, or a value beyond Int32, throws and
                // is caught below.
                int port = Convert.ToInt32(value);

                if (NetUtils.IsPortValid(port))
                    return ValidationResult.ValidResult;
                else
                    return new ValidationResult(false, string.Format("Port must be a value from '{0}' to '{1}'.", 1, 65535));
            }
            catch
            {
                return new ValidationResult(false, "Port number must be a valid integer value.");
            }
        }
    }
}
