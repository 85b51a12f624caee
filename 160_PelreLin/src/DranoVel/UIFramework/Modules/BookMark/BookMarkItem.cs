/*
 * Holds a bookmark node that can own child bookmarks, keeping each child's ParentID tied to its
 * own ContentId and re-raising change notifications from the children. Children enter through
 * AddChildItem, which toggles: a second bookmark on an occupied line removes the existing one
 * instead of being added. The collection-changed handler drives visibility and per-child
 * subscriptions. The navigation methods keep a cursor in SelectedChilditem, or start from a
 * one-shot line number in SelectIndex, and wrap at either end. The tree can be written out
 * recursively, either to XML through AppendXML or to Project_BookmarkItem objects when the project
 * is saved.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.BookMark
{
    public class BookMarkItem : ViewModelBase, IBookMarkItem
    {
        /// <summary>
        /// Navigation cursor shared by both parameterless GetNextInDoc and GetPreviousInDoc, so
        /// stepping forward then back moves from the same position.
        /// </summary>
        private IBookMarkItem SelectedChilditem;
        /// <summary>
        /// One instance is created in Init so the same Handler delegate is used to subscribe and
        /// unsubscribe every child; a fresh wrapper would not match when removing.
        /// </summary>
        private WeakEventHandler<PropertyChangedEventArgs> PropertyChangedEventHandler;
        private BookMarkCollection childitems;
        public bool IsReadOnly { get; set; }

        public string Comment
        {
            get { return GetProperty(() => Comment); }
            set { SetProperty(() => Comment, value); }
        }

        /// <summary>
        /// Gets the location at which the bookmark was created.
        /// </summary>
        public virtual string Location
        {
            get { return GetProperty(() => Location); }
            set { SetProperty(() => Location, value); }
        }

        /// <summary>
        /// Gets the line number at which the bookmark was created.
        /// </summary>
        public virtual int? Line
        {
            get { return GetProperty(() => Line); }
            // onLineChanged is passed to SetProperty so that a new line number is copied into
            // SortIndex.
            set { SetProperty(() => Line, value, () => onLineChanged()); }
        }

        /// <summary>
        /// Gets the logical line number starting from 0 at which the bookmark was created.
        /// </summary>
        public virtual int InlineLineNumber { get; set; }

        public bool IsEnable
        {
            get { return GetProperty(() => IsEnable); }
            set { SetProperty(() => IsEnable, value); }
        }

        public Action<BookMarkEventArgs> OnDoubleClick { get; set; }

        public bool IsNeedRaiseDoubleClick { get; set; }

        public IEnumerable<IBookMarkItem> ChildItems
        {
            get
            {
                // Exposes the collection's SortItems view, not the raw collection; navigation by
                // index uses this view.
                return childitems.SortItems;
            }
        }

        private object contentID;
        public object ContentId
        {
            get
            {
                return contentID;
            }
            set
            {
                contentID = value;
                // Setting the id also rewrites every current child's ParentID, so children stay
                // linked after the id changes.
                ChangeContentID();
            }
        }

        public object ParentID
        {
            get { return GetProperty(() => ParentID); }
            set { SetProperty(() => ParentID, value); }
        }

        public bool IsVisible
        {
            get { return GetProperty(() => IsVisible); }
            set { SetProperty(() => IsVisible, value); }
        }

        /// <summary>
        /// One-shot starting line for navigation: the next Next/Previous call searches relative to
        /// it and clears it only if a match is found.
        /// </summary>
        public int? SelectIndex { get; set; }

        public int SortIndex
        {
            get { return GetProperty(() => SortIndex); }
            set { SetProperty(() => SortIndex, value); }
        }

        public bool IsExpanded
        {
            get { return GetProperty(() => IsExpanded); }
            set { SetProperty(() => IsExpanded, value); }
        }

        public event BookMarkEventHandler NextEvent;

        public event BookMarkEventHandler PreviousEvent;

        public event BookMarkEventHandler SuicideEvent;

        public event BookMarkEventHandler ClearAllEvent;

        public event BookMarkEventHandler ClearAllInDocEvent;

        public BookMarkItem(string location, string comment = null, int? line = null, bool isEnable = true, bool isVisible = true, bool isExpanded = false, object contentID = null, object parentID = null, Action<BookMarkEventArgs> onclick = null)
        {
            Location = location;
            Comment = comment;
            Line = line;
            OnDoubleClick = onclick;
            IsEnable = isEnable;
            IsVisible = isVisible;
            IsExpanded = isExpanded;
            // Init must run before ContentId is assigned, because the ContentId setter reads
            // ChildItems and needs childitems to exist.
            Init();
            if (contentID == null)
            {
                // A new Guid is generated when no id is supplied, so every item built by this
                // constructor ends up with a non-null ContentId.
                ContentId = Guid.NewGuid();
            }
            else
            {
                ContentId = contentID;
            }
            ParentID = parentID;
        }

        public BookMarkItem(string parent, object guid)
        {
            Location = parent;
            IsEnable = true;
            // Starts hidden; the collection-changed handler makes it visible once a child is
            // added.
            IsVisible = false;
            Init();
            ContentId = guid;
        }

        public BookMarkItem(string location, object contentId, Action<BookMarkEventArgs> ondoubleclick)
        {
            Location = location;
            OnDoubleClick = ondoubleclick;
            IsEnable = true;
            IsVisible = true;
            Init();
            ContentId = contentId;
        }

        public BookMarkItem(object parentid, string location, int? line, Action<BookMarkEventArgs> ondoubleclick)
        {
            Line = line;
            Location = location;
            OnDoubleClick = ondoubleclick;
            IsEnable = true;
            IsVisible = true;
            Init();
            // Always generates a fresh Guid, so items from this constructor never share a
            // ContentId.
            ContentId = Guid.NewGuid();
            ParentID = parentid;
        }

        private void ChangeContentID()
        {
            // Empty collections skip the loop; on a freshly initialised item nothing is updated.
            if (ChildItems.Any())
            {
                foreach (IBookMarkItem item in ChildItems)
                {
                    item.ParentID = ContentId;
                }
            }
        }
        private void Init()
        {
            childitems = new BookMarkCollection();
            childitems.CollectionChanged += Childitems_CollectionChanged;
            PropertyChangedEventHandler = new WeakEventHandler<PropertyChangedEventArgs>(Item_PropertyChanged);
        }

        public void ChildItemClear()
        {
            foreach (var item in childitems)
            {
                // Clears each child's own subtree first, so the clear cascades down the whole tree
                // before this level is emptied.
                item.ClearAllInDoc();
                // Unsubscribed here, before Clear, because the Reset handler only unsubscribes
                // when the event supplies OldItems.
                item.PropertyChanged -= PropertyChangedEventHandler.Handler;
            }
            childitems.Clear();
        }

        private void onLineChanged()
        {
            if (Line.HasValue)
            {
                SortIndex = Line.Value;
            }
        }

        public void AddChildItem(IBookMarkItem item)
        {
            if (item != null)
            {
                // Items without a line number are silently ignored, as are null items.
                if (item.Line.HasValue == true)
                {
                    var items = childitems.Where(obj => obj.Line.Equals(item.Line));
                    if (items.Any())
                    {
                        var first = items.First();
                        RemoveChilditem(first);
                        return;
                    }
                    // ParentID is set before Add so that handlers reacting to the Add already see
                    // the link.
                    item.ParentID = ContentId;
                    childitems.Add(item);
                }
            }
        }
        public void RemoveChilditem(IBookMarkItem item)
        {
            if (childitems.Contains(item))
            {
                // The link is cleared before removal; an item that is not a child is left
                // untouched.
                item.ParentID = null;
                childitems.Remove(item);
            }
        }
        public void RemoveChilditem(object contentId)
        {
            // Only the first child with a matching ContentId is removed.
            var items = childitems.Where(obj => obj.ContentId.Equals(contentId));
            if (items.Any())
            {
                var item = items.First();
                RemoveChilditem(item);
            }
        }
        public void AddRangeChildItem(IEnumerable<IBookMarkItem> items)
        {
            foreach (IBookMarkItem item in items)
            {
                // Each item goes through the toggle rule, so two items with the same line in one
                // range cancel each other out.
                AddChildItem(item);
            }
        }
        public IBookMarkItem GetChildItem(object contentId)
        {
            var items = childitems.Where(obj => obj.ContentId.Equals(contentId));
            if (items.Any())
            {
                return items.First();
            }
            return null;
        }
        public IBookMarkItem GetChildItem(int networkIndex)
        {
            // int? Equals(object) matches only a child whose Line has a value equal to the index;
            // children with no line never match.
            var items = childitems.Where(obj => obj.Line.Equals(networkIndex));
            if (items.Any())
            {
                return items.First();
            }
            return null;
        }
        public IBookMarkItem GetNextInDoc(IBookMarkItem item)
        {
            IBookMarkItem result = null;
            // Copies the view into a list so IndexOf and positional access can be used.
            var list = new List<IBookMarkItem>(ChildItems);
            var index = list.IndexOf(item);
            if (index >= 0)
            {
                index++;
                if (index > list.Count - 1)
                {
                    // Wraps past the end; with three children, the item at index 2 leads back to
                    // index 0.
                    index = 0;
                }
                result = list[index];
            }
            else
            {
                // An unknown item restarts at the first child; First throws
                // InvalidOperationException when there are no children.
                result = list.First();
            }
            return result;
        }
        public IBookMarkItem GetNextInDoc()
        {
            if (!SelectIndex.HasValue)
            {
                if (SelectedChilditem == null)
                {
                    // The first step without a cursor takes the first element of the raw
                    // collection rather than of the ChildItems view.
                    SelectedChilditem = childitems.First();
                }
                else
                {
                    SelectedChilditem = GetNextInDoc(SelectedChilditem);
                }
            }
            else
            {
                var idx = SelectIndex;
                var items = ChildItems.Where(x => x.Line > idx);
                if (items.Any())
                {
                    SelectedChilditem = items.First();
                    SelectIndex = null;
                }
                else
                {
                    // Nothing lies after the line, so navigation wraps to the first child and
                    // SelectIndex stays set for the next call.
                    SelectedChilditem = ChildItems.First();
                }
            }
            return SelectedChilditem;
        }

        public IBookMarkItem GetPreviousInDoc(IBookMarkItem item)
        {
            IBookMarkItem result = null;
            var list = new List<IBookMarkItem>(ChildItems);
            var index = list.IndexOf(item);
            if (index >= 0)
            {
                index--;
                if (index < 0)
                {
                    // Wraps before the start; with three children, stepping back from index 0
                    // lands on index 2.
                    index = list.Count - 1;
                }
                result = list[index];
            }
            else
            {
                result = list.Last();
            }
            return result;
        }
        public IBookMarkItem GetPreviousInDoc()
        {
            if (!SelectIndex.HasValue)
            {
                if (SelectedChilditem == null)
                {
                    // Even when moving backwards, the first step without a cursor takes the first
                    // element of the raw collection.
                    SelectedChilditem = childitems.First();
                }
                else
                {
                    SelectedChilditem = GetPreviousInDoc(SelectedChilditem);
                }
            }
            else
            {
                var idx = SelectIndex;
                var items = ChildItems.Where(x => x.Line < idx);
                if (items.Any())
                {
                    SelectedChilditem = items.Last();
                    SelectIndex = null;
                }
                else
                {
                    // No earlier line exists, so navigation wraps to the last child and keeps
                    // SelectIndex set.
                    SelectedChilditem = ChildItems.Last();
                }
            }
            return SelectedChilditem;
        }

        public void GetNext()
        {
            // Only raises the event, with a null sender and this item in the arguments; the actual
            // moving is left to subscribers.
            NextEvent?.Invoke(null, new BookMarkEventArgs(this));
        }

        public void GetPrevious()
        {
            PreviousEvent?.Invoke(null, new BookMarkEventArgs(this));
        }

        public void ClearAll()
        {
            ClearAllEvent?.Invoke(null, new BookMarkEventArgs(this));
        }

        public void ClearAllInDoc()
        {
            ChildItemClear();
            // Children are cleared before listeners are told, so handlers see an empty collection.
            ClearAllInDocEvent?.Invoke(null, new BookMarkEventArgs(this));
        }

        public void OnSuicide()
        {
            SuicideEvent?.Invoke(null, new BookMarkEventArgs(this));
            // Listeners are notified before disposal, while the item still has its children.
            Dispose();
        }

        public void UpdateSortIndex(int index)
        {
            // Goes through Line, so SortIndex is updated too via onLineChanged.
            Line = index;
        }

        public void UpdateDisplayName(string name)
        {
            Location = name;
        }

        public void AppendXML(XElement source)
        {
            // Null ParentID, Location and Comment are written as empty strings, and a null Line as
            // the literal text "null".
            XElement element = new XElement("BookMarkItem",
               new XAttribute("ParentID", ParentID != null ? ParentID : ""),
               new XAttribute("ContentId", ContentId),
               new XAttribute("Location", Location != null ? Location : ""),
               new XAttribute("Comment", Comment != null ? Comment : ""),
               new XAttribute("Line", Line != null ? Line.ToString() : "null"),
               new XAttribute("IsExpanded", IsExpanded),
               new XAttribute("IsVisible", IsVisible),
               new XAttribute("IsEnable", IsEnable)
               );

            if (ChildItems.Any())
            {
                XElement bookMarkChild = new XElement("BookMarkChild");
                foreach (IBookMarkItem child in ChildItems)
                {
                    child.AppendXML(bookMarkChild);
                }
                element.Add(bookMarkChild);

                // Under the manager root, only items that have children are written; a top-level
                // item with no children produces nothing.
                if (source.Name.LocalName.Equals("BookMarkManager"))
                {
                    source.Add(element);
                }
            }

            // Under a BookMarkChild container the element is always added. Any other source name
            // receives nothing.
            if (source.Name.LocalName.Equals("BookMarkChild"))
            {
                source.Add(element);
            }
        }

        /// <summary>
        /// 用于保存工程
        /// </summary>
        /// <returns></returns>
        public Project_BookmarkItem GetLatestBookmarkItem()
        {
            // Starts the recursive conversion at this item.
            return GetLatestBookmarkItem(this);
        }
        /// <summary>
        /// 用于保存工程
        /// </summary>
        /// <returns></returns>
        private Project_BookmarkItem GetLatestBookmarkItem(IBookMarkItem bookMarkItem)
        {
            // ParentID is not copied; nesting in BookmarkItemList carries the hierarchy instead. A
            // null Line becomes 0.
            Project_BookmarkItem project_bookmarkitem = new Project_BookmarkItem
            {
                ContentId = bookMarkItem.ContentId?.ToString(),
                Location = bookMarkItem.Location,
                Comment = bookMarkItem.Comment,
                Line = bookMarkItem.Line ?? 0,
                IsExpanded = bookMarkItem.IsExpanded,
                IsVisible = bookMarkItem.IsVisible,
                IsEnable = bookMarkItem.IsEnable
            };
            foreach (IBookMarkItem item in bookMarkItem.ChildItems)
            {
                // Recurses depth-first through the ChildItems view, so the saved order follows
                // that view.
                project_bookmarkitem.BookmarkItemList.Add(GetLatestBookmarkItem(item));
            }
            return project_bookmarkitem;
        }

        #region 事件
        private void Childitems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // After an Add the collection is never empty, so any addition makes this item
                // visible.
                if (childitems.Count() > 0)
                {
                    IsVisible = true;
                }
                foreach (var itme in e.NewItems)
                {
                    (itme as IBookMarkItem).PropertyChanged += PropertyChangedEventHandler.Handler;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (childitems.Count() <= 0)
                {
                    IsVisible = false;
                }
                if (e.OldItems != null)
                {
                    foreach (var itme in e.OldItems)
                    {
                        (itme as IBookMarkItem).PropertyChanged -= PropertyChangedEventHandler.Handler;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                if (childitems.Count() <= 0)
                {
                    IsVisible = false;
                }
                if (e.OldItems != null)
                {
                    foreach (var itme in e.OldItems)
                    {
                        (itme as IBookMarkItem).PropertyChanged -= PropertyChangedEventHandler.Handler;
                    }
                }
            }
            // Raised after every kind of change so bindings to ChildItems refresh, including for
            // actions not handled above.
            RaisePropertyChanged(nameof(ChildItems));
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Comment")
            {
                // A child's comment change is re-announced as this item's Comment change, even
                // though this item's own Comment value has not changed.
                RaisePropertyChanged(nameof(Comment));
            }
            else if (e.PropertyName == "SortIndex")
            {
                // A child's SortIndex change can alter the order of the sorted view, so the whole
                // ChildItems property is announced again.
                RaisePropertyChanged(nameof(ChildItems));
            }
        }
        #endregion

        #region 释放
        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing after the first one.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing clears the whole subtree and raises ClearAllInDocEvent.
                    ClearAllInDoc();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Always disposes managed state; no finalizer calls the false path here.
            Dispose(true);
        }
        #endregion
    }
}
