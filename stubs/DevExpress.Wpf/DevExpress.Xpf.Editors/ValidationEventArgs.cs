// Stand-in for DevExpress Xpf.Editors: the arguments of an editor's Validate event.
using System.Windows;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Editors
{
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
        public bool IsValid { get; set; } = true;

        /// <summary>What made the editor validate; DoValidate when it was asked to.</summary>
        public UpdateEditorSource UpdateSource { get; set; }
        public ErrorType ErrorType { get; set; }
        public object ErrorContent { get; set; }

        /// <summary>Refuses the value with the given message.</summary>
        public void SetError(object errorContent, ErrorType errorType)
        {
            IsValid = false;
            ErrorContent = errorContent;
            ErrorType = errorType;
        }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class CustomDisplayTextEventArgs : RoutedEventArgs
    {
        public CustomDisplayTextEventArgs(object editValue, string displayText)
        {
            EditValue = editValue;
            DisplayText = displayText;
        }

        public object EditValue { get; }
        public string DisplayText { get; set; }
    }
}
