using System;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable
    {
        /// <summary>
        /// Checks the text typed into an address cell; a refused text cancels the validation and
        /// puts the old value back (the check itself tells the user why).
        /// </summary>
        private void Validating(object sender, CancelEventArgs e, Func<string, bool> check)
        {
            if (!(sender is TextEdit editor) || Equals(editor.EditValue, editor.OldEditValue))
                return;
            if (!check(editor.EditValue?.ToString() ?? string.Empty))
            {
                e.Cancel = true;
                editor.EditValue = editor.OldEditValue;
            }
        }
    }
}
