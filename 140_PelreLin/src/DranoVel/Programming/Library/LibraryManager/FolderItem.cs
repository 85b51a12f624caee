/*
 * Acts as a folder node in the library tree that relays events from its children upward. When its
 * child collection reports added items, it subscribes to their key-down and double-click events
 * and re-raises them through its own KeyDownEvent and DoubleClickEvent. It unsubscribes from items
 * that are removed. Key presses are forwarded from direct POU children only, because child folders
 * are wired for double-clicks alone. Renaming stores the name in this node and copies it into
 * DisplayName.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Specialized;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class FolderItem : DIATreeNodeItem , ILibraryNodeItem
    {
        /// <summary>
        /// Raised with the POU item and key from a direct child POU item, so handlers see the item
        /// that received the key press, not this folder.
        /// </summary>
        public event Action<ProgrammingSyvoNiaPouItem, Key> KeyDownEvent;
        public event Action<PLCLibraryItem> DoubleClickEvent;
        /// <summary>
        /// for UI 使用區別用的
        /// </summary>
        public const string DATA_FORMATE = "LibraryItem";
        /// <summary>
        /// Backing store for EditName; it holds the folder's own name, because a folder wraps no
        /// project object whose Name could be used.
        /// </summary>
        private string name;
        public FolderItem()
        {
        }
        #region Override
        /// <summary>
        /// 表示此item，給UI畫面拖拉時使用
        /// </summary>
        public override string Data_Formate
        {
            get
            {
                // The getter always returns the constant, so a value given to the setter reaches
                // only the base property and is never read back through this override.
                return DATA_FORMATE;
            }
            set
            {
                base.Data_Formate = value;
            }
        }

        #endregion

        public string Version { get; set; }

        public string Author { get; set; }

        public string Comment { get; set; }

        public string FilePath { get; set; }
        /// <summary>
        ///於Rename按下Enter時，重新refresh display name。
        /// </summary>
        public override string EditName
        {
            get { return name; }
            set { 
                name = value;
                SetDisplayName(name);
                SetDisplayName(this.EditName);
            }
        }

        private void SetDisplayName(string name)
        {
            this.DisplayName = name;
        }

        /// <summary>
        /// event
        /// </summary>
        /// <param name="item"></param>
        public void OnDoubleClickHander(PLCLibraryItem item)
        {
            // Re-raises with the item that was first double-clicked, so a handler several folders
            // up still receives the leaf item and not an intermediate folder; with no subscriber
            // the call does nothing.
            if (DoubleClickEvent != null)
                DoubleClickEvent(item);
        }

        private void OnItemDoubleClick(PLCLibraryItem e)
        {
            this.OnDoubleClickHander(e);
        }
        private void OnItemKeyDown(ProgrammingSyvoNiaPouItem e, Key key)
        {
            if (KeyDownEvent != null)
                KeyDownEvent(e, key);
        }
        /// <summary>
        /// Event Add
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNodeChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Children are subscribed on Add and released on Remove; child folders are
            // subscribed too, so double-clicks inside a nested folder reach this folder.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object t in e.NewItems)
                {
                    // The checks are not exclusive: a POU item is also a PLCLibraryItem, so it
                    // gets both the key-down handler and the double-click handler.
                    if (t as ProgrammingSyvoNiaPouItem != null)
                    {
                        (t as ProgrammingSyvoNiaPouItem).KeyDownEvent += this.OnItemKeyDown;
                    }
                    if (t as PLCLibraryItem != null)
                    {
                        (t as PLCLibraryItem).DoubleClickEvent += this.OnItemDoubleClick;
                    }
                    // FolderItem does not derive from PLCLibraryItem, so nested folders need this
                    // separate check for their DoubleClickEvent to be chained.
                    if (t as FolderItem != null)
                    {
                        (t as FolderItem).DoubleClickEvent += this.OnItemDoubleClick;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset notifications may arrive without OldItems, and in that case nothing is
                // unsubscribed.
                if (e.OldItems != null)
                {
                    foreach (object t in e.OldItems)
                    {
                        if (t as ProgrammingSyvoNiaPouItem != null)
                        {
                            (t as ProgrammingSyvoNiaPouItem).KeyDownEvent -= this.OnItemKeyDown;
                        }
                        if (t as PLCLibraryItem != null)
                        {
                            (t as PLCLibraryItem).DoubleClickEvent -= this.OnItemDoubleClick;
                        }
                        if (t as FolderItem != null)
                        {
                            (t as FolderItem).DoubleClickEvent -= this.OnItemDoubleClick;
                        }
                    }
                }
            }
        }
        #region 實作介面
        string ILibraryNodeItem.Series
        {
            get
            {
                // Explicit interface implementation that forwards to the base Series, so the
                // interface and the tree node share one stored value.
                return base.Series;
            }
            set
            {
                base.Series = value;
            }
        }
        #endregion
    }
}
