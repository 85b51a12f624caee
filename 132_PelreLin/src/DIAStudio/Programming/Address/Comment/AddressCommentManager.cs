/*
 * Keeps the comments attached to PLC addresses, with one AddressCommentCollection for each address
 * area whose info allows comments. Lookups and edits go the same way each time: validate the
 * address text, resolve its AddressInfo, follow any alias to the real area, then read or write
 * entries in the matching collection. A child entry, for an address with a decimal-place part,
 * sits under a parent entry named by the area's Location plus Length. System default comments are
 * read per language from device XML files and reloaded whenever LanguageManager raises
 * LanguageChanged. LoadIspCmt stages incoming comments in index-keyed dictionaries before it
 * merges and sorts them. ProjectModified from every collection is re-raised through this manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Handler;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DIAStudio.Undo;
using System.Text.RegularExpressions;
using PelreLin.DIAStudio.Programming.Address.Comment;

namespace PelreLin.DIAStudio.Programming.Address.Comment
{
    /// <summary>
    /// 用來管理候位號註解的類別
    /// </summary>
    public class AddressCommentManager
    {
        /// <summary>
        /// 候位號管理器
        /// </summary>
        private AddressManager addressManager;

        /// <summary>
        /// 系統預設註解的裝置名稱
        /// </summary>
        private string deviceName;

        /// <summary>
        /// 系統預設註解的檔案目錄
        /// </summary>
        private string fileDirectory;

        #region Properties

        /// <summary>
        /// 註解的集合
        /// </summary>
        private ObservableCollection<AddressCommentCollection> addressCommentCollectionList = new ObservableCollection<AddressCommentCollection>();
        /// <summary>
        /// 註解的集合
        /// </summary>
        public ObservableCollection<AddressCommentCollection> AddressCommentCollectionList
        {
            get
            {
                // Returns the live collection itself. Adding or removing items goes through
                // AddressCommentCollectionList_CollectionChanged, which attaches or detaches the
                // ProjectModified forwarding.
                return addressCommentCollectionList;
            }
        }

        /// <summary>
        /// With cancel button in each dialogs, this variable is used to record the Culture status before it entering the dialog.  
        /// </summary>
        public CultureInfo PreLanguageChanged { get; set; }

        /// <summary>
        /// 中文繁體系統預設註解
        /// </summary>
        private Dictionary<string, string> sysDefCmtDicCht = new Dictionary<string, string>();
        /// <summary>
        /// 中文簡體系統預設註解
        /// </summary>
        private Dictionary<string, string> sysDefCmtDicChs = new Dictionary<string, string>();
        /// <summary>
        /// 英文系統預設註解
        /// </summary>
        private Dictionary<string, string> sysDefCmtDicEng = new Dictionary<string, string>();

        /// <summary>
        /// 中文繁體系統預設註解
        /// </summary>
        public Dictionary<string, string> SysDefCmtDicCht
        {
            get
            {
                // InitSysDefCmtDict clears and refills this same instance, so a reference held by
                // a caller sees each reload. The same holds for the simplified Chinese and English
                // getters below.
                return this.sysDefCmtDicCht;
            }
        }
        /// <summary>
        /// 中文簡體系統預設註解
        /// </summary>
        public Dictionary<string, string> SysDefCmtDicChs
        {
            get
            {
                return this.sysDefCmtDicChs;
            }
        }
        /// <summary>
        /// 英文系統預設註解
        /// </summary>
        public Dictionary<string, string> SysDefCmtDicEng
        {
            get
            {
                return this.sysDefCmtDicEng;
            }
        }
        #endregion

        /// <summary>
        /// 產生一個新的節點表註解管理器
        /// </summary>
        /// <param name="addressManager">候位號管理器</param>
        public AddressCommentManager(AddressManager addressManager)
        {
            // The manager is needed before the loop below, which builds a collection for each
            // area.
            this.addressManager = addressManager;
            this.PreLanguageChanged = UIFrameworkManager.LanguageManager.CurrentCulture;
            // The handler is attached before any collection is added, so the Add notifications
            // below already hook each collection's ProjectModified into this manager.
            addressCommentCollectionList.CollectionChanged += AddressCommentCollectionList_CollectionChanged;
            // Only areas with CommentAvailable set get a collection. A lookup for any other area
            // finds no collection and leaves the comment empty.
            foreach (AddressInfo info in addressManager.AddressInfoList)
            {
                if (info.CommentAvailable == true)
                {
                    AddressCommentCollection list = new AddressCommentCollection(info, addressManager, this);
                    addressCommentCollectionList.Add(list);
                }
            }
            // LanguageChanged is attached through WeakEventHandler, which takes explicit add and
            // remove delegates. The callback reaches the instance only through its listener
            // argument and does not capture this.
            WeakEventHandler.Register<ILanguageManager, AddressCommentManager>(UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler,
                (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this,
                (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // The reload must run before PreLanguageChanged is updated, because
            // ReloadDefaultCommentXML passes PreLanguageChanged to ReloadSMSRComment as the
            // culture that was in effect before the switch.
            this.ReloadDefaultCommentXMLByCulture(UIFrameworkManager.LanguageManager.CurrentCulture, true);
            this.PreLanguageChanged = UIFrameworkManager.LanguageManager.CurrentCulture;
        }

        private void AddressCommentCollectionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions are handled. Replace, Move and Reset leave the
            // ProjectModified subscriptions as they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AddressCommentCollection list in e.NewItems)
                {
                    // Each added collection reports its edits through AddressCommentModified.
                    list.ProjectModified += AddressCommentModified;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AddressCommentCollection list in e.OldItems)
                {
                    // Detaching here stops a removed collection from still raising this manager's
                    // ProjectModified.
                    list.ProjectModified -= AddressCommentModified;
                }
            }
        }

        /// <summary>
        /// 註解資料已修改
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        private void AddressCommentModified(object sender, ProjectModifiedEventArgs e)
        {
            // Forwards the original sender, which is the collection that changed, not this
            // manager.
            if (this.ProjectModified != null)
            {
                this.ProjectModified(sender, e);
            }

        }

        /// <summary>
        /// 依候位號取得候位號註解
        /// </summary>
        /// <param name="address">候位號</param>
        /// <returns>候位號註解</returns>
        /// <summary>The registers that carry a comment (the text editors offer them in completion).</summary>
        public IEnumerable<AddressComment> GetRegisterList()
        {
            // Flattens only the top-level entries of every collection and leaves out those with a
            // null or empty Comment. Child entries under ChildAddress are not included.
            return AddressCommentCollectionList.SelectMany(x => x.AddressCommentList).Where(x => !string.IsNullOrEmpty(x.Comment));
        }

        /// <summary>
        /// Returns String.Empty when the address is invalid, when no collection matches its area,
        /// or when the lookup finds no match or more than one.
        /// </summary>
        public string GetCommentByAddress(string address)
        {
            String comment = String.Empty;

            // 檢查候位號是否合法
            if (addressManager.IsValidAddress(address))
            {
                AddressInfo tempInfo;
                // Only the text before the first '@' is looked up. The suffix does not take part
                // in matching.
                if (address.Contains('@'))
                {
                    address = address.Split('@')[0];
                }

                Addressing addrField;
                // The Boolean result is not checked, since IsValidAddress has already passed for
                // this text.
                addressManager.ValidateAddressFormat(address, out addrField);
                addressManager.TryGetAddressInfo(addrField.Location, out tempInfo);
                AddressCommentCollection list;

                //找出alias對應的真正address info
                if (tempInfo?.AliasAddressInfo != null)
                {
                    // When the area is an alias, the lookup switches to the real area's info. The
                    // address text is rebuilt by replacing its Location with the alias target's
                    // Location and formatting it again with ToString, so the name matches how
                    // entries are stored in the target collection.
                    tempInfo = tempInfo.AliasAddressInfo;
                    Addressing tempAddress = null;
                    if (addressManager?.ValidateAddressFormat(address, out tempAddress) == true && tempAddress != null)
                    {
                        tempAddress.Location = tempInfo.Location;
                        address = tempAddress.ToString();
                    }
                }


                // SingleOrDefault gives null when no collection holds this info, and it throws if
                // two collections hold it.
                list = addressCommentCollectionList.Where(x => x.AddressInfo == tempInfo).SingleOrDefault();



                if (list != null)
                {
                    IEnumerable<AddressComment> result;


                    var ma = new List<AddressComment>();

                    // With a decimal-place part, the address is looked for among the child entries
                    // of every parent. Without one, it is looked for among the top-level entries.
                    if (addrField.DecimalPlaceValue != string.Empty)
                    {
                        foreach (AddressComment info in list.AddressCommentList)
                        {
                            foreach (var child in info.ChildAddress)
                            {
                                if (child.AddressName.Equals(address, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    ma.Add(child);
                                }
                            }

                        }
                        // Child entries from all parents are matched by exact, case-sensitive name
                        // comparison.
                        result = list.AddressCommentList.SelectMany(addressComment => addressComment.ChildAddress,
                        (addressComment, childAddress) => new { addressComment, childAddress })
                        .Where(c => c.childAddress.AddressName == address).Select(c => c.childAddress);
                    }
                    else
                    {
                        // Top-level names are also compared exactly, with case.
                        result = list.AddressCommentList.Where(addressComment => addressComment.AddressName == address);
                    }

                    // A comment is returned only when exactly one entry matches. Duplicate names
                    // give an empty string, just as no match does.
                    if (result.Count() == 1)
                    {
                        comment = result.ToList()[0].Comment;
                    }
                }
            }

            return comment;
        }

        /// <summary>
        /// 依候位號取得是否支援註解
        /// </summary>
        /// <param name="address">候位號</param>
        /// <returns>候位號是否支援註解</returns>
        public bool IsCommentAvailable(string address, ref bool isCanEdit)
        {
            // When the format is invalid or no AddressInfo is found, isCanEdit is left unchanged
            // and false is returned. Callers should initialise it before the call.
            bool isAvailable = false;
            AddressInfo info;
            Addressing address_addr;
            if (addressManager.ValidateAddressFormat(address, out address_addr))
            {
                if (addressManager.TryGetAddressInfo(address_addr?.Location, out info))
                {
                    // The alias target's flags decide availability, so an alias area follows the
                    // area it points to.
                    if (info?.AliasAddressInfo != null) info = info.AliasAddressInfo;
                    // The pattern tests only the start of the text, so any address beginning with
                    // K or k and then a digit from 1 to 8 is reported as neither available nor
                    // editable. Both "K3" and "K12" match.
                    if (Regex.Match(address, @"^[kK][1-8]").Success)  // K1 ~ K8
                    {
                        isAvailable = false;
                        isCanEdit = false;
                    }
                    else
                    {
                        // A null info gives false for both flags.
                        isAvailable = info?.CommentAvailable == true ? true : false;
                        isCanEdit = info?.CanEditComment == true ? true : false;
                    }
                }
            }
            return isAvailable;
        }

        /// <summary>
        /// 設定候位號註解
        /// </summary>
        /// <param name="address">候位號</param>
        /// <param name="comment">候位號註解</param>
        public void SetComment(string address, string comment)
        {
            // A null comment is ignored, but an empty string is stored as a comment.
            if (addressManager.IsValidAddress(address) && comment != null)
            {
                AddressInfo tempInfo;
                Addressing tempAddressing;
                // Text containing '@' is never stored. Only the plain address form gets a comment.
                if (address.Contains('@'))
                {
                    //only register on alias address
                    return;
                }
                addressManager.ValidateAddressFormat(address, out tempAddressing);
                // The address is rewritten to the alias target's Location so that the entry lands
                // in the target's collection under the same name GetCommentByAddress builds.
                addressManager.TryGetAddressInfo(tempAddressing.Location, out tempInfo);

                //找出alias對應的真正address info
                if (tempInfo?.AliasAddressInfo != null)
                {
                    tempInfo = tempInfo.AliasAddressInfo;
                    tempAddressing.Location = tempInfo.Location;
                    address = tempAddressing.ToString();
                }

                // An unknown area, or one whose CanEditComment is false, makes the call a silent
                // no-op.
                if (tempInfo != null)
                {
                    if (tempInfo?.CanEditComment ?? false)
                    {
                        // Single needs exactly one collection for this info and throws if there is
                        // none or more than one.
                        ObservableCollection<AddressComment> addressCommentList = this.addressCommentCollectionList.
                        Single(x => x.AddressInfo == tempInfo).AddressCommentList;
                        // A decimal-place address is stored as a child of a parent entry. The
                        // parent's name is Location followed by Length: a Location of "D" with a
                        // Length of "100" gives the parent name "D100".
                        if ((tempAddressing.DecimalPlaceValue != null) && (tempAddressing.DecimalPlaceValue != string.Empty))
                        {
                            // The parent is created with no comment when it is missing, so the
                            // child always has somewhere to go.
                            if (!addressCommentList.Any(x => x.AddressName == tempAddressing.Location + tempAddressing.Length))
                            {
                                AddressComment ac = new AddressComment();
                                ac.AddressName = (tempAddressing.Location + tempAddressing.Length);
                                addressCommentList.Add(ac);
                            }
                            // The duplicate check runs across the children of every parent, not
                            // just this parent's children.
                            if (!addressCommentList.Any(x => x.ChildAddress.Any(y => y.AddressName == address)))
                            {
                                AddressComment childAddressComment = new AddressComment();
                                childAddressComment.AddressName = address;
                                childAddressComment.Comment = comment;
                                if (addressCommentList.First(x => x.AddressName == tempAddressing.Location + tempAddressing.Length).ChildAddress.Count == 0)
                                {
                                    ObservableCollection<AddressComment> tmpComment = addressCommentList.First(x => x.AddressName == tempAddressing.Location + tempAddressing.Length).ChildAddress;
                                    addressCommentList.First(x => x.AddressName == tempAddressing.Location + tempAddressing.Length).ChildAddress = tmpComment;
                                }
                                // The new child is appended to the end of the parent's children,
                                // with no sorting.
                                addressCommentList.First(x => x.AddressName == tempAddressing.Location + tempAddressing.Length).ChildAddress.Add(childAddressComment);



                            }
                            else
                            {
                                // Reached only when the Any check above found a child with this
                                // name, so the list holds at least one item and index 0 is safe.
                                // Only the first match is updated.
                                var commentVar = addressCommentList.SelectMany(addressComment => addressComment.ChildAddress,
                                            (addressComment, childAddress) => new { addressComment, childAddress })
                                            .Where(c => c.childAddress.AddressName == address).Select(c => c.childAddress).ToList();
                                commentVar[0].Comment = comment;
                            }
                        }
                        else
                        {
                            // A plain address creates an entry when none exists and otherwise
                            // overwrites the first entry with the same name.
                            if (!addressCommentList.Any(x => x.AddressName == address))
                            {
                                AddressComment ac = new AddressComment();
                                ac.AddressName = address;
                                ac.Comment = comment;
                                addressCommentList.Add(ac);
                            }
                            else
                            {
                                addressCommentList.First(x => x.AddressName == address).Comment = comment;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 系統預設的註解來源, 由 Hardware Configuration 設定
        /// </summary>
        /// <param name="prefn">prefn</param>
        /// <param name="deviceName">deviceName</param>
        public void InitSysDefCmtDicts(string prefn, string deviceName)
        {
            // The file stem is the device name placed under a folder of the same name. A prefn of
            // "Cmt" and a deviceName of "Dev" give Cmt/Dev/Dev, and then Cmt/Dev/Dev_CMT_CHT.xml
            // for traditional Chinese.
            prefn = Path.Combine(prefn,
                                 deviceName,
                                 deviceName);
            // The three files load in order. If one fails to load, the exception reaches the
            // caller; that file's dictionary has already been cleared, and the files after it are
            // not read.
            this.InitSysDefCmtDict(prefn + "_CMT_CHT.xml", this.sysDefCmtDicCht);
            this.InitSysDefCmtDict(prefn + "_CMT_CHS.xml", this.sysDefCmtDicChs);
            this.InitSysDefCmtDict(prefn + "_CMT_ENG.xml", this.sysDefCmtDicEng);
        }
        /// <summary>
        /// 依當前語言取得系統預設註解
        /// </summary>
        /// <param name="addressName"></param>
        /// <param name="sysDefCmt"></param>
        /// <returns></returns>
        public bool TryGetSysDefCmtByAddress(string addressName, out string sysDefCmt)
        {
            bool isOk = false;

            Dictionary<string, string> currentSysDefCmtDict;
            // zh-TW selects the traditional Chinese dictionary and zh-CN the simplified one. Every
            // other culture name falls back to English.
            switch (UIFrameworkManager.LanguageManager.CurrentCulture.Name)
            {
                case "zh-TW":
                    currentSysDefCmtDict = this.sysDefCmtDicCht;
                    break;
                case "zh-CN":
                    currentSysDefCmtDict = this.sysDefCmtDicChs;
                    break;
                default:
                    currentSysDefCmtDict = this.sysDefCmtDicEng;
                    break;
            }

            // TryGetValue sets sysDefCmt to null when the address name is not a key, and false is
            // returned.
            if (currentSysDefCmtDict.TryGetValue(addressName, out sysDefCmt))
            {
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// 設定undoActionManager
        /// </summary>
        /// <param name="undoActionManager">undoActionManager</param>
        public void SetUndoActionManager(UndoableActionManager undoActionManager)
        {
            foreach (AddressCommentCollection item in this.addressCommentCollectionList)
            {
                // Collections for system default comment areas get no undo manager, so their edits
                // are not recorded for undo.
                if (item.AddressInfo.IsSystenDefaultComment == false)
                {
                    item.SetUndoActionManager(undoActionManager);
                }
            }
        }

        /// <summary>
        /// 二分搜尋加入候位號(不存在則回傳插入點的Index)
        /// </summary>
        /// <param name="list">資料來源</param>
        /// <param name="SearchKey">候位號</param>
        /// <returns></returns>
        public int BinarySearchAddIndex(List<string> list, int SearchKey)
        {
            // The list must be sorted in ascending order of GetAddressIndex. The result is either
            // the position of a matching entry or the position where SearchKey would be inserted
            // to keep that order.
            int first = 0;
            int last = list.Count - 1;
            int middle;
            string addrName;
            int addr;

            while (first <= last)
            {
                middle = (first + last) / 2;
                addrName = list[middle];
                addr = (int)this.addressManager.GetAddressIndex(addrName);
                // Worked example: with indices [10, 20, 30] and a key of 25, middle 1 holds 20,
                // which is less than 25, so first becomes 2; middle 2 holds 30, which is greater,
                // so last becomes 1; the loop ends and 2 is returned.
                if (addr == SearchKey) return middle;
                else if (addr < SearchKey) first = middle + 1;
                else last = middle - 1;
            }

            // When nothing matches, first is the insertion point: 0 for an empty list, and
            // list.Count when the key is larger than every entry.
            return first;
        }

        /// <summary>
        /// 二分搜尋刪除候位號(存在則回傳到應刪除Index，不存在回傳-1)
        /// </summary>
        /// <param name="list">資料來源</param>
        /// <param name="SearchKey">候位號</param>
        /// <returns></returns>
        public int BinarySearchDeleteIndex(List<string> list, int SearchKey)
        {
            // Runs the same search as BinarySearchAddIndex over a list sorted by GetAddressIndex.
            // It returns the matching position, or -1 when the key is absent.
            int first = 0;
            int last = list.Count - 1;
            int middle;
            string addrName;
            int addr;

            while (first <= last)
            {
                middle = (first + last) / 2;
                addrName = list[middle];
                addr = (int)this.addressManager.GetAddressIndex(addrName);
                if (addr == SearchKey) return middle;
                else if (addr < SearchKey) first = middle + 1;
                else last = middle - 1;
            }

            return -1;
        }

        /// <summary>
        /// 將系統預設CMT.XML註解加到Dictionary 
        /// </summary>
        /// <param name="fn"></param>
        /// <param name="sysDefCmtDict"></param>
        private void InitSysDefCmtDict(string fn, Dictionary<string, string> sysDefCmtDict)
        {
            // The dictionary is cleared before loading, so a reload fully replaces the earlier
            // contents.
            sysDefCmtDict.Clear();

            // XDocument.Load throws if the file is missing or is not valid XML. No exception is
            // caught here.
            XDocument doc = XDocument.Load(fn);
            IEnumerable<XElement> queryElements = from element in doc.Descendants("AddressCommentCollection")
                                                  select element;
            foreach (XElement element in queryElements)
            {
                IEnumerable<XElement> addressElements = from e in element.Elements("Address")
                                                        select e;
                foreach (XElement addressElement in addressElements)
                {
                    // Dictionary.Add throws on a repeated Name. Each address may therefore appear
                    // only once across all AddressCommentCollection elements of the file. A
                    // missing Name attribute or Comment element raises a NullReferenceException.
                    sysDefCmtDict.Add(addressElement.Attribute("Name").Value,
                                      addressElement.Element("Comment").Value);
                }
            }
        }

        /// <summary>
        /// 儲存候位號註解
        /// </summary>
        /// <param name="fullPath">儲存路徑</param>
        public void SaveCommentToXML(string fullPath)
        {
            // 建立一個XML檔案(就是XDocument物件)
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

            //第一層的element
            XElement ele_AddressComment = new XElement("AddressComment");

            // Collections for system default comment areas are left out of the saved file, because
            // those comments come from the device XML files instead.
            foreach (AddressCommentCollection list in addressCommentCollectionList)
            {
                //使用 addresslist.AppendXml(ele_AddressComment)把每一個 候位號list裡面的候位別Xml加進group中
                if (list.AddressInfo.IsSystenDefaultComment == false)
                {
                    list.AppendXml(ele_AddressComment);
                }
            }

            // The file name is fullPath with ".adcmt" appended. LoadCommentFile reads back the
            // same name.
            doc.Add(ele_AddressComment);

            //將doc儲存為記事本檔 fullPath + ".adcmt
            doc.Save(fullPath + ".adcmt");

        }

        /// <summary>
        /// 取得註解資料的Xml
        /// </summary>
        /// <returns>註解資料Xml</returns>
        public XElement GetXml()
        {
            //第一層的element
            XElement ele_AddressComment = new XElement("AddressComment");

            // Unlike SaveCommentToXML, this includes the system default collections too.
            foreach (AddressCommentCollection list in addressCommentCollectionList)
            {
                //使用 addresslist.AppendXml(ele_AddressComment)把每一個 候位號list裡面的候位別Xml加進group中
                list.AppendXml(ele_AddressComment);
            }

            return ele_AddressComment;
        }

        /// <summary>
        /// 從 IProject 取得註解並載入註解資料
        /// </summary>
        /// <param name="fullPath">檔案全名</param>
        public void LoadCommentFile(string fullPath)
        {
            XDocument doc = null;
            // The extension is appended here, matching SaveCommentToXML, so callers pass the path
            // without ".adcmt".
            String fn = fullPath + ".adcmt";
            // A missing file is not an error. The existing comments stay as they are.
            if (!File.Exists(fn))
            {
                return;
            }
            try
            {
                doc = XDocument.Load(fn);
            }
            catch (Exception eee)
            {
                // A parse or I/O failure is reported to IProjectExceptionManager and not rethrown,
                // so loading the project continues without comments.
                Console.WriteLine(eee.Message);
                IProjectExceptionManager exManager = UIFrameworkManager.GetManager<IProjectExceptionManager>();
                exManager.AddException("LoadCommentFile", eee, false);
                return;
            }

            // Comments from the file are merged into the existing collections through each
            // collection's ParseXml.
            LoadXDocumentToCmtManager(doc);
        }

        private void LoadXDocumentToCmtManager(XDocument doc)
        {
            if (doc == null && doc == null)
            {
                Console.WriteLine("null xml");
                return;
            }


            // Descendants finds AddressCommentCollection elements at any depth, whereas LoadXml
            // reads only direct children.
            var queryElements =
                from e in doc.Descendants("AddressCommentCollection")
                select e;

            foreach (var e in queryElements)
            {
                // 取得候位別名稱
                string loc = e.Attribute("Location").Value;
                AddressInfo tempInfo;
                // A missing Location attribute throws. An area that resolves to no collection is
                // skipped by the null check below.
                addressManager.TryGetAddressInfo(loc, out tempInfo);

                //取得候位別集合
                AddressCommentCollection list = this.addressCommentCollectionList.Where(x => x.AddressInfo == tempInfo).SingleOrDefault();

                // Only areas that have a collection are parsed. Elements for unknown or
                // comment-less areas are ignored.
                if (list != null)
                {
                    //解析候位別集合中的候位號
                    list.ParseXml(e);
                }
            }
        }

        /// <summary>
        /// 從 xml element 載入註解資料
        /// </summary>
        /// <param name="xml">註解資料Xml</param>
        public void LoadXml(XElement xml)
        {
            // Expects the element produced by GetXml, with each AddressCommentCollection as a
            // direct child.
            var queryElements = xml.Elements("AddressCommentCollection");
            foreach (var e in queryElements)
            {
                // 取得候位別名稱
                string loc = e.Attribute("Location").Value;
                AddressInfo tempInfo;
                addressManager.TryGetAddressInfo(loc, out tempInfo);

                //取得候位別集合
                AddressCommentCollection list = this.addressCommentCollectionList.Where(x => x.AddressInfo == tempInfo).SingleOrDefault();

                if (list != null)
                {
                    //解析候位別集合中的候位號
                    list.ParseXml(e);
                }
            }
        }

        /// <summary>
        /// 系統預設註解
        /// </summary>
        /// <param name="fileDirectory">檔案目錄</param>
        /// <param name="deviceName">裝置名稱</param>
        public XDocument LoadDefaultCommentXML(string fileDirectory, string deviceName)
        {
            // These two values are stored so that ReloadDefaultCommentXMLByCulture can find the
            // matching file for another language later.
            this.deviceName = deviceName;
            this.fileDirectory = fileDirectory;
            XDocument doc = null;
            try
            {
                // Only the exact culture names en-US, zh-TW and zh-CN load a file. For any other
                // culture doc stays null, LoadXDocumentToCmtManager returns at once, and null is
                // returned.
                switch (UIFrameworkManager.LanguageManager.CurrentCulture.Name)
                {
                    case "en-US":
                        doc = XDocument.Load(Path.Combine(fileDirectory, deviceName, deviceName + "_CMT_ENG.xml"));
                        break;
                    case "zh-TW":
                        doc = XDocument.Load(Path.Combine(fileDirectory, deviceName, deviceName + "_CMT_CHT.xml"));
                        break;
                    case "zh-CN":
                        doc = XDocument.Load(Path.Combine(fileDirectory, deviceName, deviceName + "_CMT_CHS.xml"));
                        break;
                }
            }
            catch (ArgumentNullException e1)
            {
                // Only these three exception types are caught and turned into a null result. Other
                // load failures, such as a missing folder or malformed XML, reach the caller.
                Console.WriteLine(e1.Message);
                return null;
            }
            catch (System.Security.SecurityException e2)
            {
                Console.WriteLine(e2.Message);
                return null;
            }
            catch (FileNotFoundException fnEx)
            {
                Console.WriteLine(fnEx.Message);
                return null;
            }

            // Default comments are parsed into the collections in the same way as a project
            // comment file.
            LoadXDocumentToCmtManager(doc);
            return doc;
        }

        public void ReloadDefaultCommentXMLByCulture(CultureInfo cultureInfo, bool isLangChanged)
        {
            // Does nothing until LoadDefaultCommentXML has stored a directory.
            if (!string.IsNullOrEmpty(this.fileDirectory))
            {
                string path = string.Empty;

                // Unlike LoadDefaultCommentXML, every culture other than the two Chinese ones
                // falls back to the English file.
                if (cultureInfo.Name == "zh-TW")
                {
                    path = this.deviceName + "_CMT_CHT.xml";
                }
                else if (cultureInfo.Name == "zh-CN")
                {
                    path = this.deviceName + "_CMT_CHS.xml";
                }
                else
                {
                    path = this.deviceName + "_CMT_ENG.xml";
                }

                ReloadDefaultCommentFile(Path.Combine(this.fileDirectory, this.deviceName, path), isLangChanged);
            }
        }

        private void ReloadDefaultCommentFile(string filePath, bool isLangChanged)
        {
            XDocument doc = null;
            try
            {
                // The same three exception types are caught as in LoadDefaultCommentXML. When one
                // occurs, the reload is skipped and the current comments stay.
                doc = XDocument.Load(filePath);
            }
            catch (ArgumentNullException e1)
            {
                Console.WriteLine(e1.Message);
                return;
            }
            catch (System.Security.SecurityException e2)
            {
                Console.WriteLine(e2.Message);
                return;
            }
            catch (FileNotFoundException fnEx)
            {
                Console.WriteLine(fnEx.Message);
                return;
            }

            ReloadDefaultCommentXML(doc, isLangChanged);
        }

        private void ReloadDefaultCommentXML(XDocument doc, bool isLangChanged)
        {
            // Each collection replaces its default comments through ReloadSMSRComment and not
            // ParseXml. It receives the language-change flag and the previous culture.
            var queryElements = from e in doc.Descendants("AddressCommentCollection")
                                select e;

            foreach (XElement e in queryElements)
            {
                // 取得候位別名稱
                string loc = e.Attribute("Location").Value;

                AddressInfo tempInfo;
                addressManager.TryGetAddressInfo(loc, out tempInfo);

                //取得候位別集合
                AddressCommentCollection list = this.addressCommentCollectionList.Where(x => x.AddressInfo == tempInfo).SingleOrDefault();

                // Areas with no collection are skipped, as in the other loaders.
                if (list != null)
                {
                    //解析候位別集合中的候位號
                    list.ReloadSMSRComment(e, isLangChanged, this.PreLanguageChanged);
                }
            }
        }

        /// <summary>
        /// 金機卡註解從DataAccessManager擷取(每次進線上模式時執行)
        /// </summary>
        /// <param name="cmtDictionary"></param>
        public void LoadIspCmt(Dictionary<string, string> cmtDictionary)
        {
            // Runs in two phases. The first stages each valid key in index-keyed DictAddressCmnt
            // dictionaries and tracks MaxIndex. The second merges the staged entries into
            // AddressCommentList and ChildAddress and re-sorts each collection. Keys that fail
            // format validation, or whose area has no collection, are skipped.
            foreach (KeyValuePair<string, string> item in cmtDictionary)
            {
                //解析註解字串中的裝置位置,起始位置及長度
                Addressing addr;
                // The key is parsed to find the area. Its DecimalPlaceValue then decides between
                // child and plain handling.
                if (this.addressManager.ValidateAddressFormat(item.Key, out addr))
                {
                    AddressInfo addressInfo;
                    this.addressManager.TryGetAddressInfo(addr.Location, out addressInfo);
                    AddressCommentCollection list = this.addressCommentCollectionList.Where(x => x.AddressInfo == addressInfo).SingleOrDefault();
                    if (list != null)
                    {
                        if (addr.DecimalPlaceValue != string.Empty)
                        {
                            // The parent name is the text before the first '.'. For a key such as
                            // "X10.2", the parent is "X10".
                            string[] parentAddress = item.Key.Split('.');
                            List<AddressComment> addressCommentList = new List<AddressComment>();
                            // The staged parent is searched for by name in the collection's
                            // DictAddressCmnt, not in AddressCommentList. break keeps at most one
                            // match, so the list below holds zero or one item.
                            foreach (var child in list.DictAddressCmnt)
                            {
                                if (child.Value.AddressName == parentAddress[0])
                                {
                                    addressCommentList.Add(child.Value);
                                    break;
                                }
                            }
                            if (addressCommentList.Count > 0)
                            {
                                foreach (var child in addressCommentList)
                                {
                                    // The child entry is keyed in its parent's dictionary by
                                    // GetAddressIndex of the full key, which is the same value
                                    // GetAddressIndex returns for ab.AddressName.
                                    var ab = this.GetDefaultAddessComment(item.Key, item.Value);
                                    long cmt_index = this.addressManager.GetAddressIndex(ab.AddressName);
                                    // An index already staged is kept, so the first comment seen
                                    // for an address wins within one call.
                                    if (!child.DictAddressCmnt.ContainsKey(cmt_index))
                                    {
                                        child.DictAddressCmnt.Add(cmt_index, ab);
                                        // MaxIndex records the highest key, because the merge
                                        // loops later walk from 0 up to MaxIndex.
                                        if (child.MaxIndex < cmt_index)
                                        {
                                            child.MaxIndex = cmt_index;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no staged parent, an existing top-level entry with that
                                // name is reused so its children are kept. Otherwise a new parent
                                // with an empty comment is created.
                                AddressComment ag = list.AddressCommentList.SingleOrDefault(c => c.AddressName == parentAddress[0]) ?? this.GetDefaultAddessComment(parentAddress[0], string.Empty);
                                var ab = this.GetDefaultAddessComment(item.Key, item.Value);
                                long cmt_index = this.addressManager.GetAddressIndex(ab.AddressName);
                                if (!ag.DictAddressCmnt.ContainsKey(cmt_index))
                                {
                                    ag.DictAddressCmnt.Add(cmt_index, ab);
                                    if (ag.MaxIndex < cmt_index)
                                    {
                                        ag.MaxIndex = cmt_index;
                                    }
                                }
                                // cmt_index is reused for the parent's own index, so that the
                                // parent can be staged in the collection's dictionary.
                                cmt_index = this.addressManager.GetAddressIndex(ag.AddressName);
                                //保存舊有的註解
                                if (list.DictAddressCmnt.ContainsKey(cmt_index))
                                {
                                    AddressComment parentListold = list.DictAddressCmnt[cmt_index];
                                    // A parent already staged at this index is replaced by ag,
                                    // which holds the new child, but its comment is copied over
                                    // first so that it is not lost.
                                    ag.Comment = parentListold.Comment;
                                    list.DictAddressCmnt[cmt_index] = ag;
                                }
                                else
                                {
                                    list.DictAddressCmnt.Add(cmt_index, ag);
                                    if (list.MaxIndex < cmt_index)
                                    {
                                        list.MaxIndex = cmt_index;
                                    }
                                }
                            }
                        }
                        //一般註解
                        else if (list.AddressCommentList.Any(p => p.AddressName == item.Key))
                        {
                            // Plain addresses already in AddressCommentList are updated in place
                            // and not staged.
                            var cmtVar = list.AddressCommentList.FirstOrDefault(p => p.AddressName == item.Key);
                            if (cmtVar != null)
                            {
                                cmtVar.AddressName = item.Key;
                                cmtVar.Comment = item.Value;
                                // IsUsed is reset to false for every comment received from this
                                // source.
                                cmtVar.IsUsed = false;
                            }
                        }
                        else
                        {
                            // New plain addresses are staged under their index and appended in the
                            // merge phase.
                            var ab = this.GetDefaultAddessComment(item.Key, item.Value);
                            long cmt_index = this.addressManager.GetAddressIndex(ab.AddressName);
                            // As with children, an index that is already staged keeps its first
                            // entry.
                            if (!list.DictAddressCmnt.ContainsKey(cmt_index))
                            {
                                list.DictAddressCmnt.Add(cmt_index, ab);
                                if (list.MaxIndex < cmt_index)
                                {
                                    list.MaxIndex = cmt_index;
                                }

                            }
                        }
                    }
                }
            }
            // Only collections that received staged entries in this call or an earlier one are
            // merged and re-sorted.
            foreach (var list in this.addressCommentCollectionList)
            {
                //轉換註解
                if (list.DictAddressCmnt.Count > 0)
                {
                    // The loop walks every index from 0 to MaxIndex inclusive, so its cost follows
                    // the largest index, not the entry count: a MaxIndex of 5000 with two entries
                    // checks 5001 keys.
                    for (int i = 0; i <= list.MaxIndex; i++)
                    {
                        if (list.DictAddressCmnt.ContainsKey(i))
                        {
                            // A staged entry is appended only when no top-level entry has its
                            // name, which prevents duplicates when the dictionary is merged again
                            // on later calls.
                            var addressVar = list.AddressCommentList.SingleOrDefault(c => c.AddressName == list.DictAddressCmnt[i].AddressName);
                            if (addressVar == null)
                            {
                                list.AddressCommentList.Add(list.DictAddressCmnt[i]);
                            }
                        }
                    }
                    // Child entries are moved from each parent's DictAddressCmnt into ChildAddress
                    // in ascending index order. A child whose name is already present in
                    // ChildAddress is not added again.
                    for (int j = 0; j < list.AddressCommentList.Count; j++)
                    {
                        if (list.AddressCommentList[j].DictAddressCmnt.Count > 0)
                        {
                            for (int k = 0; k <= list.AddressCommentList[j].MaxIndex; k++)
                            {
                                if (list.AddressCommentList[j].DictAddressCmnt.ContainsKey(k) &&
                                    !list.AddressCommentList[j].ChildAddress.Any(c => c.AddressName == list.AddressCommentList[j].DictAddressCmnt[k].AddressName))
                                {
                                    list.AddressCommentList[j].ChildAddress.Add(list.AddressCommentList[j].DictAddressCmnt[k]);
                                }
                            }
                        }
                    }
                    // Sorts by the integer after the area's Location: with a Location of "D",
                    // "D120" sorts as 120. Every top-level name must be the Location followed by a
                    // plain integer, or int.Parse throws.
                    IOrderedEnumerable<AddressComment> result = list.AddressCommentList.OrderBy(x => int.Parse(x.AddressName.Substring(list.AddressInfo.Location.Length)));
                    // A new collection instance is assigned. Any reference taken earlier to
                    // AddressCommentList no longer sees changes made after this point.
                    list.AddressCommentList = new ObservableCollection<AddressComment>(result);
                }
            }
        }

        /// <summary>
        /// Builds a standalone entry with IsUsed cleared. It has no parent and no children until a
        /// caller places it.
        /// </summary>
        private AddressComment GetDefaultAddessComment(string addressName, string comment)
        {
            AddressComment addressComment = new AddressComment();
            addressComment.AddressName = addressName;
            addressComment.Comment = comment;
            addressComment.IsUsed = false;
            return addressComment;
        }
    }
}
