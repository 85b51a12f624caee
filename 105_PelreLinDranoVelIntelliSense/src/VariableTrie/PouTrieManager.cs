/*
 * Keeps one VariableTrie per POU, keyed by the POU's GlobalId and built from that POU's local
 * variable worksheet, so variable names can be looked up by prefix. The program, function block
 * and function POU lists come from PouManager; their CollectionChanged events add or remove tries
 * as POUs come and go. A current POU selects the trie that SearchText queries, unless
 * SearchAllOption makes the search run over every trie. Match results land in two shared
 * collections, which are cleared and refilled on each search; the manager then raises
 * PropertyChanged for MatchedStringList.
 */
using System;
using Trie = PelreLin.DranoVel.IntelliSense.VariableTrie;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    /// <summary>
    /// Raises PropertyChanged for MatchedStringList after each search and for LocalVarWorkSheetList
    /// when POUs or worksheet names change; Dispose unhooks the handlers that AttachEvents and the
    /// tries registered.
    /// </summary>
    public class PouTrieManager : INotifyPropertyChanged, IDisposable
    {
        #region fields

        private PouManager pouManager;
        /// <summary>
        /// Set only when a PouManager is given; otherwise they stay null, and every loop below
        /// skips them.
        /// </summary>
        private ObservableCollection<POU> programPouList;
        private ObservableCollection<POU> fbPouList;
        private ObservableCollection<POU> functionPouList;

        /// <summary>
        /// Holds each registered POU's worksheet, added and removed together with the trie in
        /// localVarTrieList and the dictionary entry.
        /// </summary>
        private ObservableCollection<LocalVarWorkSheet> localVarWorkSheetList = new ObservableCollection<LocalVarWorkSheet>();
        private Dictionary<Guid, Trie.VariableTrie> dicWorkSheetToTrie; //global pou id to trie
        /// <summary>
        /// Searched in order when SearchAllOption is true, so results from several POUs are
        /// appended one list after another, with no duplicates removed.
        /// </summary>
        private ObservableCollection<Trie.VariableTrie> localVarTrieList;

        /// <summary>
        /// Updated only by the CurrentPouName setter, not by CurrentPou or CurrentPouId.
        /// </summary>
        private string currentPouName = "";
        private Guid currentPouGuid;
        private POU currentPou;
        private Trie.VariableTrie currentTrie;

        /// <summary>
        /// Passed by ref to VariableTrie.GetWords on each search; the same instance is cleared
        /// first, so UI bindings keep pointing at it.
        /// </summary>
        private ObservableCollection<VariableTrieNode> matchedTrieNodes;
        private ObservableCollection<string> matchedStringList;

        /// <summary>
        /// Never empty after a search, because the SearchText setter turns an empty string into a
        /// single space.
        /// </summary>
        private string searchText = "";
        private bool searchAllOption = false;
        #endregion fields

        #region properties

        public ObservableCollection<LocalVarWorkSheet> LocalVarWorkSheetList
        {
            get
            {
                return localVarWorkSheetList;
            }
        }

        public ObservableCollection<Trie.VariableTrie> LocalVarTrieList
        {
            get
            {
                return localVarTrieList;
            }
        }

        /// <summary>
        /// 지정된 이름으로 Trie를 찾아 만든다. Trie 정보가 수정되어도 Trie 재생성된다.
        /// AdvancedTextEditor의 intelliTree에 join하여 사용할 때 주의할 것..
        /// intelliTree에 addWordList로 직접 추가하지 말고 intelliTree.join을 이용해서 해야 원본 Trie도 변경 됨..
        /// </summary>
        public string CurrentPouName
        {
            get
            {
                return currentPouName;
            }

            // Looks in the program list, then function blocks, then functions; the first list
            // holding a POU with this name and the matching PouType wins, and later lists are
            // skipped.
            set
            {
                bool isFound = false;
                if (programPouList != null && programPouList.Any(x => x.Name.Equals(value) && x.PouType.Equals(PouType.PROGRAM)))
                {
                    currentPou = programPouList.FirstOrDefault(x => x.Name.Equals(value));
                    isFound = true;
                }

                if (fbPouList != null && isFound == false && fbPouList.Any(x => x.Name.Equals(value) && x.PouType.Equals(PouType.FUNCTION_BLOCK)))
                {
                    currentPou = fbPouList.FirstOrDefault(x => x.Name.Equals(value));
                    isFound = true;
                }

                if (functionPouList != null && isFound == false && functionPouList.Any(x => x.Name.Equals(value) && x.PouType.Equals(PouType.FUNCTION)))
                {
                    currentPou = functionPouList.FirstOrDefault(x => x.Name.Equals(value));
                    isFound = true;
                }

                // currentPou is the POU picked above, or the previous selection when nothing
                // matched; its GlobalId must already be a key in dicWorkSheetToTrie, or the
                // indexer throws.
                currentPouGuid = currentPou.GlobalId;

                currentTrie = dicWorkSheetToTrie[currentPouGuid];
                currentPouName = value;
                // Re-assigning the current text reruns the search against the newly selected trie
                // and raises MatchedStringList.
                SearchText = searchText;
            }
        }

        public POU CurrentPou
        {
            get
            {
                return currentPou;
            }

            set
            {
                // A null POU, or a POU without a registered trie, is ignored, so the selection
                // stays unchanged; unlike CurrentPouName, this setter neither reruns the search
                // nor updates currentPouName.
                if (value != null && dicWorkSheetToTrie.ContainsKey(value.GlobalId))
                {
                    currentPou = value;
                    currentPouGuid = currentPou.GlobalId;

                    currentTrie = dicWorkSheetToTrie[currentPouGuid];
                }
            }
        }

        public Guid CurrentPouId
        {
            get
            {
                return currentPouGuid;
            }

            set
            {
                // Unknown ids are ignored; only the GUID and trie change here, and currentPou
                // keeps its old value.
                if (dicWorkSheetToTrie.ContainsKey(value))
                {
                    currentPouGuid = value;
                    currentTrie = dicWorkSheetToTrie[currentPouGuid];
                }
            }
        }

        public Trie.VariableTrie CurrentTrie
        {
            get
            {
                return currentTrie;
            }
        }

        /// <summary>
        /// // GUI에서 현재 글자 listBox div 해줄 때 MatchedStringList에 추가되는 원리 따라..
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                // A null value leaves the previous matches and text in place and raises no event.
                if (value != null)
                {
                    // Empty input is searched as a single space: setting "" stores " " and calls
                    // GetWords(" ", ...).
                    searchText = value == string.Empty ? " " : value;
                    matchedTrieNodes.Clear();
                    matchedStringList.Clear();
                    // With the option on, the current trie is not consulted separately, because it
                    // is one of the entries in localVarTrieList.
                    if (SearchAllOption)
                    {
                        foreach (var trie in localVarTrieList)
                        {
                            foreach (var str in trie.GetWords(searchText, ref matchedTrieNodes))
                            {
                                matchedStringList.Add(str);
                            }
                        }
                    }
                    else if (currentTrie != null)
                    {
                        foreach (var str in currentTrie.GetWords(searchText, ref matchedTrieNodes))
                        {
                            matchedStringList.Add(str);
                        }
                    }

                    // Raised once per search, after both collections are refilled, even when
                    // nothing matched.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MatchedStringList"));
                }
            }
        }

        public ObservableCollection<VariableTrieNode> MatchedTrieNodes
        {
            get
            {
                return matchedTrieNodes;
            }
        }

        public ObservableCollection<string> MatchedStringList
        {
            get
            {
                return matchedStringList;
            }
        }

        /// <summary>
        /// search all / just this PU option 바인딩하는 bool값
        /// </summary>
        public bool SearchAllOption
        {
            get
            {
                return searchAllOption;
            }

            set
            {
                // Assigning SearchText its own value reruns the search, so toggling the option
                // refreshes the matches immediately.
                searchAllOption = value;
                SearchText = searchText;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion properties

        #region constructors

        public PouTrieManager(PouManager pouManager)
        {
            // The collections must exist before InitTrieTrees, because AddTrieTreeByPou writes
            // into them.
            this.dicWorkSheetToTrie = new Dictionary<Guid, Trie.VariableTrie>();
            localVarTrieList = new ObservableCollection<Trie.VariableTrie>();
            matchedTrieNodes = new ObservableCollection<VariableTrieNode>();
            matchedStringList = new ObservableCollection<string>();

            // With a null PouManager, the three POU lists stay null, and the manager starts with
            // no tries and no event hooks.
            if (pouManager != null)
            {
                programPouList = pouManager.GetProgramPouList();
                fbPouList = pouManager.GetFbPouList();
                functionPouList = pouManager.GetFunctionPouList();
                this.pouManager = pouManager;
            }

            InitTrieTrees();
            // Runs after InitTrieTrees, so only POUs already registered get their worksheet
            // PropertyChanged handler here.
            AttachEvents();
        }

        ~PouTrieManager()
        {
        }

        public void Dispose()
        {
            // Must come before Clear: DetachEvents looks up each POU's trie in dicWorkSheetToTrie
            // to remove that trie's handlers, and after Clear those lookups would find nothing.
            DetachEvents();
            dicWorkSheetToTrie.Clear();
        }
        #endregion constructors

        #region methods

        /// <summary>
        /// 초기화 시 호출한다. 모든 POU를 돌면서 VarWorkSheet를 찾아 Trie를 생성한다.
        /// </summary>
        private void InitTrieTrees()
        {
            // Lists are walked program, function block, function; a GlobalId seen again in a later
            // list is skipped by AddTrieTreeByPou.
            if (programPouList != null)
            {
                foreach (POU pou in programPouList)
                {
                    AddTrieTreeByPou(pou);
                }
            }

            if (fbPouList != null)
            {
                foreach (POU pou in fbPouList)
                {
                    AddTrieTreeByPou(pou);
                }
            }

            if (functionPouList != null)
            {
                foreach (POU pou in functionPouList)
                {
                    AddTrieTreeByPou(pou);
                }
            }
        }

        /// <summary>
        /// localVarWorkSheetList와 Trie를 추가한다.
        /// </summary>
        /// <param name="pou">변수가 존재하는 POU</param>
        private void AddTrieTreeByPou(POU pou)
        {
            if (pou != null)
            {
                // Assumes the POU's worksheet is a LocalVarWorkSheet; the worksheet is renamed to
                // the POU name even when a trie already exists.
                var lvws = pou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                lvws.Name = pou.Name;

                // Adds the trie, the dictionary entry and the worksheet together, so the three
                // collections stay in step; a duplicate GlobalId adds nothing.
                if (!dicWorkSheetToTrie.ContainsKey(pou.GlobalId))
                {
                    var tr = new Trie.VariableTrie(lvws);
                    localVarTrieList.Add(tr);
                    dicWorkSheetToTrie.Add(pou.GlobalId, tr);
                    localVarWorkSheetList.Add(lvws);
                }
            }
        }

        /// <summary>
        /// localVarWorkSheetList와 Trie를 제거한다.
        /// </summary>
        /// <param name="pou">제거할 POU</param>
        private void RemoveTrieTreeByPou(POU pou)
        {
            if (pou != null)
            {
                var lvws = pou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;

                if (dicWorkSheetToTrie.ContainsKey(lvws.GlobalId))
                {
                    lvws.Name = pou.Name;
                    // Each dicWorkSheetToTrie lookup here must come before the Remove call below,
                    // which drops the entry they read.
                    lvws.VariableWorkSheet.CollectionChanged -= dicWorkSheetToTrie[pou.GlobalId].VarWorkSheet_CollectionChanged;
                    localVarTrieList.Remove(dicWorkSheetToTrie[lvws.GlobalId]);
                    // Clears the trie's contents after it has left localVarTrieList, so a
                    // search-all pass no longer reaches it.
                    dicWorkSheetToTrie[pou.GlobalId]?.Clear();
                    dicWorkSheetToTrie.Remove(pou.GlobalId);
                    localVarWorkSheetList.Remove(lvws);
                }
            }
        }

        /// <summary>
        /// 이벤트를 알맞은 핸들러에 attach한다.
        /// pou collectionChanged, 모든 pou와 foreach 하여 각 VarWorkSheet PropertyChanged
        /// </summary>
        private void AttachEvents()
        {
            ObservableCollection<POU> pou = null;
            // The counter picks the program, function block and function lists in turn, so one
            // body handles all three.
            for (ushort i = 0; i < 3; ++i)
            {
                if (i == 0)
                {
                    pou = programPouList;
                }

                if (i == 1)
                {
                    pou = fbPouList;
                }

                if (i == 2)
                {
                    pou = functionPouList;
                }

                if (pou != null)
                {
                    pou.CollectionChanged += LocalVarWorkSheetList_CollectionChanged;
                    if (pou.Count > 0)
                    {
                        foreach (var item in pou)
                        {
                            // Null POUs, interfaces or worksheets are skipped, so no handler is
                            // attached for them.
                            var tws = item?.PouInterface?.GetVarWorkSheet();
                            if (tws != null)
                            {
                                tws.PropertyChanged += VarWorkSheet_PropertyChanged;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 이벤트를 알맞은 핸들러에 attach된 이벤트를 detach한다.
        /// pou collectionChanged, 모든 pou와 foreach 하여 각 VarWorkSheet PropertyChanged,
        /// 모든 pou와 foreach 하여 VariableWorkSheet CollectionChanged, variable Name Changed
        /// </summary>
        private void DetachEvents()
        {
            ObservableCollection<POU> pou = null;
            for (ushort i = 0; i < 3; ++i)
            {
                if (i == 0)
                {
                    pou = programPouList;
                }

                if (i == 1)
                {
                    pou = fbPouList;
                }

                if (i == 2)
                {
                    pou = functionPouList;
                }

                if (pou != null)
                {
                    pou.CollectionChanged -= LocalVarWorkSheetList_CollectionChanged;
                    if (pou.Count > 0)
                    {
                        foreach (var item in pou)
                        {
                            // Only POUs with a registered trie are handled, because the handlers
                            // removed below belong to that trie.
                            if (dicWorkSheetToTrie.ContainsKey(item.GlobalId))
                            {
                                var tws = item?.PouInterface?.GetVarWorkSheet();
                                if (tws != null)
                                {
                                    tws.PropertyChanged -= VarWorkSheet_PropertyChanged;
                                    var variables = tws?.VariableWorkSheet;
                                    if (variables != null)
                                    {
                                        variables.CollectionChanged -= dicWorkSheetToTrie[item.GlobalId].VarWorkSheet_CollectionChanged;
                                        foreach (var variable in variables)
                                        {
                                            // Each variable's name-change subscription to the trie
                                            // is removed as well, not only the collection-level
                                            // one.
                                            variable.VariableNameChanged -= dicWorkSheetToTrie[item.GlobalId].VarName_Changed;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PouManager의 pou 추가 및 삭제시 TriTree도 동기화한다.
        /// </summary>
        private void LocalVarWorkSheetList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only POU collections are handled; any other sender is ignored.
            if (!(sender is ObservableCollection<POU> pouCollection))
            {
                return;
            }

            IList oldItems = e.OldItems;
            IList newItems = e.NewItems;

            // Additions are processed before removals; on a Replace both lists are set, so the new
            // POU is registered and then the old one is removed, and LocalVarWorkSheetList is
            // raised twice.
            if (newItems != null)
            {
                foreach (POU t in newItems)
                {
                    AddTrieTreeByPou(t);
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocalVarWorkSheetList"));
            }

            // On a Reset both item lists are null, so no trie is added or removed.
            if (oldItems != null)
            {
                foreach (POU t in oldItems)
                {
                    RemoveTrieTreeByPou(t);
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocalVarWorkSheetList"));
            }
        }

        // pou name 변경 될 시 variable name 목록 쌓이지 않아서 직접 추가해줌
        private void VarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other worksheet property changes are ignored; a rename is passed on as a
            // LocalVarWorkSheetList change so bindings re-read the list.
            if (e.PropertyName == "Name")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocalVarWorkSheetList"));
            }
        }
        #endregion methods
    }
}
