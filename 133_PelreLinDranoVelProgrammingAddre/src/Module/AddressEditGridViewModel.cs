/*
 * View model behind a grid for editing address values: it exposes the rows and ranges of an
 * AddressEditCollection, tracks the grid's selected row, current cell and active editor, and
 * routes cut, copy, paste and delete to that editor. The constructor takes its address manager,
 * address info and row list from the collection and subscribes to language changes, which Dispose
 * removes again. Edit helpers toggle a 0/1 cell, reset values, move the selection to a named
 * address and check user ranges against the ranges the address info allows. GetCommandHandler
 * gives the host small handler objects that forward to the four lazily built commands.
 */
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AddressEditGridViewModel : ViewModelBase, ICommandRerouter
    {
        private AddressManager addressManager;
        private AddressInfo addressInfo;
        private object selectedItem;
        private object currentItem;
        private ColumnBase currentColumn;
        private ICommand deleteCommand;
        private ICommand copyCommand;
        private ICommand cutCommand;
        private ICommand pasteCommand;
        /// <summary>
        /// The editor currently open in the grid; the clipboard and delete commands act on it only
        /// when it is a TextEdit.
        /// </summary>
        private object activeEditor;
        private ObservableCollection<AddressEditRow> addressEditRowList;
        private ObservableCollection<EditRange> rangeList;

        public AddressInfo AddressInfo
        {
            get
            {
                return this.addressInfo;
            }
            set
            {
                this.addressInfo = value;
            }
        }

        public ObservableCollection<AddressEditRow> AddressEditRowList
        {
            get
            {
                return this.addressEditRowList;
            }
            set
            {
                this.addressEditRowList = value;
            }
        }

        public ObservableCollection<EditRange> RangeList
        {
            get
            {
                return this.rangeList;
            }
            set
            {
                this.rangeList = value;
            }
        }

        public AddressEditCollection AddressEditCollection
        {
            get;
            set;
        }

        public GridColumnCollection GridColumns
        {
            get;
            set;
        }

        /// <summary>
        /// Raised again by LanguageManager_LanguageChanged so bound views re-read the location text
        /// after a language switch.
        /// </summary>
        public string TagName
        {
            get
            {
                return this.addressInfo.Location;
            }
        }

        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.SetProperty<object>(ref selectedItem, value, () => this.SelectedItem);
            }
        }

        public object CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            // Null assignments are ignored, so CurrentItem keeps the last non-null row even after
            // the grid clears its current item.
            set
            {
                if (value != null)
                {
                    this.SetProperty<object>(ref currentItem, value, () => this.CurrentItem);
                }
            }
        }

        public ColumnBase CurrentColumn
        {
            get
            {
                return this.currentColumn;
            }
            set
            {
                this.SetProperty<ColumnBase>(ref currentColumn, value, () => this.CurrentColumn);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; it decides whether every clipboard and
        /// delete command is enabled, so the view has to set it when a cell editor opens and
        /// closes.
        /// </summary>
        public bool IsEditing
        {
            get;
            set;
        }

        public object ActiveEditor
        {
            get
            {
                return activeEditor;
            }
            set
            {
                SetProperty(ref activeEditor, value, () => this.ActiveEditor);
            }
        }

        public ICommand PasteCommand
        {
            get
            {
                // Created on first access and cached, so the handler objects and any bindings
                // share one command instance.
                return this.pasteCommand ??
                    (this.pasteCommand = DelegateCommandFactory.Create(PasteExecute, CanPasteExecute));
            }
        }

        /// <summary>
        /// Does nothing unless a cell is being edited and the editor is a TextEdit; in any other
        /// case the paste is dropped without notice.
        /// </summary>
        private void PasteExecute()
        {
            if (IsEditing)
            {
                if (ActiveEditor is TextEdit)
                    (ActiveEditor as TextEdit).Paste();
            }
        }

        /// <summary>
        /// Enabled whenever IsEditing is true, even if the active editor is not a TextEdit.
        /// </summary>
        private bool CanPasteExecute()
        {
            bool result = false;
            if (IsEditing)
            {
                result = true;
            }
            return result;
        }

        public ICommand CopyCommand
        {
            get
            {
                return this.copyCommand ??
                    (this.copyCommand = DelegateCommandFactory.Create(CopyExecute, CanCopyExecute));
            }
        }

        /// <summary>
        /// Same pattern as paste: copies from the active TextEdit only while editing.
        /// </summary>
        private void CopyExecute()
        {
            if (IsEditing)
            {
                if (ActiveEditor is TextEdit)
                    (ActiveEditor as TextEdit).Copy();
            }
        }

        private bool CanCopyExecute()
        {
            bool result = false;
            if (IsEditing)
            {
                result = true;
            }
            return result;
        }

        public ICommand CutCommand
        {
            get
            {
                return this.cutCommand ??
                    (this.cutCommand = DelegateCommandFactory.Create(CutExecute, CanCutExecute));
            }
        }

        /// <summary>
        /// Same pattern as paste: cuts from the active TextEdit only while editing.
        /// </summary>
        private void CutExecute()
        {
            if (IsEditing)
            {
                if (ActiveEditor is TextEdit)
                    (ActiveEditor as TextEdit).Cut();
            }
        }

        private bool CanCutExecute()
        {
            bool result = false;
            if (IsEditing)
            {
                result = true;
            }
            return result;
        }

        public ICommand DeleteCommand
        {
            get
            {
                return this.deleteCommand ??
                    (this.deleteCommand = DelegateCommandFactory.Create(DeleteExecute, CanDeleteExecute));
            }
        }

        /// <summary>
        /// Deletes in the active TextEdit only while editing; it does not remove grid rows.
        /// </summary>
        private void DeleteExecute()
        {
            if (IsEditing)
            {
                if (this.ActiveEditor is TextEdit)
                    (ActiveEditor as TextEdit).Delete();
            }
        }

        private bool CanDeleteExecute()
        {
            bool result = false;
            if (IsEditing)
            {
                result = true;
            }

            return result;
        }

        public AddressEditGridViewModel(AddressEditCollection collection)
        {
            this.AddressEditCollection = collection;
            this.addressManager = collection.AddressManager;
            this.addressInfo = collection.AddressInfo;
            this.addressEditRowList = collection.AddressEditRowCollection;
            // Subscribing to the shared language manager keeps this view model reachable from that
            // event until Dispose removes the handler.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// Flips the current cell between "0" and "1", finding the cell in the current row by the
        /// current column's FieldName. A missing cell gives null text, which TryParse rejects, so
        /// nothing happens; other numbers such as "5" are also left untouched.
        /// </summary>
        public void ChangeBoolValue()
        {
            if (this.CurrentItem != null)
            {
                int evenAddrValue;
                var isEvenAddr = int.TryParse((this.CurrentItem as AddressEditRow).AddressEditList.SingleOrDefault(x => x.FieldName == (this.CurrentColumn as GridColumn).FieldName)?.EditValue, out evenAddrValue);
                if (isEvenAddr)
                {
                    if (evenAddrValue == 0)
                    {
                        (this.CurrentItem as AddressEditRow).AddressEditList.SingleOrDefault(x => x.FieldName == (this.CurrentColumn as GridColumn).FieldName).EditValue = "1";
                        // This return is needed: without it the value just set to "1" would match
                        // the next check and be flipped back to "0".
                        return;
                    }
                    if (evenAddrValue == 1)
                        (this.CurrentItem as AddressEditRow).AddressEditList.SingleOrDefault(x => x.FieldName == (this.CurrentColumn as GridColumn).FieldName).EditValue = "0";
                }
            }
        }

        /// <summary>
        /// Resets the collection first, then each row in AddressEditRowList.
        /// </summary>
        public void ResetEditValue()
        {
            this.AddressEditCollection.ResetValue();

            foreach (AddressEditRow addressEditRow in this.AddressEditRowList)
            {
                addressEditRow.ResetValue();
            }
        }

        /// <summary>
        /// Selects the row and column that hold addressName. The length number is split into a row
        /// of ten and a column: for 23 the row name is Location + "20" and the column is "Column3".
        /// An invalid address format leaves the selection unchanged.
        /// </summary>
        public void MoveToEdit(string addressName)
        {           
            if (addressManager.ValidateAddressFormat(addressName, out Addressing tempAddressing))
            {
                // Clearing first means the selection changes twice, and a name with no matching
                // row leaves SelectedItem null.
                this.SelectedItem = null;
                var addressGroup = (int)tempAddressing.LengthNumber;
                AddressEditRow selectedItem = this.AddressEditRowList.Where(x => x.RowName == tempAddressing.Location + ((addressGroup / 10) * 10).ToString()).FirstOrDefault();
                this.SelectedItem = selectedItem;
                this.CurrentColumn = this.GridColumns["Column" + (addressGroup % 10).ToString()];
            }
        }

        /// <summary>
        /// Returns true only if every enabled range lies inside at least one allowed range from
        /// addressInfo (the read or write set chosen by isRead) with its lower bound not above its
        /// upper bound. Stops at the first failing range with a localized message; disabled ranges
        /// are skipped, and errMsg stays empty on success.
        /// </summary>
        public bool CheckRangeList (IList<EditRange> rangeList, AddressInfo addressInfo, bool isRead, out string errMsg)
        {
            List<Range> addressRangeList = addressInfo.GetRegEditRanges(isRead);
            errMsg = string.Empty;
            foreach (var rng in rangeList)
            {
                if (rng.IsEnabled)
                {
                    var addrName = rng.AddressInfo.Location;
                    var lowerBound = rng.LowerBound;
                    var upperBound = rng.UpperBound;
                    var count = 0;
                    foreach (Range addressRange in addressRangeList)
                    {
                        var isLowerWithinRange = addressRange.IsWithinRange(lowerBound);
                        var isUpperWithinRange = addressRange.IsWithinRange(upperBound);

                        // One allowed range holding both bounds is enough, so the loop breaks and
                        // count can only end as 0 or 1.
                        if (isLowerWithinRange && isUpperWithinRange && lowerBound <= upperBound)
                        {
                            count++;
                            break;
                        }
                    }
                    if (count == 0)
                    {
                        // For location X with bounds 10 and 300 the message ends with ": X10 ~
                        // X300".
                        errMsg = UIFrameworkManager.LanguageManager.GetString("PRG_ERROR_INCORRECT_RANGE") +  ": " + addrName + lowerBound.ToString() + " ~ " + addrName + upperBound.ToString();
                        return false;
                    }
                }
            }

            return true;
        }

        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged(nameof(TagName));
        }
        #region ICommandRerouter
        /// <summary>
        /// Detaches from the shared language manager; without this call its event keeps the view
        /// model alive.
        /// </summary>
        public void Dispose()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// Maps a host command to a handler by its runtime type; any other command gets null, so
        /// this view model does not handle it.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler retVal = null;

            if (command is CutCommand)
            {
                retVal = new CutCommandHandler(this);
            }
            else if (command is CopyCommand)
            {
                retVal = new CopyCommandHandler(this);
            }
            else if (command is PasteCommand)
            {
                retVal = new PasteCommandHandler(this);
            }
            else if (command is DeleteCommand)
            {
                retVal = new DeleteCommandHandler(this);
            }

            return retVal;
        }

        /// <summary>
        /// Each nested handler wraps the view model: Run executes the matching command, and Update
        /// copies its CanExecute result into the host command's IsEnabled, so the menu item follows
        /// IsEditing.
        /// </summary>
        public class CutCommandHandler : ICommandHandler
        {
            AddressEditGridViewModel vm;
            public CutCommandHandler(AddressEditGridViewModel vm)
            {
                this.vm = vm;
            }
            public void Run(CommandViewModel command)
            {
                vm.CutCommand.Execute(null);
            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.CutCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Same forwarding as CutCommandHandler, for the copy command.
        /// </summary>
        public class CopyCommandHandler : ICommandHandler
        {
            AddressEditGridViewModel vm;
            public CopyCommandHandler(AddressEditGridViewModel vm)
            {
                this.vm = vm;
            }
            public void Run(CommandViewModel command)
            {
                vm.CopyCommand.Execute(null);
            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.CopyCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Same forwarding as CutCommandHandler, for the paste command.
        /// </summary>
        public class PasteCommandHandler : ICommandHandler
        {
            AddressEditGridViewModel vm;
            public PasteCommandHandler(AddressEditGridViewModel vm)
            {
                this.vm = vm;
            }
            public void Run(CommandViewModel command)
            {
                vm.PasteCommand.Execute(null);
            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.PasteCommand.CanExecute(null);
            }
        }
        /// <summary>
        /// Same forwarding as CutCommandHandler, for the delete command.
        /// </summary>
        public class DeleteCommandHandler : ICommandHandler
        {
            AddressEditGridViewModel vm;
            public DeleteCommandHandler(AddressEditGridViewModel vm)
            {
                this.vm = vm;
            }
            public void Run(CommandViewModel command)
            {
                vm.DeleteCommand.Execute(null);
            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.DeleteCommand.CanExecute(null);
            }
        }

        #endregion
    }

}
