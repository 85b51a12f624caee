using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace PelreLin.Component.Common.UI
{
    public static class SpinEditExtension
    {
        /// <summary>
        /// For EditValueChanging: a new value outside the editor's MinValue..MaxValue is refused.
        /// </summary>
        public static void EditValueChangingWithRange(this SpinEdit spinEdit, ChangingEventArgs e)
        {
            if (!decimal.TryParse(e.NewValue?.ToString(), out decimal value))
                return;
            var properties = spinEdit.Properties;
            if (properties.MaxValue > properties.MinValue && (value < properties.MinValue || value > properties.MaxValue))
                e.Cancel = true;
        }
    }
}
