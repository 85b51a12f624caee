/*
 * Fails with "Required content" only when IsRequired is set and the value is a string that is
 * empty or whitespace; null and non-string values always pass.
 */
using System.Globalization;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    public class RequiredValidationRule : ValidationRule
    {
        public bool IsRequired { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string;
            if (text != null && IsRequired && string.IsNullOrWhiteSpace(text))
            {
                return new ValidationResult(false, "Required content");
            }
            return ValidationResult.ValidResult;
        }
    }
}
