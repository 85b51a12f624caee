/*
 * Keeps a VariableTrie for the variable worksheet of one POU and searches it for variable names.
 * The POU constructor builds the trie from PouInterface.GetVarWorkSheet() and subscribes to that
 * worksheet's variable collection. Variables added to or removed from that collection are then
 * added to or removed from the trie. Setting SearchText clears and refills MatchedTrieNodes and
 * MatchedStringList from the trie, then raises PropertyChanged for MatchedStringList.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.IntelliSense.VariableTrie
{
    /// <summary>
    /// Single Pou Trie Manager class
    /// </summary>
    public class SinglePouTrieManager : INotifyPropertyChanged
    {
        //Event
        public event PropertyChangedEventHandler PropertyChanged;

        //Member

        /// <summary>
        /// Current name
        /// </summary>
        private string currentPouName = "";

        /// <summary>
        /// Current pou global id
        /// </summary>
        private Guid currentPouGuid;

        /// <summary>
        /// Search text
        /// </summary>
        private string searchText = "";

        /// <summary>
        /// Current pou
        /// </summary>
        private POU currentPou = null;

        /// <summary>
        /// Current trie
        /// </summary>
        private VariableTrie currentTrie = null;

        /// <summary>
        /// Matched trie nodes list
        /// </summary>
        private ObservableCollection<VariableTrieNode> matchedTrieNodes;

        /// <summary>
        /// Matched string list
        /// </summary>
        private ObservableCollection<string> matchedStringList;

        //Property

        /// <summary>
        /// Current pou name
        /// </summary>
        public String CurrentPouName
        {
            get
            {
                return currentPouName;
            }
        }

        /// <summary>
        /// Current pou
        /// </summary>
        public POU CurrentPou
        {
            get
            {
                return currentPou;
            }
            set
            {
                // The value must be non-null. This setter replaces only the POU, its GlobalId and
                // its name, so the trie and its subscription stay bound to the POU given to the
                // constructor.
                currentPou = value;
                currentPouGuid = currentPou.GlobalId;
                currentPouName = currentPou.Name;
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
        /// Search text
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                // Unlike GlobalTrieManager, null and empty text are passed to GetWords unchanged.
                searchText = value;
                matchedTrieNodes.Clear();
                matchedStringList.Clear();
                // currentTrie is null after the parameterless constructor or when the POU is null,
                // so searching requires a manager built from a non-null POU.
                foreach (string variableName in currentTrie.GetWords(searchText, ref matchedTrieNodes))
                {
                    matchedStringList.Add(variableName);
                }
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MatchedStringList"));
                }
            }
        }
        /// <summary>
        /// Matched trie nodes list
        /// </summary>
        public ObservableCollection<VariableTrieNode> MatchedTrieNodes
        {
            get
            {
                return matchedTrieNodes;
            }
        }
        /// <summary>
        /// Matched string list
        /// </summary>
        public ObservableCollection<string> MatchedStringList
        {
            get
            {
                return matchedStringList;
            }
        }

        //Function

        /// <summary>
        /// 構造子
        /// </summary>
        public SinglePouTrieManager()
        {
            // Creates only the result collections. The POU constructor calls this one first so the
            // collections exist before any search.
            matchedTrieNodes = new ObservableCollection<VariableTrieNode>();
            matchedStringList = new ObservableCollection<string>();
        }

        /// <summary>
        /// 構造子
        /// </summary>
        /// <param name="currentPou"></param>
        public SinglePouTrieManager(POU currentPou) : this()
        {
            this.currentPou = currentPou;
            if (currentPou != null)
            {
                currentPouGuid = currentPou.GlobalId;
                currentPouName = currentPou.Name;
                // currentTrie is always null at this point, so a new trie is built for every
                // non-null POU.
                if (currentTrie == null)
                {
                    currentTrie = new VariableTrie(currentPou.PouInterface.GetVarWorkSheet());
                }
                // Later additions and removals in the worksheet's variable collection reach the
                // trie through LocalVariable_CollectionChanged.
                currentPou.PouInterface.GetVarWorkSheet().VariableWorkSheet.CollectionChanged += LocalVariable_CollectionChanged;
            }
        }

        //Destructor
        ~SinglePouTrieManager()
        {
        }

        /// <summary>
        /// LocalVariable集合類型變化時挿入刪除Word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LocalVariable_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Events whose sender is not a Variable collection are ignored.
            ObservableCollection<Variable> observableCollectionLocalVariable = sender as ObservableCollection<Variable>;
            if (observableCollectionLocalVariable == null) return;
            VariableTrie variableTrie = currentTrie;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each added variable is inserted under its Name, unless HasWord already
                    // reports it when called with an empty second argument.
                    foreach (Variable localVariable in e.NewItems)
                    {
                        if (!variableTrie.HasWord(localVariable, ""))
                        {
                            variableTrie.AddWord(localVariable.Name, localVariable);
                        }
                    }
                    return;
                case NotifyCollectionChangedAction.Remove:
                    // A removed variable is taken out only when HasWord reports it. Replace, Move
                    // and Reset actions have no case in the switch and leave the trie unchanged.
                    foreach (Variable localVariable in e.OldItems)
                    {
                        if (variableTrie.HasWord(localVariable, ""))
                        {
                            variableTrie.RemoveWord(localVariable, "");
                        }
                    }
                    return;
            }
        }
    }
}
