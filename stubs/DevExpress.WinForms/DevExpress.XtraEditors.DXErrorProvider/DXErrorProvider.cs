// Stand-in for DevExpress XtraEditors.DXErrorProvider: shows error icons by controls, a plain WinForms error provider.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType
    {
        None,
        Default,
        Information,
        Warning,
        Critical
    }

    public class DXErrorProvider : ErrorProvider
    {
        public DXErrorProvider() { }

        public DXErrorProvider(IContainer container) : base(container) { }

        /// <summary>Sets the control's error text; no text or ErrorType.None clears it.</summary>
        public void SetError(Control control, string errorText, ErrorType errorType)
        {
            SetError(control, errorType == ErrorType.None ? string.Empty : errorText ?? string.Empty);
        }
    }
}
