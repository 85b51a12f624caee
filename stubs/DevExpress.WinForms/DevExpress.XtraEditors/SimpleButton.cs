// Stand-in for DevExpress XtraEditors: a push button, a plain WinForms button.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            ImageOptions = new SimpleButtonImageOptions(this);
            Appearance.Changed += (s, e) => AppearanceObjectApplier.Apply(Appearance, this);
        }

        public new AppearanceObject Appearance { get; } = new AppearanceObject();
        public object StyleController { get; set; }
        public SimpleButtonImageOptions ImageOptions { get; }
        public DevExpress.Utils.ToolTipIconType ToolTipIconType { get; set; }

        /// <summary>The text shown when the mouse rests on the button.</summary>
        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; toolTipControl.SetToolTip(this, value); }
        }
        string toolTip = string.Empty;
        readonly ToolTip toolTipControl = new ToolTip();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        /// <summary>False keeps the focus where it is when the button is clicked.</summary>
        public bool AllowFocus
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); TabStop = value; }
        }
    }

    /// <summary>The image of a button, shown on the button itself.</summary>
    public partial class SimpleButtonImageOptions
    {
        readonly Button owner;

        internal SimpleButtonImageOptions(Button owner) { this.owner = owner; }

        public System.Drawing.Image Image
        {
            get { return owner.Image; }
            set { owner.Image = value; }
        }

        public ImageAlignToText ImageToTextAlignment { get; set; }
        public ImageLocation Location { get; set; }
    }
}
