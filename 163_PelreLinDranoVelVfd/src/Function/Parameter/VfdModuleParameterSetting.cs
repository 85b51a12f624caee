using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Dynamic;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;

using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Vfd.Device;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using PelreLin.DranoVel.Vfd.Product;
using System.Windows.Controls;
using System.Text;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// Per-slot parameter unit for a module. The base class receives the resource, the device
    /// description and the slot, and supplies the inherited state used here (downloadItem,
    /// uploadItem, totalParameter, _groups, enableDownload, enableUpload, the thread fields and the
    /// custom groups). This class adds the download, upload, configuration and import logic that
    /// works on that state.
    /// </summary>
    public class VfdModuleParameterSetting : VfdParameterSettingBase
    {    
        #region Events
        /// <summary>
        /// Raised on the UI thread at the end of the upload worker when at least one parameter read
        /// failed with a timeout; other read failures do not raise it.
        /// </summary>
        public Action ParamItemUploadFailed;
        /// <summary>
        /// Raised on the UI thread after the download loop when failDownloadItemCount is above
        /// zero, that is, when at least one group had a failed parameter write.
        /// </summary>
        public Action ParamItemDownloadFailed;
        /// <summary>
        /// Receives the whole-number percentage currentCount / totalCount * 100 on the UI thread.
        /// For example 3 of 8 items gives 37.5, which Convert.ToInt32 rounds to the even neighbour
        /// 38, while 5 of 8 gives 62.5, which rounds to 62.
        /// </summary>
        public Action<int> UploadProgressRateChanged;
        /// <summary>
        /// Download counterpart of UploadProgressRateChanged, fed with the same rounded percentage
        /// of written items over selected items, raised after failed groups, after each group
        /// position and once more after the held-back communication writes.
        /// </summary>
        public Action<int> DownloadProgressRateChanged;
        #endregion

        #region PrivateFields

        /// <summary>
        /// Guards Dispose(bool) so thread aborts, item disposal and handler removal run once; every
        /// later call returns at the first check.
        /// </summary>
        private bool _isDisposed = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes the slot number to the base and also keeps it in SlotNumber, which labels
        /// error-list entries as the device name followed by "_Slot#" and the slot, so a device
        /// "Drive" in slot 2 shows as "Drive_Slot#2".
        /// </summary>
        public VfdModuleParameterSetting(IVfdResource deviceInfor, IDeviceDescription moduleDDF, uint slotNum)
            : base(deviceInfor, moduleDDF, slotNum)
        {
            SlotNumber = slotNum;
        }
        /// <summary>
        /// Set only by the constructor; ImportCompareParameters passes it to the compare copy so
        /// that copy targets the same slot.
        /// </summary>
        public uint SlotNumber { get; private set; }
        #endregion   

        #region Methods
        #region Download
        /// <summary>
        /// Dowload all parameters
        /// </summary>
        public override void StartDownloadToDevice(object information)
        {
            // Only the setup on the calling thread is covered by this try; exceptions raised later
            // inside the download thread body are outside it, because that body runs on another
            // thread after this method has returned.
            try
            {
                string precheckMsg ;
                string downloadWarning = string.Empty;
                // PreDownloadCheck decides whether the download may run at all. A non-empty
                // warning text does not stop it; it only turns the root check status to Warning
                // and replaces the root description with that text.
                bool bResult = this.PreDownloadCheck(out precheckMsg, out downloadWarning);
                bool isDownloadWarning = !string.IsNullOrEmpty(downloadWarning);

                #region Variable Definition
                // Caches, per bit-field parent parameter, the result of writing that parent once,
                // so later bit children of the same parent reuse the result instead of writing
                // again. The worker clears and drops it after queuing the completion callback.
                Dictionary<IParameterItem, bool> bitParentParamDict = new Dictionary<IParameterItem, bool>();
                #endregion
                #region Check    
                // A failed pre-check marks the root item failed and disabled, shows the pre-check
                // message and reports a failed finish without creating a thread;
                // IsParamterDownloading is never set on this path.
                if (!bResult)
                {
                    this.downloadItem.CheckStatus = CheckStatus.Failure;
                    this.downloadItem.Description = precheckMsg;
                    this.downloadItem.IsEnabled = false;
                    this.downloadItem.SetStatus(DownloadStatus.Failure);
                    this.InvokeDownloadFinish(false);
                    return;
                }
                #endregion
                // Set before the thread exists; it is cleared by the final dispatcher callback of
                // the worker, or right away on the zero-count path.
                this.IsParamterDownloading = true;
                this.downloadItem.CheckStatus = CheckStatus.Success;
                if (isDownloadWarning)
                {
                    this.downloadItem.CheckStatus = CheckStatus.Warning;
                    this.downloadItem.Description = downloadWarning;
                }

                // Counts selected leaf items, not groups. It is the denominator of every progress
                // percentage, and the final Success or Failure status on the root is set only when
                // currentCount reaches exactly this number. The worker adds one per selected
                // parameter written in LayerParametersDownload and one per held-back entry in the
                // two communication methods.
                double totalCount = this.GetSelectedDownloadItemCount(this.downloadItem);
                if (totalCount > 0)
                {
                    double currentCount = 0;
                    double failDownloadItemCount = 0;
                    // enableDownload is the cancel flag read throughout the worker. It is set true
                    // here; if it turns false while the worker runs, the loops break at their next
                    // check and the completion callback reports a stop instead of a finish.
                    this.enableDownload = true;
                    // Parameters held back from the main pass are collected here, keyed by their
                    // own item with the enclosing group item as value, so the later block write
                    // can mark both the item and its group.
                    Dictionary<DownloadItem, DownloadItem> serialCommunicationDownloadItem = new Dictionary<DownloadItem, DownloadItem>();
                    Dictionary<DownloadItem, DownloadItem> ethernetCommunicationDownloadItem = new Dictionary<DownloadItem, DownloadItem>();
                    // The worker is kept in downloadThread so Dispose can abort it. Every shared
                    // local it touches (currentCount, failDownloadItemCount, the dictionaries) is
                    // captured by the lambda, so the queued UI lambdas see the values current when
                    // they run.
                    this.downloadThread = new Thread(new ThreadStart(() =>
                    {
                        // All of these are needed by the per-parameter writes. If any is missing,
                        // the worker only logs which ones and falls through to the completion
                        // callback, which still reports a finished download while enableDownload
                        // is true.
                        if (downloadItem != null && totalParameter != null
                        && totalParameter.Count > 0 && vfdResource != null && vfdResource.Communication != null)
                        {  
                            // Resets the root result and bar on the UI thread. BeginInvoke returns
                            // at once, and callbacks queued at the same priority run in order, so
                            // this reset runs before the progress updates the loop posts next.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                downloadItem.ResultStatus = ResultStatus.None;
                                downloadItem.SetStatus(0);
                            }));

                            bool isAllParmsDownIn = true;
                            // groupIndex is the position of the group among the root's children.
                            // LayerParametersDownload compares this position with 9 to find the
                            // Ethernet control parameter, so that routing depends on which group
                            // sits at position 9.
                            for (int groupIndex = 0; groupIndex < this.downloadItem.ChildItemCount; groupIndex++)
                            {                                
                                DownloadItem group = this.downloadItem.GetChildItem(groupIndex);
                                // A group is entered when IsSelected is anything but false, so an
                                // indeterminate (partly selected) group is walked and its
                                // unselected children are then skipped item by item.
                                if (group != null && this.enableDownload == true && group.IsSelected != false)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        group.ResultStatus = ResultStatus.None;
                                    }));

                                    // Children are split into leaves, written in one call keyed by
                                    // the group name, and sub-groups, each written in its own call
                                    // keyed by group and sub-group name; both forms match the keys
                                    // of totalParameter.
                                    var groupGenItem = group.ChildItems as List<DownloadItem>;
                                    // Starts true for each group and is cleared by
                                    // LayerParametersDownload when a write fails, so one failing
                                    // parameter anywhere in the group or its sub-groups marks the
                                    // whole group failed.
                                    bool isGroupParmDownIn = true;

                                    // Set when any child of the group is selected; it is shared by
                                    // all calls for this group and decides whether the group may
                                    // be shown as Success.
                                    bool isParamSelected = false;
                                    var ItemsHasChildren = groupGenItem.Where(x => x.ChildItemCount > 0);
                                    var ItemsHasNoChildren = groupGenItem.Where(x => x.ChildItemCount == 0);
            
                                    // Leaf children are written before sub-groups, so a group's
                                    // own parameters get their progress posted first.
                                    if (ItemsHasNoChildren != null && ItemsHasNoChildren.Any())
                                    {
                                        this.LayerParametersDownload(
                                        group
                                        , group.Name
                                        , groupIndex
                                        , totalCount
                                        , ref currentCount
                                        , ref isParamSelected
                                        , ref isGroupParmDownIn
                                        , ref serialCommunicationDownloadItem
                                        , ref ethernetCommunicationDownloadItem
                                        , ref bitParentParamDict);

                                        // failDownloadItemCount is only compared with zero at the
                                        // end. Because the group flag stays false once cleared,
                                        // each later sub-group call of the same group adds one as
                                        // well; one leaf failure followed by two sub-groups gives
                                        // 3.
                                        if (!isGroupParmDownIn)
                                        {
                                            failDownloadItemCount++;
                                        }
                                    }

                                    if (ItemsHasChildren != null && ItemsHasChildren.Any())
                                    {
                                        foreach (var childGroupItem in ItemsHasChildren)
                                        {
                                            // Builds the totalParameter key for a sub-group; for
                                            // group "Motor" and sub-group "Basic" the key is
                                            // Motor\Basic, with one backslash at run time.
                                            string key = group.Name + "\\" + childGroupItem.Name;
                                            this.LayerParametersDownload(
                                            childGroupItem
                                            , key
                                            , groupIndex
                                            , totalCount
                                            , ref currentCount
                                            , ref isParamSelected
                                            , ref isGroupParmDownIn
                                            , ref serialCommunicationDownloadItem
                                            , ref ethernetCommunicationDownloadItem
                                            , ref bitParentParamDict);

                                            if (!isGroupParmDownIn)
                                            {
                                                failDownloadItemCount++;
                                            }
                                        }
                                    }

                                    // Group status is posted only when the run was not cancelled;
                                    // after a cancel the group keeps whatever its parameters
                                    // showed.
                                    if (this.enableDownload == true)
                                    {
                                        if (isGroupParmDownIn == false)
                                        {                                                                            
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                group.SetStatus(DownloadStatus.Failure);
                                                // The percent is computed inside the queued lambda,
                                                // so it uses currentCount as it is when the
                                                // dispatcher runs it; with 5 of 12 items done that
                                                // is 41.67, rounded to 42.
                                                int PercentProgress = Convert.ToInt32((currentCount / totalCount) * 100);
                                                this.downloadItem.SetStatus(PercentProgress);
                                                if (this.DownloadProgressRateChanged != null)
                                                {
                                                    this.DownloadProgressRateChanged(PercentProgress);
                                                }
                                            }));
                                            // Records that at least one group failed so the final
                                            // root status becomes Failure.
                                            isAllParmsDownIn = false;
                                            isGroupParmDownIn = false;
                                        }
                                        else
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // Group success is shown only when a selected
                                                // parameter was seen, so an indeterminate group
                                                // whose children were all unselected stays unmarked
                                                // while the overall bar still moves.
                                                if (isParamSelected)
                                                {                                            
                                                    group.SetStatus(DownloadStatus.Success);
                                                }
                                                downloadItem.SetStatus(Convert.ToInt32((currentCount / totalCount) * 100));
                                            }));
                                        }
                                    }
                                }
                                else if (group == null)
                                {
                                    // A null child is logged and skipped; the progress post after
                                    // this chain still runs for it.
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group is null", null);
                                }
                                else if (this.enableDownload == false)
                                {
                                    // Cancellation stops the group loop. The held-back
                                    // dictionaries are still handed to the two communication
                                    // methods, which perform their block write before any per-item
                                    // check of enableDownload.
                                    break;    //discard download
                                }
                                // Posted after every group position that was not broken out of,
                                // selected or not, so the bar and listeners stay current even over
                                // skipped groups.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {                                    
                                    int PercentProgress = Convert.ToInt32((currentCount / totalCount) * 100);
                                    this.downloadItem.SetStatus(PercentProgress);
                                    if (this.DownloadProgressRateChanged != null)
                                    {
                                        this.DownloadProgressRateChanged(PercentProgress);
                                    }
                                }));
                            }  

                            // Serial communication settings go first and may reopen the link with
                            // a new station number, baud rate and frame settings; the Ethernet
                            // control write then runs on whatever link that leaves.
                            this.DownloadSerialCommunicationDownloadItem(serialCommunicationDownloadItem
                            , ref currentCount
                            , totalCount);
                            this.DownloadEthernetCommunicationDownloadItem(ethernetCommunicationDownloadItem
                            , ref currentCount
                            , totalCount);

                            // Final progress post. The root gets a status only when currentCount
                            // equals totalCount; Failure needs both a failed group and
                            // enableDownload still true, otherwise Success is shown.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                int PercentProgress = Convert.ToInt32((currentCount / totalCount) * 100);
                                this.downloadItem.SetStatus(PercentProgress);
                                if (currentCount == totalCount)
                                {
                                    DownloadStatus downloadStatus = ((isAllParmsDownIn == false) && (this.enableDownload == true)) ? DownloadStatus.Failure : DownloadStatus.Success;
                                    this.downloadItem.SetStatus(downloadStatus);
                                }
                                // The failure event fires once per download, however many groups
                                // failed.
                                if (failDownloadItemCount > 0)
                                {
                                    if (this.ParamItemDownloadFailed != null)
                                    {
                                        this.ParamItemDownloadFailed();
                                    }
                                }
                                if (this.DownloadProgressRateChanged != null)
                                {
                                    this.DownloadProgressRateChanged(PercentProgress);
                                }
                            }));
                        }
                        else
                        {
                            if (downloadItem == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "downloadItem is null", null);
                            }
                            if (totalParameter == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                            }
                            if (vfdResource == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                            }
                            else if (vfdResource.Communication == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                            }
                        }

                        // Always queued, even when prerequisites were missing. It clears
                        // needUpdateBufferValueText, raises DownloadCompleted, reports finish or
                        // stop depending on enableDownload, and only then clears
                        // IsParamterDownloading.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.needUpdateBufferValueText = false;
                            this.RaiseDownloadCompleted(this, null);
                            if (this.enableDownload == true)
                            {
                                this.InvokeDownloadFinish(true);
                            }
                            else
                            {
                                this.InvokeDownloadStop();
                            }
                            this.IsParamterDownloading = false;
                        }));

                        // Runs on the worker right after queuing the completion callback; none of
                        // the queued lambdas reads this dictionary, so clearing it here leaves
                        // them unaffected.
                        bitParentParamDict?.Clear();
                        bitParentParamDict = null;
                    }));
                    this.downloadThread.Start();
                }
                else
                {
                    // Nothing selected: a successful finish is reported at once and no thread is
                    // created.
                    this.InvokeDownloadFinish(true);
                    this.IsParamterDownloading = false;
                }
            }
            catch (Exception ex)
            {
                // Setup exceptions are only logged; the root item keeps whatever state it had
                // reached.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// Writes every selected parameter directly under lastGroup, looking each one up by the
        /// first space-separated word of its item name. It advances currentCount by the selected
        /// items written here, routes communication parameters into the two hold-back dictionaries
        /// without counting them, and clears isParmSuccessful when a write fails.
        /// </summary>
        private void LayerParametersDownload(
            DownloadItem lastGroup
            , string key
            , int groupIndex
            , double totalCount
            , ref double currentCount
            , ref bool isParamSelected
            , ref bool isParmSuccessful
            , ref Dictionary<DownloadItem, DownloadItem> serialCommunicationDownloadItem
            , ref Dictionary<DownloadItem, DownloadItem> ethernetCommunicationDownloadItem
            , ref Dictionary<IParameterItem, bool> bitParentParamDict)
        {
            // A local copy is counted up and copied back at the end. An early return when the link
            // is down skips that copy, so currentCount stays unchanged for this call.
            double tempCount = currentCount;
            foreach (DownloadItem downloadItem in lastGroup.ChildItems)
            {
                DownloadItem param = downloadItem as DownloadItem;
                // Null children are logged. Once enableDownload is false the loop breaks on the
                // next non-null item; unselected items pass through without any effect.
                if (param != null && this.enableDownload == true)
                {
                    if (param.IsSelected == true)
                    {
                        // Marks the group as having a selected parameter even if the write that
                        // follows fails, is held back or is refused.
                        isParamSelected = true;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        param.ResultStatus = ResultStatus.None;
                        param.ProgressStatus = ProgressStatus.Begin;
                    }));
                    bool bresult;
                    VfdParameter vfdParameter = null;
                    // key is the group or group\sub-group name. If totalParameter has no such
                    // entry, every selected item under it is marked failed without a device write.
                    if (totalParameter.Keys.Contains(key))
                    {
                        // The parameter id is the text before the first space of the item name, so
                        // an item named "P0.01 Speed" is looked up as "P0.01".
                        string[] msg = param.Name.Split(new char[] { ' ' });
                        vfdParameter = this.GetParameterById(msg[0]) as VfdParameter;
                        // A write is attempted only when connected and the parameter exists, is
                        // writable and has a buffer value that passed its format and range checks.
                        // Anything else goes to the else branch and counts as a failure, except
                        // that a lost connection ends the whole call.
                        if (this.IsConnected && vfdParameter != null && !vfdParameter.IsReadOnly && !vfdParameter.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            // For VfdSeriesIdCode.VP3000, parameters at addresses 5505 to 5508 are
                            // held back for the serial block write. The continue skips this item's
                            // status post and its count, which
                            // DownloadSerialCommunicationDownloadItem supplies later.
                            if (this.vfdResource.SeriesIdCode == VfdSeriesIdCode.VP3000)
                            {
                                if (vfdParameter.Address == 5505
                                || vfdParameter.Address == 5506
                                || vfdParameter.Address == 5507
                                || vfdParameter.Address == 5508)
                                {
                                    serialCommunicationDownloadItem.Add(param, lastGroup);
                                    continue;
                                }
                            }
                            // Here groupIndex is the parameter's own group label, compared with
                            // the string "P9" built from "P" and 9. Indices 0 to 4 of that group
                            // are held back for the serial block write.
                            if (vfdParameter.groupIndex.Equals("P" + 9))
                            {
                                if (vfdParameter.parameterIndex == 0
                                || vfdParameter.parameterIndex == 1
                                || vfdParameter.parameterIndex == 2
                                || vfdParameter.parameterIndex == 3
                                || vfdParameter.parameterIndex == 4)
                                {
                                    serialCommunicationDownloadItem.Add(param, lastGroup);
                                    continue;
                                }
                            }
                            // This groupIndex is the tree position from StartDownloadToDevice, not
                            // the parameter's label; the item at parameter index 91 under position
                            // 9 is held back for DownloadEthernetCommunicationDownloadItem.
                            if (groupIndex == 9 && vfdParameter.parameterIndex == 91)
                            {
                                ethernetCommunicationDownloadItem.Add(param, lastGroup);
                                continue;
                            }
                            if (this.vfdResource.SeriesIdCode == VfdSeriesIdCode.MPD)  //某些需要RESET要另外排除(P9.05-P9.08)
                            {
                                // For VfdSeriesIdCode.MPD, indices 5 to 8 of group "P9" also join
                                // the serial block; DownloadSerialCommunicationDownloadItem later
                                // reads indices 5 and 8 as fallback baud and frame values when a
                                // reconnect fails.
                                if (vfdParameter.groupIndex.Equals("P" + 9))
                                {
                                    if (vfdParameter.parameterIndex == 5
                                    || vfdParameter.parameterIndex == 6
                                    || vfdParameter.parameterIndex == 7
                                    || vfdParameter.parameterIndex == 8)
                                    {
                                        serialCommunicationDownloadItem.Add(param, lastGroup);
                                        continue;
                                    }
                                }
                            }

                            // A bit child is written through its parent's address, with the
                            // parent's whole value. The first child of a parent triggers the write
                            // and stores its result; later children of the same parent reuse that
                            // result without another write.
                            if (vfdParameter.Configure.IsBitParmeterChildren == true)
                            {
                                VfdParameter parentParam = vfdParameter.ParentParam as VfdParameter;
                                if (!bitParentParamDict.ContainsKey(parentParam as IParameterItem))
                                {
                                    // SetAllBitParamToParentParamBufferValue runs on the parent
                                    // before the parent's BufferValue is sent.
                                    SetAllBitParamToParentParamBufferValue(parentParam);
                                    // Register width and sign come from the parent's
                                    // ParameterType, and an unlisted type is written as a signed
                                    // 16-bit value. The exception type from this write is not
                                    // kept, so a failing bit child gets no exception text.
                                    switch (parentParam.ParameterType)
                                    {
                                        case ParameterType.S16:
                                            bresult = this.vfdResource.Communication.SetValue(parentParam.Address, (Int16)parentParam.BufferValue, out TalmetorModbusExceptionType talmetorModbusExceptionType, true);
                                            break;
                                        case ParameterType.U16:
                                            bresult = this.vfdResource.Communication.SetValue(parentParam.Address, (UInt16)parentParam.BufferValue, out TalmetorModbusExceptionType talmetorModbusExceptionType1, true);
                                            break;
                                        case ParameterType.S32:
                                            bresult = this.vfdResource.Communication.SetValue(parentParam.Address, (Int32)parentParam.BufferValue, out TalmetorModbusExceptionType talmetorModbusExceptionType2, true);
                                            break;
                                        case ParameterType.U32:
                                            bresult = this.vfdResource.Communication.SetValue(parentParam.Address, (UInt32)parentParam.BufferValue, out TalmetorModbusExceptionType talmetorModbusExceptionType3, true);
                                            break;
                                        default:
                                            bresult = this.vfdResource.Communication.SetValue(parentParam.Address, (Int16)parentParam.BufferValue, out TalmetorModbusExceptionType talmetorModbusExceptionType4, true);
                                            break;
                                    }
                                    // ContainsKey was checked just before, so Add never meets a
                                    // duplicate key here; each parent is written at most once per
                                    // download.
                                    bitParentParamDict.Add(parentParam as IParameterItem, bresult);
                                }
                                else
                                {
                                    bresult = bitParentParamDict[parentParam as IParameterItem];
                                }                                
                            }
                            else
                            {
                                TalmetorModbusExceptionType exceptionType;
                                // Same width selection as for bit parents. A failed write stores
                                // the decoded exception text on both the tree item and the
                                // parameter, where the UI can show it.
                                switch (vfdParameter.ParameterType)
                                {
                                    case ParameterType.S16:
                                        bresult = this.vfdResource.Communication.SetValue(vfdParameter.Address, (Int16)vfdParameter.BufferValue, out exceptionType, true);
                                        break;
                                    case ParameterType.U16:
                                        bresult = this.vfdResource.Communication.SetValue(vfdParameter.Address, (UInt16)vfdParameter.BufferValue, out exceptionType, true);
                                        break;
                                    case ParameterType.S32:
                                        bresult = this.vfdResource.Communication.SetValue(vfdParameter.Address, (Int32)vfdParameter.BufferValue, out exceptionType, true);
                                        break;
                                    case ParameterType.U32:
                                        bresult = this.vfdResource.Communication.SetValue(vfdParameter.Address, (UInt32)vfdParameter.BufferValue, out exceptionType, true);
                                        break;
                                    default:
                                        bresult = this.vfdResource.Communication.SetValue(vfdParameter.Address, (Int16)vfdParameter.BufferValue, out exceptionType, true);
                                        break;
                                }
                                if (!bresult)
                                {
                                    string strException = GetExceptionTypeString(exceptionType);
                                    param.Description = strException;
                                    vfdParameter.CommunicationExceptionMessage = strException;
                                }
                            }            
                        }
                        else
                        {
                            // A lost connection ends this call at once: the remaining items of the
                            // group stay untouched, no result is posted for this item and
                            // currentCount is not updated.
                            if (!this.IsConnected)
                            {
                                bresult = false;
                                return;   //discard download
                            }
                            else if (vfdParameter.IsBufferValueTextFormatErrorOrOutOfRange)
                            {
                                // Shows the validation message on the item. A read-only parameter
                                // also reaches this else branch and fails, but without a message.
                                param.Description = vfdParameter.BufferValueTextVerifyErrorMessage;
                            }
                            bresult = false;
                        }
                    }
                    else
                    {
                        // No totalParameter entry for the key, so the item fails without a write.
                        bresult = false;
                    }

                    // Only a real failure while not cancelled clears the group flag, so
                    // cancellation is not reported as a group failure.
                    if (vfdParameter != null && (this.enableDownload == true) && bresult == false)
                    {
                        isParmSuccessful = false;
                    }

                    // On success the buffered value becomes the parameter's current Value. The
                    // percentage uses tempCount as it is when the dispatcher runs this lambda,
                    // which may already be past this item.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        param.ProgressStatus = ProgressStatus.Running;
                        if (vfdParameter != null && this.enableDownload == true)
                        {
                            if (bresult)
                            {
                                vfdParameter.Value = vfdParameter.BufferValue;
                                param.ResultStatus = ResultStatus.Success;
                                param.SetStatus(DownloadStatus.Success);
                                this.downloadItem.SetStatus(Convert.ToInt32((tempCount / totalCount) * 100));
                            }
                            else
                            {
                                param.ResultStatus = ResultStatus.Failure;
                                param.SetStatus(DownloadStatus.Failure);
                                this.downloadItem.SetStatus(Convert.ToInt32((tempCount / totalCount) * 100));
                            }
                        }
                    }));                        

                    // Counts only selected items that reached this point; held-back items and
                    // items after a lost connection are not counted here.
                    tempCount++;
                    }
                    }
                else if (param == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "param is null", null);
                }
                else if (this.enableDownload == false)
                {
                    break;    //discard download
                }
            }
            currentCount = tempCount;
        }

        /// <summary>
        /// Init all downloaditem check status and description
        /// </summary>
        public override void InitialDownloadItem()
        {
            // GetDownloadItem fills or refreshes downloadItem; if it is still null afterwards
            // nothing is marked.
            this.GetDownloadItem();
            if (this.downloadItem == null)
            {
                return;
            }

            CheckStatus resultStatus = CheckStatus.Failure;
            string precheckMsg = string.Empty;
            string downloadWarning = string.Empty;

            // The pre-check sets the root status: Failure when it fails, otherwise Success, or
            // Warning when a warning text came back. On failure every direct child is marked
            // Failure as well.
            bool bResult = this.PreDownloadCheck(out precheckMsg, out downloadWarning);
            bool isDownloadWarning = !string.IsNullOrEmpty(downloadWarning);
            if (bResult)
            {
                resultStatus = CheckStatus.Success;
               
                if (isDownloadWarning)
                {
                    resultStatus = CheckStatus.Warning;
                }
            }
            else
            {
                resultStatus = CheckStatus.Failure;
                foreach (DownloadItem item in this.downloadItem.ChildItems)
                {
                    item.CheckStatus = CheckStatus.Failure;
                }
            }

            this.downloadItem.CheckStatus = resultStatus;
            // On a pass the description is the warning text, which is empty when there is no
            // warning; on a failure it is the pre-check message.
            this.downloadItem.Description = (bResult == true) ? downloadWarning : precheckMsg;
            this.downloadItem.IsExpanded = false;
        }
        #endregion
        #region Upload
        /// <summary>
        /// Init all uploaditem check status and description
        /// </summary>
        public override void InitialUploadItem()
        {
            // Same scheme as InitialDownloadItem, except that the description is always the
            // pre-check message, even when the check passes with a warning, and children are not
            // marked on failure.
            this.GetUploadItem();
            if (this.uploadItem == null)
            {
                return;
            }

            CheckStatus resultStatus = CheckStatus.Success;
            string precheckMsg = string.Empty;
            string uploadWarning = string.Empty;
            bool bResult = this.PreUploadCheck(out precheckMsg, out uploadWarning);
            bool isDownloadWarning = !string.IsNullOrEmpty(uploadWarning);

            if (bResult)
            {
                resultStatus = CheckStatus.Success;
                if (isDownloadWarning)
                {
                    resultStatus = CheckStatus.Warning;
                }
            }
            else
            {
                resultStatus = CheckStatus.Failure;
            }

            this.uploadItem.CheckStatus = resultStatus;
            this.uploadItem.Description = precheckMsg;
            this.uploadItem.IsExpanded = false;
        }

        /// <summary>
        /// layering to download the parameter group to the device that has a special value. 
        /// </summary>
        /// <param name="communicationDownloadItem">A collection of parameter COM that are not downloaded</param>
        /// <param name="currentCount">number of parameters downloaded at this time</param>
        /// <param name="totalCount">number of parameters downloaded in total</param>
        protected override void DownloadSerialCommunicationDownloadItem(Dictionary<DownloadItem
            , DownloadItem> communicationDownloadItem
            , ref double currentCount
            , double totalCount)
        {
            // Writes all communication parameters as one block instead of one by one. Values come
            // from GetCommunicationParametersDownloadValue, with entries overridden by the buffer
            // values of the held-back items. It then marks every held-back item with the single
            // result and, only on success, waits, reopens or re-verifies the link with the new
            // settings and reports mismatches to the error list.
            if (communicationDownloadItem != null && communicationDownloadItem.Count > 0)
            {
                List<IParameterItem> parItems = this.GetCommunicationParameters();

                // parValues is keyed by parameter id. Only ids already present can be overridden,
                // so a held-back item whose id is absent contributes nothing of its own to the
                // block.
                Dictionary<string, Int16> parValues = this.GetCommunicationParametersDownloadValue(parItems);

                foreach (KeyValuePair<DownloadItem, DownloadItem> parItem in communicationDownloadItem)
                {
                    string[] msg = parItem.Key.Name.Split(new char[] { ' ' });
                    if (parValues.ContainsKey(msg[0]))
                    {
                        VfdParameter par = this.GetParameterById(msg[0]) as VfdParameter;
                        // Int16.TryParse leaves radix at 0 when the buffer value's text is not a
                        // 16-bit integer, for example "40000", so 0 is written for that entry.
                        Int16 radix = 0;
                        Int16.TryParse(par.BufferValue.ToString(), out radix);
                        parValues[msg[0]] = radix;
                    }
                }
        
                bool blResult = false;
                TalmetorModbusExceptionType exceptionType = 0;

                // The block starts at the address of group 9 index 0, and the values follow in the
                // order parValues enumerates them. If that parameter does not exist nothing is
                // written and every held-back item is marked failed.
                IParameterItem parItem9_2000 = GetParameter(9, 0);
                if (parItem9_2000 != null)
                {
                    blResult = this.vfdResource.Communication.SetValue(parItem9_2000.Address, parValues.Values.ToArray(), out exceptionType);
                }
                else
                {
                    blResult = false;
                }

                // Each entry adds one to currentCount whether or not it was marked, so the
                // held-back items fill the gap left in the count by the main pass.
                double tempCount = currentCount;
                foreach (KeyValuePair<DownloadItem, DownloadItem> parItem in communicationDownloadItem)
                {
                    if (parItem.Key != null && parItem.Value != null && this.enableDownload == true)
                    {
                        string[] msg = parItem.Key.Name.Split(new char[] { ' ' });
                        VfdParameter par = this.GetParameterById(msg[0]) as VfdParameter;

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            parItem.Key.ProgressStatus = ProgressStatus.Running;
                        }));

                        // The single block write decides the result for every item: all fail with
                        // the same exception text, or all succeed and take their buffer value as
                        // current Value.
                        if (!blResult)
                        {
                            string strException = GetExceptionTypeString(exceptionType);
                            parItem.Key.Description = strException;
                            par.CommunicationExceptionMessage = strException; 
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                parItem.Key.ResultStatus = ResultStatus.Failure;
                                parItem.Key.SetStatus(DownloadStatus.Failure);
                                parItem.Value.SetStatus(DownloadStatus.Failure);
                                this.downloadItem.SetStatus(Convert.ToInt32((tempCount / totalCount) * 100));
                            }));
                        }
                        else
                        {
                            par.CommunicationExceptionMessage = string.Empty;
                            parItem.Key.Description = string.Empty;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                par.Value = par.BufferValue;
                                parItem.Key.ResultStatus = ResultStatus.Success;
                                parItem.Key.SetStatus(DownloadStatus.Success);
                                this.downloadItem.SetStatus(Convert.ToInt32((tempCount / totalCount) * 100));
                            }));
                        }
                    }
                    currentCount++;
                    tempCount = currentCount;
                }

                // A failed block write skips the reconnection, so the link keeps its old settings.
                if (!blResult)
                {
                    return;
                }
        
                // The download thread pauses for one second before the link is reconfigured or
                // re-verified.
                Thread.Sleep(1000);

                VerifyDeviceResultType resultType = VerifyDeviceResultType.NotFound;

                // Connector type decides the branch below: a serial port reconfigures the local
                // port, an Ethernet setup changes only the station number, and the remaining
                // external case only verifies.
                bool bInternalModbusInterface = this.vfdResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.SERIAL_PORT);
                bool bExternalModbusInterface = this.vfdResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.ETHERNET);
                
                IParameterItem par2000 = null;
                IParameterItem par2001 = null;
                IParameterItem par2004 = null;
                IParameterItem par2005=null;
                IParameterItem par2008=null;
                // The ids used for station, baud and frame values come from group 9 indices 0, 1
                // and 4, or for VfdSeriesIdCode.VP3000 from addresses 5505, 5506 and 5507; indices
                // 5 and 8 are looked up only for other series.
                if (this.vfdResource.SeriesIdCode != VfdSeriesIdCode.VP3000)
                {
                    par2000 = GetParameter(9, 0);
                    par2001 = GetParameter(9, 1);
                    par2004 = GetParameter(9, 4);
                    par2005 = GetParameter(9, 5);
                    par2008 = GetParameter(9, 8);
                }
                else
                {
                    par2000 = GetParameterByAddress(5505);
                    par2001 = GetParameterByAddress(5506);
                    par2004 = GetParameterByAddress(5507);
                }
                // The helper converts written values into port setup values through Baudrate and
                // SerialPortConfiguration.
                VfdCommunicationParameterHelper parameterHelper = new VfdCommunicationParameterHelper(this.vfdResource);
                // For a serial connection, and only when DoSyncCommunicationSettingParameter is
                // set, the local port settings are changed to match what was written and the link
                // is reopened with them.
                if (bInternalModbusInterface && vfdResource.DoSyncCommunicationSettingParameter)
                {
                    IModbusSerialPortSetupData setupData = this.vfdResource.Communication.Setup.SerialPortSetup.SetupData;
                    // A current station number of 255 is left alone; otherwise the written value
                    // becomes the new station number, cast to a byte, so a written 300 would
                    // become 44.
                    if (parValues.ContainsKey(par2000.Id) && setupData.StationNumber != 255)
                    {
                        setupData.StationNumber = (byte)parValues[par2000.Id];
                    }
                    if (parValues.ContainsKey(par2001.Id))
                    {
                        setupData.Baudrate = parameterHelper.Baudrate(parValues[par2001.Id]);
                    }
                    if (parValues.ContainsKey(par2004.Id))
                    {
                        setupData = parameterHelper.SerialPortConfiguration(setupData as ModbusSerialPortSetupData, parValues[par2004.Id]);
                    }

                    // ReconnectWithNewConfiguration reports the device check in resultType, which
                    // decides the error at the end of this method.
                    bool bResult = this.vfdResource.Communication.ReconnectWithNewConfiguration(setupData, out resultType);
                    // For VfdSeriesIdCode.MPD, a failed reconnect is retried once with baud and
                    // frame taken from indices 5 and 8; the station number set before is kept.
                    if ((this.vfdResource.SeriesIdCode == VfdSeriesIdCode.MPD) && (!bResult))
                    {
                        if (!string.IsNullOrEmpty(par2005?.Id) && parValues.ContainsKey(par2005.Id))
                        {
                            setupData.Baudrate = parameterHelper.Baudrate(parValues[par2005.Id]);
                        }
                        if (!string.IsNullOrEmpty(par2008?.Id) && parValues.ContainsKey(par2008.Id))
                        {
                            setupData = parameterHelper.SerialPortConfiguration(setupData as ModbusSerialPortSetupData, parValues[par2008.Id]);
                        }
                        this.vfdResource.Communication.ReconnectWithNewConfiguration(setupData, out resultType);
                    }
                }
                else if (this.vfdResource.Communication.IsEthernetInterface)
                {
                    // On an Ethernet link only the station number is changed before reconnecting;
                    // the device is then verified again and that result replaces the reconnect
                    // result.
                    IModbusEthernetSetupData tmpETHDriverSetting = this.vfdResource.Communication.Setup.EthernetSetup.SetupData;
                    if (parValues.ContainsKey(par2000.Id))
                    {
                        tmpETHDriverSetting.StationNumber = (byte)parValues[par2000.Id];
                    }
                    this.vfdResource.Communication.ReconnectWithNewConfiguration(tmpETHDriverSetting, out resultType);

                    resultType = this.vfdResource.Communication.VerifyConnectedDevice();
                }
                else if (bExternalModbusInterface)
                {
                    // This branch does not change settings; it only verifies, and a mismatch adds
                    // a Warning entry to the Build list and shows it.
                    resultType = this.vfdResource.Communication.VerifyConnectedDevice();
                    if (resultType != VerifyDeviceResultType.Matched)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Build, ErrorListItemType.Warning,
                            UIFrameworkManager.LanguageManager.GetString("COM_CHECK_COMMGR_DRIVER_SETTING"), UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting")
                            , vfdResource.DeviceName + "_Slot#" + SlotNumber.ToString(), string.Empty));

                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }
                }

                // The Error entry is added only when DoSyncCommunicationSettingParameter is set.
                // resultType stays NotFound when no branch set it, so with that flag set and no
                // matching branch the error is still added.
                if (resultType != VerifyDeviceResultType.Matched && vfdResource.DoSyncCommunicationSettingParameter)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Build, ErrorListItemType.Error,
                         UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"), UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting")
                      , vfdResource.DeviceName + "_Slot#" + SlotNumber.ToString(), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                }
            }
        }

        /// <summary>
        /// layering to download the ethernet parameter group to the device that has a special value. 
        /// </summary>
        /// <param name="communicationDownloadItem">A collection of parameter Ethernet that are not downloaded</param>
        /// <param name="currentCount">number of parameters downloaded at this time</param>
        /// <param name="totalCount">number of parameters downloaded in total</param>
        protected override void DownloadEthernetCommunicationDownloadItem(Dictionary<DownloadItem
            , DownloadItem> communicationDownloadItem
            , ref double currentCount
            , double totalCount)
        {
            // Writes the single control parameter at group 9 index 91 from its buffer value, marks
            // each held-back item with that one result, and, if the write succeeded and the bit
            // with value 2 is set, waits three seconds and checks the link again.
            if (communicationDownloadItem != null && communicationDownloadItem.Count > 0)
            {
                bool blResult = false;
                TalmetorModbusExceptionType exceptionType = 0;
                VfdParameter par = GetParameter(9, 91) as VfdParameter;
                if (par != null)
                {
                    // The value goes to the device as a signed 16-bit number parsed from the
                    // buffer value's text.
                    blResult = this.vfdResource.Communication.SetValue(par.Address, Int16.Parse(par.BufferValue.ToString()), out exceptionType);
                }
                else
                {
                    blResult = false;
                }

                // Counting works as in the serial method: each held-back entry adds one to
                // currentCount.
                double tempCount = currentCount;
                foreach (KeyValuePair<DownloadItem, DownloadItem> parItem in communicationDownloadItem)
                {
                    if (parItem.Key != null && parItem.Value != null && this.enableDownload == true)
                    {
                        string[] msg = parItem.Key.Name.Split(new char[] { ' ' });
                        VfdParameter pareach = this.GetParameterById(msg[0]) as VfdParameter;

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            parItem.Key.ProgressStatus = ProgressStatus.Running;
                        }));

                        if (!blResult)
                        {
                            string strException = GetExceptionTypeString(exceptionType);
                            parItem.Key.Description = strException;
                            pareach.CommunicationExceptionMessage = strException;

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                parItem.Key.ResultStatus = ResultStatus.Failure;
                                parItem.Key.SetStatus(DownloadStatus.Failure);
                                parItem.Value.SetStatus(DownloadStatus.Failure);
                                this.downloadItem.SetStatus(Convert.ToInt32((tempCount / totalCount) * 100));
                            }));
                        }
                        else
                        {
                            pareach.CommunicationExceptionMessage = string.Empty;
                            parItem.Key.Description = string.Empty;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                pareach.Value = pareach.BufferValue;
                                parItem.Key.ResultStatus = ResultStatus.Success;
                                parItem.Key.SetStatus(DownloadStatus.Success);
                                this.downloadItem.SetStatus(Convert.ToInt32((tempCount / totalCount) * 100));
                            }));
                        }
                    }
                    currentCount++;
                    tempCount = currentCount;
                }

                if (!blResult)
                {
                    return;
                }

                // Continues only when the bit with value 2 is set in the written value: 3 & 2 is 2
                // and goes on, 1 & 2 is 0 and returns without a link check.
                if (((Byte.Parse(par.BufferValue.ToString())) & (2)) != 2)
                {
                    return;
                }

                // The download thread waits three seconds before the link is checked.
                Thread.Sleep(3000);

                VerifyDeviceResultType resultType = VerifyDeviceResultType.NotFound;

                bool bInternalModbusInterface = this.vfdResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.SERIAL_PORT);
                bool bSerialModbusInterface = this.vfdResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.SERIAL_PORT);
                bool bExternalModbusInterface = this.vfdResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.ETHERNET);
                // On a serial link only the connected device is re-verified.
                if (bSerialModbusInterface)
                {
                    resultType = this.vfdResource.Communication.VerifyConnectedDevice();
                }
                else if (bInternalModbusInterface)
                {
                    IModbusEthernetSetupData ethernetData = this.vfdResource.Communication.Setup.EthernetSetup.SetupData;
                    IParameterItem parManualAssignIP = this.GetParameter(9, 75);
                    IParameterItem parControlMode = this.GetParameter(9, 91);
                    if (parManualAssignIP.ValueText == "0")
                    {
                        IParameterItem parIP1 = this.GetParameter(9, 76);
                        IParameterItem parIP2 = this.GetParameter(9, 77);
                        IParameterItem parIP3 = this.GetParameter(9, 78);
                        IParameterItem parIP4 = this.GetParameter(9, 79);
                        string st = parIP1.ValueText + "." + parIP2.ValueText + "." + parIP3.ValueText + "." + parIP4.ValueText;
                        ethernetData.IP = st;
                        this.vfdResource.Communication.ReconnectWithNewConfiguration(ethernetData as IModbusEthernetSetupData, out resultType);
                    }
                }
                else if (bExternalModbusInterface)
                {
                    // For an external driver the device is verified, and when CommgrHelper reports
                    // the driver as an Ethernet one an Information entry is added whatever the
                    // result was.
                    resultType = this.vfdResource.Communication.VerifyConnectedDevice();

                    string name = this.vfdResource.Communication.Setup.CommgrSetup.SetupData.DriverName;
                    var isEthernet = CommgrHelper.SharedInstance.IsEthernetDriver(name);
                    if (isEthernet)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Build, ErrorListItemType.Information,
                            UIFrameworkManager.LanguageManager.GetString("COM_DRIVER_OR_NETWROK_ADAPTER_FAIL"), UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting")
                            , vfdResource.DeviceName + "_Slot#" + SlotNumber.ToString(), string.Empty));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }
                }

                // Unlike the serial method, this error is added whenever the result is not
                // Matched, without checking DoSyncCommunicationSettingParameter.
                if (resultType != VerifyDeviceResultType.Matched)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Build, ErrorListItemType.Error,
                         UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"), UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting")
                      , vfdResource.DeviceName + "_Slot#" + SlotNumber.ToString(), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                }
            }
        }
        #endregion

        /// <summary>
        /// layering upload the parameter group from the device and display it on the upload window and save it.
        /// </summary>
        /// <param name="param">each parameter to be uploaded</param>
        /// <param name="group">parameter group to which each parameter belongs</param>
        /// <param name="subgroup">parameter subgroup to which each parameter belongs</param>
        /// <param name="currentCount">number of parameters uploaded at this time</param>
        /// <param name="totalCount">number of parameters uploaded in total</param>
        /// <param name="failUploadItemCount">Number of failed parameter items</param>
        private void LayerSingleParameterUpload(UploadItem param, UploadItem group, UploadItem subgroup, double currentCount, double totalCount, ref double failUploadItemCount)
        {
            // Reads one selected item from the device and stores the value in its parameter on the
            // UI thread. Unselected items return at once, although the caller still advances its
            // count for them.
            if (param.IsSelected == true)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    param.ResultStatus = ResultStatus.None;
                    param.ProgressStatus = ProgressStatus.Begin;
                }));
                bool isUploadCheck;
                TalmetorModbusExceptionType talmetorModbusExceptionType = TalmetorModbusExceptionType.NONE;
                int parameterValue;
                VfdParameter vfdParameter = null;
                // The lookup key mirrors the download key: the group name, plus a backslash and
                // the sub-group name when there is one, for example Motor\Basic.
                string key = group.Name;
                if (!string.IsNullOrEmpty(subgroup?.Name))
                {
                    key += "\\" + subgroup.Name;
                }
                if (totalParameter.Keys.Contains(key))
                {
                    string[] msg = param.Name.Split(new char[] { ' ' });
                    vfdParameter = GetParameterById(msg[0]) as VfdParameter;
                    if (this.IsConnected)
                    {
                        // Parameters flagged HasSignedBit are read as signed 16-bit, all others as
                        // unsigned 16-bit.
                        if (vfdParameter.Configure.HasSignedBit)
                        {
                            Int16 data;
                            isUploadCheck = this.vfdResource.Communication.GetValue(vfdParameter.Address, out data, out talmetorModbusExceptionType);
                            parameterValue = data;
                        }
                        else
                        {
                            UInt16 data;
                            isUploadCheck = this.vfdResource.Communication.GetValue(vfdParameter.Address, out data, out talmetorModbusExceptionType);
                            // For a bit child the raw register goes into the parent's Value and is
                            // spread to its bit children; the child's own resulting Value is what
                            // gets stored again later on the UI thread.
                            if (isUploadCheck && vfdParameter?.Configure?.IsBitParmeterChildren == true)
                            {
                                (vfdParameter.ParentParam as VfdParameter).Value = data;
                                SetBitParentParamToAllBitParamActualValue(vfdParameter.ParentParam as VfdParameter);
                                parameterValue = (int)vfdParameter.Value;
                            }
                            else
                            {
                                parameterValue = data;
                            }
                        }
                        if (!isUploadCheck)
                        {
                            string strException = GetExceptionTypeString(talmetorModbusExceptionType);
                            vfdParameter.CommunicationExceptionMessage = strException;
                            param.Description = strException;
                            // Only timeouts count toward failUploadItemCount, recognised by
                            // comparing the decoded text with the localized COM_TIMEOUT string;
                            // other failures still mark the item failed but do not trigger the
                            // quality warning.
                            if (strException == UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT"))
                            {
                                failUploadItemCount++;
                            }
                        }
                    }
                    else
                    {
                        // Without a connection the item gets no result and the call ends; the
                        // caller's loop still moves on to the next item.
                        isUploadCheck = false;
                        parameterValue = 0;
                        return;     //discard upload
                    }
                }
                else
                {
                    // A key missing from totalParameter makes the item fail without a read.
                    isUploadCheck = false;
                    parameterValue = 0;
                }

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    param.ProgressStatus = ProgressStatus.Running;
                    // Status is posted only while enableUpload is true at the moment the lambda
                    // runs.
                    if (this.enableUpload == true)
                    {
                        if (isUploadCheck && vfdParameter != null)
                        {
                            vfdParameter.Value = parameterValue;
                            param.ResultStatus = ResultStatus.Success;
                            param.SetStatus(UploadStatus.Success);
                            this.uploadItem.SetStatus(Convert.ToInt32((currentCount / totalCount) * 100));
                        }
                        else
                        {
                            param.ResultStatus = ResultStatus.Failure;
                            param.SetStatus(UploadStatus.Failure);
                            this.uploadItem.SetStatus(Convert.ToInt32((currentCount / totalCount) * 100));
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Upload parameter from device.
        /// </summary>
        public override void StartUploadFromDevice(object information)
        {
            // Setup mirrors StartDownloadToDevice: a failed pre-check marks the root failed and
            // disabled and reports a failed finish, and zero selected items report a successful
            // finish at once.
            try
            {
                #region Check
                bool isExecute;
                string precheckMsg;
                string uploadWarning = string.Empty;
                isExecute = PreUploadCheck(out precheckMsg, out uploadWarning);
                bool isParsOut = !string.IsNullOrEmpty(uploadWarning);
                if (!isExecute)
                {
                    uploadItem.CheckStatus = CheckStatus.Failure;
                    uploadItem.Description = precheckMsg;
                    uploadItem.IsEnabled = false;
                    InvokeUploadFinish(false);
                    return;
                }
                #endregion
                // Set here and cleared by the completion paths inside the worker body assigned to
                // uploadThread.
                IsParamterUploading = true;
                uploadItem.CheckStatus = CheckStatus.Success;
                // false != isParsOut is the same as isParsOut: a warning text turns the check
                // status to Warning and becomes the description.
                if (false != isParsOut)
                {
                    uploadItem.CheckStatus = CheckStatus.Warning;
                    uploadItem.Description = uploadWarning;
                }
                // Counts selected leaves of the upload tree; it is the denominator of every
                // percentage and the value currentCount must equal for the Success branch.
                double totalCount = GetSelectedUploadItemCount(uploadItem);
                if (totalCount <= 0)
                {
                    InvokeUploadFinish(true);
                    IsParamterUploading = false;
                    return;
                }
                double currentCount = 0;
                double failUploadItemCount = 0;
                enableUpload = true;
                // The worker body is stored in uploadThread, which Dispose aborts if it is set.
                uploadThread = new Thread(new ThreadStart(() =>
                {
                    if (uploadItem != null && totalParameter != null
                    && totalParameter.Count > 0 && vfdResource != null && vfdResource.Communication != null)
                    {
                        // Resets the root result and bar on the UI thread before any item is read.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            uploadItem.ResultStatus = ResultStatus.None;
                            uploadItem.SetStatus(0);
                        }));

                        bool isAllParmsOut = true;
                        for (int groupIndex = 0; groupIndex < uploadItem.ChildItemCount; groupIndex++)
                        {                          
                            UploadItem group = uploadItem.GetChildItem(groupIndex);
                            // A null group is logged, a cleared enableUpload breaks the loop, and
                            // an unselected group is skipped with continue, which also skips the
                            // per-group progress post.
                            if (group != null && false != this.enableUpload)
                            {
                                if (group.IsSelected == false)
                                {
                                    continue;
                                }
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    group.ResultStatus = ResultStatus.None;
                                }));

                                var itmGroups = group.ChildItems as List<UploadItem>;
                                bool beSuccessful = true;

                                // Each child is either a sub-group, whose children are read one by
                                // one with it as subgroup, or a parameter read directly with no
                                // subgroup; currentCount advances after every non-null item.
                                foreach (UploadItem parGroups in itmGroups)
                                {
                                    if (parGroups.ChildItemCount>0)
                                    {
                                        foreach (UploadItem param in parGroups.ChildItems)
                                        {
                                            if (param != null)
                                            {
                                                this.LayerSingleParameterUpload(param, group, parGroups, currentCount, totalCount, ref failUploadItemCount);
                                                currentCount++;
                                            }
                                            else
                                            {
                                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "param is null", null);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var param = parGroups as UploadItem;
                                        if (param!=null)
                                        {
                                            this.LayerSingleParameterUpload(param, group, null, currentCount, totalCount, ref failUploadItemCount);
                                            currentCount++;
                                        }
                                        else
                                        {
                                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "param is null", null);
                                        }
                                    }
                                }

                                if (this.enableUpload == true)
                                {
                                    if (beSuccessful == false)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            group.SetStatus(UploadStatus.Failure);
                                            int ProgressPercentage = Convert.ToInt32((currentCount / totalCount) * 100);
                                            uploadItem.SetStatus(ProgressPercentage);
                                            if (UploadProgressRateChanged != null)
                                            {
                                                UploadProgressRateChanged(ProgressPercentage);
                                            }
                                        }));
                                        isAllParmsOut = false;
                                        beSuccessful = false;
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            group.SetStatus(UploadStatus.Success);
                                            int progressPercentage = Convert.ToInt32((currentCount / totalCount) * 100);
                                            uploadItem.SetStatus(progressPercentage);
                                            if (UploadProgressRateChanged != null)
                                            {
                                                UploadProgressRateChanged(progressPercentage);
                                            }
                                        }));
                                    }
                                }
                            }
                            else if (group == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group is null", null);
                            }
                            else if (this.enableUpload == false)
                            {
                                break;    //discard upload
                            }
                            // Posted after each group position except unselected groups, which
                            // continue before reaching it.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                int tempPos = Convert.ToInt32((currentCount / totalCount) * 100);
                                uploadItem.SetStatus(tempPos);
                                if (UploadProgressRateChanged != null)
                                {
                                    UploadProgressRateChanged(tempPos);
                                }
                            }));                            
                        }  
                    
                        // When currentCount equals totalCount the root is marked Success and,
                        // unless cancelled, a successful finish is reported.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            int ProgressPosition = Convert.ToInt32((currentCount / totalCount) * 100);
                            uploadItem.SetStatus(ProgressPosition);
                            if (currentCount == totalCount)
                            {
                                uploadItem.SetStatus(UploadStatus.Success);
                                if (this.enableUpload == true)
                                {
                                    this.InvokeUploadFinish(true);
                                    IsParamterUploading = false;
                                }
                            }
                            if (UploadProgressRateChanged != null)
                            {
                                UploadProgressRateChanged(ProgressPosition);
                            }
                        }));

                        // A failed group while not cancelled queues a second callback that
                        // overrides the root with Failure and reports a failed finish.
                        if ((isAllParmsOut == false) && (this.enableUpload == true))  //enableUpload is control stop button.
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                int ProgressPosition = Convert.ToInt32((currentCount / totalCount) * 100);
                                uploadItem.SetStatus(ProgressPosition);
                                uploadItem.SetStatus(UploadStatus.Failure);
                                this.InvokeUploadFinish(false);
                                IsParamterUploading = false;
                                if (UploadProgressRateChanged != null)
                                {
                                    UploadProgressRateChanged(ProgressPosition);
                                }
                            }));
                        }


                        // A cancelled upload reports a stop instead of a finish.
                        if (this.enableUpload == false)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.InvokeUploadStop();
                                IsParamterUploading = false;
                            }));
                        }
                    }
                    else
                    {
                        if (uploadItem == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "uploadItem is null", null);
                        }
                        if (totalParameter == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                        }
                        if (vfdResource == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                        }
                        else if (vfdResource.Communication == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                        }
                        // In this branch the finish is reported on the worker thread directly, not
                        // through the dispatcher.
                        this.InvokeUploadFinish(false);
                        IsParamterUploading = false;
                    }

                    // Queued in every case: any timeout during the run adds a Warning to the Build
                    // list, labelled with the device name and slot, shows the list and raises
                    // ParamItemUploadFailed.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (failUploadItemCount >= 1)
                        {
                            string msg = UIFrameworkManager.LanguageManager.GetString("CMS_MSG_COMMUNICATION_POOR_QUALITY");
                            string versionInfo = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Build, ErrorListItemType.Warning, msg, versionInfo
                                , vfdResource.DeviceName + "_Slot#" + SlotNumber.ToString(), null));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                            ParamItemUploadFailed?.Invoke();
                        }
                    }));
                }));
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        protected override int GetSelectedDownloadItemCount(DownloadItem downloadItem)
        {
            // Counts selected leaves recursively: a node with children that is not unselected adds
            // its children's counts, and a leaf adds one unless unselected. For a root with group
            // A holding three selected leaves and an unselected group B of four leaves, the result
            // is 3. A null item reaches the leaf branch, throws, and the catch logs it and returns
            // 0 for that node.
            int totalCount = 0;
            try
            {
                if (downloadItem != null && downloadItem.ChildItemCount > 0 && downloadItem.IsSelected != false)
                {
                    foreach (DownloadItem downloadSubItem in downloadItem.ChildItems)
                    {
                        totalCount += this.GetSelectedDownloadItemCount(downloadSubItem);
                    }
                }
                else
                {
                    if (downloadItem.IsSelected != false)
                    {
                        totalCount += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return totalCount;
        }

        protected override int GetSelectedUploadItemCount(UploadItem uploadItem)
        {
            // Same count for the upload tree; here a null item throws at the first check, and the
            // catch logs it and returns 0 for that node.
            int totalCount = 0;
            try
            {
                if (uploadItem.ChildItemCount > 0)
                {
                    if (uploadItem.IsSelected != false)
                    {
                        foreach (UploadItem uploadSubItem in uploadItem.ChildItems)
                        {
                            totalCount += GetSelectedUploadItemCount(uploadSubItem);
                        }
                    }

                }
                else
                {
                    if (uploadItem.IsSelected != false)
                    {
                        totalCount += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return totalCount;
        }

        public override bool GetValueText(int address, out string parameterValueText, bool outputErrorMsg = true)
        {
            // Reads one parameter by address, with the read width chosen from ParameterType,
            // stores the value in Value and returns its ValueText. An unknown address, missing
            // resource or communication, no connection or a failed read returns false with empty
            // text, and any exception is dropped with the current result.
            bool bResult = false;
            parameterValueText = string.Empty;
            try
            {
                IParameterItem parameter = this.GetParameterByAddress(address);
                if (parameter != null && vfdResource != null)
                {
                    VfdParameter vfdParameter = parameter as VfdParameter;
                    if (vfdParameter != null && this.IsConnected && vfdResource.Communication != null)
                    {
                        bool isUploadCheck;
                        TalmetorModbusExceptionType talmetorModbusExceptionType;
                        switch (vfdParameter.ParameterType)
                        {
                            case ParameterType.S16:
                                short parameterValue1;
                                isUploadCheck = vfdResource.Communication.GetValue(vfdParameter.Address, out parameterValue1, out talmetorModbusExceptionType, false);
                                if (isUploadCheck)
                                {
                                    vfdParameter.Value = parameterValue1;
                                }
                                break;
                            case ParameterType.U16:
                                ushort parameterValue2;
                                isUploadCheck = vfdResource.Communication.GetValue(vfdParameter.Address, out parameterValue2, out talmetorModbusExceptionType, false);
                                if (isUploadCheck)
                                {
                                    vfdParameter.Value = parameterValue2;
                                }
                                break;
                            case ParameterType.S32:
                                int parameterValue3;
                                isUploadCheck = vfdResource.Communication.GetValue(vfdParameter.Address, out parameterValue3, out talmetorModbusExceptionType, false);
                                if (isUploadCheck)
                                {
                                    vfdParameter.Value = parameterValue3;
                                }
                                break;
                            case ParameterType.U32:
                                uint parameterValue4;
                                isUploadCheck = vfdResource.Communication.GetValue(vfdParameter.Address, out parameterValue4, out talmetorModbusExceptionType, false);
                                if (isUploadCheck)
                                {
                                    vfdParameter.Value = parameterValue4;
                                }
                                break;
                            default:
                                short parameterValuedefault;
                                isUploadCheck = vfdResource.Communication.GetValue(vfdParameter.Address, out parameterValuedefault, out talmetorModbusExceptionType, false);
                                if (isUploadCheck)
                                {
                                    vfdParameter.Value = parameterValuedefault;
                                }
                                break;
                        }
                        // The text comes from ValueText after Value was set, so it is the
                        // formatted form of the value just read.
                        bResult = isUploadCheck;
                        if (isUploadCheck)
                        {
                            parameterValueText = vfdParameter.ValueText;
                        }
                    }


                }
                else
                {
                    if (vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                    }
                    if (parameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameter is null", null);
                    }
                }
            }
            catch (Exception)
            {
            }
            return bResult;
        }

        internal override bool UploadConfigurations()
        {
            // Builds configuration XML from device reads, parses it into the groups, then queues a
            // UI refresh that raises list and data change notifications and reloads the view
            // model. ParserConfigurationsXml only queues its parse, and this refresh is queued
            // after it at the same priority, so on the UI thread the parse runs first.
            bool result = false;
            try
            {
                XElement xcFileContentModuleConfig;
                if (AppendConfigurationsXml(out xcFileContentModuleConfig))
                {
                    ParserConfigurationsXml(xcFileContentModuleConfig);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.InvokeParametersListChanged();
                        this.InvokeCustomerGroupCollectionChanged();
                        this.RaiseOnDataChanged(this, null);
                        // The reload runs only if the view's DataContext is a
                        // VfdParameterSettingViewModel.
                        VfdParameterSettingViewModel vm = this._parameterSettingView.DataContext as VfdParameterSettingViewModel;
                        if (vm != null)
                        {
                            vm.ReloadParameterViewModel(this);
                        }
                    }));
                    result = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return result;
        }



        /// <summary>
        /// read the parameter collection of the device and export it to xml format. 
        /// </summary>
        /// <param name="configXml">configuration parameters xml</param>
        /// <return>success or failure</return>
        private bool AppendConfigurationsXml(out XElement configXml)
        {
            // ret starts true and is cleared only when a configuration read fails, so a missing
            // resource or lost connection returns true with configXml still null;
            // ParserConfigurationsXml repeats the same checks and reports the problem there.
            configXml = null;
            bool ret = true;

            try
            {
                int groupCount = 0;
                int parameterCount = 0;

                if (this.vfdResource != null && this.IsConnected && this.vfdResource.Communication != null)
                {
                    configXml = new XElement(NODE_NAME);
                    #region Function Parameter
                    //get group count
                    TalmetorModbusExceptionType exceptionType;
                    // The group count from the device sets the loop bound, cast to byte, so a
                    // count of 300 would give 44 groups.
                    vfdResource.Communication.GetGroupLength(out short count, out exceptionType);
                    groupCount = count;
                    #region Groups
                    for (byte groupIndex = 0; groupIndex < (byte)groupCount; groupIndex++)
                    {
                        // Reads the parameter count of this group. The language and encoding are
                        // then read again for each group and used to decode the group description
                        // and every parameter's configuration.
                        vfdResource.Communication.GetParameterLengthByGroup(groupIndex, (byte)groupCount, out short tempParameterCount, out exceptionType);
                        parameterCount = tempParameterCount;
                        if (ret)
                        {
                            //get language
                            vfdResource.Communication.GetLanguage(out VfdDefinition.LanguageCodeType languageCodeType, out Encoding encoding, out exceptionType);
                            //get group description
                            string groupDescription = string.Empty;
                            vfdResource.Communication.GetGroupDescription(groupIndex, out groupDescription, out exceptionType, encoding);
                            XElement xcFileContentParameterGroup = new XElement("ParameterGroup",
                                new XAttribute("Id", groupIndex),
                                new XAttribute("Name", groupDescription),
                                new XAttribute("Attribute", string.Empty));
                            #region Parameters

                            for (short parameterIndex = 0; parameterIndex < parameterCount; parameterIndex++)
                            {
                                XElement parameterNode;
                                if (vfdResource.Communication.GetConfiguration(groupIndex, (byte)parameterIndex, out parameterNode, out exceptionType, encoding))
                                {
                                    // The Attribute value is hex text. If it contains an X
                                    // anywhere, the first two characters are dropped, so "0x0009"
                                    // becomes "0009", which parses as 9.
                                    string strAttribute = parameterNode.Attribute("Attribute").Value;
                                    if ((strAttribute.ToUpper()).IndexOf('X') >= 0)
                                    {
                                        strAttribute = strAttribute.Substring(2, strAttribute.Length - 2);
                                    }

                                    // Buffer values are added only when the bit with value 8 is
                                    // clear: 9 & 8 is 8, so "0x0009" keeps the plain node, while
                                    // "0x0003" gives 0 and lets a buffer value be recorded.
                                    if (((((Int64.Parse(strAttribute, System.Globalization.NumberStyles.HexNumber)) & 8)) == 0))
                                    {
                                        IParameterItem parameterBuffer = GetParameter(groupIndex, parameterIndex);
                                        if (parameterBuffer != null)
                                        {
                                            // Only parameters whose buffer was edited or differs
                                            // from its default carry BufferValueText and
                                            // IsBufferValueModified, so the XML brings those
                                            // values into the parse.
                                            if ((parameterBuffer.IsBufferValueModified) || (parameterBuffer.IsNotEqualToDefaultValue))
                                            {
                                                parameterNode.Add(new XAttribute("BufferValueText", parameterBuffer.BufferValueText));
                                                parameterNode.Add(new XAttribute("IsBufferValueModified", parameterBuffer.IsBufferValueModified));
                                            }
                                        }
                                    }
                                    xcFileContentParameterGroup.Add(parameterNode);
                                }
                                else
                                {
                                    // A failed configuration read ends this group's parameter
                                    // loop; the partial group is still added, and the outer loop
                                    // stops on its next pass.
                                    ret = false;
                                    break;
                                }
                            }
                            #endregion
                            configXml.Add(xcFileContentParameterGroup);
                        }
                        else
                        {
                            ret = false;
                            break;
                        }
                    }
                    #endregion
                    #endregion
                    #region Custom Parameter
                    // Custom groups are appended only when all device reads succeeded; otherwise,
                    // or when there are none, the same log line about a null
                    // customerParameterGroup is written.
                    if (this.customerParameterGroup != null && this.customerParameterGroup.Values.Count > 0 && ret)
                    {
                        foreach (ParameterCustomerGroup parameterCustomerGroup in this.customerParameterGroup.Values)
                        {
                            XElement xcFileContentParameterGroup = new XElement("CustomerParameterGroup",
                                new XAttribute("Name", parameterCustomerGroup.Name));
                            parameterCustomerGroup.AppendXml(xcFileContentParameterGroup);
                            configXml.Add(xcFileContentParameterGroup);
                        }
                        


                    }
                    else
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "customerParameterGroup is null", null);
                    }
                    #endregion
                }
                else
                {
                    if (this.vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                    }
                    else
                    {
                        if (!this.IsConnected)
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DISCONNECT"), ""));
                        }
                        if (this.vfdResource.Communication == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                        }
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            return ret;
        }

        /// <summary>
        /// add parameters to the parameter group list through xml parsing.
        /// </summary>
        /// <param name="configXml">configuration parameters xml</param>
        private void ParserConfigurationsXml(XElement configXml)
        {
            try
            {
                if (this.vfdResource != null && this.IsConnected && this.vfdResource.Communication != null)
                {                    
                    // The whole parse runs later on the UI thread. The two property-change
                    // notifications after it are raised right after queuing, so listeners may see
                    // them before uploadItem and downloadItem are cleared.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {//parser config               
                        // Replaces _groups and totalParameter, flags configuration data, buffer
                        // texts and all parameters for refresh, and drops uploadItem and
                        // downloadItem so they no longer refer to the old groups.
                        this.ParserConfigXml(this._groups, this.totalParameter, configXml);
                        this.needUpdateConfigurationData = true;
                        this.needUpdateBufferValueText = true;
                        this.NeedUpdateAllParams = true;
                        this.uploadItem = null;
                        this.downloadItem = null;

                        IEnumerable<XElement> xmlCustomerParaGroupNodes = configXml?.Descendants("CustomerParameterGroup");
                        if (xmlCustomerParaGroupNodes != null && xmlCustomerParaGroupNodes.Count() > 0)
                        {
                            // Custom groups are replaced only when the XML has
                            // CustomerParameterGroup nodes; otherwise the existing ones stay.
                            customerParameterGroup.Clear();
                            foreach (XElement customerParaGroupNode in xmlCustomerParaGroupNodes)
                            {
                                string tempVal = customerParaGroupNode?.Attribute("Name").Value;
                                // The group named SELECTEDLIST reuses the existing
                                // selectedParameterGroup object, so the same object stays in
                                // selectedParameterGroup and in the dictionary.
                                if (tempVal == SELECTEDLIST)                               
                                {
                                    selectedParameterGroup.ParserXml(customerParaGroupNode);
                                    customerParameterGroup.Add(SELECTEDLIST, selectedParameterGroup as ParameterCustomerGroup);
                                    // Removing the handler before adding it keeps a single
                                    // subscription even when the same group object is parsed
                                    // again.
                                    selectedParameterGroup.CollectionChanged -= this.VfdParameterGroup_OnDataChanged;
                                    selectedParameterGroup.CollectionChanged += this.VfdParameterGroup_OnDataChanged;
                                }
                                else
                                {
                                    ParameterCustomerGroup parameterCustomerGroup = new ParameterCustomerGroup(this, tempVal);
                                    parameterCustomerGroup.ParserXml(customerParaGroupNode);
                                    customerParameterGroup.Add(parameterCustomerGroup.Name, parameterCustomerGroup);                              
                                    parameterCustomerGroup.CollectionChanged -= this.VfdParameterGroup_OnDataChanged;
                                    parameterCustomerGroup.CollectionChanged += this.VfdParameterGroup_OnDataChanged;
                                }
                            }
                        }
                        else if (xmlCustomerParaGroupNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlCustomerParaGroupNodes is null", null);
                        }
                    }));
                    this.RaisePropertyChanged("UploadItem");
                    this.RaisePropertyChanged("DownloadItem");
                }
                else
                {
                    if (this.vfdResource == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                    }
                    else
                    {
                        if (!this.IsConnected)
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DISCONNECT"), ""));
                        }
                        if (this.vfdResource.Communication == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource.Communication is null", null);
                        }
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        public override void CleanBeforeRemoveToolNode()
        {
            // Runs the base cleanup first, then disposes this instance.
            base.CleanBeforeRemoveToolNode();
            Dispose();
        }

        /// <summary>
        /// verify the device responds by reading its status.
        /// </summary>
        /// <return>success or failure</return>
        protected override bool CheckAlive()
        {
            DeviceStatus st = DeviceStatus.RUN;
            bool ing = false;
            bool mtc = false;
            long tm = 0;
            long tc = 0;
            // Only the success flag of ReadDeviceStatus matters; the status values it returns are
            // discarded.
            return this.vfdResource.Communication.ReadDeviceStatus(out st, out ing, out mtc, out tm, out tc);
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Worker threads are stopped first, then the item trees disposed, the change handler
            // detached from every group it was attached to, and the collections dropped before the
            // base dispose.
            if (_isDisposed) return;

            if (this.uploadThread != null)
            {
                this.uploadThread.Abort();
                this.uploadThread = null;
            }
            if (this.downloadThread != null)
            {
                this.downloadThread.Abort();
                this.downloadThread = null;
            }


            if (this.uploadItem != null)
            {
                this.uploadItem.Dispose();
                this.uploadItem = null;
            }
            if (this.downloadItem != null)
            {
                this.downloadItem.Dispose();
                this.downloadItem = null;
            }

            if (this.selectedParameterGroup != null)
            {
                this.selectedParameterGroup.CollectionChanged -= this.VfdParameterGroup_OnDataChanged;
            }

            if (this.customerParameterGroup != null)
            {
                foreach (KeyValuePair<string, ParameterCustomerGroup> kvp in this.customerParameterGroup)
                {
                    kvp.Value.CollectionChanged -= this.VfdParameterGroup_OnDataChanged;
                }
            }

            if (_groups != null)
            {
                foreach (VfdParameterGroup group in _groups.Where(x => x != null))
                {
                    group.OnDataChanged -= this.VfdParameterGroup_OnDataChanged;
                }
                // _groups is cleared in place after its handlers are removed; totalParameter is
                // only dropped.
                _groups.Clear();
            }
            

            this.totalParameter = null;
            this.csv = null;
            _parameterSettingView = null;

            _isDisposed = true;

            base.Dispose(disposing);
        }

        #endregion
        #region Export/Import Parameter
        public override IParametersUnit ImportCompareParameters(out string compareFilePath)
        {
            // Lets the user pick a .diapar file, decrypts it to XML and, for each NODE_NAME
            // element whose device info matches this resource's series code, product code, product
            // class and current version, builds a new VfdModuleParameterSetting for the same slot
            // from it. The last element decides: a later mismatch resets the result to null.
            IParametersUnit refParameterSetting = null;

            string filePath = string.Empty;
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            string filter = string.Format("Parameter files|*.diapar");
            openFileDialog1.Filter = filter;
            //Show the dialog to open file.
            System.Windows.Forms.DialogResult result = openFileDialog1.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                filePath = openFileDialog1.FileName;
                // A name without extension gets .diapar, so choosing "backup" looks for
                // "backup.diapar".
                if (!System.IO.Path.HasExtension(filePath))
                {
                    filePath += ".diapar";
                }
                if (File.IsExist_File(filePath))
                {
                    try
                    {
                        // Decryption and parsing errors are caught below, logged and shown as an
                        // Error entry about an unsuitable import file.
                        XDocument doc = CryptionService.DecryptXml(filePath);

                        if (doc != null && doc.Descendants(NODE_NAME) != null && doc.Descendants(NODE_NAME).Count() > 0
                        && vfdResource != null)
                        {
                            foreach (XElement xcFileContent in doc.Descendants(NODE_NAME))
                            {
                                // A null device info is logged and that element skipped, keeping
                                // any earlier result.
                                vfdResource.ParserDeviceInforXML(xcFileContent, out object deviceInfor);
                                if (deviceInfor != null)
                                {
                                    VfdDeviceInfor vfdDeviceInfor = (VfdDeviceInfor)deviceInfor;
                                    VfdSeriesIdCode seriesCode = vfdDeviceInfor.SeriesIdCode;
                                    string prodCode = vfdDeviceInfor.DDF_ProductCode;
                                    string prodClass = vfdDeviceInfor.DDF_ProductClass;
                                    string version = vfdDeviceInfor.DDF_CurrentVersion;
                                    if (seriesCode == vfdResource.SeriesIdCode
                                    && prodCode == vfdResource.DeviceDescription.Product.ProdCode
                                    && prodClass == vfdResource.DeviceDescription.Product.ProdClassCode
                                    && version == vfdResource.DeviceDescription.CurrentVersion)
                                    {
                                        // The compare copy is a fresh unit on the same resource
                                        // and slot, loaded from the file's element instead of the
                                        // device.
                                        refParameterSetting = new VfdModuleParameterSetting(vfdResource, vfdResource.DeviceDescription, this.SlotNumber);
                                        refParameterSetting.ParserXml(xcFileContent);
                                    }
                                    else
                                    {
                                        refParameterSetting = null;
                                    }
                                }
                                else
                                {
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "deviceInfor is null", null);
                                }
                            }
                        }
                        else
                        {
                            if (doc == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "doc is null", null);
                            }
                            if (vfdResource == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "vfdResource is null", null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }

                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_FILE_NOT_EXIT"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                }
            }
            else if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                // Cancel returns an empty path and null; other dialog results fall through and
                // also return an empty path.
                compareFilePath = "";
                return refParameterSetting;
            }

            // The chosen path is returned even when the file was missing or did not match, so the
            // returned unit must be checked for null.
            compareFilePath = filePath;           
            return refParameterSetting;
        }
        #endregion
        #endregion

        /// <summary>
        /// parse the upload and download parameter group list through the xml structure.
        /// </summary>
        /// <param name="groups">parameter group list</param>
        /// <param name="totalParameter">Total parameter dictionary</param>
        /// <param name="configuationsXml"> xml structure</param>
        private void ParserConfigXml(List<VfdParameterGroup> groups, Dictionary<string, IParameterItem[]> totalParameter, XElement configuationsXml)
        {
            // Rebuilds groups and totalParameter from the ParameterGroup nodes, strips a two-digit
            // tail from group names, and adds parameters flagged IsSelectedParameter to
            // SelectedParameterGroup unless one with the same address is there. It then reloads
            // the view model, even after a logged exception.
            try
            {
                if (groups != null && totalParameter != null && configuationsXml != null)
                {
                    IEnumerable<XElement> xmlGroupNodes = configuationsXml?.Descendants("ParameterGroup");
                    if (xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                    {
                        // The collections are cleared only when at least one ParameterGroup node
                        // exists, so XML without groups leaves the old ones in place.
                        groups.Clear();
                        totalParameter.Clear();
                        foreach (XElement xcFileContentParGroup in xmlGroupNodes)
                        {
                            VfdParameterGroup parameterGroup = new VfdParameterGroup(xcFileContentParGroup);
                            int index = 0;
                            string tempGroupName = parameterGroup.Name.Trim();
                            // Two trailing digits are treated as an index and removed, for example
                            // "Motor 05" becomes "Motor", unless another group already has that
                            // name. A name shorter than two characters is kept as it is.
                            bool bTail = tempGroupName.Length >= 2 && Int32.TryParse(tempGroupName.Substring(tempGroupName.Length - 2), out index)
                                && !groups.Any(g => g.Name == tempGroupName.Substring(0, tempGroupName.Length - 2).Trim());
                            if (bTail)   //have the index number
                            {
                                tempGroupName = tempGroupName.Substring(0, tempGroupName.Length - 2);
                                parameterGroup.Name = tempGroupName.Trim();
                            }
                            groups.Add(parameterGroup);
                            parameterGroup.OnDataChanged -= this.VfdParameterGroup_OnDataChanged;
                            parameterGroup.OnDataChanged += this.VfdParameterGroup_OnDataChanged;
                        }
                        if (groups.Count() > 0)
                        {
                            foreach (VfdParameterGroup result in groups)
                            {
                                // totalParameter is keyed by the group name, the same name the
                                // download and upload keys start with. Two groups ending with the
                                // same name make Add throw; the catch then logs it and skips the
                                // selection merge and the messages.
                                totalParameter.Add(result.Name, result.Parameters);
                            }

                            this.InvokeParametersListChanged();

                            foreach (var parameterGroup in totalParameter.Values)
                            {
                                foreach (IParameterItem parameter in parameterGroup)
                                {
                                    VfdParameter vfdParameter = parameter as VfdParameter;
                                    if (vfdParameter != null && vfdParameter.IsSelectedParameter == true)
                                    {
                                        bool existCustomParam = false;
                                        // Membership is matched by address, not by object, so a
                                        // parameter whose address is already in
                                        // SelectedParameterGroup is not added twice.
                                        foreach (IParameterItem selectedParam in SelectedParameterGroup.Parameters)
                                        {
                                            VfdParameter selectedVfdParam = selectedParam as VfdParameter;
                                            if (selectedVfdParam != null && selectedVfdParam.Address == vfdParameter.Address)
                                            {
                                                existCustomParam = true;
                                                break;
                                            }
                                        }
                                        if (!existCustomParam)
                                        {
                                            SelectedParameterGroup.AddParameterItem(vfdParameter as IParameterItem);
                                        }
                                    }
                                }
                            }

                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_SUCCESSFULLY"), ""));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                        }
                        else
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_FAILED"), ""));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                        }
                    }
                    else if (xmlGroupNodes == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null", null);
                    }


                }
                else
                {
                    if (groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null", null);
                    }
                    if (totalParameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                    }
                    if (configuationsXml == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "configuationsXml is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
            // Runs whether or not parsing succeeded. Dispatcher.Invoke blocks until the reload
            // finishes, and when called on the UI thread, as from ParserConfigurationsXml, it runs
            // the reload directly.
            if (this._parameterSettingView != null)
            {
                VfdModuleParameterSettingViewModel vm = this._parameterSettingView.DataContext as VfdModuleParameterSettingViewModel;
                if (vm != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    vm.ReloadParameterViewModel(this));
                }
            }
        }

        public bool UpdateParamsByParserConfigXml(XElement configuationsXml)
        {
            // Parses into new collections and swaps them into _groups and totalParameter only when
            // at least one group was built, so a failed or empty parse leaves the current ones
            // untouched. Unlike ParserConfigXml it leaves SelectedParameterGroup alone and posts
            // no error-list messages; it returns whether the swap happened.
            bool bResult = false;
            try
            {
                if (configuationsXml != null)
                {
                    List<VfdParameterGroup> tempGroups = new List<VfdParameterGroup>();
                    Dictionary<string, IParameterItem[]> tempTotalParameter = new Dictionary<string, IParameterItem[]>();
                    IEnumerable<XElement> xmlGroupNodes = configuationsXml?.Descendants("ParameterGroup");
                    if (xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                    {
                        foreach (XElement xcFileContentParGroup in xmlGroupNodes)
                        {
                            VfdParameterGroup parameterGroup = new VfdParameterGroup(xcFileContentParGroup);
                            int index = 0;
                            string tempGroupName = parameterGroup.Name.Trim();
                            // Same tail rule as ParserConfigXml, checked against groups built so
                            // far. TryParse also accepts a leading space or sign, so "Speed 5" and
                            // "Speed-1" both become "Speed", and a name of just two digits, such
                            // as "07", becomes empty.
                            bool bTail = tempGroupName.Length >= 2 && Int32.TryParse(tempGroupName.Substring(tempGroupName.Length - 2), out index)
                                && !tempGroups.Any(g => g.Name == tempGroupName.Substring(0, tempGroupName.Length - 2).Trim());
                            if (bTail)   //have the index number
                            {
                                tempGroupName = tempGroupName.Substring(0, tempGroupName.Length - 2);
                                parameterGroup.Name = tempGroupName.Trim();
                            }
                            tempGroups.Add(parameterGroup);
                            parameterGroup.OnDataChanged -= this.VfdParameterGroup_OnDataChanged;
                            parameterGroup.OnDataChanged += this.VfdParameterGroup_OnDataChanged;
                        }
                        if (tempGroups.Count() > 0)
                        {
                            foreach (VfdParameterGroup result in tempGroups)
                            {
                                tempTotalParameter.Add(result.Name, result.Parameters);
                            }
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "UpdateParamsByParserConfigXml Finish", null);
                        }
                        else
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "UpdateParamsByParserConfigXml Fail", null);
                        }
                    }
                    else if (xmlGroupNodes == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null", null);
                    }

                    // The swap happens only when the XML held at least one group node, so an
                    // empty configuration leaves the current collections in place.
                    if (tempGroups.Count > 0 && tempTotalParameter != null)
                    {
                        // The old collections are cleared before the new ones are assigned, so
                        // anything else still holding the old list or dictionary sees them empty.
                        _groups.Clear();
                        _groups = null;
                        totalParameter.Clear();
                        totalParameter = null;

                        _groups = tempGroups;
                        totalParameter = tempTotalParameter;
                        bResult = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                else
                {
                    if (_groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null", null);
                    }
                    if (totalParameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                    }
                    if (configuationsXml == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "configuationsXml is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            // The view model reload runs on every path, including a failed or empty parse.
            if (this._parameterSettingView != null)
            {
                VfdModuleParameterSettingViewModel vm = this._parameterSettingView.DataContext as VfdModuleParameterSettingViewModel;
                if (vm != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    vm.ReloadParameterViewModel(this));
                }
            }
            return bResult;
        }
    }
}
