using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.UIFramework.Modules.BookMark
{
    /// <summary>A bookmark (a line in a document) or a group of bookmarks (a document).</summary>
    public interface IBookMarkItem : INotifyPropertyChanged, IDisposable
    {
        string Comment { get; set; }

        string Location { get; set; }

        int? Line { get; set; }

        int InlineLineNumber { get; set; }

        bool IsEnable { get; set; }

        bool IsVisible { get; set; }

        bool IsExpanded { get; set; }

        bool IsReadOnly { get; set; }

        object ContentId { get; set; }

        object ParentID { get; set; }

        int SortIndex { get; }

        int? SelectIndex { get; set; }

        Action<BookMarkEventArgs> OnDoubleClick { get; set; }

        bool IsNeedRaiseDoubleClick { get; set; }

        IEnumerable<IBookMarkItem> ChildItems { get; }

        event BookMarkEventHandler NextEvent;

        event BookMarkEventHandler PreviousEvent;

        event BookMarkEventHandler SuicideEvent;

        event BookMarkEventHandler ClearAllEvent;

        event BookMarkEventHandler ClearAllInDocEvent;

        void ChildItemClear();

        void AddChildItem(IBookMarkItem item);

        void RemoveChilditem(IBookMarkItem item);

        void RemoveChilditem(object contentId);

        void AddRangeChildItem(IEnumerable<IBookMarkItem> items);

        IBookMarkItem GetChildItem(object contentId);

        IBookMarkItem GetChildItem(int networkIndex);

        IBookMarkItem GetNextInDoc(IBookMarkItem item);

        IBookMarkItem GetNextInDoc();

        IBookMarkItem GetPreviousInDoc(IBookMarkItem item);

        IBookMarkItem GetPreviousInDoc();

        void GetNext();

        void GetPrevious();

        void ClearAll();

        void ClearAllInDoc();

        void OnSuicide();

        void UpdateSortIndex(int index);

        void UpdateDisplayName(string name);

        void AppendXML(XElement source);

        Project_BookmarkItem GetLatestBookmarkItem();
    }

    public delegate void BookMarkEventHandler(object sender, BookMarkEventArgs e);
}
