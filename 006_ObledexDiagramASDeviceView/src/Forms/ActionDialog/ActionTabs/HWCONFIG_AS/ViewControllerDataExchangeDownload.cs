/*
 * Builds one download sub-task for each HWCONFIG data exchange of an AS node and runs them all as
 * a single download. The constructor calls GetViewModelList, and its InitDownload step fills the
 * task's sub-item list. Entries come from the main module's data-exchange menu, filtered by the
 * function cards fitted, and from the Modbus data exchanges of the other modules in the main
 * module's rack. Every sub-item uses HWConfigSettingDownload as its callback. That callback marks
 * each exchange in a freshly built packet for download or not, validates the selected tables and
 * the communication settings, then sends the packet. Once any sub-item holds a result, later calls
 * reuse it instead of downloading again.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AS
{
    internal class ViewControllerDataExchangeDownload : ViewControllerBase
    {
        /// <summary>
        /// Locates one data exchange by the rack (Bid) and slot (Sid) of the module that owns it,
        /// plus the exchange's id, so it can be found again in the download packet.
        /// </summary>
        private class DataExchangeDownloadItem
        {
            public DataExchangeDownloadItem(int bid, int sid, int dataExchangeId)
            {
                Bid = bid;
                Sid = sid;
                DataExchangeId = dataExchangeId;
            }

            public int Bid { get; set; }
            public int Sid { get; set; }
            public int DataExchangeId { get; set; }
        }

        /// <summary>
        /// Packet built by SetDownloadFlagFromUi and sent by Download. It stays null until a
        /// download attempt gets past the cancel and stored-result checks, so Download must run
        /// after SetDownloadFlagFromUi.
        /// </summary>
        private AsSeriesInfo _asSeriesInfo = null;

        public ViewControllerDataExchangeDownload(Guid nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            ActionText = UserInterface.Download;
            GroupText = "HWCONFIG";
            // Sub-items are created here, when the controller is built. InitDownload appends
            // without clearing, so calling GetViewModelList again would add a second set to the
            // same list.
            this.VM_ModelList = GetViewModelList();
        }

        /// <summary>
        /// Hides the base class's static Caption, so the text returned depends on the static type
        /// it is read through.
        /// </summary>
        public new static string Caption { get { return "HWCONFIG " + UserInterface.DataExchange; } }
        public TaskGroup TaskGroup { get; set; }
        /// <summary>
        /// Fills the sub-item list first, then wraps each sub-item in a view model, keeping list
        /// order.
        /// </summary>
        public override object GetViewModelList()
        {
            InitDownload();

            BindingListEx<VM_Model> modelList = new BindingListEx<VM_Model>();
            foreach (var item in TaskItem.TaskSubItemList)
            {
                VM_Model viewModel = new VM_Model(item);
                modelList.Add(viewModel);
            }
            return modelList;
        }

        /// <summary>
        /// A cancel on any sub-item cancels this call. If any sub-item already holds a result,
        /// nothing is downloaded again: progress jumps to 100, and the return is true when at least
        /// one stored result is true. For example, results {none, false, true} give true, while
        /// {false, false} give false.
        /// </summary>
        public bool HWConfigSettingDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            if (TaskItem.TaskSubItemList.Any(x => x.IsTaskCanceled.Value))
            {
                Information = Common.Cancel;
                isTaskCanceled.Value = true;
                return false;
            }

            if (TaskItem.TaskSubItemList.Any(x => x.Result.HasValue))
            {
                progressNotify(100);
                return TaskItem.TaskSubItemList.Any(x => x.Result.HasValue && x.Result.Value);
            }

            Information = string.Empty;
            // Must run before Download, because it builds the _asSeriesInfo packet that Download
            // sends.
            SetDownloadFlagFromUi();

            NodeOperatorAS nodeOperator = ActionDelegates.GetNodeOperatorAS(_nodeId);

            string informationTmp;
            // A table-validation failure, like an invalid communication setting below, warns the
            // user in a dialog and also sets isTaskCanceled instead of only returning false.
            MyResult result = CheckDataExchangeTableValidity(nodeOperator, out informationTmp);
            if (result.Result == false)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning);
                Information = informationTmp;
                isTaskCanceled.Value = true;
                return false;
            }

            var commSett = nodeOperator.ConnectorSetting.IsSettingValid();
            if (commSett.Item1 == false)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning);
                Information = UserInterface.ErrorMessage;
                isTaskCanceled.Value = true;
                return false;
            }

            return Download(progressNotify, isTaskCanceled);
        }

        private bool Download(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            NodeOperatorAS nodeOperator = ActionDelegates.GetNodeOperatorAS(_nodeId);
            IHwCommunication communication = ActionDelegates.GetHwCommunication(_nodeId);
            var mainModuleBase = nodeOperator.GetMainModuleBase();

            // The PLC password is enabled for a single-item run. Otherwise it is enabled only when
            // the group has no general-download item that both has an active sub-item and
            // succeeded. So a successful general download in the same group turns it off here.
            var enablePlcPassword = TemporaryFile.IsSingleTaskItem || !TaskGroup.TaskItemList.Any(x => x.Name == ViewControllerGeneralDownload.Caption && x.TaskSubItemList.Any(y => y.IsActive) && x.Result.HasValue && x.Result.Value);
            bool isDownloadHwconfig = true;
            // isDownloadHwconfig is always true on this path. The main module's firmware/DDF
            // version comparer is passed through to the communication layer.
            MyResult result = communication.Download(progressNotify, _asSeriesInfo, isTaskCanceled, mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion, enablePlcPassword, isDownloadHwconfig);

            // On failure, the communication layer's error text becomes the shown information.
            if (result.Result == false)
            {
                Information = result.ErrorMessage;
                return false;
            }

            Information = Common.Finished;
            return true;
        }

        /// <summary>
        /// Adds sub-items for the main module's data exchanges first. It then adds one sub-item for
        /// each Modbus data exchange of every non-main module in the same rack.
        /// </summary>
        private void InitDownload()
        {
            NodeOperator nodeOperator = ActionDelegates.GetNodeOperator(_nodeId);

            var moduleBase = nodeOperator.GetMainModuleBase();

            nodeOperator.GetModuleLocation(moduleBase, out int bid, out int sid);

            var buildingBlock = nodeOperator.GetBuildingBlockByModuleBase(moduleBase);

            var functionCardBox = nodeOperator.GetFunctionCardBox(buildingBlock.RackId, buildingBlock.ModuleId);

            var functionCardSlotList = functionCardBox.FunctionCardSlotList;

            // FEN02 menu entries need a FEN02 or FEN02_E card in some function-card slot.
            // Function-card entries need an MC200, MC220 or MC240.
            bool exsitFunctionCard = functionCardSlotList.Any(x => (int)x.Type == (int)FunctionCardList.FEN02 || (int)x.Type == (int)FunctionCardList.FEN02_E);
            bool exsitExtentModule = functionCardSlotList.Any(x => (int)x.Type == (int)FunctionCardList.MC200 || (int)x.Type == (int)FunctionCardList.MC220 || (int)x.Type == (int)FunctionCardList.MC240);

            foreach (var item in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu())
            {
                bool isAdd = true;
                // Menu items matching neither name rule are always added. The FEN02 test runs
                // first, so a name that contains FEN02 and also starts with the function-card
                // label follows the FEN02 card rule.
                if (item.Name.Contains("FEN02", StringComparison.InvariantCultureIgnoreCase))
                {
                    isAdd = exsitFunctionCard;
                }
                else if (item.Name.StartsWith(UserInterface.FunctionCard, StringComparison.InvariantCultureIgnoreCase))
                {
                    isAdd = exsitExtentModule;
                }

                if (isAdd)
                {
                    var task = new TaskSubItem<DataExchangeDownloadItem>(item.Name, HWConfigSettingDownload)
                    {
                        Data = new DataExchangeDownloadItem(bid, sid, (int)item.Id)
                    };
                    TaskItem.TaskSubItemList.Add(task);
                }
            }

            var rackId = nodeOperator.GetBuildingBlockByModuleBase(moduleBase).RackId;

            List<ModuleBase> otherModuleList = nodeOperator.GetAllModuleBasesInRack(rackId);

            foreach (var item in otherModuleList)
            {
                if (item.IsMainModule == false)
                {
                    foreach (var dataExchange in item.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList)
                    {
                        // bid and sid are overwritten with this module's location. The main
                        // module's values were already copied into its sub-items, so those are not
                        // affected.
                        nodeOperator.GetModuleLocation(item, out bid, out sid);

                        var name = item.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == dataExchange.Id).Name;

                        // The name joins product name, slot number and menu name. For example, a
                        // module in slot 3 gives "<product> (No.3) <menu name>".
                        var task = new TaskSubItem<DataExchangeDownloadItem>(item.FieldBus.HardwareConfiguration.ProductInfo.Name + " (No." + sid + ") " + name, HWConfigSettingDownload)
                        {
                            Data = new DataExchangeDownloadItem(bid, sid, dataExchange.Id)
                        };
                        TaskItem.TaskSubItemList.Add(task);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the packet and copies each sub-item's active flag into the matching exchange's
        /// IsDownload, so unticked items are sent with IsDownload false. Main-module exchanges are
        /// looked up in the CPU slot info; others are found by rack BID, then slot SID. An exchange
        /// with no match keeps whatever value the packet was built with.
        /// </summary>
        private void SetDownloadFlagFromUi()
        {
            NodeOperatorAS nodeOperator = ActionDelegates.GetNodeOperatorAS(_nodeId);
            _asSeriesInfo = nodeOperator.AsPacketHWCONFIGDownload();
            foreach (TaskSubItem<DataExchangeDownloadItem> item in TaskItem.TaskSubItemList)
            {
                int dataExchangeId = item.Data.DataExchangeId;

                AsDataExchange asDataExchange = null;

                if (ModuleUtility.IsMainModule(item.Data.Bid, item.Data.Sid))
                {
                    asDataExchange = _asSeriesInfo.CpuSlotInfo.DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);
                }
                else
                {
                    int sid = item.Data.Sid;

                    int bid = item.Data.Bid;

                    asDataExchange = _asSeriesInfo.RackInfoList.FirstOrDefault(x => x.BID == bid)
                                    .SlotInfoList.FirstOrDefault(x => x.SID == sid)
                                    .DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);
                }

                if (asDataExchange != null)
                {
                    asDataExchange.IsDownload = item.IsActive;
                }
            }
        }

        /// <summary>
        /// Stops at the first active sub-item whose module reports an invalid data-exchange table.
        /// It returns that module's result, with an information text naming the sub-item. Inactive
        /// sub-items and those whose module is not found are skipped, so an empty or fully unticked
        /// list returns OK. It builds its own packet, separate from _asSeriesInfo.
        /// </summary>
        private MyResult CheckDataExchangeTableValidity(NodeOperatorAS nodeOperator, out string information)
        {
            AsSeriesInfo asSeriesInfo = nodeOperator.AsPacketHWCONFIGDownload();

            information = string.Empty;
            foreach (TaskSubItem<DataExchangeDownloadItem> item in TaskItem.TaskSubItemList)
            {
                if (!item.IsActive)
                {
                    continue;
                }

                int dataExchangeId = item.Data.DataExchangeId;

                AsDataExchange asDataExchange = null;

                ModuleBase moduleBase = null;

                if (ModuleUtility.IsMainModule(item.Data.Bid, item.Data.Sid))
                {
                    asDataExchange = asSeriesInfo.CpuSlotInfo.DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);

                    moduleBase = nodeOperator.GetMainModuleBase();
                }
                else
                {
                    int sid = item.Data.Sid;
                    int bid = item.Data.Bid;

                    asDataExchange = asSeriesInfo.RackInfoList.FirstOrDefault(x => x.BID == bid)
                                     .SlotInfoList.FirstOrDefault(x => x.SID == sid)
                                     .DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);

                    moduleBase = nodeOperator.GetModuleByLocation(bid, sid);
                }

                if (moduleBase is null)
                {
                    continue;
                }

                // Validation is delegated to the owning module's data-exchange behavior, using
                // only the exchange id.
                var result = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.IsDataExchangeTableSettingValid(dataExchangeId);
                if (result.Result == false)
                {
                    information = string.Format(UserInterface.DataExchangeSettingHasError, item.Name);
                    return result;
                }
            }

            return MyResult.OK();
        }
    }
}
