// Stand-in for DevExpress XtraEditors: a text editor, a plain WinForms text box whose text is its edit value.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public partial class TextEdit : TextBox
    {
        internal readonly EditValueStore store = new EditValueStore();
        readonly RepositoryItemTextEdit properties;

        public TextEdit()
        {
            properties = CreateRepositoryItem();
            properties.PropertiesChanged += (s, e) => OnPropertiesChanged();
        }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event ConvertEditValueEventHandler FormatEditValue;

        protected virtual RepositoryItemTextEdit CreateRepositoryItem() => new RepositoryItemTextEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemTextEdit Properties => properties;

        public object StyleController { get; set; }
        public object MenuManager { get; set; }

        public object EditValue
        {
            get { return store.Value; }
            set { store.Set(this, properties, value, EditValueChanging, EditValueChanged, ShowValue); }
        }

        public object OldEditValue => store.OldValue;

        public bool IsModified { get; set; }

        /// <summary>Shows the value as text; a FormatEditValue handler may give the text to show.</summary>
        void ShowValue(object value)
        {
            var e = new ConvertEditValueEventArgs(value);
            FormatEditValue?.Invoke(this, e);
            object shown = e.Handled ? e.Value : value;
            string text = shown == null || shown == DBNull.Value ? string.Empty : Convert.ToString(shown);
            base.Text = properties.GetDisplayText(value, text);
        }

        /// <summary>Text that does not pass the mask keeps the focus in the editor.</summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && Properties.ValidateOnEnterKey)
                DoValidate();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            if (!properties.Mask.Accepts(Text)) e.Cancel = true;
            base.OnValidating(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!store.Updating)
            {
                IsModified = true;
                EditValue = Text;
            }
            base.OnTextChanged(e);
        }

        protected virtual void OnPropertiesChanged()
        {
            ReadOnly = properties.ReadOnly;
            MaxLength = properties.MaxLength > 0 ? properties.MaxLength : 32767;
            PasswordChar = properties.PasswordChar;
            UseSystemPasswordChar = properties.UseSystemPasswordChar;
        }

        DevExpress.Utils.SuperToolTip superTip;
        ToolTip superTipToolTip;

        string toolTip;

        /// <summary>The plain tooltip text shown over the editor.</summary>
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                if (superTipToolTip == null) superTipToolTip = new System.Windows.Forms.ToolTip();
                superTipToolTip.SetToolTip(this, value);
            }
        }

        /// <summary>The tooltip shown over the editor.</summary>
        public DevExpress.Utils.SuperToolTip SuperTip
        {
            get { return superTip; }
            set
            {
                superTip = value;
                if (superTipToolTip == null) superTipToolTip = new ToolTip();
                superTipToolTip.SetToolTip(this, value?.ToString());
            }
        }

        /// <summary>Validates the editor as on leaving it; false when a Validating handler cancelled.</summary>
        public bool DoValidate()
        {
            var e = new CancelEventArgs();
            OnValidating(e);
            if (e.Cancel) return false;
            OnValidated(EventArgs.Empty);
            return true;
        }
    }
}
