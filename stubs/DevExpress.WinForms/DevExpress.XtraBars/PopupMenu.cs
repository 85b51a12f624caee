// Stand-in for DevExpress XtraBars: a context menu of bar items, shown as a WinForms context menu strip.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public partial class PopupMenu : Component, ISupportInitialize
    {
        ContextMenuStrip shown;

        public PopupMenu() { }

        public PopupMenu(IContainer container)
        {
            container.Add(this);
        }

        public PopupMenu(BarManager manager)
        {
            Manager = manager;
        }

        public event CancelEventHandler BeforePopup;

        public BarManager Manager { get; set; }
        public string Name { get; set; } = string.Empty;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public void BeginInit() { }

        public void EndInit()
        {
            LinksPersistInfo.AppendTo(ItemLinks);
        }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        /// <summary>The menu's caption is never drawn here; the flag is kept.</summary>
        public bool ShowCaption { get; set; }

        public void BeginUpdate() { }

        public void EndUpdate() { }

        public void ClearLinks() => ItemLinks.Clear();

        /// <summary>Opens the menu at a screen point, unless a BeforePopup handler cancels.</summary>
        public void ShowPopup(Point screenPoint)
        {
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return;
            shown?.Dispose();
            shown = BarStripBuilder.CreateMenu(ItemLinks);
            shown.Show(screenPoint);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) shown?.Dispose();
            base.Dispose(disposing);
        }
    }
}
