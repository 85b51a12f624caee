/*
 * Merges completion candidates from a global-variable trie manager and a POU trie manager into one
 * observable list. Setting SearchText empties the list, resets a flag for each source and passes
 * the text to both managers. The first MatchedStringList change from each manager after that
 * appends its matches.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace PelreLin.DranoVel.IntelliSense.ViewModel
{
    public class IntelliSenseViewModel
    {
        private IntelliSenseFunction intelliSenseFunction = null;
        private GlobalTrieManager globalTrieManager = null;
        private PouTrieManager pouTrieManager = null;
        private string searchText = "";
        /// <summary>
        /// Once a flag is true, further notifications from that manager are ignored until
        /// ClearMatchedList resets it at the next search.
        /// </summary>
        private bool isUpdateGlobalVarList = false;
        private bool isUpdateLocalVarList = false;
        private ObservableCollection<string> matchedStringList = new ObservableCollection<string>();
        public event PropertyChangedEventHandler PropertyChanged;

        public IntelliSenseViewModel(IntelliSenseFunction intelliSenseFunction)
        {
            this.intelliSenseFunction = intelliSenseFunction;
            if (intelliSenseFunction != null)
            {
                this.globalTrieManager = intelliSenseFunction.GlobalTrieManager;
                this.pouTrieManager = intelliSenseFunction.PouTrieManager;
                this.globalTrieManager.PropertyChanged += GlobalTrieManager_PropertyChanged;
                this.pouTrieManager.PropertyChanged += PouTrieManager_PropertyChanged;

                ClearMatchedList();
                this.SearchText = "";
            }
        }

        public IntelliSenseViewModel(IntelliSenseFunction intelliSenseFunction, POU pou) : this(intelliSenseFunction)
        {
            // These lines run after the chained constructor, so its initial empty search ran
            // before this POU scoping was applied; a null pou gives a null CurrentPouName.
            this.pouTrieManager.CurrentPouName = pou?.Name;
            this.pouTrieManager.SearchAllOption = false;
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                // Clearing first means the notifications raised by the new text append to an
                // emptied list: typing "mo" after "m" drops the "m" matches, then adds each
                // manager's "mo" matches once.
                ClearMatchedList();
                this.globalTrieManager.SearchText = searchText;
                this.pouTrieManager.SearchText = searchText;
            }
        }

        public ObservableCollection<string> MatchedStringList { get { return matchedStringList; } }


        private void GlobalTrieManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The flag is set even when the manager's list is empty, so a later non-empty
            // notification from that manager in the same search adds nothing.
            if (e.PropertyName == "MatchedStringList" && !isUpdateGlobalVarList)
            {
                isUpdateGlobalVarList = true;
                if (this.globalTrieManager.MatchedStringList.Count > 0)
                    AddMatchedList(this.globalTrieManager.MatchedStringList);
            }
        }

        private void PouTrieManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MatchedStringList" && !isUpdateLocalVarList)
            {
                isUpdateLocalVarList = true;
                if (this.pouTrieManager.MatchedStringList.Count > 0)
                    AddMatchedList(this.pouTrieManager.MatchedStringList);
            }
        }

        private void AddMatchedList(ObservableCollection<string> matchedStringList)
        {
            // Copies the strings, so later changes to a manager's list show here only after the
            // next search.
            foreach (string s in matchedStringList)
            {
                this.matchedStringList.Add(s);
            }
            this.OnPropertyChanged(this.MatchedStringList);
        }

        private void OnPropertyChanged(object propertyNameTarget)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("propertyNameTarget"));
        }

        private void ClearMatchedList()
        {
            // Resetting both flags lets each manager contribute once more for the next search.
            isUpdateGlobalVarList = isUpdateLocalVarList = false;
            this.matchedStringList.Clear();
        }

    }
}
