// Stand-in for DevExpress XtraEditors.DXErrorProvider: the error text and kind that a data object reports.
namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class ErrorInfo
    {
        public string ErrorText { get; set; } = string.Empty;

        public ErrorType ErrorType { get; set; } = ErrorType.Default;
    }
}
