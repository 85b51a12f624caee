// Stand-in for DevExpress XtraBars: owns the bar items of a form, builds its bars as tool strips in the dock
// controls, and dispatches the items' shortcuts from the form's key presses.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public partial class BarManager : Component, ISupportInitialize
    {
        Control form;
        int initCount;

        public BarManager()
        {
            Items = new BarManagerItems(this);
            Bars = new BarManagerBars(this);
        }

        public BarManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public event ShortcutItemClickEventHandler ShortcutItemClick;

        public BarManagerItems Items { get; }
        public BarManagerBars Bars { get; }
        public Collection<BarDockControl> DockControls { get; } = new Collection<BarDockControl>();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public object DockManager { get; set; }
        /// <summary>The controller that holds the look of the bars.</summary>
        public BarAndDockingController Controller { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }

        /// <summary>The control whose key presses trigger the items' shortcuts.</summary>
        public Control Form
        {
            get { return form; }
            set
            {
                if (form != null) form.KeyDown -= OnFormKeyDown;
                form = value;
                if (form == null) return;
                var owner = form as Form;
                if (owner != null) owner.KeyPreview = true;
                form.KeyDown += OnFormKeyDown;
            }
        }

        public void BeginInit() => initCount++;

        public void EndInit()
        {
            if (--initCount == 0) BuildBars();
        }

        void OnFormKeyDown(object sender, KeyEventArgs e)
        {
            if (ProcessShortcut(new BarShortcut(e.KeyData))) e.Handled = true;
        }

        /// <summary>Clicks the enabled item with this shortcut, unless a ShortcutItemClick handler cancels.</summary>
        bool ProcessShortcut(BarShortcut shortcut)
        {
            foreach (BarItem item in Items)
            {
                if (item.ItemShortcut != shortcut || !item.Enabled) continue;
                var e = new ShortcutItemClickEventArgs(item, shortcut);
                ShortcutItemClick?.Invoke(this, e);
                if (!e.Cancel) item.PerformClick();
                return true;
            }
            return false;
        }

        /// <summary>Puts each visible bar, as a tool strip, into the dock control of its side.</summary>
        internal void BuildBars()
        {
            if (initCount > 0) return;
            foreach (BarDockControl dock in DockControls)
            {
                dock.SuspendLayout();
                foreach (Control strip in dock.Controls.OfType<ToolStrip>().ToList()) { dock.Controls.Remove(strip); strip.Dispose(); }
                int extent = 0;
                foreach (Bar bar in Bars.Where(b => b.Visible && (b.StandaloneBarDockControl != null ? b.StandaloneBarDockControl == dock : b.DockStyle == dock.BarSide)).OrderByDescending(b => b.DockRow))
                {
                    if (bar.ItemLinks.Count == 0) bar.LinksPersistInfo.AppendTo(bar.ItemLinks);
                    var strip = new ToolStrip { Dock = dock.Dock == DockStyle.Left || dock.Dock == DockStyle.Right ? DockStyle.Fill : dock.Dock, GripStyle = ToolStripGripStyle.Hidden, Text = bar.Text };
                    if (bar.DockStyle == BarDockStyle.Left || bar.DockStyle == BarDockStyle.Right) strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                    BarStripBuilder.AddLinks(strip.Items, bar.ItemLinks);
                    dock.Controls.Add(strip);
                    extent += dock.Dock == DockStyle.Left || dock.Dock == DockStyle.Right ? strip.Width : strip.Height;
                }
                if (dock.Dock == DockStyle.Left || dock.Dock == DockStyle.Right) dock.Width = extent;
                else dock.Height = extent;
                dock.ResumeLayout();
            }
        }

        public event HighlightedLinkChangedEventHandler HighlightedLinkChanged;
        public bool ShowScreenTipsInToolbars { get; set; } = true;
        public bool ShowScreenTipsInMenus { get; set; }
        public bool ShowShortcutInScreenTips { get; set; } = true;
        public bool UseAltKeyForMenu { get; set; } = true;
        public bool UseF10KeyForMenu { get; set; } = true;
    }

    public class BarManagerItems : Collection<BarItem>
    {
        readonly BarManager manager;

        public BarManagerItems(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items) Add(item);
        }

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
        }
    }

    public class BarManagerBars : Collection<Bar>
    {
        readonly BarManager manager;

        public BarManagerBars(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(Bar[] bars)
        {
            foreach (Bar bar in bars) Add(bar);
        }

        protected override void InsertItem(int index, Bar bar)
        {
            base.InsertItem(index, bar);
            bar.Manager = manager;
            manager.BuildBars();
        }
    }
}
