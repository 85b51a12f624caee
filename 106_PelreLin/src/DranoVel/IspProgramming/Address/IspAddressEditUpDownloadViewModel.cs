/*
 * Reads register values from a connected device into the shared address edit grid, or writes the
 * grid's values to the device, over the enabled entries of a range list. A command starts a
 * background worker whose DoTransfer validates the ranges and checks the communication manager's
 * connection state. It then picks a read or write routine from the address location and size unit.
 * Each routine subscribes a progress callback and a finish callback on the communication manager
 * and issues one request, whose outcome arrives through the finish callback; that callback stores
 * any read values, clears IsProcessing and detaches both callbacks. The range list, grid rows and
 * address entries are the grid view model's own instances, and UnregisterAllEvent tears the panel
 * down.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BitSize = PelreLin.DranoVel.Programming.Utility.Conversion.BitSize;
using DisplayBit = PelreLin.DranoVel.Programming.Utility.Conversion.DisplayBit;
using Conversion = PelreLin.DranoVel.Programming.Utility.Conversion.Conversion;
using VerifyCommgrResultType = PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType;
using EditRange = PelreLin.DranoVel.Programming.Address.View.Module.EditRange;
using Addressing = PelreLin.DranoVel.Programming.Address.Addressing;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DIAStudio.Programming.Address.Edit;

namespace PelreLin.DranoVel.IspProgramming.Address
{
    public class IspAddressEditUpDownloadViewModel : DeviceDocumentPanelViewModel
    {
        /// <summary>
        /// Backing fields for the progress bar: progressCount is the maximum, and the ProgressValue
        /// setter keeps progressValue between 0 and it.
        /// </summary>
        private int progressCount;
        private int progressValue;

        /// <summary>
        /// Upper limit of the progress bar. Set it before ProgressValue, because the value setter
        /// clamps against whatever count is current at that moment.
        /// </summary>
        public int ProgressCount
        {
            get
            {
                return this.progressCount;
            }

            set
            {
                this.SetProperty(ref this.progressCount, value, () => this.ProgressCount);
            }
        }

        public int ProgressValue
        {
            get
            {
                return this.progressValue;
            }

            set
            {
                // Clamps into 0..ProgressCount. With a count of 12, an assignment of 15 stores 12
                // and an assignment of -3 stores 0.
                if (value >= this.progressCount)
                {
                    this.progressValue = this.progressCount;
                }
                else if (value < 0)
                {
                    this.progressValue = 0;
                }
                else
                {
                    this.progressValue = value;
                }

                // Raised by name after every assignment, including clamped ones, so the bound bar
                // always receives the stored number.
                this.RaisePropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        /// Lower bound of the first range in the address info's range collection; that collection
        /// must hold at least one range or the getter throws.
        /// </summary>
        public int InfoLowerBound
        {
            get { return this.addressInfo.RangeCollection[0].LowerBound; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is write.
        /// </summary>
        /// <value>A value indicating whether is write.</value>
        public bool IsWrite { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is read.
        /// </summary>
        /// <value>A value indicating whether is read.</value>
        private bool isRead = true;
        /// <summary>
        /// Selects the direction of DoTransfer: true reads from the device into the grid, and false
        /// writes the grid's values to the device.
        /// </summary>
        public bool IsRead
        {
            get
            {
                return this.isRead;
            }
            set
            {
                this.SetProperty(ref this.isRead, value, () => this.IsRead);
                // BoundText has no setter and is computed from isRead, so its change is raised
                // here whenever the direction changes.
                this.RaisePropertyChanged("BoundText");
            }
        }

        public string ProgressString
        {
            get
            {
                return this.GetProperty(() => this.ProgressString);
            }

            set
            {
                this.SetProperty(() => this.ProgressString, value);
            }
        }

        /// <summary>
        /// True from the start of a transfer until its finish callback or the worker's error
        /// handler resets it. CanTransferExecute reads it so that a second transfer cannot be
        /// started meanwhile.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return this.GetProperty(() => this.IsProcessing);
            }

            set
            {
                this.SetProperty(() => this.IsProcessing, value);
            }
        }

        /// <summary>
        /// This is the grid view model's own RangeList instance, assigned in the constructor. Each
        /// transfer walks its enabled entries from LowerBound to UpperBound inclusive and uses
        /// those numbers as indices into the source AddressEditList.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EditRange> RangeList { get; set; }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public System.Collections.ObjectModel.ObservableCollection<EditRange> SelectedItems { get; set; } = new System.Collections.ObjectModel.ObservableCollection<EditRange>();

        /// <summary>
        /// To get bound text.
        /// </summary>
        public string BoundText
        {
            get
            {
                // The text comes from the address info for the current direction, so it switches
                // whenever IsRead changes.
                return this.addressInfo.GetRegEditBoundText(this.isRead);
            }
        }

        /// <summary>
        /// Gets or sets the current item.
        /// </summary>
        /// <value>The current item.</value>
        private EditRange currentItem;
        /// <summary>
        /// The row that DeleteRangeCommand removes.
        /// </summary>
        public EditRange CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            set
            {
                this.SetProperty(ref this.currentItem, value, () => this.CurrentItem);
            }
        }

        /// <summary>
        /// Gets or sets the undo action manager.
        /// </summary>
        /// <value>The undo action manager.</value>
        public UndoableActionManager UndoActionManager { get; set; }

        /// <summary>
        /// Gets or sets the address manager.
        /// </summary>
        /// <value>The address manager.</value>
        public AddressManager AddressManager { get; set; }

        /// <summary>
        /// Fires when cancel.
        /// </summary>
        public event Action Cancel;

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                // Commands are created on first access and cached, so every binding receives the
                // same instance.
                return cancelCommand ?? (cancelCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(this.OnCancel, this.CanCancelExecute));
            }
        }

        /// <summary>
        /// Raise the Cancel event.
        /// </summary>
        private void OnCancel()
        {
            // Only notifies subscribers. This method itself does not touch the worker or the
            // communication manager; what cancelling does is left to the event's handlers.
            this.Cancel?.Invoke();
        }
        
        /// <summary>
        /// Determine whether the cancel command can execute.
        /// </summary>
        /// <returns>always returns true.</returns>
        private bool CanCancelExecute()
        {
            // Always true, so in CanAddRange and CanDeleteRange only the location check decides
            // the result.
            return true;
        }

        /// <summary>
        /// Gets the add range command.
        /// </summary>
        /// <value>The add range command.</value>
        private ICommand addRangeCommand;
        public ICommand AddRangeCommand
        {
            get
            {
                return addRangeCommand ?? (addRangeCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(this.OnAddRange, this.CanAddRange));
            }
        }

        /// <summary>
        /// Add a range to the range list.
        /// </summary>
        private void OnAddRange()
        {
            // A new row spans the whole first range of the address info and starts enabled, so it
            // joins the next transfer unless the user narrows or disables it.
            EditRange addRow = new EditRange()
            {
                AddressInfo = this.addressInfo,
                IsEnabled = true,
                UpperBound = this.addressInfo.RangeCollection[0].UpperBound,
                LowerBound = this.addressInfo.RangeCollection[0].LowerBound
            };
            // Because RangeList is the grid view model's instance, the new row also appears in the
            // grid's range list.
            this.RangeList.Add(addRow);
        }

        /// <summary>
        /// Determine whether the add range command can execute.
        /// </summary>
        /// <returns>Whether the add range command can execute.</returns>
        private bool CanAddRange()
        {
            // Ranges cannot be added when the location is "FR". That location's read and write
            // paths use only RangeList[0].
            return (this.addressInfo.Location != "FR") && this.CanCancelExecute();
        }

        /// <summary>
        /// Gets the delete range command.
        /// </summary>
        /// <value>The delete range command.</value>
        private ICommand deleteRangeCommand;
        public ICommand DeleteRangeCommand
        {
            get
            {
                return deleteRangeCommand ?? (deleteRangeCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(this.OnDeleteRange, this.CanDeleteRange));
            }
        }

        /// <summary>
        /// Determine whether the delete command can execute.
        /// </summary>
        /// <returns>Whether the delete command can execute.</returns>
        private bool CanDeleteRange()
        {
            // Same rule as CanAddRange: for location "FR" the range list cannot be shortened
            // either.
            return (this.addressInfo.Location != "FR") && this.CanCancelExecute();
        }

        /// <summary>
        /// Delete one selected range from the range list.
        /// </summary>
        private void OnDeleteRange()
        {
                // ObservableCollection.Remove returns false and leaves the list unchanged when
                // CurrentItem is null or no longer in the list.
                this.RangeList.Remove(this.CurrentItem);
        }

        /// <summary>
        /// Gets the start up download command.
        /// </summary>
        /// <value>The start up download command.</value>
        private ICommand startUpDownloadCommand;
        public ICommand StartUpDownloadCommand
        {
            get
            {
                return startUpDownloadCommand ?? (startUpDownloadCommand = UIFramework.Mvvm.DelegateCommandFactory.Create(this.OnStartUpDownload, this.CanTransferExecute));
            }
        }

        private void OnStartUpDownload()
        {
            // The IsBusy check stops a second start while DoTransfer is still running.
            // BackgroundWorker.RunWorkerAsync throws InvalidOperationException when the worker is
            // busy.
            if (!this.backgroundWorker.IsBusy)
            {
                this.backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// determine whether the transfer can be excuted.
        /// </summary>
        /// <returns>whether the transfer can be excuted</returns>
        private bool CanTransferExecute()
        {
            // Determine there is any range to be read。
            var currentSelectedRangeList = RangeList.Where(range => range.IsEnabled);

            // The command is enabled only while no transfer runs and at least one range is
            // enabled; an empty RangeList disables it.
            return !this.IsProcessing && currentSelectedRangeList.Any();
        }

        /// <summary>
        /// Address entries indexed by register number. Range bounds index into its AddressEditList,
        /// requests are built from its values, and read results are stored back into its
        /// ActualValue.
        /// </summary>
        private AddressEditCollection sourceCollection;

        /// <summary>
        /// The list which will be displayed in the address edit window.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AddressEditRow> addressEditRowList;

        /// <summary>
        /// A name of transported data.
        /// </summary>
        private List<string> transportList;

        /// <summary>
        /// Describes the edited address area. A Location of "FR" selects the file register path;
        /// otherwise SizeUnit chooses between the word path and the bit path.
        /// </summary>
        private AddressInfo addressInfo;
        /// <summary>
        /// Communication manager handed in by the constructor. All device requests, their progress
        /// and finish callbacks, and the timeout notification go through it.
        /// </summary>
        private CommProcessManager communicationProcessMgr;

        /// <summary>
        /// Model of address edit tab in moudle interface, used for validation of ranges.
        /// </summary>
        private AddressEditGridViewModel addressEditGridViewModel;

        /// <summary>
        /// Run the transfer in the backgroud.
        /// </summary>
        /// <param name="sender">the target which sent the event.</param>
        /// <param name="e">the arguments from the event.</param>
        private void DoTransfer(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. A failed range check or connection check returns before
            // IsProcessing is set, so there is nothing to undo, and
            // BackgroundWorker_RunWorkerCompleted sees no error and returns at once.
            if (!this.PreCheck())
            {
                return;
            }

            // Each of the five connection problems below is reported with its own warning and
            // stops the transfer. Any other result lets the transfer go on.
            VerifyCommgrResultType communicationSetupResult = this.communicationProcessMgr.VerifyCommgrCommunication();
            if (communicationSetupResult == VerifyCommgrResultType.Commgr_Not_Started)
            {
                MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START"),
                    UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"),
                    MessageBoxImage.Warning);
                return;
            }

            if (communicationSetupResult == VerifyCommgrResultType.Comm_Setup_Error)
            {
                MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED"),
                    UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"),
                    MessageBoxImage.Warning);
                return;
            }

            if (communicationSetupResult == VerifyCommgrResultType.UnreadableSettingFile)
            {
                MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"),
                    UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"),
                    MessageBoxImage.Warning);
                return;
            }

            if (communicationSetupResult == VerifyCommgrResultType.Find_Device_Fail)
            {
                MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND"),
                    UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"),
                    MessageBoxImage.Warning);
                return;
            }

            if (communicationSetupResult == VerifyCommgrResultType.Find_Another_Device)
            {
                MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_MATCHED"),
                    UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"),
                    MessageBoxImage.Warning);
                return;
            }

            // Progress is reset before a request is issued. IsProcessing is set so that
            // CanTransferExecute turns false.
            this.ProgressValue = 0;
            this.ProgressString = "0%";
            this.IsProcessing = true;
            // WPF re-evaluates CanExecute only when asked to. The request is posted to the
            // application dispatcher so that it runs on the UI thread instead of this worker
            // thread, and the start button then shows as disabled.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));


            // Clear Address Transition List.
            if (this.transportList != null)
            {
                this.transportList.Clear();
            }

            // Each transfer starts with a fresh, empty list.
            this.transportList = new List<string>();

            // Reads and writes choose a routine the same way. Location "FR" is tested first and
            // overrides the size unit. Otherwise w and ud16 use 16-bit values, dw and udsw8 use
            // 32-bit values, and X uses single bits.
            if (this.IsRead)
            {
                // Reads open an undo transaction before any request, and the matching finish
                // callback commits it after storing the received values. Writes open none.
                this.UndoActionManager.CreateTransaction(true);

                if (this.addressInfo.Location == "FR")
                {
                    this.ReadFileRegister();
                }

                else if (this.addressInfo.SizeUnit == SizeUnit.w || this.addressInfo.SizeUnit == SizeUnit.ud16)
                {
                    this.ReadWordRegister(EditDisplayBit.Bit16);
                }

                else if (this.addressInfo.SizeUnit == SizeUnit.dw || this.addressInfo.SizeUnit == SizeUnit.udsw8)
                {
                    this.ReadWordRegister(EditDisplayBit.Bit32);
                }

                else if (this.addressInfo.SizeUnit == SizeUnit.X)
                {
                    this.ReadBitRegister();
                }
            }
            else
            {
                if (this.addressInfo.Location == "FR")
                {
                    this.WriteFileRegister();
                }
                else if (this.addressInfo.SizeUnit == SizeUnit.w || this.addressInfo.SizeUnit == SizeUnit.ud16)
                {
                    this.WriteWordRegister(EditDisplayBit.Bit16);
                }

                else if (this.addressInfo.SizeUnit == SizeUnit.dw || this.addressInfo.SizeUnit == SizeUnit.udsw8)
                {
                    this.WriteWordRegister(EditDisplayBit.Bit32);
                }

                else if (this.addressInfo.SizeUnit == SizeUnit.X)
                {
                    this.WriteBitRegister();
                }
            }
        }

        /// <summary>
        /// Do the Pre Check Before Transfer data.
        /// </summary>
        /// <returns>Whether the transfer can be done.</returns>
        private bool PreCheck()
        {
            string messageText;

            // Range validation is delegated to the grid view model for the current direction. A
            // failure shows its message text as an error and stops the transfer.
            if (!this.addressEditGridViewModel.CheckRangeList(this.RangeList, this.addressInfo, this.isRead, out messageText))
            {
                MessageBoxService.Show(messageText, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read the word value.
        /// </summary>
        /// <param name="displayBit">the bit type of displaying.</param>
        private void ReadWordRegister(EditDisplayBit displayBit)
        {
            // Subscribed for this transfer and detached again in ShowWordRegisterData, so handlers
            // do not pile up over repeated transfers. The progress handler is the same one
            // WriteWordRegister uses.
            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event += this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event += this.OnProgressSetWordValueMethod1Event;

            List<RegisterDataInfo> registerData = new List<RegisterDataInfo>();
            // One RegisterDataInfo is built per address in every enabled range, with bounds
            // inclusive: ranges 0..2 and 10..11 give five entries. Each entry carries the address
            // name and that entry's current value.
            foreach (EditRange range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (int j = range.LowerBound; j <= range.UpperBound; j++)
                    {
                        AddressEdit registerEdit = this.sourceCollection.AddressEditList[j];
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo()
                        {
                            RegisterName = registerEdit.AddressName
                        };
                        if (displayBit == EditDisplayBit.Bit16)
                        {
                            // The text is parsed as int, masked to its low 16 bits and
                            // reinterpreted as short: "40000" becomes -25536, and "-1" stays -1.
                            // Text that does not parse throws, which ends DoTransfer with an error
                            // that BackgroundWorker_RunWorkerCompleted cleans up, including these
                            // subscriptions.
                            registerDataInfo.setRegisterValueInt((short)(int.Parse(registerEdit.AddressEditLight.ActualValue) & 0xFFFF));
                        }
                        else if (displayBit == EditDisplayBit.Bit32)
                        {
                            // Convert.ToInt32 throws on text outside the int range and returns 0
                            // for a null string.
                            registerDataInfo.setRegisterValueDInt(Convert.ToInt32(registerEdit.AddressEditLight.ActualValue));
                        }

                        registerData.Add(registerDataInfo);
                    }
                }
            }

            // The values read arrive through ShowWordRegisterData, not as a return value.
            this.communicationProcessMgr.ExeReadWordValueMethod1(registerData);
        }

        /// <summary>
        /// Read the bit value.
        /// </summary>
        private void ReadBitRegister()
        {
            // Same pattern as ReadWordRegister, using the bit callbacks, which ShowBitRegisterData
            // detaches.
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event += this.ShowBitRegisterData;
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event += this.OnProgressBitMonitorRegisterMethod1Event;

            List<RegisterDataInfo> registerData = new List<RegisterDataInfo>();
            foreach (EditRange range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (int j = range.LowerBound; j <= range.UpperBound; j++)
                    {
                        AddressEdit registerEdit = this.sourceCollection.AddressEditList[j];
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo()
                        {
                            RegisterName = registerEdit.AddressName
                        };

                        // Each entry's current value is parsed with Convert.ToInt16, so it must be
                        // numeric text within the short range.
                        registerDataInfo.setRegisterValueInt(Convert.ToInt16(registerEdit.AddressEditLight.ActualValue));
                        registerData.Add(registerDataInfo);
                    }
                }
            }

            this.communicationProcessMgr.ExeReadBitValueMethod1(registerData);
        }

        /// <summary>
        /// Read the file register value.
        /// </summary>
        private void ReadFileRegister()
        {
            // Detached again in ReadFileRegFinish.
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent += this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent += this.OnProgressFileRegisterReadingEvent;

            // Only the first range is requested, so RangeList must hold at least one entry. Its
            // bounds are passed as register numbers, and when that range is disabled no read
            // request is sent.
            var firstRange = this.RangeList[0];
            if (firstRange.IsEnabled)
            {
                this.communicationProcessMgr.ExeControllerReadFileRegister(firstRange.LowerBound, firstRange.UpperBound);
            }
        }
        /// <summary>
        /// Splits the reply into 2-byte words. Each word becomes a signed 16-bit decimal string
        /// through Conversion and is stored in the address entry counted from the first range's
        /// LowerBound: with LowerBound 100 and a 6-byte reply, entries 100, 101 and 102 are filled.
        /// A trailing odd byte is dropped by the integer division.
        /// </summary>
        private void ReadFileRegFinish(byte[] receivedata, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                for (int idx = 0; idx < receivedata.Length / 2; idx++)
                {
                    AddressEdit addressEdit = this.sourceCollection.AddressEditList[idx + this.RangeList[0].LowerBound];

                    string str;
                    byte[] array = new byte[2];
                    Array.Copy(receivedata, 2 * idx, array, 0, 2);
                    Conversion.TryByteArrayToSingedDecimal(array, BitSize.Bit16, out str);

                    addressEdit.ActualValue = str;
                }

                // The value first takes the current count, then the count becomes 100 and the
                // value 100. With a reported total of 40, setting the value to 100 before changing
                // the count would store only 40; in this order the bar ends at 100 of 100.
                this.ProgressValue = this.ProgressCount;
                this.ProgressCount = 100;
                this.ProgressValue = 100;
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");
            }
            else if (status == ResultStatus.Failure)
            {
                // On failure the progress numbers keep their last values and only the text
                // changes. In both cases IsProcessing is cleared below.
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            }

            this.IsProcessing = false;

            // Posted to the UI thread so the start button becomes enabled again, whichever thread
            // raised this callback.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));

            // Commits the transaction DoTransfer opened for the read, after the received values
            // have been stored.
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                // Commit the Transaction.
                this.UndoActionManager.CommitTransaction();
            }

            // After this the manager holds no handlers from this panel for file register reads
            // until the next read subscribes them again.
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
        }
        private void OnProgressFileRegisterReadingEvent(ProgressStatus progressStatus, int count, int total)
        {
            // The total is stored before the count so that the clamp uses the new total. The
            // percent is truncated: 3 of 8 gives 37.5 and is shown as "37%".
            this.ProgressCount = total;
            this.ProgressValue = count;
            this.ProgressString = ((int)(this.ProgressValue / (double)this.ProgressCount * 100)).ToString() + "%";
        }

        /// <summary>
        /// Matches results to addresses by name while walking the same enabled ranges as the
        /// request. Addresses missing from the dictionary keep their old value.
        /// </summary>
        private void ShowWordRegisterData(Dictionary<string, WordRegisterEntry> wordRegisterDictionary, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                WordRegisterEntry wordRegisterValue = null;
                foreach (EditRange range in this.RangeList)
                {
                    if (range.IsEnabled)
                    {
                        for (int j = range.LowerBound; j <= range.UpperBound; j++)
                        {
                            AddressEdit registerEdit = this.sourceCollection.AddressEditList[j];                           
                            if (wordRegisterDictionary.TryGetValue(registerEdit.AddressName, out wordRegisterValue))
                            {
                                string value = null;
                                if (this.addressInfo.SizeUnit == SizeUnit.w || this.addressInfo.SizeUnit == SizeUnit.ud16)
                                {
                                    // 16-bit results are clamped before display: 40000 shows as
                                    // "32767" and -40000 as "-32768". The value's text is parsed
                                    // as long so that the comparison is done in a wider type.
                                    if (long.Parse(wordRegisterValue.getIntValue().ToString()) > (long)short.MaxValue)
                                    {
                                        value = short.MaxValue.ToString();
                                    }
                                    else if (long.Parse(wordRegisterValue.getIntValue().ToString()) < (long)short.MinValue)
                                    {
                                        value = short.MinValue.ToString();
                                    }
                                    else
                                    {
                                        value = wordRegisterValue.getIntValue().ToString();
                                    }
                                }
                                else if (this.addressInfo.SizeUnit == SizeUnit.dw || this.addressInfo.SizeUnit == SizeUnit.udsw8)
                                {
                                    // 32-bit size units read the value through
                                    // getDIntValueNoSwapWord and are clamped to the int limits in
                                    // the same way.
                                    if (long.Parse(wordRegisterValue.getDIntValueNoSwapWord().ToString()) > (long)int.MaxValue)
                                    {
                                        value = int.MaxValue.ToString();
                                    }
                                    else if (long.Parse(wordRegisterValue.getDIntValueNoSwapWord().ToString()) < (long)int.MinValue)
                                    {
                                        value = int.MinValue.ToString();                                       
                                    }
                                    else
                                    {
                                        value = wordRegisterValue.getDIntValueNoSwapWord().ToString();                                        
                                    }
                                }

                                // value stays null when the size unit is neither a word unit nor a
                                // double-word unit, and then nothing is stored.
                                if (value != null)
                                {
                                    registerEdit.ActualValue = value;

                                    // Update List
                                    Addressing detailAddress;
                                    // Grid rows hold ten addresses each, so the LengthNumber of
                                    // the parsed name picks the row by division and the column by
                                    // remainder: 37 updates row 3, column 7. A name that fails
                                    // ValidateAddressFormat updates only the source entry.
                                    if (this.AddressManager.ValidateAddressFormat(registerEdit.AddressName, out detailAddress))
                                    {
                                        this.addressEditRowList[(int)detailAddress.LengthNumber / 10].AddressEditList[(int)detailAddress.LengthNumber % 10].ActualValue = value;
                                    }
                                }
                            }
                        }
                    }
                }

                // Same ordering as in ReadFileRegFinish, so the bar ends at 100 of 100.
                this.ProgressValue = this.ProgressCount;
                this.ProgressCount = 100;
                this.ProgressValue = 100;
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");
            }
            else if (status == ResultStatus.Failure)
            {
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            }

            this.IsProcessing = false;

            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));

            if (this.UndoActionManager.RecordingTransaction != null)
            {
                // Closes the read's undo transaction. The write finish callbacks have no such step
                // because writes open none.
                this.UndoActionManager.CommitTransaction();
            }

            // The progress handler detached here is the one WriteWordRegister also uses. Each path
            // subscribes it again on its own next run.
            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event -= this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event -= this.OnProgressSetWordValueMethod1Event;
        }
        /// <summary>
        /// Shared by word reads and word writes. The total is stored before the count, as in the
        /// other progress handlers, so that the clamp uses the new total.
        /// </summary>
        private void OnProgressSetWordValueMethod1Event(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
            this.ProgressString = ((int)(this.ProgressValue / (double)this.ProgressCount * 100)).ToString() + "%";
        }

        /// <summary>
        /// Each matched bit is stored as "1" or "0" in the source entry and in its grid cell, which
        /// is found in the same way as in ShowWordRegisterData.
        /// </summary>
        private void ShowBitRegisterData(Dictionary<string, BitRegisterEntry> BitRegisterDictionary, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                BitRegisterEntry bitRegisterValue = null;

                foreach (EditRange range in this.RangeList)
                {
                    if (range.IsEnabled)
                    {
                        for (int j = range.LowerBound; j <= range.UpperBound; j++)
                        {
                            AddressEdit registerEdit = this.sourceCollection.AddressEditList[j];
                            if (BitRegisterDictionary.TryGetValue(registerEdit.AddressName, out bitRegisterValue))
                            {
                                string value = bitRegisterValue.Value ? "1" : "0";
                                registerEdit.ActualValue = value;

                                // Update List
                                Addressing detailAddress;
                                if (this.AddressManager.ValidateAddressFormat(registerEdit.AddressName, out detailAddress))
                                {
                                    this.addressEditRowList[(int)detailAddress.LengthNumber / 10].AddressEditList[(int)detailAddress.LengthNumber % 10].ActualValue = value;
                                }
                            }
                        }
                    }
                }

                this.ProgressValue = this.ProgressCount;
                this.ProgressCount = 100;
                this.ProgressValue = 100;
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");
            }
            else if (status == ResultStatus.Failure)
            {
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            }

            // The final steps match ShowWordRegisterData: clear the flag, requery commands, commit
            // the undo transaction and detach both bit callbacks.
            this.IsProcessing = false;

            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));

            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }

            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event -= this.OnProgressBitMonitorRegisterMethod1Event;
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event -= this.ShowBitRegisterData;
        }
        private void OnProgressBitMonitorRegisterMethod1Event(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
            this.ProgressString = ((int)(this.ProgressValue / (double)this.ProgressCount * 100)).ToString() + "%";
        }

        /// <summary>
        /// Fires when finish write bit value.
        /// </summary>
        public event Action<string, ResultStatus> OnFinishSetBitValueMethod1Event;

        /// <summary>
        /// Write Bit register
        /// </summary>
        private void WriteBitRegister()
        {
            // No undo transaction is involved in writes. FinishSetBitValueEvent detaches these two
            // handlers.
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event += this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event += this.OnProgressSetBitValueMethod1Event;

            List<RegisterDataInfo> registerData = new List<RegisterDataInfo>();
            foreach (EditRange range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (int j = range.LowerBound; j <= range.UpperBound; j++)
                    {
                        AddressEdit registerEdit = this.sourceCollection.AddressEditList[j];                       
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo();

                        registerDataInfo.RegisterName = registerEdit.AddressName;
                        // The value sent is the entry's text parsed with Convert.ToInt16. If
                        // parsing throws, DoTransfer ends with an error that the completion
                        // handler cleans up.
                        registerDataInfo.setRegisterValueInt(Convert.ToInt16(registerEdit.AddressEditLight.ActualValue));
                        registerData.Add(registerDataInfo);
                    }
                }
            }

            this.communicationProcessMgr.ExeSetBitValueMethod1(registerData);
        }

        private void OnProgressSetBitValueMethod1Event(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
            this.ProgressString = ((int)(this.ProgressValue / (double)this.ProgressCount * 100)).ToString() + "%";
        }

        /// <summary>
        /// Only progress and state are updated here. The values came from the grid, so nothing is
        /// stored back.
        /// </summary>
        private void FinishSetBitValueEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                // Same count-then-value order as the read callbacks, so the bar ends full.
                this.ProgressValue = this.ProgressCount;
                this.ProgressCount = 100;
                this.ProgressValue = 100;
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");
            }
            else if (status == ResultStatus.Failure)
            {
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            }

            this.IsProcessing = false;

            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));

            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
        }

        /// <summary>
        /// Write word register.
        /// </summary>
        /// <param name="displayBit">the bit type of displaying.</param>
        private void WriteWordRegister(EditDisplayBit displayBit)
        {
            // Builds the same per-address list as ReadWordRegister, with the same 16-bit masking
            // and 32-bit parsing, and hands it to ExeSetWordValueMethod1. FinishSetWordValueEvent
            // detaches these handlers.
            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event += this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event += this.OnProgressSetWordValueMethod1Event;

            List<RegisterDataInfo> registerData = new List<RegisterDataInfo>();
            foreach (EditRange range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (int j = range.LowerBound; j <= range.UpperBound; j++)
                    {
                        AddressEdit registerEdit = this.sourceCollection.AddressEditList[j];
                        RegisterDataInfo registerDataInfo = new RegisterDataInfo();
                        registerDataInfo.RegisterName = registerEdit.AddressName;
                        if (displayBit == EditDisplayBit.Bit16)
                        {
                            // Writing "65535" sends -1, which has the same 16-bit pattern: the
                            // mask keeps 0xFFFF and the short cast reinterprets it.
                            registerDataInfo.setRegisterValueInt((short)(int.Parse(registerEdit.AddressEditLight.ActualValue) & 0xFFFF));
                        }
                        else if (displayBit == EditDisplayBit.Bit32)
                        {
                            registerDataInfo.setRegisterValueDInt(Convert.ToInt32(registerEdit.AddressEditLight.ActualValue));
                        }

                        registerData.Add(registerDataInfo);
                    }
                }
            }

            this.communicationProcessMgr.ExeSetWordValueMethod1(registerData);
        }
        /// <summary>
        /// Same completion steps as FinishSetBitValueEvent, applied to the word callbacks.
        /// </summary>
        private void FinishSetWordValueEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                this.ProgressValue = this.ProgressCount;
                this.ProgressCount = 100;
                this.ProgressValue = 100;
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");
            }
            else if (status == ResultStatus.Failure)
            {
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            }

            this.IsProcessing = false;

            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));

            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event -= this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event -= this.OnProgressSetWordValueMethod1Event;
        }

        /// <summary>
        /// write the file register message.
        /// </summary>
        private void WriteFileRegister()
        {
            // Detached again in WriteFileRegFinish.
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent += this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent += this.OnProgressFileRegisterWritingEvent;

            FileRegisterDataInfo writeData = new FileRegisterDataInfo();

            // As in ReadFileRegister, only the first range is used, so RangeList must not be
            // empty.
            var firstRange = this.RangeList[0];
            if (firstRange.IsEnabled)
            {
                writeData.FileRegister_StartPos = firstRange.LowerBound;
                writeData.FileRegister_EndPos = firstRange.UpperBound;
               
                // Each entry's text is converted by Conversion into two bytes as a signed 16-bit
                // value. The bytes are placed in ValueBuf at twice the register number, so
                // register 5 fills ValueBuf[10] and ValueBuf[11]; the buffer is indexed by
                // absolute register number, not by position within the range.
                for (int j = firstRange.LowerBound; j <= firstRange.UpperBound; j++)
                {
                    byte[] converted;
                    Conversion.TrySingedDecimalToByteArray(this.sourceCollection.AddressEditList[j].AddressEditLight.ActualValue, BitSize.Bit16, out converted);
                    writeData.ValueBuf[2 * j] = converted[0];
                    writeData.ValueBuf[2 * j + 1] = converted[1];
                }
            }
            this.communicationProcessMgr.ExeControllerWriteFileRegister(writeData);
        }
        /// <summary>
        /// Same completion steps as the other write callbacks. No undo transaction is committed,
        /// because writes open none.
        /// </summary>
        private void WriteFileRegFinish(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                this.ProgressValue = this.ProgressCount;
                this.ProgressCount = 100;
                this.ProgressValue = 100;
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferCompleted");
            }
            else if (status == ResultStatus.Failure)
            {
                this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            }

            this.IsProcessing = false;

            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));

            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent -= this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent -= this.OnProgressFileRegisterWritingEvent;
        }
        private void OnProgressFileRegisterWritingEvent(ProgressStatus progressStatus, int count, int total)
        {
            // Same progress computation as the other handlers, with the total stored before the
            // count.
            this.ProgressCount = total;
            this.ProgressValue = count;
            this.ProgressString = ((int)(this.ProgressValue / (double)this.ProgressCount * 100)).ToString() + "%";
        }

        /// <summary>
        /// Maps a size unit to a display width. B maps to BIN, X to BOOL, dw and udsw8 to DWORD,
        /// and h, w, ud16 and any unlisted unit to WORD.
        /// </summary>
        private DisplayBit ConvertSizeUnitToDisplayBit(SizeUnit sizeUnit)
        {
            switch (sizeUnit)
            {
                case SizeUnit.B:
                    return DisplayBit.BIN;

                case SizeUnit.h:
                    return DisplayBit.WORD;

                case SizeUnit.w:
                    return DisplayBit.WORD;

                case SizeUnit.ud16:
                    return DisplayBit.WORD;

                case SizeUnit.dw:
                    return DisplayBit.DWORD;

                case SizeUnit.udsw8:
                    return DisplayBit.DWORD;

                case SizeUnit.X:
                    return DisplayBit.BOOL;

                default:
                    return DisplayBit.WORD;
            }
        }

        /// <summary>
        /// The background worker.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// Initializes a new instance of the <see cref="IspAddressEditUpDownloadViewModel" /> class.
        /// </summary>
        public IspAddressEditUpDownloadViewModel(AddressEditGridViewModel gridViewModel, CommProcessManager communicationProcessMgr)
        {
            // The collections and address info are taken from the grid view model by reference, so
            // ranges, rows and entries are shared with it. The grid view model itself is kept for
            // range validation in PreCheck.
            this.addressEditGridViewModel = gridViewModel;
            this.sourceCollection = gridViewModel.AddressEditCollection;
            this.addressEditRowList = gridViewModel.AddressEditRowList;
            this.addressInfo = gridViewModel.AddressInfo;
            this.RangeList = gridViewModel.RangeList;
            this.communicationProcessMgr = communicationProcessMgr;

            // The timeout handler stays attached for the life of the panel, unlike the
            // per-transfer callbacks, and only UnregisterAllEvent removes it.
            this.communicationProcessMgr.OnTimeOutEvent += this.CommunicationProcessMgr_OnTimeOutEvent;

            this.ProgressString = string.Empty;
            this.IsProcessing = false;
            // DoWork runs DoTransfer off the UI thread. RunWorkerCompleted receives any exception
            // thrown there, including one from building a request list.
            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.DoWork += this.DoTransfer;
            this.backgroundWorker.ProgressChanged += this.ProgressBar_ProgressChanged;
            this.backgroundWorker.RunWorkerCompleted += this.BackgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Reports a communication timeout as an error-list entry tagged with this panel's
        /// DisplayName, then brings the error list into view. The handler's arguments are not used.
        /// </summary>
        private void CommunicationProcessMgr_OnTimeOutEvent(string arg1, CommErrorInformation arg2)
        {
            var errorListManager = IoC.Get<IErrorListManager>();
            errorListManager.AddItem(
                 ErrorListType.ErrorList,
                 ErrorListItemType.Error,
                 UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT"),
                 UIFrameworkManager.LanguageManager.GetString("PRG_Address_Edit"),
                 DisplayName,
                 null);
            errorListManager.ShowLayout(ErrorListType.ErrorList);
        }

        /// <summary>
        /// The progress bar percentage chaging event.
        /// </summary>
        /// <param name="sender">the sender of the event.</param>
        /// <param name="e">the arguments of the event.</param>
        private void ProgressBar_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Takes the worker's ProgressPercentage as the new value, clamped by the setter, and
            // recomputes the percent text against ProgressCount.
            this.ProgressValue = e.ProgressPercentage;
            this.ProgressString = ((int)(this.ProgressValue / (double)this.ProgressCount * 100)).ToString() + "%";
           
        }

        /// <summary>
        /// Restores the idle state when the transfer preparation ends with an exception.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoTransfer ends. Without an exception, the finish callback of the issued
            // request does the cleanup, so nothing is done here.
            if (e.Error == null)
            {
                return;
            }

            // An exception may come after a routine has subscribed its callbacks but before any
            // request finished. So the panel is reset to idle, any open undo transaction is
            // committed, and every callback this class uses is detached; removing a handler that
            // was never added has no effect.
            this.ProgressString = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditTransferFailed");
            this.IsProcessing = false;
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }

            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event -= this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event -= this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event -= this.ShowBitRegisterData;
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event -= this.OnProgressBitMonitorRegisterMethod1Event;
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event -= this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event -= this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent -= this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent -= this.OnProgressFileRegisterWritingEvent;
            // The exception's message is shown last, after the panel is already back in its idle
            // state.
            MessageBoxService.Show(e.Error.Message, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
        }

        /// <summary>
        /// Tears the panel down. It commits any open undo transaction, detaches the worker's
        /// handlers, requests cancellation and disposes the worker, stops all communication through
        /// the manager, and detaches the callbacks including the timeout handler. With DoTransfer
        /// detached, a later start of the worker would run no transfer.
        /// </summary>
        public void UnregisterAllEvent()
        {
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }

            this.backgroundWorker.DoWork -= this.DoTransfer;
            this.backgroundWorker.ProgressChanged -= this.ProgressBar_ProgressChanged;
            this.backgroundWorker.RunWorkerCompleted -= this.BackgroundWorker_RunWorkerCompleted;
            // WorkerSupportsCancellation must be true before CancelAsync, which otherwise throws
            // InvalidOperationException.
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.CancelAsync();
            this.backgroundWorker.Dispose();
            // Communication is stopped through the manager before its callbacks are detached
            // below.
            this.communicationProcessMgr.ExeStopAllCommunicationFunction();

            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event -= this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event -= this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event -= this.ShowBitRegisterData;
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event -= this.OnProgressBitMonitorRegisterMethod1Event;
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent -= this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent -= this.OnProgressFileRegisterWritingEvent;

            this.communicationProcessMgr.OnTimeOutEvent -= this.CommunicationProcessMgr_OnTimeOutEvent;
        }
    }
}
