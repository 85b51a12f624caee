/*
 * Keeps one VariableTrie for each global variable worksheet supplied by a GlobalVarManager and
 * searches those tries for variable names. The constructor builds a trie for every worksheet
 * already in the list, keyed by the worksheet's GlobalId, and listens to the shared list so tries
 * are added or dropped as worksheets come and go. Setting SearchText refills MatchedTrieNodes and
 * MatchedStringList from either every trie or only the trie of the worksheet chosen through
 * CurrentVarWorkSheetName or CurrentVarWorkSheet. Changing that choice or SearchAllOption reruns
 * the last search. Dispose unhooks the event handlers and empties the lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;


namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    /// <summary>
    /// Trie管理類
    /// </summary>
    public class GlobalTrieManager : INotifyPropertyChanged, IDisposable
    {
        //Local members
        private GlobalVarManager globalVarManager;

        /// <summary>
        /// Global variable worksheet list
        /// (ref.remote)
        /// </summary>
        private ObservableCollection<GlobalVarWorkSheet> globalVarWorkSheetList;

        /// <summary>
        /// GlobalVarTrieList
        /// (local)
        /// </summary>
        private ObservableCollection<VariableTrie> globalVarTrieList;

        /// <summary>
        /// Dictionary: GlobalId -> trie
        /// (local)
        /// </summary>
        private Dictionary<Guid, VariableTrie> dicWorkSheetToTrie;

        /// <summary>
        /// Current variable worksheet
        /// (processed)
        /// </summary>
        private Guid currentVarWorkSheetGuid;
        /// <summary>
        /// Current workheat name
        /// (local)
        /// </summary>
        private string currentVarWorkSheetName = "";
        /// <summary>
        /// Current workheat
        /// (ref.remote)
        /// </summary>
        private GlobalVarWorkSheet currentVarWorkSheet = null;
        /// <summary>
        /// Trie of the selected worksheet. It is null until CurrentVarWorkSheetName or
        /// CurrentVarWorkSheet picks one, so a search limited to the current worksheet needs a
        /// selection first.
        /// </summary>
        private VariableTrie currentTrie = null;

        /// <summary>
        /// Search text
        /// (local)
        /// </summary>
        private string searchText = "";
        /// <summary>
        /// Whether to show the result from all worksheet
        /// (local)
        /// </summary>
        private bool searchAllOption = true;

        /// <summary>
        /// Both result collections are created once in the constructor, then cleared and refilled
        /// in place on each search, so bindings to MatchedTrieNodes and MatchedStringList keep the
        /// same instances.
        /// </summary>
        private ObservableCollection<VariableTrieNode> matchedTrieNodes;
        private ObservableCollection<string> matchedStringList;

        //Event
        public event PropertyChangedEventHandler PropertyChanged;

        //Property
        /// <summary>
        /// Global varwheetsheet
        /// </summary>
        public ObservableCollection<GlobalVarWorkSheet> GlobalVarWorkSheetList
        {
            get
            {
                // Returns the manager's own list rather than a copy, so adding or removing
                // worksheets through it reaches GlobalVarWorkSheetList_CollectionChanged.
                return globalVarWorkSheetList;
            }
        }
        /// <summary>
        /// GlobalVarTrieList
        /// </summary>
        public ObservableCollection<VariableTrie> GlobalVarTrieList
        {
            get
            {
                return globalVarTrieList;
            }
        }

        /// <summary>
        /// 當前工作表名稱
        /// </summary>
        public string CurrentVarWorkSheetName
        {
            get
            {
                return currentVarWorkSheetName;
            }
            set
            {
                // If the worksheet list is missing or no worksheet has this name, the selection
                // stays as it was. If several worksheets share the name, the first one is taken.
                if (globalVarWorkSheetList != null && globalVarWorkSheetList.Any(x => x.Name.Equals(value)))
                {
                    currentVarWorkSheet = globalVarWorkSheetList.FirstOrDefault(x => x.Name.Equals(value));
                    currentVarWorkSheetGuid = currentVarWorkSheet.GlobalId;
                    // The dictionary indexer throws KeyNotFoundException when the worksheet has no
                    // trie, so the worksheet must have been registered by the constructor or by
                    // the collection handler.
                    currentTrie = dicWorkSheetToTrie[currentVarWorkSheetGuid];
                    currentVarWorkSheetName = value;
                    // Reassigning the stored text reruns the search, so the results follow the new
                    // selection when SearchAllOption is false.
                    SearchText = searchText;
                }
            }
        }
        /// <summary>
        /// 當前工作表
        /// </summary>
        public GlobalVarWorkSheet CurrentVarWorkSheet
        {
            get
            {
                return currentVarWorkSheet;
            }
            set
            {
                // The value must be non-null and must already have a trie in dicWorkSheetToTrie.
                // This setter neither updates the stored name nor reruns the search.
                currentVarWorkSheet = value;
                currentVarWorkSheetGuid = currentVarWorkSheet.GlobalId;
                currentTrie = dicWorkSheetToTrie[currentVarWorkSheetGuid];
            }
        }
        /// <summary>
        /// Trie
        /// </summary>
        public VariableTrie CurrentTrie
        {
            get
            {
                return currentTrie;
            }
        }
        /// <summary>
        /// 檢索文本
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                // A null value is ignored, and the previous text and results stay.
                if (value != null)
                {
                    // An empty string is stored and searched as a single space, so after
                    // SearchText is set to "" the getter returns " ".
                    searchText = (value == string.Empty) ? (" ") : (value);
                    // Both result lists are cleared before any trie is queried, so matches from an
                    // earlier search never mix with the new ones.
                    matchedTrieNodes.Clear();
                    matchedStringList.Clear();
                    if (SearchAllOption)
                    {
                        // The same matchedTrieNodes is passed by reference to each trie in turn,
                        // and names are appended in globalVarTrieList order. With tries A then B,
                        // MatchedStringList holds A's matches followed by B's.
                        foreach (var trie in globalVarTrieList)
                        {
                            foreach (string variableName in trie.GetWords(searchText, ref matchedTrieNodes))
                            {
                                matchedStringList.Add(variableName);
                            }
                        }
                    }
                    else
                    {
                        // Only the selected worksheet's trie is queried, and currentTrie must be
                        // non-null here.
                        foreach (string variableName in currentTrie.GetWords(searchText, ref matchedTrieNodes))
                        {
                            matchedStringList.Add(variableName);
                        }
                    }
                    // Only MatchedStringList is announced. Changes to MatchedTrieNodes show
                    // through that collection's own events.
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MatchedStringList"));
                    }
                }
            }
        }
        /// <summary>
        /// 匹配變量Trie節點列表
        /// </summary>
        public ObservableCollection<VariableTrieNode> MatchedTrieNodes
        {
            get
            {
                return matchedTrieNodes;
            }
        }
        /// <summary>
        /// 匹配變量字符串列表
        /// </summary>
        public ObservableCollection<string> MatchedStringList
        {
            get
            {
                return matchedStringList;
            }
        }
        /// <summary>
        /// 搜索範圍
        /// </summary>
        public bool SearchAllOption
        {
            get
            {
                return searchAllOption;
            }
            set
            {
                searchAllOption = value;
                // Reassigning the current text reruns the search with the new scope.
                SearchText = searchText;
            }
        }

        //Function
        /// <summary>
        /// 構造子
        /// </summary>
        /// <param name="globalVarManager"></param>
        public GlobalTrieManager(GlobalVarManager globalVarManager)
        {
            // The collections are created before the manager is read, so searching over all
            // worksheets still works when globalVarManager or its list is null.
            dicWorkSheetToTrie = new Dictionary<Guid, VariableTrie>();
            globalVarTrieList = new ObservableCollection<VariableTrie>();
            // The selection starts as a new empty GlobalVarWorkSheet that has no trie, and
            // currentTrie stays null.
            currentVarWorkSheet = new GlobalVarWorkSheet();
            matchedTrieNodes = new ObservableCollection<VariableTrieNode>();
            matchedStringList = new ObservableCollection<string>();

            this.globalVarManager = globalVarManager;

            // The list is shared by reference with the manager, so later additions and removals
            // arrive through CollectionChanged.
            globalVarWorkSheetList = globalVarManager?.GlobalVarWorkSheetList;
            if (globalVarWorkSheetList != null)
            {
                if (globalVarWorkSheetList.Count > 0)
                {
                    foreach (var workSheet in globalVarWorkSheetList)
                    {
                        // Worksheets that share a GlobalId get a single trie. Later duplicates are
                        // skipped and do not receive the PropertyChanged handler.
                        if (!dicWorkSheetToTrie.ContainsKey(workSheet.GlobalId))
                        {
                            VariableTrie varTrie = new VariableTrie(workSheet);
                            globalVarTrieList.Add(varTrie);
                            dicWorkSheetToTrie.Add(workSheet.GlobalId, varTrie);
                            workSheet.PropertyChanged += VarWorkSheet_PropertyChanged;
                        }
                    }
                }
                // The handler is attached even to an empty list, so worksheets added later still
                // get tries.
                globalVarWorkSheetList.CollectionChanged += GlobalVarWorkSheetList_CollectionChanged;
            }
        }

        /// <summary>
        /// 析構子
        /// </summary>
        ~GlobalTrieManager()
        {
        }

        public void Dispose()
        {
            // DetachEvents must run before the Clear because it looks up each worksheet's trie in
            // dicWorkSheetToTrie to remove that trie's handler.
            DetachEvents();
            dicWorkSheetToTrie.Clear();
        }

        private void DetachEvents()
        {
            // Removes the list handler first. For each worksheet it then removes its trie's
            // handler from the worksheet's variable collection and removes this manager's
            // PropertyChanged handler.
            if (globalVarWorkSheetList != null)
            {
                globalVarWorkSheetList.CollectionChanged -= GlobalVarWorkSheetList_CollectionChanged;
            }
            if (globalVarWorkSheetList != null && globalVarWorkSheetList.Count > 0)
            {
                foreach (var workSheet in globalVarWorkSheetList)
                {
                    if (dicWorkSheetToTrie.ContainsKey(workSheet.GlobalId))
                    {
                        workSheet.VariableWorkSheet.CollectionChanged -= dicWorkSheetToTrie[workSheet.GlobalId].VarWorkSheet_CollectionChanged;
                    }
                    workSheet.PropertyChanged -= VarWorkSheet_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// 加入新的工作表，，然後，
        /// 檢查對這個工作表有沒有這個字典的關鍵字： a guid
        /// 沒有的話，新建一個Trie，加進去新的工作表的列數據
        /// 修改關鍵字為工作表的物件，綁定工作表與其Trie
        /// 刪除工作表，
        /// 檢查這個工作表的Guid有沒有對應的Trie，工作表與Trie之間解除綁定，
        /// 根據這個工作表的Guid找到這個Trie，清除Trie裡面的資訊，連同工作表都用字典刪除
        /// 這裡的 globalVarWorkSheetList 必須是繼承類別 GlobalVarManager 的 GlobalVarWorkSheetList 
        /// 如果刪除或新增工作表，會呼叫 NotifyCollectionChanged 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlobalVarWorkSheetList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Events from a sender that is not a GlobalVarWorkSheet collection are ignored.
            ObservableCollection<GlobalVarWorkSheet> observableCollectionGlobalVarWorkSheet = (sender as ObservableCollection<GlobalVarWorkSheet>);
            if (observableCollectionGlobalVarWorkSheet == null)
            {
                return;
            }
            var oldItems = e.OldItems;
            var newItems = e.NewItems;
            // Additions are handled before removals. Each added worksheet without a trie gets one,
            // registered in both globalVarTrieList and the dictionary.
            if (newItems != null)
            {
                foreach (var workSheet in newItems)
                {
                    GlobalVarWorkSheet varWorkSheet = (workSheet as GlobalVarWorkSheet);
                    if (!dicWorkSheetToTrie.ContainsKey(varWorkSheet.GlobalId))
                    {
                        VariableTrie varTrie = new VariableTrie(varWorkSheet);
                        globalVarTrieList.Add(varTrie);
                        dicWorkSheetToTrie.Add(varWorkSheet.GlobalId, varTrie);
                    }
                }
                // Listeners are told once per batch of added items that the worksheet list
                // changed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GlobalVarWorkSheetList"));
                }
            }
            if (oldItems != null)
            {
                foreach (var workSheet in oldItems)
                {
                    GlobalVarWorkSheet varWorkSheet = (workSheet as GlobalVarWorkSheet);
                    // Removed worksheets without a trie are skipped. For the others, the trie's
                    // handler is removed from the worksheet's variable collection before the trie
                    // is discarded.
                    if (dicWorkSheetToTrie.ContainsKey(varWorkSheet.GlobalId))
                    {
                        varWorkSheet.VariableWorkSheet.CollectionChanged -= dicWorkSheetToTrie[varWorkSheet.GlobalId].VarWorkSheet_CollectionChanged;
                        globalVarTrieList.Remove(dicWorkSheetToTrie[varWorkSheet.GlobalId]);
                        // The trie is found through the dictionary here, so it is cleared before
                        // its dictionary entry is removed.
                        dicWorkSheetToTrie[varWorkSheet.GlobalId]?.Clear();
                        dicWorkSheetToTrie.Remove(varWorkSheet.GlobalId);
                    }
                }
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GlobalVarWorkSheetList"));
                }
            }
        }


        /// <summary>
        /// 當 VarWorkSheet 元件的 Name 發生改變時(編輯名稱或修改所屬folder的名稱，
        /// 都一定會呼叫 Name 的 set)
        /// 通知 GlobalVarWorkSheetList 已變更。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Name change is forwarded. Other worksheet property changes are ignored.
            if (e.PropertyName == "Name")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GlobalVarWorkSheetList"));
                }
            }
        }
    }
}
