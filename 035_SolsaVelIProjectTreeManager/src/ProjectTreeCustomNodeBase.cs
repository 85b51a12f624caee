/*
 * Abstract base for project tree nodes. Each node holds an ID, a parent ID, observable display
 * text and its own bar item link collection. GetBarItemLinkCollection attaches a shared static
 * shortcut handler to the bar manager and clears the manager's items and the node's links. It then
 * hands off to the subclass's GetBarItemLinks, which fills the links through the
 * AddButtonItemToPopupMenu helpers. The shortcut handler only redirects clicks to items whose Tag
 * is a Bar, so tagged buttons take part in shortcut handling. Select fires the NodeSelected
 * callback.
 */
using DevExpress.XtraBars;
using System;
using System.ComponentModel.DataAnnotations;
using SolsaVel.Language;
using SolsaVel.Common.Utility;
using System.Drawing;

namespace SolsaVel.IProjectTreeManager
{
    public abstract class ProjectTreeCustomNodeBase : PropertyObservable
    {
        protected BarItemLinkCollection _barItemLinks;
        /// <summary>
        /// Gives each new node a fresh random ID, then chains to the full constructor.
        /// </summary>
        public ProjectTreeCustomNodeBase(Guid parentId, string text) : this(Guid.NewGuid(), parentId, text) { }

        public ProjectTreeCustomNodeBase(Guid id, Guid parentId, string text)
        {
            ParentID = parentId;
            ID = id;
            Text = text;
            _barItemLinks = new BarItemLinkCollection();
            // Nodes start expanded; only subclasses can change this, because the setter is
            // protected.
            ExpandedAtInitial = true;
        }

        [Display(AutoGenerateField = false)]
        public Action Notify_NodeSelected { get; set; }
        public Guid ID { get; }
        /// <summary>
        /// Both constructors assign a non-nullable Guid here, so ParentID always has a value.
        /// </summary>
        public Guid? ParentID { get; }
        [Display(AutoGenerateField = false)]
        public virtual Image StateImage { get; }
        [Display(AutoGenerateField = false)]
        public virtual Image SelectImage { get; protected set; }
        private string _text;
        [Display(ResourceType = typeof(UserInterface), Name = "Device")]
        public string Text
        {
            get { return _text; }
            // Raises a change notification on every set, even when the value is unchanged.
            set { _text = value; OnPropertyChanged(nameof(Text)); }
        }
        [Display(AutoGenerateField = false)]
        public bool ExpandedAtInitial { get; protected set; }

        public BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState)
        {
            // set shortcut event
            barManager.ShortcutItemClick -= BarManager_ShortcutItemClick;
            // Removing the handler before adding it keeps it attached once, however often nodes
            // rebuild their menus. It is static, so the removal matches a handler added by any
            // node.
            barManager.ShortcutItemClick += BarManager_ShortcutItemClick;
            // Dropping the manager's earlier items means the shortcut search only walks items
            // built after this point.
            barManager.Items.Clear();
            _barItemLinks.Clear();
            return GetBarItemLinks(barManager, uiState);
        }

        public void Select()
        {
            // Does nothing when no callback has been assigned.
            Notify_NodeSelected?.Invoke();
        }

        protected BarButtonItem CreateBarButtonItemWithTag(string caption, ItemClickEventHandler itemClickEventHandler, object tag)
        {
            var button = new BarButtonItem();
            button.Caption = caption;
            button.Tag = tag;
            button.ItemClick += itemClickEventHandler;
            return button;
        }

        protected BarButtonItem AddButtonItemToPopupMenu(string caption, ItemClickEventHandler itemClickEventHandler, bool beginGroup = false)
        {
            var item = CreateBarButtonItem(caption, itemClickEventHandler);
            // With beginGroup true, the link starts a new group in the menu.
            _barItemLinks.Add(item, beginGroup);
            return item;
        }

        protected BarButtonItem AddButtonItemToPopupMenuWithTag(string caption, ItemClickEventHandler itemClickEventHandler, object tag, bool beginGroup = false)
        {
            var item = CreateBarButtonItemWithTag(caption, itemClickEventHandler, tag);
            _barItemLinks.Add(item, beginGroup);
            return item;
        }

        private static void BarManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
        {
            // Walks every item the manager holds, looking for one with a context-menu Bar in its
            // Tag.
            foreach (BarItem item in (sender as BarManager).Items)
            {
                // contextMenu被Dispose了 他下屬的Item會為null
                var contextMenu = item.Tag as Bar;
                // An item whose Tag is not a Bar (its menu was disposed, or it was never tagged)
                // cancels the shortcut's own click rather than risking a click on a dead menu, and
                // the search goes on with the next item.
                if (contextMenu == null)
                {
                    e.Cancel = true;
                    continue;
                }
                // A match needs the same shortcut, an item other than the one that fired, and a
                // visible menu. The original click is then cancelled, the match is clicked
                // instead, and the search stops at the first hit.
                if (item.ItemShortcut == e.Shortcut && !item.Equals(e.Item) && contextMenu.Visible)
                {
                    e.Cancel = true;
                    item.PerformClick();
                    break;
                }
            }
        }

        /// <summary>
        /// Implementations add to the already-cleared _barItemLinks and return the collection to
        /// show.
        /// </summary>
        protected abstract BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState);

        /// <summary>
        /// Leaves Tag null, so the shortcut handler treats these buttons as untagged and never
        /// redirects a click to them.
        /// </summary>
        private BarButtonItem CreateBarButtonItem(string caption, ItemClickEventHandler itemClickEventHandler)
        {
            var button = new BarButtonItem();
            button.Caption = caption;
            button.ItemClick += itemClickEventHandler;
            return button;
        }
    }
}
