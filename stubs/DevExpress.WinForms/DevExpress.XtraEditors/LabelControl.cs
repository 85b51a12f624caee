// Stand-in for DevExpress XtraEditors: a text label, a plain WinForms label.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode;
        DevExpress.XtraEditors.Controls.BorderStyles borderStyle;

        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) =>
            {
                AppearanceObjectApplier.Apply(Appearance, this);
                Image = Appearance.Image;
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                if (Image != null) Padding = new Padding(Image.Width + 4, 0, 0, 0);
            };
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public ImageAlignToText ImageAlignToText { get; set; }

        /// <summary>Vertical: the width stays and the height follows the wrapped text; None: fixed size.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                if (value == LabelAutoSizeMode.Vertical) Height = GetPreferredSize(new System.Drawing.Size(Width, 0)).Height;
            }
        }
        public object StyleController { get; set; }
        public LineLocation LineLocation { get; set; }
        public LabelLineOrientation LineOrientation { get; set; }
        public bool LineVisible { get; set; }
        public LabelControlImageOptions ImageOptions { get; } = new LabelControlImageOptions();

        public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder || value == DevExpress.XtraEditors.Controls.BorderStyles.Default
                    ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }
    }

    public enum LineLocation { Default, Top, Bottom, Center, Left, Right }

    public enum LabelLineOrientation { Default, Horizontal, Vertical }

    /// <summary>The image of a label; a vector image carries only its name here and is not drawn.</summary>
    public class LabelControlImageOptions
    {
        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }
        public System.Drawing.Size SvgImageSize { get; set; }
    }
}
