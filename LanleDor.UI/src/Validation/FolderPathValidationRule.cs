/*
 * Validation rule for a folder-path string. Non-strings fail. An empty string passes only when
 * AllowEmptyPath is set. A non-empty path passes unless CheckIfPathExists is set and the folder is
 * missing.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.IO;

namespace LanleDor.UI.Validation
{
    public class FolderPathValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string)
            {
                string pathString = value as string;

                // A null value never reaches here: null is not a string, so it gets the type error
                // at the end.
                if (string.IsNullOrEmpty(pathString))
                {
                    if (AllowEmptyPath)
                        return ValidationResult.ValidResult;
                    else
                        return new ValidationResult(false, "Folder path cannot be empty.");
                }

                if (CheckIfPathExists)
                {
                    // Directory.Exists returns false, without throwing, for malformed or
                    // inaccessible paths, so those also report "does not exist".
                    if (Directory.Exists(pathString))
                        return ValidationResult.ValidResult;
                    else
                        return new ValidationResult(false, "Folder does not exist.");
                }

                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, "The folder path must be a valid System.String object.");
        }

        /// <summary>
        /// Both flags default to false: empty paths fail and existence is not checked.
        /// </summary>
        public bool AllowEmptyPath { get; set; }
        public bool CheckIfPathExists { get; set; }
    }
}
