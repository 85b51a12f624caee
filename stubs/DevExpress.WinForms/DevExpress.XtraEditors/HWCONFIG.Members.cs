// Stand-in for DevExpress WinForms: members the configurator (209 HWCONFIG) sets on docking, editors, the
// splash screen manager and the rich edit control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public partial class DockPanelOptions
    {
        public bool AllowDockTop { get; set; } = true;
        public bool AllowDockBottom { get; set; } = true;
        public bool AllowDockLeft { get; set; } = true;
        public bool AllowDockRight { get; set; } = true;
        public bool AllowDockFill { get; set; } = true;
        public bool AllowDockAsTabbedDocument { get; set; } = true;
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumnImageOptions
    {
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
    }

    public partial class TreeListColumn
    {
        public TreeListColumnImageOptions ImageOptions { get; } = new TreeListColumnImageOptions();
    }
}

namespace DevExpress.XtraEditors
{
    public enum AnimationMode { Default, EnableAll, DisableAll }

    public static partial class WindowsFormsSettings
    {
        public static AnimationMode AnimationMode { get; set; }
    }

    public partial class SimpleButtonImageOptions
    {
        public int ImageIndex { get; set; } = -1;
    }

    public partial class FormIconOptions
    {
        /// <summary>The large icon image; the WinForms form shows it as its icon.</summary>
        public Image LargeImage
        {
            get { return owner.Icon?.ToBitmap(); }
            set { if (value is Bitmap bitmap) owner.Icon = Icon.FromHandle(bitmap.GetHicon()); }
        }
    }

    public partial class CheckEdit
    {
        public ViewInfo.CheckEditViewInfo GetViewInfo() => new ViewInfo.CheckEditViewInfo(this);
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class CheckInfoArgs
    {
        public Rectangle GlyphRect { get; set; }
    }

    /// <summary>Where a check box draws its box: the square at its left edge.</summary>
    public class CheckEditViewInfo
    {
        public CheckEditViewInfo(CheckEdit edit)
        {
            int size = Math.Min(edit.Height, 16);
            CheckInfo.GlyphRect = new Rectangle(0, (edit.Height - size) / 2, size, size);
        }

        public CheckInfoArgs CheckInfo { get; } = new CheckInfoArgs();
    }
}

namespace DevExpress.XtraSplashScreen
{
    public partial class SplashScreenManager
    {
        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut) { }

        public int ClosingDelay { get; set; }
    }
}

namespace DevExpress.XtraRichEdit
{
    public class SimpleView
    {
        readonly RichTextBox owner;
        internal SimpleView(RichTextBox owner) { this.owner = owner; }
        public bool WordWrap { get { return owner.WordWrap; } set { owner.WordWrap = value; } }
    }

    public class RichEditViewRepository
    {
        internal RichEditViewRepository(RichTextBox owner) { SimpleView = new SimpleView(owner); }
        public SimpleView SimpleView { get; }
    }

    public partial class RichEditControl
    {
        RichEditViewRepository views;
        public RichEditViewRepository Views => views ?? (views = new RichEditViewRepository(this));
    }
}

namespace DevExpress.XtraEditors
{
    public partial class XtraForm
    {
        /// <summary>The form's own appearance settings (its font and colours stay the WinForms form's).</summary>
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
    }
}

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        /// <summary>The column that takes the width left over by the others.</summary>
        public Columns.TreeListColumn AutoFillColumn { get; set; }
    }
}
