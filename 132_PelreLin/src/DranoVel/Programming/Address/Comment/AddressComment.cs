/*
 * Holds address comments as a tree of view models and moves them to and from XML. AddressComment
 * keeps one address's text, sends edits through an undo manager when one is attached, and passes
 * ProjectModified up from its sub-addresses. AddressCommentCollection keeps the top-level comments
 * for one location and passes their ProjectModified on in turn. On save, entries whose text still
 * matches the culture's system default are skipped under the rules in AppendXml. On load, parsed
 * entries are merged into the existing list by address name, in ascending address-index order, and
 * ReloadSMSRComment refreshes default texts after a language change.
 */
using PelreLin.DIAStudio.Programming.Address.Comment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.Comment
{
    /// <summary>
    /// One address's comment. A top-level instance may own sub-addresses in ChildAddress, and their
    /// ProjectModified events are raised again as this instance's own.
    /// </summary>
    public class AddressComment : ViewModelBase, IXMLObject
    {
        #region Field
        /// <summary>
        /// Starts empty, and the Comment setter turns null into empty, so the field holds text even
        /// for an address that has no comment.
        /// </summary>
        private string comment = string.Empty;
        private string addressName;
        private bool isUsed;
        #endregion

        #region AddressName
        public string AddressName
        {
            get
            {
                return this.addressName;
            }
            set
            {
                this.addressName = value;
            }
        }     
        #endregion
        #region Comment
        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                // Null becomes empty so comparisons and XML output never see null. Assigning the
                // same text does nothing: no undo record and no events.
                string newValue;
                if (value == null) newValue = string.Empty;
                else newValue = value;
                if (this.comment != newValue)
                {
                    var manager = this.UndoActionManager;
                    // With a manager that is idle and not inside a transaction, the change becomes
                    // a SetCommentUndoableAction, whose ExecuteCore calls this setter again. If
                    // the manager reports ActionIsExecuting during that nested call, it takes the
                    // else branch and stores the value without recording a second action. Without
                    // a manager, the value is stored directly.
                    if (manager != null && !manager.ActionIsExecuting && manager.RecordingTransaction == null)
                    {
                        manager.RecordAction(new SetCommentUndoableAction(this, newValue));
                    }
                    else
                    {
                        this.comment = newValue;
                    }
                    // The event carries this address's name, so listeners of the forwarded event
                    // can tell which address changed. Both events fire on either branch.
                    var eventArg = new ProjectModifiedEventArgs(false);
                    eventArg.AddIntoCallStack(this.AddressName);
                    this.ProjectModified?.Invoke(this, eventArg);
                    base.RaisePropertyChanged(nameof(this.Comment));
                }
                    
            }
        }
        #endregion
        #region IsUsed
        public bool IsUsed
        {
            get
            {
                return this.isUsed;
            }
            set
            {
                this.isUsed = value;
            }
        }
        #endregion
        #region AllChildrenInvalid
        public bool AllChildrenInvalid
        { get; set; }
        #endregion
        #region ExistIntRegInCsv
        public bool ExistIntRegInCsv { get; set; }
        #endregion
        #region DictAddressCmnt
        public Dictionary<long, AddressComment> DictAddressCmnt { get; set; } = new Dictionary<long, AddressComment>();
        #endregion
        #region CanEditComment
        public bool CanEditComment { get; set; } = true;
        #endregion
        #region ChildAddress
        private ObservableCollection<AddressComment> childAddress = new ObservableCollection<AddressComment>();

        public ObservableCollection<AddressComment> ChildAddress
        {
            get { return childAddress; }
            // Moves the CollectionChanged subscription to the new collection. The collection made
            // by the field initializer is not subscribed until this setter runs, which is why
            // ParseXml assigns a collection to itself.
            set 
            {
                if (this.childAddress != null)
                {
                    this.childAddress.CollectionChanged -= ChildAddress_CollectionChanged;
                }
                this.childAddress = value;
                if (this.childAddress != null)
                {
                    this.childAddress.CollectionChanged += ChildAddress_CollectionChanged;
                }
            }
        }
        /// <summary>
        /// Only Add and Remove change child subscriptions. A child added while the collection is
        /// subscribed has its ProjectModified forwarded through AddressCommentModified.
        /// </summary>
        private void ChildAddress_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    ((AddressComment)item).ProjectModified += AddressCommentModified;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    ((AddressComment)item).ProjectModified -= AddressCommentModified;
                }
            }
        }
        /// <summary>
        /// Passes on the original sender, so listeners see the child that changed rather than this
        /// parent.
        /// </summary>
        private void AddressCommentModified(object sender, ProjectModifiedEventArgs e)
        {
            this.ProjectModified?.Invoke(sender, e);
        }

        #endregion
        #region MaxIndex
        public long MaxIndex
        {
            get;
            set;
        }
        #endregion
        #region UndoActionManager
        /// <summary>
        /// When null, Comment edits are stored directly with no undo record.
        /// AddressCommentCollection assigns it through SetUndoActionManager and ParseXml.
        /// </summary>
        public UndoableActionManager UndoActionManager { get; set; }
        #endregion
        #region public Event
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;
        #endregion
        #region Public Method
        /// <summary>
        /// Writes an Address element with a Name attribute, a CDATA Comment and, when children
        /// qualify, a DecimalAddress element holding each child's own Address element. The element
        /// is added to source only if some content was written.
        /// </summary>
        public void AppendXml(XElement source)
        {
            if (this.comment != null || this.ChildAddress.Count > 0)
            {
                var contentTarget = new XElement("Address");
                contentTarget.Add(new XAttribute("Name", this.addressName));
                bool defaultParent = false;
                if (this.comment != null)
                {
                    var subItem = new XElement("Comment");
                    subItem.Add(new XCData(this.comment));
                    contentTarget.Add(subItem);
                    defaultParent = true;
                }

                if (this.ChildAddress.Count > 0)
                {
                    // Children are written only when at least one has a comment. Each child is
                    // then passed to its own AppendXml, which applies these same rules.
                    if (this.ChildAddress.FirstOrDefault(x => x.Comment != null) != null)
                    {
                        XElement subItem = new XElement("DecimalAddress");
                        // Sorting by name makes the output order independent of the order in which
                        // children were inserted.
                        foreach (AddressComment item in this.childAddress.OrderBy(x => x.AddressName))
                        {
                            item.AppendXml(subItem);
                        }
                        contentTarget.Add(subItem);
                        defaultParent = true;
                    }
                }
                if (defaultParent)
                {
                    source.Add(contentTarget);
                }
            }                                
        }
        public void ParseXml(XElement source)
        { 
                
        }
        #endregion

        
    }

    /// <summary>
    /// The top-level comments for one AddressInfo location. Their ProjectModified events are raised
    /// again from this collection.
    /// </summary>
    public class AddressCommentCollection : IXMLObject
    {
        /// <summary>
        /// The constructor subscribes to this instance. Replacing it through the AddressCommentList
        /// setter does not move that subscription.
        /// </summary>
        private ObservableCollection<AddressComment> addressCommentList = new ObservableCollection<AddressComment>();     
        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        #region AddressInfo
        public AddressInfo AddressInfo { get; private set; }

        #endregion
        #region AddressCommentList

        public ObservableCollection<AddressComment> AddressCommentList
        {
            get { return addressCommentList; }
            set { addressCommentList = value; } 
        }
        #endregion
        #region DictAddressCmnt
        public Dictionary<long, AddressComment> DictAddressCmnt { get; set; } = new Dictionary<long, AddressComment>();
        #endregion
        #region MaxIndex
        public long MaxIndex
        {
            get;
            set;
        }
        #endregion
        #region Constructor
        public AddressCommentCollection(AddressInfo addressInfo, AddressManager addressManager, AddressCommentManager addressCommentManager)
        {
            this.AddressInfo = addressInfo;
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressCommentList.CollectionChanged += AddressCommentList_CollectionChanged;
        }
        #endregion
        #region Event

        private void AddressCommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    ((AddressComment)item).ProjectModified += AddressCommentModified;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    ((AddressComment)item).ProjectModified -= AddressCommentModified;
                }
            }
        }
        private void AddressCommentModified(object sender, ProjectModifiedEventArgs e)
        {
            this.ProjectModified?.Invoke(sender, e);
        }
        #endregion

        #region Method
        /// <summary>
        /// Writes one AddressCommentCollection element tagged with the location, holding the
        /// comments sorted by address name. It is added to source even when no comment qualifies.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement contentTarget = new XElement("AddressCommentCollection");
            contentTarget.Add(new XAttribute("Location", this.AddressInfo.Location));

            foreach (var item in this.addressCommentList.OrderBy(x => x.AddressName))
            {
                CultureInfo curCulture = UIFrameworkManager.LanguageManager.CurrentCulture;
                // A system-default address is skipped when its text is still the current culture's
                // default and it has no sub-addresses. A special comment register is skipped on
                // the default text alone, whatever its children.
                if (addressManager.CheckSystemDefaultComment(item.AddressName))
                {
                    if (IsPreChangedSysDefDefined(curCulture, item.AddressName, item.Comment) && item.ChildAddress.Count == 0)
                    {
                        continue;
                    }
                }
                else if (addressManager.CheckSpecialCommentRegister(item.AddressName) && IsPreChangedSysDefDefined(curCulture, item.AddressName, item.Comment))
                {
                    continue;
                }
                
                item.AppendXml(contentTarget);
            }
            source.Add(contentTarget);
                                               
        }

        /// <summary>
        /// Parses the Address elements into new objects keyed by address index, then merges them
        /// into the list. Names not yet present are appended, and existing objects are updated in
        /// place. Entries absent from the XML are left untouched.
        /// </summary>
        public void ParseXml(XElement source)
        {
            //previous
            Dictionary<string, AddressComment> dictAddressComment = this.addressCommentList.ToDictionary(p => p.AddressName, p => p);

            //new
            long maxIndex = 0;
            Dictionary<long, AddressComment> dictFinalItem = new Dictionary<long, AddressComment>();          
            foreach (XElement item in source.Elements("Address"))
            {
                long index = 0;
                long maxSubIndex = 0;
                Dictionary<long, AddressComment> dictSubItem = new Dictionary<long, AddressComment>();
                // Address elements with neither Comment nor DecimalAddress are ignored entirely.
                if (item.Element("Comment") != null || item.Element("DecimalAddress") != null)
                {
                    AddressComment parentAddress = ParseAddressComment(item);
                    if (item.Element("DecimalAddress") != null)
                    {
                        foreach (XElement subi in item.Element("DecimalAddress").Elements("Address"))
                        {
                            if (subi.Element("Comment") != null)
                            {
                                AddressComment subItem = ParseAddressComment(subi);
                                index = this.addressManager.GetAddressIndex(subItem.AddressName);
                                // Sub-addresses are keyed by the index addressManager gives their
                                // name. The first one with a given index is kept and later
                                // duplicates are dropped.
                                if (!dictSubItem.ContainsKey(index))
                                {
                                    dictSubItem.Add(index, subItem);
                                    if (maxSubIndex < index)
                                        maxSubIndex = index;
                                }
                            }
                        }
                    }

                    // Adds children in ascending index order, whatever order the XML had. For
                    // example, sub-indexes 5 and 2 are added as 2 then 5. Negative indexes are
                    // never reached, and the loop runs maxSubIndex + 1 times however many children
                    // exist.
                    for (int i = 0; i <= maxSubIndex; i++)
                    {
                        if(dictSubItem.ContainsKey(i))
                        {
                            // Assigning the collection to itself runs the ChildAddress setter,
                            // which subscribes it. Children added next then forward
                            // ProjectModified to the parent.
                            if (parentAddress.ChildAddress.Count() == 0)
                            {
                                var childs = parentAddress.ChildAddress;
                                parentAddress.ChildAddress = childs;
                            }
                            parentAddress.ChildAddress.Add(dictSubItem[i]);
                        }
                    }

                    index = this.addressManager.GetAddressIndex(parentAddress.AddressName);
                    // As with children, the first parent parsed for an index is kept.
                    if (!dictFinalItem.ContainsKey(index))
                    {
                        dictFinalItem.Add(index, parentAddress);
                        if (maxIndex < index)
                            maxIndex = index;
                    }   
                }
            }

            // Merges in ascending address index, so new entries are appended in index order.
            for (int i = 0; i <= maxIndex; i++)
            {
                if (dictFinalItem.ContainsKey(i))
                {
                    AddressComment oldComment = null;
                    if (!dictAddressComment.TryGetValue(dictFinalItem[i].AddressName, out oldComment))
                    {
                        // Appending subscribes the new entry through
                        // AddressCommentList_CollectionChanged. It gets no UndoActionManager here;
                        // SetUndoActionManager supplies one.
                        this.addressCommentList.Add(dictFinalItem[i]);
                    }
                    else
                    {
                        // Updated in place, so references to these objects stay current. Comment
                        // goes through its setter, so an attached undo manager records the change.
                        oldComment.AddressName = dictFinalItem[i].AddressName;
                        oldComment.Comment = dictFinalItem[i].Comment;
                        // The fresh collection passes through the ChildAddress setter and is
                        // subscribed before children are added, so their events are forwarded. Old
                        // children are replaced, not merged.
                        oldComment.ChildAddress = new ObservableCollection<AddressComment>();
                        foreach (AddressComment child in dictFinalItem[i].ChildAddress)
                        {
                            child.UndoActionManager = oldComment.UndoActionManager;
                            oldComment.ChildAddress.Add(child);
                        }
                    }     
                }
            }
        }

        /// <summary>
        /// Builds a detached object with no undo manager, so setting Comment stores it directly.
        /// The Name attribute must be present. Line feeds become spaces, so "A\nB" gives "A B";
        /// carriage returns are kept.
        /// </summary>
        private AddressComment ParseAddressComment(XElement item)
        {
            AddressComment finalItem = new AddressComment();
            finalItem.AddressName = item.Attribute("Name").Value;
            if (item.Element("Comment") != null)
            {
                string xmlComment = item.Element("Comment").Value;
                if (xmlComment.Contains("\n"))
                {
                    xmlComment = xmlComment.Replace("\n", " ");
                }
                finalItem.Comment = xmlComment;
            }
            return finalItem;
        }


        /// <summary>
        /// Updates only entries already in the list whose name matches an Address element that has
        /// a Comment.
        /// </summary>
        public void ReloadSMSRComment(XElement source, bool isLangChanged, CultureInfo preLanguageChanged)
        {
            foreach (XElement item in source.Elements("Address"))
            {
                if (item.Element("Comment") != null)
                {   
                    AddressComment address = this.addressCommentList.FirstOrDefault(x => x.AddressName == item.Attribute("Name").Value);
                    if (address != null)
                    {                 
                        // Without a language change, only empty comments are filled. With one,
                        // only comments still equal to the previous culture's default are
                        // replaced, so text a user edited survives.
                        if (!isLangChanged && String.IsNullOrEmpty(address.Comment))
                        {
                            address.Comment = item.Element("Comment").Value;
                        }
                        else if(isLangChanged && IsPreChangedSysDefDefined(preLanguageChanged, address.AddressName, address.Comment))
                        {
                            address.Comment = item.Element("Comment").Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reaches top-level entries and one level of children, which is the depth ParseXml builds.
        /// </summary>
        public void SetUndoActionManager(UndoableActionManager undoActionManager)
        {
            foreach (AddressComment address in addressCommentList)
            {
                address.UndoActionManager = undoActionManager;
                foreach (AddressComment addressChild in address.ChildAddress)
                {
                    addressChild.UndoActionManager = undoActionManager;
                }
            }
        }
        /// <summary>
        /// Picks the default table by culture name: zh-TW and zh-CN have their own tables, and any
        /// other culture, such as en-US or ja-JP, uses the English one.
        /// </summary>
        private bool IsPreChangedSysDefDefined(CultureInfo preLanguageChanged, string addressName, string comment)
        {
            bool isReload = false;
            Dictionary<string, string> sysDefCmtDic;

            switch (preLanguageChanged.Name)
            {
                case "zh-TW":
                    sysDefCmtDic = addressCommentManager.SysDefCmtDicCht;
                    break;
                case "zh-CN":
                    sysDefCmtDic = addressCommentManager.SysDefCmtDicChs;
                    break;
                default:
                    sysDefCmtDic = addressCommentManager.SysDefCmtDicEng;
                    break;
            }

            string defaultComment = string.Empty;
            // True only if the address has a default entry and the comment equals it exactly, by
            // case-sensitive ordinal comparison.
            if (sysDefCmtDic.TryGetValue(addressName, out defaultComment) && defaultComment == comment)
            {
                isReload = true;
            }
            return isReload;
        }

        #endregion
    }
}
