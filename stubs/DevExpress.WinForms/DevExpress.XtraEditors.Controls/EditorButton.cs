// Stand-in for DevExpress XtraEditors.Controls: a button inside an editor (drop-down, ellipsis, glyph...), and the editor's list of them.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
        Combo,
        Ellipsis
    }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        /// <summary>The designer's full form: kind, caption, width, state, images, shortcut, appearances and tips.</summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            EditorButtonImageOptions imageOptions, DevExpress.Utils.KeyShortcut shortcut,
            DevExpress.Utils.SerializableAppearanceObject appearance, DevExpress.Utils.SerializableAppearanceObject appearanceHovered,
            DevExpress.Utils.SerializableAppearanceObject appearancePressed, DevExpress.Utils.SerializableAppearanceObject appearanceDisabled,
            string toolTip, object tag, DevExpress.Utils.SuperToolTip superTip, DevExpress.Utils.ToolTipAnchor toolTipAnchor)
            : this(kind)
        {
            Caption = caption ?? string.Empty;
            Enabled = enabled;
            Visible = visible;
            if (imageOptions != null) ImageOptions = imageOptions;
            Tag = tag;
        }

        public ButtonPredefines Kind { get; set; }
        public EditorButtonImageOptions ImageOptions { get; } = new EditorButtonImageOptions();

        /// <summary>Raised when the button is pressed.</summary>
        public event System.EventHandler Click;

        public void PerformClick() => Click?.Invoke(this, System.EventArgs.Empty);
        public string Caption { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }

        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        /// <summary>The button an editor starts with; a designer's AddRange, which lists every button of the editor, takes its place.</summary>
        internal EditorButton Default { get; } = new EditorButton();

        public void AddRange(EditorButton[] buttons)
        {
            if (Count == 1 && this[0] == Default) Clear();
            foreach (EditorButton button in buttons) Add(button);
        }
    }

    public class ButtonPressedEventArgs : System.EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}
