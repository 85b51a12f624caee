// Stand-in for DevExpress XtraEditors: a text editor with buttons; a double-click on it presses its first button.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ButtonEdit : TextEdit
    {
        public event ButtonPressedEventHandler ButtonClick;

        protected override RepositoryItemTextEdit CreateRepositoryItem() => new RepositoryItemButtonEdit();

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public void PerformClick(EditorButton button)
        {
            if (button != null && button.Enabled) ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
        }

        protected override void OnDoubleClick(System.EventArgs e)
        {
            base.OnDoubleClick(e);
            if (Properties.Buttons.Count > 0) PerformClick(Properties.Buttons[0]);
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
        }
    }
}
