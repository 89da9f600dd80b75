using System.Windows.Controls;
using System.IO;

namespace TalleNor.UI.Validation {
    /// <summary>
    /// This class implements a validation rule which checks to see if a provided filename points
    /// to an existing file.  This is useful for configuration dialogs where the user selects a file
    /// by name and we want to make sure that the file exists before continuing.
    /// </summary>
    public class FileExistsRule : ValidationRule {
        // Allow empty filenames to the file check doesn't fail
        private bool _bAllowEmptyString;
        /// <summary>
        /// The property which controls whether or not an empty string is valid for this rule.
        /// </summary>
        public bool AllowEmptyString {
            get {
                return _bAllowEmptyString;
            }
            set {
                _bAllowEmptyString = value;
            }
        }

        /// <summary>
        /// Validate if the string points to an existing file
        /// </summary>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo) {
            string filename = value as string;
            // A null or empty name passes only when AllowEmptyString is set. A value that is not a
            // string becomes null through "as", so it counts as empty. Otherwise File.Exists
            // returns false for null, empty or directory paths, and the rule fails.
            if (!(string.IsNullOrEmpty(filename) && _bAllowEmptyString)) {
                if (!File.Exists(filename)) {
                    return new ValidationResult(false, "File not found");
                }
            }
            return new ValidationResult(true, null);
        }
    }
}
