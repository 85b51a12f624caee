// Stand-in for DevExpress Xpf.Editors: a check box editor.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class CheckEdit : CheckBox
    {
        /// <summary>Raised when the check state changes, with the old and the new state.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>Raised before the check state changes; IsCancel keeps the old state.</summary>
        public event EditValueChangingEventHandler EditValueChanging;

        protected override void OnToggle()
        {
            var e = new EditValueChangingEventArgs(IsChecked, IsChecked != true);
            EditValueChanging?.Invoke(this, e);
            if (!e.IsCancel)
            {
                base.OnToggle();
            }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(false, true));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(true, false));
        }
    }
}
