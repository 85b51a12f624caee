// Stand-in for DevExpress XtraTab: a tab control and its pages, plain WinForms ones.
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl, System.ComponentModel.ISupportInitialize
    {
        DefaultBoolean showTabHeader = DefaultBoolean.Default;

        public new AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>The looks of the page headers by state (kept; the WinForms tabs draw themselves).</summary>
        public PageAppearance AppearancePage { get; } = new PageAppearance();

        /// <summary>The animation between pages (none here).</summary>
        public TabTransition Transition { get; } = new TabTransition();

        /// <summary>False hides the tab strip, leaving only the selected page.</summary>
        public DefaultBoolean ShowTabHeader
        {
            get { return showTabHeader; }
            set
            {
                showTabHeader = value;
                bool show = value != DefaultBoolean.False;
                base.Appearance = show ? TabAppearance.Normal : TabAppearance.FlatButtons;
                ItemSize = show ? new System.Drawing.Size(0, 0) : new System.Drawing.Size(0, 1);
                SizeMode = show ? TabSizeMode.Normal : TabSizeMode.Fixed;
            }
        }

        public new DefaultBoolean RightToLeftLayout
        {
            get { return base.RightToLeftLayout ? DefaultBoolean.True : DefaultBoolean.False; }
            set { base.RightToLeftLayout = value == DefaultBoolean.True; }
        }

        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStylePage { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        public int SelectedTabPageIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        public void BeginInit() { }
        public void EndInit() { }

        public void BeginUpdate() => SuspendLayout();

        public void EndUpdate() => ResumeLayout();

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }

        XtraTabPage previousPage;

        public event TabPageChangedEventHandler SelectedPageChanged;

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            XtraTabPage page = SelectedTabPage;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previousPage, page));
            previousPage = page;
        }
    }

    public class XtraTabPage : TabPage
    {
        bool pageVisible = true;

        /// <summary>Whether the page's tab is shown: a hidden page stays in its tab control's TabPages
        /// (WinForms tabs cannot hide one header, so only the selection leaves a hidden page).</summary>
        public bool PageVisible
        {
            get { return pageVisible; }
            set
            {
                pageVisible = value;
                if (!value && Parent is TabControl owner && owner.SelectedTab == this)
                    owner.SelectedTab = owner.TabPages.Cast<TabPage>().FirstOrDefault(x => (x as XtraTabPage)?.PageVisible != false);
            }
        }

        /// <summary>The image shown on the page's tab.</summary>
        public DevExpress.XtraEditors.Repository.ContextImageOptions ImageOptions { get; } = new DevExpress.XtraEditors.Repository.ContextImageOptions();

        /// <summary>Whether a control that gets the focus is scrolled into view; false keeps the page where it is scrolled.</summary>
        public bool AlwaysScrollActiveControlIntoView { get; set; } = true;

        protected override System.Drawing.Point ScrollToControl(Control activeControl)
        {
            return AlwaysScrollActiveControlIntoView ? base.ScrollToControl(activeControl) : DisplayRectangle.Location;
        }
    }

    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
        public AppearanceObject HeaderActive { get; } = new AppearanceObject();
        public AppearanceObject HeaderHotTracked { get; } = new AppearanceObject();
        public AppearanceObject PageClient { get; } = new AppearanceObject();
    }

    public class TabTransition
    {
        public DefaultBoolean AllowTransition { get; set; }
    }
}
