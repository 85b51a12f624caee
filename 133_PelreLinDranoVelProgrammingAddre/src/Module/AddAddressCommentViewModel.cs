/*
 * Backs a dialog that adds address comments: it fills the location, length and decimal choice
 * lists from the address comment collections and AddressManager, and keeps what the user picks. On
 * confirm it builds a run of AddressCount consecutive address names from the picked start and
 * drops names that already exist. It records the additions as undoable actions in one transaction,
 * between begin-update and end-update actions that receive this object. Through IUpdateVisual it
 * passes update and page-setup calls on to its events. The constructor needs the manager and the
 * collection before building the lists, and UndoActionManager must be set before the confirm
 * command runs.
 */
#region using directives

using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;
using System;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework;
using System.Windows;

#endregion

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// The lists are rebuilt from the AddressInfo at SelectedLocationIndex; the selected values are
    /// kept as strings and joined into address names when the user confirms.
    /// </summary>
    public class AddAddressCommentViewModel : ViewModelBase, IUpdateVisual
    {
        #region Properties

        public bool ShowCountTextBox { get; set; } = true;

        private ObservableCollection<int> addressLengthList;

        /// <summary>
        /// The setter raises a change notice because InitLengthComboBox replaces the whole
        /// collection each time the location changes, instead of clearing the old one.
        /// </summary>
        public ObservableCollection<int> AddressLengthList
        {
            get => this.addressLengthList;
            private set
            {
                this.addressLengthList = value;
                this.RaisePropertyChanged(nameof(this.AddressLengthList));
            }
        }

        /// <summary>
        /// This list is created only when the selected location's AddressInfo allows a dot;
        /// otherwise it is not rebuilt and keeps whatever it held before, or null.
        /// </summary>
        private ObservableCollection<string> addressDecimalList;

        private ObservableCollection<string> addressLocationList = new ObservableCollection<string>();

        public ObservableCollection<string> AddressLocationList => this.addressLocationList;

        public ObservableCollection<string> AddressDecimalList => this.addressDecimalList;

        /// <summary>
        /// GetSelectedAddressInfo and the command handlers read this index into
        /// addressLocationList; a value of -1 makes GetSelectedAddressInfo return null.
        /// </summary>
        public int SelectedLocationIndex { get; set; }

        public int SelectedLengthIndex { get; set; }

        public int SelectedDecimalIndex { get; set; }

        private string selectedLocation;

        /// <summary>
        /// A null value or the same location does nothing; a new location rebuilds the length and
        /// decimal lists from the location's AddressInfo and turns decimal entry on or off.
        /// </summary>
        public object SelectedLocation
        {
            get => this.selectedLocation;
            set
            {
                if (this.selectedLocation != value as string && value != null)
                {
                    this.selectedLocation = value as string;
                    this.InitLengthComboBox();
                    this.InitDecimalComboBox();
                    this.EnableDecimalPlace = this.GetSelectedAddressInfo().CanDot;
                }
            }
        }

        private string selectedLength;

        /// <summary>
        /// Null is ignored, so replacing the length list does not clear the last chosen length; the
        /// int item is stored in its string form, ready to join into names.
        /// </summary>
        public object SelectedLength
        {
            get => this.selectedLength;
            set
            {
                if (value != null)
                {
                    this.selectedLength = value.ToString();
                }
            }
        }

        private string selectedDecimal;

        /// <summary>
        /// A value that is not a string becomes null; null and the empty first entry of the decimal
        /// list both mean the address has no decimal part.
        /// </summary>
        public object SelectedDecimal
        {
            get => this.selectedDecimal;
            set
            {
                this.selectedDecimal = value as string;
            }
        }

        private bool enableDecimalPlace;

        public bool EnableDecimalPlace
        {
            get => this.enableDecimalPlace;
            set => base.SetProperty(ref this.enableDecimalPlace, value, () => this.EnableDecimalPlace);
        }

        private string selectedTabName;

        private int addressCount = 1;

        /// <summary>
        /// Values below 1 are set to 1, so a run always holds at least one address; the notice is
        /// raised even when the value is clamped, so a bound box shows 1 after 0 is typed.
        /// </summary>
        public int AddressCount
        {
            get => this.addressCount;
            set
            {
                if (value < 1)
                {
                    this.addressCount = 1;
                }
                else
                {
                    this.addressCount = value;
                }

                this.RaisePropertyChanged(nameof(this.AddressCount));
            }
        }

        /// <summary>
        /// Every generated AddressComment gets this manager too, and OnAddAddressComment records
        /// its transaction on it, so it must be set before confirming.
        /// </summary>
        public UndoableActionManager UndoActionManager { get; set; }

        private ICommand cancelCommand;

        public ICommand CancelCommand => this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel));

        public event Action Cancel;

        private void OnCancel()
        {
            this.Cancel?.Invoke();
        }

        private ICommand confirmCommand;

        public ICommand ConfirmCommand => this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnAddAddressComment));

        #endregion

        #region Function

        /// <summary>
        /// The fields are assigned before the Init calls because those read
        /// addressCommentCollection and addressManager; locations come first because the length and
        /// decimal lists depend on SelectedLocationIndex.
        /// </summary>
        public AddAddressCommentViewModel(string selectedTabName, AddressManager addressManager, AddressCommentManager addressCommentManager, ObservableCollection<AddressCommentCollection> addressCommentCollection)
        {
            this.selectedTabName = selectedTabName;
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressCommentCollection = addressCommentCollection;
            this.InitLocationComboBox();
            this.InitLengthComboBox();
            this.InitDecimalComboBox();
        }

        public AddAddressCommentViewModel(string selectedTabName, string keyboardValue, AddressManager addressManager, AddressCommentManager addressCommentManager,
            ObservableCollection<AddressCommentCollection> addressCommentCollection)
        {
            this.selectedTabName = selectedTabName;
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressCommentCollection = addressCommentCollection;
            this.InitLocationComboBox();
            this.InitLengthComboBox();
            this.InitDecimalComboBox();
            // keyboardValue must parse as an int, or int.Parse throws; a length that is not in the
            // list gives an index of -1.
            this.SelectedLengthIndex = this.addressLengthList.IndexOf(int.Parse(keyboardValue));
        }

        /// <summary>
        /// Locations are appended in collection order, so an index into addressLocationList is also
        /// an index into addressCommentCollection; the tab name sets the first selection, or -1 if
        /// no location matches.
        /// </summary>
        private void InitLocationComboBox()
        {
            foreach (var item in this.addressCommentCollection)
            {
                this.addressLocationList.Add(item.AddressInfo.Location);
            }

            this.SelectedLocationIndex = this.addressLocationList.IndexOf(this.selectedTabName);
        }

        /// <summary>
        /// Each range is expanded inclusively, so ranges 0..3 and 10..11 give 0, 1, 2, 3, 10, 11; a
        /// valid selected location is needed, since a null AddressInfo cannot be read.
        /// </summary>
        private void InitLengthComboBox()
        {
            this.AddressLengthList = new ObservableCollection<int>();

            foreach (var item in this.GetSelectedAddressInfo().GetRangeCollection)
            {
                for (int i = item.LowerBound; i <= item.UpperBound; i++)
                {
                    this.AddressLengthList.Add(i);
                }
            }
        }

        /// <summary>
        /// Only the first dot range is used; a range of 0..2 gives the entries "", "0", "1" and
        /// "2", where the leading empty entry stands for no decimal part.
        /// </summary>
        private void InitDecimalComboBox()
        {
            var tempAddressInfo = this.GetSelectedAddressInfo();

            if (tempAddressInfo.CanDot)
            {
                this.addressDecimalList = new ObservableCollection<string>();
                this.RaisePropertyChanged(nameof(this.AddressDecimalList));
                this.addressDecimalList.Add(string.Empty);

                for (int i = tempAddressInfo.DotRangeCollection[0].LowerBound; i <= tempAddressInfo.DotRangeCollection[0].UpperBound; i++)
                {
                    this.addressDecimalList.Add(i.ToString());
                }
            }
        }
        #endregion

        #region Strategy3 : Support Select multiple Addresses 
        /// <summary>
        /// Raised once the transaction is committed, with the location and the last comment
        /// generated in the run.
        /// </summary>
        public event Action<string, AddressComment> AddAddressComment;

        public event EventHandler BeginUpdateEvent;

        /// <summary>
        /// Reports how many handlers are attached; the other count properties below work the same
        /// way for their events.
        /// </summary>
        public int BeginUpdateEventCount => this.BeginUpdateEvent == null ? 0 : this.BeginUpdateEvent.GetInvocationList().Length;

        public event EventHandler EndUpdateEvent;

        public int EndUpdateEventCount => this.EndUpdateEvent == null ? 0 : this.EndUpdateEvent.GetInvocationList().Length;

        public event Action<string, ObservableCollection<AddressComment>> SetupSingleAddressPageEvent;

        public int SetupSingleAddressPageEventCount => this.SetupSingleAddressPageEvent == null ? 0 : this.SetupSingleAddressPageEvent.GetInvocationList().Length;

        public event Action<string, ObservableCollection<AddressComment>> UnSetupSingleAddressPageEvent;

        public int UnSetupSingleAddressPageEventCount => this.UnSetupSingleAddressPageEvent == null ? 0 : this.UnSetupSingleAddressPageEvent.GetInvocationList().Length;

        #region Function

        /// <summary>
        /// Generate Addresscomment list For AddAddress Function
        /// </summary>
        /// <returns></returns>
        private List<AddressComment> GenerateCommentListWithDecimalPoint()
        {
            List<AddressComment> tempCommentList = new List<AddressComment>();
            // The Int64 round trip drops leading zeros from the decimal part, so location L,
            // length 10 and decimal "03" start the run at "L10.3".
            string tempCommentString = this.selectedLocation + this.selectedLength + "." + Convert.ToInt64(this.selectedDecimal).ToString();

            // The first name is always added; each later name comes from the previous one through
            // TryGetVarAddressNextValidate. If that fails the step is skipped with the string
            // unchanged, so the list can hold fewer than AddressCount names.
            for (int i = 0; i < this.AddressCount; i++)
            {
                if (i > 0)
                {
                    bool getNametag = false;
                    Addressing addr;
                    if (this.addressManager.ValidateAddressFormatInTag(tempCommentString, out addr))
                    {
                        if (this.addressManager.TryGetVarAddressNextValidate(addr, out var value))
                        {
                            tempCommentString = value;
                            getNametag = true;
                        }
                    }
                    if (!getNametag)
                        continue;
                }
                tempCommentList.Add(new AddressComment() { AddressName = tempCommentString, UndoActionManager = this.UndoActionManager });
            }

            return tempCommentList;
        }

        /// <summary>
        /// Generate Addresscomment list For AddAddress Function
        /// </summary>
        /// <returns></returns>
        private List<AddressComment> GenerateCommentListWithoutDecimalPoint()
        {
            List<AddressComment> tempCommentList = new List<AddressComment>();
            // Normalising the length through Int64 makes the start name match what
            // GetNameWithoutDecimalPoint(0) builds, which TryGetComment uses in its check for an
            // existing comment.
            string tempCommentString = this.selectedLocation + Convert.ToInt64(this.selectedLength).ToString();

            for (int i = 0; i < this.AddressCount; i++)
            {
                if (i > 0)
                {
                    bool getNametag = false;
                    Addressing addr;
                    if (this.addressManager.ValidateAddressFormatInTag(tempCommentString, out addr))
                    {
                        if (this.addressManager.TryGetVarAddressNextValidate(addr, out var value))
                        {
                            tempCommentString = value;
                            getNametag = true;
                        }
                    }
                    if (!getNametag)
                        continue;
                }
                tempCommentList.Add(new AddressComment() { AddressName = tempCommentString, UndoActionManager = this.UndoActionManager });
            }

            return tempCommentList;
        }

        /// <summary>
        /// Adds count to the numeric decimal part; with count 0, decimal "03" gives the same name
        /// as the generator's first entry, for example "L10.3".
        /// </summary>
        private string GetNameWithDecimalPoint(int count)
        {
            var length = (Convert.ToInt64(this.selectedDecimal) + count).ToString();
            return this.selectedLocation + this.selectedLength + "." + length;
        }

        private string GetNameWithoutDecimalPoint(int count)
        {
            var length = (Convert.ToInt64(this.selectedLength) + count).ToString();
            return this.selectedLocation + length;
        }

        /// <summary>
        /// Returns null when no location is selected; otherwise it returns whatever
        /// TryGetAddressInfo outputs for the location at the selected index.
        /// </summary>
        AddressInfo GetSelectedAddressInfo()
        {
            AddressInfo addrInfo = null;

            if (this.SelectedLocationIndex >= 0)
            {
                this.addressManager.TryGetAddressInfo(this.addressLocationList[this.SelectedLocationIndex], out addrInfo);
            }

            return addrInfo;
        }

        private void AddCommentWithDecimalToCommentList(AddressComment tempComment, ObservableCollection<AddressComment> targetCollection)
        {
            this.UndoActionManager.RecordAction(new AddCommentUndoableAction(this.addressManager, this.addressCommentManager, tempComment, targetCollection));
        }

        /// <summary>
        /// Checks only the start of the run. Without a decimal it looks for a top-level comment
        /// with the plain name; with a decimal it finds the parent named location plus length, then
        /// searches its children, and a missing parent means no match.
        /// </summary>
        private bool TryGetComment(ObservableCollection<AddressComment> targetCollection, out AddressComment tempComment)
        {
            if (this.selectedDecimal == null || this.selectedDecimal == string.Empty)
            {
                tempComment = targetCollection.FirstOrDefault(x => x.AddressName == this.GetNameWithoutDecimalPoint(0));
            }
            else
            {
                var mommotherComment = targetCollection.FirstOrDefault(x => x.AddressName == this.GetNameWithoutDecimalPoint(0));
                tempComment = mommotherComment?.ChildAddress.FirstOrDefault(y => y.AddressName == this.GetNameWithDecimalPoint(0));
            }
            return tempComment != null;
        }

        #endregion

        #region IUpdateVisual interface

        public void BeginUpdateVisual()
        {
            this.BeginUpdateEvent?.Invoke(this, null);
        }

        public void SetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            // Single requires exactly one collection for the current location. An empty location
            // argument falls back to the current one, and after subscribers are told, the current
            // location's list is replaced with the given comments.
            string currentLocation = this.addressLocationList[this.SelectedLocationIndex];
            var currentCommentList = this.addressCommentCollection.Single(x => x.AddressInfo.Location == currentLocation);
            AddressInfoLocation = AddressInfoLocation == string.Empty ? currentLocation : AddressInfoLocation;

            this.SetupSingleAddressPageEvent?.Invoke(AddressInfoLocation, addressCommentList);
            currentCommentList.AddressCommentList = addressCommentList;
        }

        public void UnSetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            string currentLocation = this.addressLocationList[this.SelectedLocationIndex];

            AddressInfoLocation = AddressInfoLocation == string.Empty ? currentLocation : AddressInfoLocation;

            this.UnSetupSingleAddressPageEvent?.Invoke(AddressInfoLocation, addressCommentList);
        }

        public void EndUpdateVisual()
        {
            this.EndUpdateEvent?.Invoke(this, null);
        }

        #endregion

        #region Field

        private AddressManager addressManager;

        private AddressCommentManager addressCommentManager;

        /// <summary>
        /// Holds one entry per location, each with an AddressInfo and its AddressCommentList; the
        /// lookups here use Single, so locations must be distinct.
        /// </summary>
        private ObservableCollection<AddressCommentCollection> addressCommentCollection;

        #endregion

        /// <summary>
        /// The duplicate check covers only the first name of the run; later names that already
        /// exist are filtered out below, not reported to the user.
        /// </summary>
        private void OnAddAddressComment()
        {
            string currentLocation = this.addressLocationList[this.SelectedLocationIndex];
            var currentCommentList = this.addressCommentCollection.Single(x => x.AddressInfo.Location == currentLocation)?.AddressCommentList;
            List<AddressComment> trueCommentList;
            #region CreateTransaction
            if (!this.TryGetComment(currentCommentList, out _))
            {
                // Both the begin-update and end-update actions go into this one transaction,
                // around the comment additions recorded between them.
                this.UndoActionManager.CreateTransaction(false);
                this.UndoActionManager.RecordAction(new BeginUpdateUndoableAction(this));

                // The decimal path runs only when the location allows a dot and a decimal is
                // chosen; otherwise any chosen decimal is ignored and whole addresses are added.
                if (this.GetSelectedAddressInfo().CanDot && !string.IsNullOrEmpty(this.selectedDecimal))
                {
                    trueCommentList = this.GenerateCommentListWithDecimalPoint(); //generate AddressComment list 

                    // Missing parent entries are recorded before the child loop, which looks for
                    // each child's parent by name in currentCommentList.
                    GenDotMotherComment(trueCommentList, currentCommentList);//generate mommother comment if user input decimal point 

                    foreach (var comment in trueCommentList)
                    {
                        if (this.addressManager.ValidateAddressFormatInTag(comment.AddressName, out var temp))
                        {
                            // The parent key drops the decimal part, so "L10.3" maps to the parent
                            // "L10", the same key GenDotMotherComment builds.
                            var tempKey = temp.Location + temp.Length;
                            foreach (var mommothercomment in currentCommentList)
                            {
                                if (tempKey == mommothercomment.AddressName)
                                {
                                    // A child whose name is already under its parent is skipped,
                                    // so existing decimal addresses inside the run are not added
                                    // twice.
                                    if (!mommothercomment.ChildAddress.Any(x => x.AddressName == comment.AddressName))
                                    {
                                        if (mommothercomment.ChildAddress.Count() == 0)
                                        {
                                            mommothercomment.ChildAddress = mommothercomment.ChildAddress; //implement this to let gird child row can show!!!!!!!!
                                        }

                                        this.AddCommentWithDecimalToCommentList(comment, mommothercomment.ChildAddress);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    var tempCommentList = this.GenerateCommentListWithoutDecimalPoint();
                    // The dictionary makes each existence check a lookup; Add throws if
                    // currentCommentList holds two comments with the same name.
                    var tempCommentDic = new Dictionary<string, AddressComment>();

                    foreach (var comment in currentCommentList)
                    {
                        tempCommentDic.Add(comment.AddressName, comment);
                    }

                    trueCommentList = new List<AddressComment>();

                    if (tempCommentList.Count > 0)
                    {
                        foreach (var item in tempCommentList)
                        {
                            if (!tempCommentDic.ContainsKey(item.AddressName))
                            {
                                trueCommentList.Add(item);
                            }
                        }
                    }

                    // All new whole addresses go into one AddMultipleCommentUndoableAction; if
                    // none are left, the transaction holds only the begin and end actions.
                    if (trueCommentList.Count > 0)
                    {
                        this.UndoActionManager.RecordAction(new AddMultipleCommentUndoableAction(this,
                                                                                                this.addressManager,
                                                                                                this.addressCommentManager,
                                                                                                trueCommentList, currentCommentList));
                    }
                }

                this.UndoActionManager.RecordAction(new EndUpdateUndoableAction(this));
                this.UndoActionManager.CommitTransaction();

                // trueCommentList is not empty here: the first generated name passed TryGetComment
                // and is always generated, so Last returns the final name of the run.
                this.AddAddressComment?.Invoke(currentLocation, trueCommentList.Last());
            }
            #endregion
            #region Show Message
            else
            {
                // The message and title are looked up by resource key, so they show in the current
                // UI language.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentAlreadyExists"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
            }
            #endregion
        }

        /// <summary>
        /// The local name list starts with the existing top-level names and grows as parents are
        /// recorded, so the children "L10.3" and "L10.4" lead to a single "L10" parent action.
        /// </summary>
        private void GenDotMotherComment(List<AddressComment> tempCommentList, ObservableCollection<AddressComment> tempCollection)
        {
            List<string> tempMotherCommentList = new List<string>(tempCollection.Select(x => x.AddressName));

            foreach (var comment in tempCommentList)
            {
                AddressComment addressComment;
                if (this.addressManager.ValidateAddressFormatInTag(comment.AddressName, out var addressing))
                {
                    var motherName = addressing.Location + addressing.Length;
                    if (!tempMotherCommentList.Contains(motherName))
                    {
                        tempMotherCommentList.Add(motherName);
                        addressComment = new AddressComment() { AddressName = motherName, UndoActionManager = this.UndoActionManager };
                        this.UndoActionManager.RecordAction(new AddCommentUndoableAction(this.addressManager, this.addressCommentManager, addressComment, tempCollection));
                    }
                }
            }
        }
        #endregion
    }
}
