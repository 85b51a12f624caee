using DevExpress.XtraEditors;

namespace SolsaVel.Common.Utility
{
    public static class ComboBoxEditExtension
    {
        /// <summary>
        /// Shows the combo box as a read-only text field: the value can be read but not changed,
        /// and the drop-down button is hidden.
        /// </summary>
        public static void MakeComboBoxEditLooksLikeReadOnlyTextField(this ComboBoxEdit comboBoxEdit)
        {
            comboBoxEdit.Properties.ReadOnly = true;
            foreach (DevExpress.XtraEditors.Controls.EditorButton button in comboBoxEdit.Properties.Buttons)
            {
                button.Visible = false;
            }
        }
    }
}
