/*
 * Moves register values between a connected device and an address edit grid: an upload reads
 * device values into the grid rows, and a download writes the rows' text back to the device, over
 * the enabled entries of a range list. The constructor takes the grid's rows, address info and
 * range list and hooks a BackgroundWorker to DoTransfer. DoTransfer checks the device and picks a
 * read or write routine from IsRead, the address Location and SizeUnit. That routine subscribes
 * its finish and progress handlers on the CommProcessManager and sends one request. The matching
 * finish handler fills the grid or reports the result, then clears IsProcessing and unsubscribes;
 * reads run inside an undo transaction that is committed at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DIAStudio.Programming.Utility.Conversion;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AddressEditUpDownloadViewModel : DeviceDocumentPanelViewModel
    {
        #region Member Variable
        /// <summary>
        /// Upper limit for ProgressValue, set from the total passed by the process manager's
        /// progress events.
        /// </summary>
        private int progressCount;
        /// <summary>
        /// Current progress, kept in the range 0..progressCount by the ProgressValue setter.
        /// </summary>
        private int progressValue;
        private ICommand cancelCommand;
        private ICommand startUpDownloadCommand;
        private ICommand addRangeCommand;
        private ICommand deleteRangeCommand;
        private EditRange currentItem;
        /// <summary>
        /// Address info of the grid; its first range gives the bounds of new ranges and the text in
        /// BoundText.
        /// </summary>
        private AddressInfo addressInfo;
        /// <summary>
        /// Grid rows; range bounds are used directly as indices into its AddressEditList, so every
        /// enabled bound must lie inside that list.
        /// </summary>
        private AddressEditCollection sourceCollection;
        /// <summary>
        /// Direction of the next transfer: true reads from the device into the grid, false writes
        /// grid text to the device.
        /// </summary>
        private bool isRead = true;
        private List<string> transportList;
        /// <summary>
        /// Shared communication manager; each transfer adds handlers to its events and a finish
        /// handler removes them, so a later transfer does not fire an earlier transfer's handlers a
        /// second time.
        /// </summary>
        private CommProcessManager communicationProcessMgr;
        /// <summary>
        /// Runs DoTransfer off the UI thread; the worker ends once the request is sent, and results
        /// come back later through the manager's events.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        #endregion Member Variable
        #region Public Properties
        /// <summary>
        /// Raises change notification through SetProperty; it must be set before ProgressValue so
        /// that the value is clamped against the new total.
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

        /// <summary>
        /// The setter clamps to 0..ProgressCount and raises ProgressValue on every set. With
        /// ProgressCount 10, setting 12 stores 10 and setting -3 stores 0; while ProgressCount is
        /// 0, every value becomes 0.
        /// </summary>
        public int ProgressValue
        {
            get
            {
                return this.progressValue;
            }
            set
            {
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
                base.RaisePropertyChanged("ProgressValue");
            }
        }
        /// <summary>
        /// Lower bound of the first range in the address info's range collection, read live on each
        /// get.
        /// </summary>
        public int InfoLowerBound
        {
            get
            {
                return this.addressInfo.RangeCollection[0].LowerBound;
            }
        }
        /// <summary>
        /// Plain property; DoTransfer chooses the direction from IsRead alone.
        /// </summary>
        public bool IsWrite { get; set; }
        /// <summary>
        /// Read by DoTransfer on the worker thread when a transfer starts; changing it during a
        /// transfer has no effect on that transfer.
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
            }
        }
        public bool IsProcessing { get; set; }
        /// <summary>
        /// Initialized to an empty collection, so a binding sees a list before anything is
        /// selected.
        /// </summary>
        public ObservableCollection<EditRange> SelectedItems { get; set; } = new ObservableCollection<EditRange>();

        /// <summary>
        /// Taken from the grid view model in the constructor. Each enabled entry's inclusive bounds
        /// select the rows sent in a word or bit transfer, while file register transfers use only
        /// the entry at index 0.
        /// </summary>
        public ObservableCollection<EditRange>RangeList { get; set; }
        /// <summary>
        /// Built once in the constructor as Location, first lower bound, " ~ ", first upper bound;
        /// for Location "D" with bounds 0 and 99 it reads "D0 ~ 99". Later range changes do not
        /// update it.
        /// </summary>
        public string BoundText { get; set; }

        /// <summary>
        /// The range that DeleteRangeCommand removes from RangeList.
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
        #endregion Public Properties
        #region UndoActionManager
        /// <summary>
        /// Set from outside; it must be assigned before a read starts and before UnregisterAllEvent
        /// runs, because both use it without a null check.
        /// </summary>
        public UndoableActionManager UndoActionManager { get; set; }
        #endregion UndoActionManager
        #region CancelCommand

        /// <summary>
        /// Raised with no arguments by CancelCommand; raising it does not stop a running transfer.
        /// </summary>
        public event Action Cancel;

        /// <summary>
        /// Each command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand =
                                              DelegateCommandFactory.Create(this.OnCancel, this.CanCancelExecute));
            }
        }

        private void OnCancel()
        {
            this.Cancel?.Invoke();
        }

        /// <summary>
        /// Always true; CanAddRange and CanDeleteRange also include it in their checks.
        /// </summary>
        private bool CanCancelExecute()
        {
            return true;
        }
        #endregion CancelCommand

        #region AddRangeCommand

        public ICommand AddRangeCommand
        {
            get
            {
                return this.addRangeCommand ?? (this.addRangeCommand =
                    DelegateCommandFactory.Create(this.OnAddRange, this.CanAddRange));
            }
        }

        /// <summary>
        /// The new range is enabled and spans the whole first range of the address info, sharing
        /// the same AddressInfo reference.
        /// </summary>
        private void OnAddRange()
        {
            EditRange item = new EditRange { AddressInfo = this.addressInfo, IsEnabled = true, UpperBound = this.addressInfo.RangeCollection[0].UpperBound, LowerBound = this.addressInfo.RangeCollection[0].LowerBound };
            this.RangeList.Add(item);
        }

        /// <summary>
        /// Adding and deleting ranges is blocked for location "FR", because file register transfers
        /// use only RangeList[0] and further entries would be ignored.
        /// </summary>
        private bool CanAddRange()
        {
            return addressInfo.Location != "FR" && this.CanCancelExecute();
        }


        #endregion AddCommand
        #region DeleteRangeCommand

        public ICommand DeleteRangeCommand
        {
            get
            {
                return this.deleteRangeCommand ?? (this.deleteRangeCommand =
                    DelegateCommandFactory.Create(this.OnDeleteRange, this.CanDeleteRange));
            }
        }
        private bool CanDeleteRange()
        {
            return addressInfo.Location != "FR" && this.CanCancelExecute();
        }

        /// <summary>
        /// When CurrentItem is null or not in the list, Remove returns false and the list stays
        /// unchanged.
        /// </summary>
        private void OnDeleteRange()
        {
            this.RangeList.Remove(this.CurrentItem);
        }

        #endregion DeleteRangeCommand

        #region StartUpDownloadCommand

        public ICommand StartUpDownloadCommand
        {
            get
            {
                return this.startUpDownloadCommand ?? (this.startUpDownloadCommand =
                                                       DelegateCommandFactory.Create(this.OnStartUpDownload,
                                                           this.CanTransferExecute));
            }
        }

        /// <summary>
        /// The IsBusy check avoids a second RunWorkerAsync call while the worker runs, which would
        /// throw InvalidOperationException. The worker finishes once the request is out, so an
        /// ongoing transfer is gated by IsProcessing instead.
        /// </summary>
        private void OnStartUpDownload()
        {
            if (!this.backgroundWorker.IsBusy)
            {
                this.backgroundWorker.RunWorkerAsync();
            }
        }
        private bool CanTransferExecute()
        {
            // IsProcessing is set by the worker and cleared by whichever finish handler runs, by
            // the connection error branch, or when the worker ends with an error. It is a plain
            // property, so this gate is only re-evaluated when the command system queries it
            // again.
            return !this.IsProcessing;
        }
        /// <summary>
        /// Runs on the worker thread. Location "FR" takes the file register path whatever the
        /// SizeUnit; DInt and SInt use 16-bit words; DDInt and LInt use 32-bit words; Bool uses
        /// bits. Any other SizeUnit, such as Float or Dec16, matches no branch, so nothing is sent.
        /// </summary>
        private void DoTransfer(object sender, DoWorkEventArgs e)
        {
            // Progress is reset and the busy flag set before the device check, so the command
            // stays disabled for the whole attempt.
            this.ProgressValue = 0;
            this.IsProcessing = true;
            // When the connected device does not match, no request is sent; the error branch shows
            // a message and clears the busy flag itself, because no finish handler will run.
            if (this.communicationProcessMgr.ExeCheckDeviceMatched())
            {
                //clear transportlist
                if (this.transportList != null)
                {
                    this.transportList.Clear();
                }
                this.transportList = new List<string>();
                if (this.IsRead)
                {
                    // The read opens an undo transaction before any grid cell changes, so every
                    // value the finish handler writes is grouped into one undoable step; each read
                    // finish path commits it.
                    this.UndoActionManager.CreateTransaction(true);

                    // Location is tested before SizeUnit, so an "FR" address never reaches the
                    // word or bit routines.
                    if (this.addressInfo.Location == "FR")
                    {
                        this.ReadFileRegister();

                    }
                    else if (this.addressInfo.SizeUnit == SizeUnit.DInt || this.addressInfo.SizeUnit == SizeUnit.SInt)
                    {
                        this.ReadWordRegister(EditDisplayBit.INT16);
                    }
                    else if (this.addressInfo.SizeUnit == SizeUnit.DDInt || this.addressInfo.SizeUnit == SizeUnit.LInt)
                    {
                        this.ReadWordRegister(EditDisplayBit.INT32);
                    }
                    else if (this.addressInfo.SizeUnit == SizeUnit.Bool)
                    {
                        this.ReadBitRegister();
                    }
                }
                else
                {
                    // Writes open no undo transaction, because they change only the device and not
                    // the grid.
                    if (this.addressInfo.Location == "FR")
                    {
                        this.WriteFileRegister();
                    }
                    else if (this.addressInfo.SizeUnit == SizeUnit.DInt ||
                             this.addressInfo.SizeUnit == SizeUnit.SInt)
                    {
                        this.WriteWordRegister(EditDisplayBit.INT16);
                    }
                    else if (this.addressInfo.SizeUnit == SizeUnit.DDInt ||
                             this.addressInfo.SizeUnit == SizeUnit.LInt)
                    {
                        this.WriteWordRegister(EditDisplayBit.INT32);
                    }
                    else if (this.addressInfo.SizeUnit == SizeUnit.Bool)
                    {
                        this.WriteBitRegister();
                    }
                }
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"BOP_CONNECTION_ERROR"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
                this.IsProcessing = false;
            }
        }
        #region UpLoad
        /// <summary>
        /// The handlers are subscribed before the request goes out, so they are in place when the
        /// manager raises its events. Each enabled range adds one entry per row from lower to upper
        /// bound inclusive; for example, ranges 3..5 and 10..10 give four entries. Overlapping
        /// ranges add the same row twice.
        /// </summary>
        private void ReadWordRegister(EditDisplayBit displayBit)
        {
            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event += this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event +=
                this.OnProgressSetWordValueMethod1Event;
            List<RegisterDataInfo> sendList = new List<RegisterDataInfo>();
            foreach (var range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (var i = range.LowerBound; i <= range.UpperBound; i++)
                    {
                        // The range index is used as the row index directly, with no offset from
                        // the address info's lower bound.
                        AddressEdit addressEdit = this.sourceCollection.AddressEditList[i];
                        var registerDataInfo = new RegisterDataInfo()
                        {
                            RegisterName = addressEdit.AddressName
                        };
                        if (displayBit == EditDisplayBit.INT16)
                        {
                            // The current cell text is converted and sent along with the register
                            // name. Convert.ToInt16 throws if the text is not a number that fits
                            // in 16 bits; the worker then ends before the request goes out and the
                            // completed handler restores the idle state.
                            registerDataInfo.setRegisterValueInt(Convert.ToInt16(addressEdit.ActualValue));
                        }
                        else if (displayBit == EditDisplayBit.INT32)
                        {
                            registerDataInfo.setRegisterValueDInt(Convert.ToInt32(addressEdit.ActualValue));
                        }
                        sendList.Add(registerDataInfo);
                        // The increment goes through the clamping setter, so it never passes
                        // ProgressCount.
                        this.ProgressValue++;
                    }
                }
            }
            
            // The method returns once the request is handed over; the values arrive later in
            // ShowWordRegisterData.
            this.communicationProcessMgr.ExeReadWordValueMethod1(sendList);
        }

        /// <summary>
        /// Works like ReadWordRegister, but each entry gets the cell text converted with
        /// Convert.ToInt16, so a bit cell must hold integer text such as "0" or "1".
        /// </summary>
        private void ReadBitRegister()
        {
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event += this.ShowBitRegisterData;
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event +=
                this.OnProgressBitMonitorRegisterMethod1Event;
            List<RegisterDataInfo> sendList = new List<RegisterDataInfo>();
            foreach (var range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (var i = range.LowerBound; i <= range.UpperBound; i++)
                    {
                        AddressEdit addressEdit = this.sourceCollection.AddressEditList[i];
                        var registerDataInfo = new RegisterDataInfo()
                        {
                            RegisterName = addressEdit.AddressName
                        };

                        registerDataInfo.setRegisterValueInt(Convert.ToInt16(addressEdit.ActualValue));
                        sendList.Add(registerDataInfo);
                        this.ProgressValue++;
                    }
                }
            }
            this.communicationProcessMgr.ExeReadBitValueMethod1(sendList);
        }

        private void ReadFileRegister()
        {
            // The handlers are added before the enabled check, so the disabled branch below
            // removes them again.
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent += this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent += this.OnProgressFileRegisterReadingEvent;
            // File registers are handled as a single block taken from the first range only; any
            // other ranges in the list are ignored. If that range is disabled, no request is sent
            // and the transfer is ended here.
            EditRange fileregisgerRange = this.RangeList[0];
            if (fileregisgerRange.IsEnabled)
            {
                communicationProcessMgr.ExeControllerReadFileRegister(fileregisgerRange.LowerBound, fileregisgerRange.UpperBound);
            }
            else
            {
                this.IsProcessing = false;
                // Commits the transaction opened in DoTransfer even though no cell changed, so it
                // does not stay open for the next action.
                if (this.UndoActionManager.RecordingTransaction != null)
                {
                    this.UndoActionManager.CommitTransaction();
                }
                this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
                this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
            }
        }

        /// <summary>
        /// Every two received bytes fill one grid row, starting at the first range's lower bound.
        /// With lower bound 10 and 6 bytes, rows 10, 11 and 12 get bytes 0-1, 2-3 and 4-5; a
        /// trailing odd byte is dropped by the integer division.
        /// </summary>
        private void ReadFileRegFinish(byte[] receivedata, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                for (int i = 0; i < receivedata.Length / 2; i++)
                {
                    AddressEdit addressEdit = this.sourceCollection.AddressEditList[i + this.RangeList[0].LowerBound];
                    Byte[] temp = new Byte[2];
                    // Buffer Copy
                    Array.Copy(receivedata, 2 * i, temp, 0, 2);
                    string cur;
                    // The 2-byte slice is turned into signed decimal text as a word-sized
                    // (BitSize.W) value.
                    Conversion.TryByteArrayToSingedDecimal(temp, BitSize.W, out cur);
                    addressEdit.ActualValue = cur;
                }
                // On success the bar is set to full, even if the progress events stopped short.
                ProgressValue = ProgressCount;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferCompleted"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_INFORMATION"),
                               MessageBoxImage.Information);
            }
            else if (status == ResultStatus.Fail)
            {
                // Statuses other than Success and Fail show no message but still go through the
                // cleanup below.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferFailed"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
            }
            // The cleanup runs for every status: the busy flag is cleared, the undo transaction is
            // committed, and both handlers are removed so the next file register read does not
            // fire this handler twice.
            this.IsProcessing = false;
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
        }
        /// <summary>
        /// The total becomes the new maximum before the count is applied; total 50 with count 20
        /// shows 20 of 50.
        /// </summary>
        private void OnProgressFileRegisterReadingEvent(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
        }
        /// <summary>
        /// Walks the same enabled ranges as the request and looks up each row's address name in the
        /// result dictionary; rows with no entry keep their text.
        /// </summary>
        private void ShowWordRegisterData(Dictionary<string, WordRegisterEntry> wordRegisterDictionary, ResultStatus status)
        {

            if (status == ResultStatus.Success)
            {
                WordRegisterEntry wordRegisterEntry = null;
                foreach (var range in this.RangeList)
                {
                    if (range.IsEnabled)
                    {
                        for (var i = range.LowerBound; i <= range.UpperBound; i++)
                        {
                            AddressEdit addressEdit = this.sourceCollection.AddressEditList[i];
                            if (wordRegisterDictionary.TryGetValue(addressEdit.AddressName,
                                out wordRegisterEntry))
                            {
                                if (this.addressInfo.SizeUnit == SizeUnit.DInt || this.addressInfo.SizeUnit == SizeUnit.SInt)
                                {
                                    // The 16-bit result is clamped to the short range by way of
                                    // its text: 40000 becomes "32767" and -40000 becomes "-32768".
                                    if (long.Parse(wordRegisterEntry.getIntValue().ToString()) > short.MaxValue)
                                    {
                                        addressEdit.ActualValue = short.MaxValue.ToString();
                                    }
                                    else if (long.Parse(wordRegisterEntry.getIntValue().ToString()) < short.MinValue)
                                    {
                                        addressEdit.ActualValue = short.MinValue.ToString();
                                    }
                                    else
                                    {
                                        addressEdit.ActualValue = wordRegisterEntry.getIntValue().ToString();
                                    }
                                }
                                else if (this.addressInfo.SizeUnit == SizeUnit.DDInt || this.addressInfo.SizeUnit == SizeUnit.LInt)
                                {
                                    // The 32-bit result, read without word swap, is clamped the
                                    // same way to the int range, so 3000000000 becomes
                                    // "2147483647".
                                    if (long.Parse(wordRegisterEntry.getDIntValueNoSwapWord().ToString()) > int.MaxValue)
                                    {
                                        addressEdit.ActualValue = int.MaxValue.ToString();
                                    }
                                    else if (long.Parse(wordRegisterEntry.getDIntValueNoSwapWord().ToString()) < int.MinValue)
                                    {
                                        addressEdit.ActualValue = int.MinValue.ToString();
                                    }
                                    else
                                    {

                                        addressEdit.ActualValue = wordRegisterEntry.getDIntValueNoSwapWord().ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                // On success the bar is set to full before the completion message.
                ProgressValue = ProgressCount;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferCompleted"),
                            UIFrameworkManager.LanguageManager.GetString(@"BOP_INFORMATION"),
                            MessageBoxImage.Information);
            }
            else if (status == ResultStatus.Fail)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferFailed"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
            }
            // Same cleanup as the file register read: idle flag, undo commit, and removal of both
            // word handlers.
            this.IsProcessing = false;
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }
            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event -= this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event -=
                this.OnProgressSetWordValueMethod1Event;
            
        }
        /// <summary>
        /// Shared as the progress handler for both the word read and the word write paths.
        /// </summary>
        private void OnProgressSetWordValueMethod1Event(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
        }
        /// <summary>
        /// Bit results are shown as "1" for true and "0" for false; rows missing from the
        /// dictionary keep their text.
        /// </summary>
        private void ShowBitRegisterData(Dictionary<string, BitRegisterEntry> BitRegisterDictionary, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                BitRegisterEntry bitRegisterEntry = null;
                foreach (var range in this.RangeList)
                {
                    if (range.IsEnabled)
                    {
                        for (var i = range.LowerBound; i <= range.UpperBound; i++)
                        {
                            AddressEdit addressEdit = this.sourceCollection.AddressEditList[i];
                            if (BitRegisterDictionary.TryGetValue(addressEdit.AddressName, out bitRegisterEntry))
                            {
                                addressEdit.ActualValue = bitRegisterEntry.Value ? "1" : "0";
                            }
                        }
                    }
                }
                ProgressValue = ProgressCount;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferCompleted"),
                            UIFrameworkManager.LanguageManager.GetString(@"BOP_INFORMATION"),
                            MessageBoxImage.Information);
            }
            else if (status == ResultStatus.Fail)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferFailed"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
            }
            this.IsProcessing = false;
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event -=
                this.OnProgressBitMonitorRegisterMethod1Event;
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event -= this.ShowBitRegisterData;
        }
        private void OnProgressBitMonitorRegisterMethod1Event(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
        }
        #endregion Upload
        #region DownLoad
        public event Action<string, ResultStatus> OnFinishSetBitValueMethod1Event;
        /// <summary>
        /// Builds one entry per row of every enabled range from the cell text. Unlike the read
        /// routines, it does not step ProgressValue, so progress comes only from the manager's
        /// events.
        /// </summary>
        private void WriteBitRegister()
        {
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event += this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event += this.OnProgressSetBitValueMethod1Event;
            List<RegisterDataInfo> sendList = new List<RegisterDataInfo>();
            foreach (var range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (var i = range.LowerBound; i <= range.UpperBound; i++)
                    {
                        AddressEdit addressEdit = this.sourceCollection.AddressEditList[i];
                        var registerDataInfo = new RegisterDataInfo();
                        registerDataInfo.RegisterName = addressEdit.AddressName;
                        // Convert.ToInt16 throws for text that is not a 16-bit number; the worker
                        // then ends before sending, and the completed handler restores the idle
                        // state.
                        registerDataInfo.setRegisterValueInt(Convert.ToInt16(addressEdit.ActualValue));
                        sendList.Add(registerDataInfo);
                    }
                }
            }
            this.communicationProcessMgr.ExeSetBitValueMethod1(sendList);
        }
        private void OnProgressSetBitValueMethod1Event(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
        }
        /// <summary>
        /// Write finish handlers clear the busy flag and unsubscribe but commit nothing, since
        /// DoTransfer opens an undo transaction only for reads.
        /// </summary>
        private void FinishSetBitValueEvent(string responseMessage, ResultStatus status)
        {

            if (status == ResultStatus.Success)
            {
                ProgressValue = ProgressCount;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferCompleted"),
                            UIFrameworkManager.LanguageManager.GetString(@"BOP_INFORMATION"),
                            MessageBoxImage.Information);
            }
            else if (status == ResultStatus.Fail)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferFailed"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
            }
            // Removing both handlers here keeps a later bit write from triggering this handler
            // more than once.
            this.IsProcessing = false;
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
        }
        /// <summary>
        /// Each cell's text is converted to 16 or 32 bits by displayBit; text such as "40000"
        /// overflows Convert.ToInt16 and ends the worker before sending.
        /// </summary>
        private void WriteWordRegister(EditDisplayBit displayBit)
        {
            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event += this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event += this.OnProgressSetWordValueMethod1Event;
            List<RegisterDataInfo> sendList = new List<RegisterDataInfo>();
            foreach (var range in this.RangeList)
            {
                if (range.IsEnabled)
                {
                    for (var i = range.LowerBound; i <= range.UpperBound; i++)
                    {
                        AddressEdit addressEdit = this.sourceCollection.AddressEditList[i];
                        var registerDataInfo = new RegisterDataInfo();
                        registerDataInfo.RegisterName = addressEdit.AddressName;
                        if (displayBit == EditDisplayBit.INT16)
                        {
                            // A displayBit other than INT16 or INT32 still adds the entry, with
                            // only its register name set.
                            registerDataInfo.setRegisterValueInt(Convert.ToInt16(addressEdit.ActualValue));
                        }
                        else if (displayBit == EditDisplayBit.INT32)
                        {
                            registerDataInfo.setRegisterValueDInt(Convert.ToInt32(addressEdit.ActualValue));
                        }
                        sendList.Add(registerDataInfo);
                    }
                }
            }
            this.communicationProcessMgr.ExeSetWordValueMethod1(sendList);
        }
        /// <summary>
        /// Word write completion: success fills the bar, either status shows its message, and every
        /// status clears the busy flag and unsubscribes.
        /// </summary>
        private void FinishSetWordValueEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                ProgressValue = ProgressCount;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferCompleted"),
                            UIFrameworkManager.LanguageManager.GetString(@"BOP_INFORMATION"),
                            MessageBoxImage.Information);
            }
            else if (status == ResultStatus.Fail)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferFailed"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
            }
            this.IsProcessing = false;
            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event -= this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event -= this.OnProgressSetWordValueMethod1Event;
        }

        /// <summary>
        /// The handlers are subscribed before the buffer is filled, so they are in place by the
        /// time the request is sent at the end.
        /// </summary>
        private void WriteFileRegister()
        {
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent += this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent += this.OnProgressFileRegisterWritingEvent;
            var sendfile = new FileRegisterDataInfo();
            EditRange fileregisgerRange = this.RangeList[0];
            if (fileregisgerRange.IsEnabled)
            {
                // The start and end positions are taken straight from the range, both inclusive.
                // Register i is packed as a 2-byte word at offset 2*i in ValueBuf, which the
                // process manager reads by absolute address.
                sendfile.FileRegister_StartPos = fileregisgerRange.LowerBound;
                sendfile.FileRegister_EndPos = fileregisgerRange.UpperBound;
                for (int i = fileregisgerRange.LowerBound; i <= fileregisgerRange.UpperBound; i++)
                {
                    byte[] temp;
                    // With lower bound 5, row 5 lands in ValueBuf[10] and ValueBuf[11], and row 6
                    // in ValueBuf[12] and ValueBuf[13].
                    Conversion.TrySingedDecimalToByteArray(this.sourceCollection.AddressEditList[i].ActualValue, BitSize.W, out temp);
                    sendfile.ValueBuf[2 * i] = temp[0];
                    sendfile.ValueBuf[2 * i + 1] = temp[1];
                }

            }
            // This call runs whether or not the first range is enabled; when it is disabled,
            // sendfile goes out with the positions and buffer it was created with.
            communicationProcessMgr.ExeControllerWriteFileRegister(sendfile);
        }
        /// <summary>
        /// File register write completion: success fills the bar, Success and Fail each show a
        /// message, and any status clears the busy flag.
        /// </summary>
        private void WriteFileRegFinish(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                ProgressValue = ProgressCount;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferCompleted"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_INFORMATION"),
                               MessageBoxImage.Information);
            }
            else if (status == ResultStatus.Fail)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(@"PRG_AddressEditTransferFailed"),
                               UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
            }
            // Both file register write handlers are removed so the next write subscribes fresh.
            this.IsProcessing = false;
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent -= this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent -= this.OnProgressFileRegisterWritingEvent;
        }
        private void OnProgressFileRegisterWritingEvent(ProgressStatus progressStatus, int count, int total)
        {
            this.ProgressCount = total;
            this.ProgressValue = count;
        }
        #endregion DownLoad

        #endregion CommandMethod

        /// <summary>
        /// The grid view model's AddressInfo must contain at least one range, because BoundText
        /// indexes entry 0. The worker handlers are attached once here, and UnregisterAllEvent
        /// detaches them.
        /// </summary>
        public AddressEditUpDownloadViewModel(AddressEditGridViewModel gridViewModel, CommProcessManager communicationProcessMgr)
        {
            // The rows, address info and range list are read from the grid view model once;
            // DoTransfer and the finish handlers use these stored references.
            this.sourceCollection = gridViewModel.AddressEditCollection;
            this.addressInfo = gridViewModel.AddressInfo;
            this.BoundText = this.addressInfo.Location + this.addressInfo.RangeCollection[0].LowerBound + @" ~ " + this.addressInfo.RangeCollection[0].UpperBound;
            this.RangeList = gridViewModel.RangeList;
            this.communicationProcessMgr = communicationProcessMgr;

            // The worker is created once and reused for every transfer; OnStartUpDownload's IsBusy
            // check keeps runs from overlapping.
            this.backgroundWorker = new BackgroundWorker();
            this.backgroundWorker.DoWork += this.DoTransfer;
            this.backgroundWorker.ProgressChanged += this.ProgressBar_ProgressChanged;
            this.backgroundWorker.RunWorkerCompleted += this.BackgroundWorker_RunWorkerCompleted;
        }
        #region Private Method
        /// <summary>
        /// Maps a SizeUnit to a DisplayBit: SInt shares DInt, LInt shares DDINT, and any unlisted
        /// unit falls back to DInt.
        /// </summary>
        private DisplayBit ConvertSizeUnitToDisplayBit(SizeUnit sizeUnit)
        {
            switch (sizeUnit)
            {
                case SizeUnit.Bool:
                    return DisplayBit.Boolean;
                case SizeUnit.DDInt:
                    return DisplayBit.DDINT;
                case SizeUnit.DInt:
                    return DisplayBit.DInt;
                case SizeUnit.Dec16:
                    return DisplayBit.Decimal;
                case SizeUnit.Float:
                    return DisplayBit.Float;
                case SizeUnit.SInt:
                    return DisplayBit.DInt;
                case SizeUnit.LInt:
                    return DisplayBit.DDINT;
                default:
                    return DisplayBit.DInt;
            }
        }
        #endregion Private Method

        #region Event Handler

        /// <summary>
        /// Copies the worker's reported percentage into ProgressValue, where the setter clamps it
        /// to ProgressCount.
        /// </summary>
        private void ProgressBar_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.ProgressValue = e.ProgressPercentage;
        }
        /// <summary>
        /// Restores the idle state when the transfer preparation ends with an exception.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Without an error, the worker has only finished sending; the manager's finish handler
            // does the cleanup later, so nothing happens here.
            if (e.Error == null)
            {
                return;
            }
            // Unlike the finish handlers, this path runs when an exception ended the worker, such
            // as a failed conversion, so no manager event will come.
            this.IsProcessing = false;
            if (this.UndoActionManager.RecordingTransaction != null)
            {
                this.UndoActionManager.CommitTransaction();
            }
            // Every handler any path could have added is removed, because it is not known which
            // routine threw; removing a delegate that was never added leaves an event unchanged.
            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event -= this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event -=
                this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event -= this.ShowBitRegisterData;
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event -=
                this.OnProgressBitMonitorRegisterMethod1Event;
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event -= this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event -= this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent -= this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent -= this.OnProgressFileRegisterWritingEvent;
            // The exception's own message is shown, not a localized text.
            MessageBoxService.Show(e.Error.Message, UIFrameworkManager.LanguageManager.GetString(@"BOP_Error"), MessageBoxImage.Hand);
        }
        /// <summary>
        /// Commits any open undo transaction first, so changes from a partly finished read stay as
        /// one step. The worker handlers are removed before cancelling, so a worker still running
        /// finishes without calling BackgroundWorker_RunWorkerCompleted.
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
            // CancelAsync throws InvalidOperationException unless WorkerSupportsCancellation is
            // true, so it is enabled just before the call; DoTransfer does not read
            // CancellationPending, so the request only sets that flag.
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.CancelAsync();
            this.backgroundWorker.Dispose();
            // All communication is stopped before the handlers are removed, so a reply still in
            // progress does not reach a finish handler after teardown.
            this.communicationProcessMgr.ExeStopAllCommunicationFunction();
            this.communicationProcessMgr.OnFinishWordMonitorRegisterMethod1Event -= this.ShowWordRegisterData;
            this.communicationProcessMgr.OnProgressWordMonitorRegisterMethod1Event -=
                this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishBitMonitorRegisterMethod1Event -= this.ShowBitRegisterData;
            this.communicationProcessMgr.OnProgressBitMonitorRegisterMethod1Event -=
                this.OnProgressBitMonitorRegisterMethod1Event;
            this.communicationProcessMgr.OnFinishReadFileRegisterEvent -= this.ReadFileRegFinish;
            this.communicationProcessMgr.OnProgressReadFileRegisterEvent -= this.OnProgressFileRegisterReadingEvent;
            this.communicationProcessMgr.OnFinishSetBitValueMethod1Event -= this.FinishSetBitValueEvent;
            this.communicationProcessMgr.OnProgressSetBitValueMethod1Event -= this.OnProgressSetBitValueMethod1Event;
            this.communicationProcessMgr.OnFinishSetWordValueMethod1Event -= this.FinishSetWordValueEvent;
            this.communicationProcessMgr.OnProgressSetWordValueMethod1Event -= this.OnProgressSetWordValueMethod1Event;
            this.communicationProcessMgr.OnFinishWriteFileRegisterEvent -= this.WriteFileRegFinish;
            this.communicationProcessMgr.OnProgressWriteFileRegisterEvent -= this.OnProgressFileRegisterWritingEvent;
        }
        #endregion Event Handler
    }
}
