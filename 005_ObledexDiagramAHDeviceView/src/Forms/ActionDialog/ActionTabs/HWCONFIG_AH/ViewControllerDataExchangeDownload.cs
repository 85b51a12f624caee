/*
 * Builds an HWCONFIG data-exchange download task. The constructor creates one task sub-item for
 * each data-exchange menu entry of the main module, and one for each Modbus data exchange of every
 * other module in the main module's rack, then wraps each sub-item in a view model for the dialog.
 * Every sub-item uses HWConfigSettingDownload as its action, so a single call performs one
 * combined download. Before that download, SetDownloadFlagFromUi rebuilds the packet info and
 * copies each sub-item's IsActive onto the matching entry's IsDownload flag. Whether the hardware
 * configuration part is included depends on the General task in the same TaskGroup.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AH
{
    internal class ViewControllerDataExchangeDownload : ViewControllerBase
    {
        public ViewControllerDataExchangeDownload(
            Guid? nodeId,
            TaskItem taskItem,
            ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            ActionText = UserInterface.Download;
            GroupText = "HWCONFIG";
            // GetViewModelList fills TaskItem.TaskSubItemList through InitDownload, which appends
            // to the list without clearing it first.
            VM_ModelList = GetViewModelList();
        }

        #region Member

        /// <summary>
        /// Packet info rebuilt by SetDownloadFlagFromUi on each download and then handed to
        /// Download; it stays null until the first download attempt.
        /// </summary>
        private SolsaVel.Common.Communication.Protocol.AH.AhSeriesInfo _ahSeriesInfo;

        #endregion

        #region Property

        /// <summary>
        /// ViewControllerGeneralDownload matches this caption against task item names when it
        /// decides whether to send parameters.
        /// </summary>
        public static string Caption => $"HWCONFIG {UserInterface.DataExchange}";

        /// <summary>
        /// Must be set before HWConfigSettingDownload runs unless TemporaryFile.IsSingleTaskItem is
        /// true, because the isHwConfigTask check short-circuits only in that case.
        /// </summary>
        public TaskGroup TaskGroup { get; set; }

        #endregion

        #region Public Function

        public override object GetViewModelList()
        {
            InitDownload();

            BindingListEx<VM_Model> viewModelList = new BindingListEx<VM_Model>();

            foreach (var item in TaskItem.TaskSubItemList)
            {
                VM_Model vmModel = new VM_Model(item);
                viewModelList.Add(vmModel);
            }

            return viewModelList;
        }

        /// <summary>
        /// Returns true after a successful download. On a cancelled task or an invalid
        /// communication setting it sets isTaskCanceled and returns false. On a failed download it
        /// puts the error text in Information and returns false.
        /// </summary>
        public bool HWConfigSettingDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Cancellation is checked before any recorded result, so one cancelled sub-item stops
            // the whole task.
            if (TaskItem.TaskSubItemList.Any(x => x.IsTaskCanceled.Value))
            {
                Information = Common.Cancel;
                isTaskCanceled.Value = true;
                return false;
            }

            // Because all sub-items share this method, a recorded result skips a second download.
            // For example, results [true, null] report progress 100 and return true.
            if (TaskItem.TaskSubItemList.Any(x => x.Result.HasValue))
            {
                progressNotify(100);
                return TaskItem.TaskSubItemList.Any(x => x.Result.HasValue && x.Result.Value);
            }

            Information = string.Empty;
            // The flags must be in _ahSeriesInfo before Download receives it.
            SetDownloadFlagFromUi();
            var operator_AH = ActionDelegates.GetNodeOperatorAH(_nodeId);
            // Only the first tuple item (valid or not) is used.
            if (!operator_AH.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning);
                Information = UserInterface.ErrorMessage;
                isTaskCanceled.Value = true;
                return false;
            }

            var hwCommucation = ActionDelegates.GetHwCommunication(_nodeId);
            var moduleBase = operator_AH.GetMainModuleBase();

            // True for a single task item, or when no General task item has both an active
            // sub-item and a successful result. After a successful General download this passes
            // false.
            var isHwConfigTask = TemporaryFile.IsSingleTaskItem || !TaskGroup.TaskItemList.Any(
                x => x.Name == ViewControllerGeneralDownload.Caption && x.TaskSubItemList.Any(y => y.IsActive)
                     && x.Result.HasValue && x.Result.Value);

            // This task always asks Download to include parameters.
            var isDownloadParameter = true;

            MyResult Result = hwCommucation.Download(progressNotify, _ahSeriesInfo, isTaskCanceled,
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo
                    .CompareFirmwareAndDdfVersion,
                isHwConfigTask, isDownloadParameter);
            if (!Result.Result)
            {
                Information = Result.ErrorMessage;
                return false;
            }

            progressNotify(100);

            Information = Common.Finished;
            return true;
        }

        #endregion

        #region Private Function

        private void InitDownload()
        {
            // Uses the general node operator here, while the download path uses the AH-specific
            // one.
            var operator_AH = ActionDelegates.GetNodeOperator(_nodeId);
            var moduleBase = operator_AH.GetMainModuleBase();

            var dataExchangeList = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior
                .GetDataExchangeMenu();
            // Each main-module menu entry becomes a sub-item named after the entry and located at
            // the main module's bid and sid.
            foreach (IDataExchangeMenu moduleDataExchange in dataExchangeList)
            {
                TaskSubItem<DataExchangeDownloadItem> taskSubItem =
                    new TaskSubItem<DataExchangeDownloadItem>(moduleDataExchange.Name, HWConfigSettingDownload);
                int bid, sid;
                operator_AH.GetModuleLocation(moduleBase, out bid, out sid);
                taskSubItem.Data = new DataExchangeDownloadItem(bid, sid, (int) moduleDataExchange.Id);
                TaskItem.TaskSubItemList.Add(taskSubItem);
            }

            var rackId = operator_AH.GetBuildingBlockByModuleBase(moduleBase).RackId;
            var moduleBaseList = operator_AH.GetAllModuleBasesInRack(rackId);
            // Walks the modules in the main module's rack. The main module is skipped because its
            // entries were added above.
            foreach (var item in moduleBaseList)
            {
                if (item.IsMainModule)
                {
                    continue;
                }

                var modbusDataExchangeList = item.FieldBus.HardwareConfiguration.DataExchangeBehavior
                    .ModbusDataExchangeList;
                foreach (var dataExchange in modbusDataExchangeList)
                {
                    operator_AH.GetModuleLocation(item, out var bid, out var sid);
                    // The display name is looked up by Id in the module's own menu. The chained
                    // .Name needs a menu entry with the same Id for every Modbus data exchange. A
                    // module in slot 3 is labelled "<product name> (No.3) <entry name>".
                    var name = item.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu()
                        .FirstOrDefault(x => x.Id == dataExchange.Id).Name;
                    TaskSubItem<DataExchangeDownloadItem> taskSubItem =
                        new TaskSubItem<DataExchangeDownloadItem>(
                            item.FieldBus.HardwareConfiguration.ProductInfo.Name + " (No." + sid + ") " + name,
                            HWConfigSettingDownload)
                        {
                            Data = new DataExchangeDownloadItem(bid, sid, dataExchange.Id)
                        };
                    TaskItem.TaskSubItemList.Add(taskSubItem);
                }
            }
        }

        /// <summary>
        /// 將 UI 設定的 Parameter 套用到 AhSeriesInfo 中
        /// </summary>
        private void SetDownloadFlagFromUi()
        {
            var operator_AH = ActionDelegates.GetNodeOperatorAH(_nodeId);
            var moduleBase = operator_AH.GetMainModuleBase();

            _ahSeriesInfo = operator_AH.AhPacketHWCONFIGDownload();

            // The cast requires every sub-item in the list to carry a DataExchangeDownloadItem.
            foreach (TaskSubItem<DataExchangeDownloadItem> taskSubItem in TaskItem.TaskSubItemList)
            {
                int dataExchangeId = taskSubItem.Data.DataExchangeId;

                // For CPUs that are not AhCpu5x0Base, main-module Ids are searched in both the
                // DNP3 table list and DataExchangeList. When both contain the Id, only the DNP3
                // entry gets the flag.
                if (!(moduleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base))
                {
                    SolsaVel.Common.Communication.Protocol.AH.AhDataExchange ahDataExchange = null;
                    SolsaVel.Common.Communication.Protocol.DNP3.Dnp3PackedDataExchange dnp3DataExchange = null;

                    if (ModuleUtility.IsMainModule(taskSubItem.Data.Bid, taskSubItem.Data.Sid))
                    {
                        dnp3DataExchange = _ahSeriesInfo.CpuSlotInfo.Dnp3DataExchangeTableList
                            .FirstOrDefault(x => x.Id == dataExchangeId);

                        ahDataExchange = _ahSeriesInfo.CpuSlotInfo.DataExchangeList
                            .FirstOrDefault(x => x.Id == dataExchangeId);
                    }
                    else
                    {
                        var sid = taskSubItem.Data.Sid;
                        var bid = taskSubItem.Data.Bid;
                        // Finds the rack by BID, then the slot by SID, then the entry by Id. The
                        // chained FirstOrDefault calls need the rack and slot to exist in the
                        // packet.
                        ahDataExchange = _ahSeriesInfo.RackInfoList.FirstOrDefault(x => x.BID == bid)
                            .SlotInfoList.FirstOrDefault(x => x.SID == sid).DataExchangeList.
                            FirstOrDefault(x => x.Id == dataExchangeId);
                    }

                    // An Id with no match leaves every flag unchanged.
                    if (dnp3DataExchange != null)
                    {
                        dnp3DataExchange.IsDownload = taskSubItem.IsActive;
                    }
                    else if (ahDataExchange != null)
                    {
                        ahDataExchange.IsDownload = taskSubItem.IsActive;
                    }
                }
                else
                {
                    // For AhCpu5x0Base, only main-module sub-items are mapped, so sub-items from
                    // other modules set no flag.
                    SolsaVel.Common.Communication.Protocol.AH.Ah5x0DataExchange cpu500DataExchange = null;

                    if (ModuleUtility.IsMainModule(taskSubItem.Data.Bid, taskSubItem.Data.Sid))
                    {
                        cpu500DataExchange = _ahSeriesInfo.CpuSlotInfo.Ah5x0DataExchangeList
                            .FirstOrDefault(x => x.Id == dataExchangeId);
                    }

                    if (cpu500DataExchange != null)
                    {
                        cpu500DataExchange.IsDownload = taskSubItem.IsActive;
                    }
                }
            }
        }

        #endregion

        #region Internal Class

        /// <summary>
        /// Payload for each sub-item. It holds the module location and entry Id that
        /// SetDownloadFlagFromUi uses to find the packet entry.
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

        #endregion
    }
}
