// Stand-in for DevExpress XtraEditors.Repository: the settings of a text editor.
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : RepositoryItem
    {
        string nullText = string.Empty;
        string nullValuePrompt = string.Empty;
        char passwordChar;

        public MaskProperties Mask { get; } = new MaskProperties();
        /// <summary>The mask settings in the newer form (Configure with a settings kind).</summary>
        public DevExpress.Data.Mask.Internal.MaskSettingsSet MaskSettings { get; } = new DevExpress.Data.Mask.Internal.MaskSettingsSet();
        /// <summary>Shows the value formatted by the mask while not editing.</summary>
        public bool UseMaskAsDisplayFormat { get; set; }
        /// <summary>Raised before the editor shows its context menu.</summary>
        public event DevExpress.XtraEditors.Controls.BeforeShowMenuEventHandler BeforeShowMenu;
        public bool UseReadOnlyAppearance { get; set; } = true;
        /// <summary>The Enter key validates the editor, as leaving it does.</summary>
        public bool ValidateOnEnterKey { get; set; }
        /// <summary>The editor beeps on input its mask refuses.</summary>
        public bool BeepOnError { get; set; }
        public ContextImageOptions ContextImageOptions { get; } = new ContextImageOptions();

        /// <summary>Takes over the other text editor's settings.</summary>
        public void Assign(RepositoryItemTextEdit source)
        {
            BeginInit();
            ReadOnly = source.ReadOnly;
            NullText = source.NullText;
            NullValuePrompt = source.NullValuePrompt;
            PasswordChar = source.PasswordChar;
            MaxLength = source.MaxLength;
            UseReadOnlyAppearance = source.UseReadOnlyAppearance;
            Mask.EditMask = source.Mask.EditMask;
            Mask.MaskType = source.Mask.MaskType;
            ContextImageOptions.Image = source.ContextImageOptions.Image;
            Appearance.Assign(source.Appearance);
            EndInit();
        }
        public int MaxLength { get; set; }

        public event DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler CustomDisplayText;

        /// <summary>The text that shows a value: its own text, unless a CustomDisplayText handler gives another.</summary>
        internal string GetDisplayText(object value, string text)
        {
            var e = new DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs(value, text);
            CustomDisplayText?.Invoke(this, e);
            return e.DisplayText;
        }
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public bool ShowNullValuePromptWhenFocused { get; set; }

        /// <summary>The grey text shown while the editor is empty.</summary>
        public string NullValuePrompt
        {
            get { return nullValuePrompt; }
            set { nullValuePrompt = value ?? string.Empty; OnPropertiesChanged(); }
        }

        public string NullText
        {
            get { return nullText; }
            set { nullText = value ?? string.Empty; OnPropertiesChanged(); }
        }

        public char PasswordChar
        {
            get { return passwordChar; }
            set { passwordChar = value; OnPropertiesChanged(); }
        }

        bool useSystemPasswordChar;

        public bool UseSystemPasswordChar
        {
            get { return useSystemPasswordChar; }
            set { useSystemPasswordChar = value; OnPropertiesChanged(); }
        }
        public event System.ComponentModel.CancelEventHandler Validating;
    }

    /// <summary>The image shown before an editor's text.</summary>
    public class ContextImageOptions
    {
        public System.Drawing.Image Image { get; set; }
    }
}
