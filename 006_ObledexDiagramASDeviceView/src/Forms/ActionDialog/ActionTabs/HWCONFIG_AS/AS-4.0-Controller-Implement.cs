/*
 * Builds and runs the HWCONFIG general download task. InitializeDownload rebuilds the task's
 * sub-items, one per parameter menu of the node's hardware configuration, and binds each to
 * HWConfigSettingDownload with the node id and that menu's parameter ids. When a sub-item runs,
 * HWConfigSettingDownload first returns any result an earlier sub-item left and then checks the
 * connection settings. It then calls SetDownloadFlagFromUi, which fetches the series info packet
 * into _asSeriesInfo and flags each parameter from its sub-item's active state. Download then
 * sends that packet in one pass.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AS
{
    internal class ViewControllerGeneralDownload : ViewControllerBase
    {
        /// <summary>
        /// Written by SetDownloadFlagFromUi and read by Download, so the flags must be set before
        /// Download runs.
        /// </summary>
        private SolsaVel.Common.Communication.Protocol.AS.AsSeriesInfo _asSeriesInfo;
        public Shared.Forms.ActionDialog.TaskModel.TaskGroup TaskGroup { get; set; }

        public ViewControllerGeneralDownload(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            base.ActionText = UserInterface.Download;
            base.GroupText = "HWCONFIG";
            base.VM_ModelList = GetViewModelList();
        }

        public static string Caption
        {
            get
            {
                return "HWCONFIG " + UserInterface.General;
            }
        }

        public override object GetViewModelList()
        {
            // Passing false leaves each rebuilt sub-item's active state as constructed.
            this.InitializeDownload(false);
            var modelList = new BindingListEx<VM_Model>();
            foreach (var taskSub in this.TaskItem.TaskSubItemList)
            {
                var vmModel = new VM_Model(taskSub);
                modelList.Add(vmModel);
            }
            return modelList;
        }

        public void InitializeDownload(bool callByOnline = false)
        {
            // Clearing first makes each call replace the sub-items instead of appending
            // duplicates.
            this.TaskItem.TaskSubItemList.Clear();

            // 以DDF參數群組為單位，群組下的參數全部一起 DL/UL 。
            foreach (var paramMenu in this.ActionDelegates.GetNodeOperator(_nodeId).GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu())
            {
                // 針對 DDF ParamMenu 產生 TaskSubItem 項目與方法
                var taskSubItem = new TaskSubItem<DdfParameterDownloadItem>(paramMenu.Name, HWConfigSettingDownload);
                // 製作該 ParamMenu 之 ParamRW 的 Id 清單，提供給 Function 處理。
                List<int> ddfParaRWList = new List<int>();
                // Ids become int so SetDownloadFlagFromUi can match them against the packet's
                // ParameterInfoList ids.
                ddfParaRWList.AddRange(paramMenu.ParamRwList.Select(x => (int)x.Id));
                taskSubItem.Data = new DdfParameterDownloadItem(_nodeId, ddfParaRWList);
                this.TaskItem.TaskSubItemList.Add(taskSubItem);
            }
            // Online callers force every sub-item active, so every menu's parameters are flagged
            // for download.
            if (callByOnline)
            {
                this.TaskItem.TaskSubItemList.ToList().ForEach(x => x.IsActive = true);
            }
        }

        /// <summary>
        /// Payload kept in each sub-item's Data; SetDownloadFlagFromUi casts sub-items back to
        /// TaskSubItem&lt;DdfParameterDownloadItem&gt; to read it.
        /// </summary>
        private class DdfParameterDownloadItem
        {
            public DdfParameterDownloadItem(Guid nodeId, List<int> ddfParaRWList)
            {
                this.NodeId = nodeId;
                this.DdfParameterRWIdList = ddfParaRWList;
            }
            public Guid NodeId { get; }
            public List<int> DdfParameterRWIdList { get; }
        }

        public bool HWConfigSettingDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Every sub-item is bound to this method, but one download covers all menus. Once any
            // sub-item holds a Result, later calls report 100% and return true if any stored
            // result is true. With three menus, only the first call to reach this point, while no
            // Result is stored, goes on to download.
            if (this.TaskItem.TaskSubItemList.Any(x => x.Result != null))
            {
                progressNotify(100);
                return this.TaskItem.TaskSubItemList.Any(x => x.Result != null && (bool)x.Result);
            }

            this.Information = string.Empty;
            // Must precede Download, which sends the _asSeriesInfo packet filled here.
            this.SetDownloadFlagFromUi();

            if (!this.ActionDelegates.GetNodeOperator(_nodeId).ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning);
                this.Information = UserInterface.ErrorMessage;
                // An invalid setting marks the task canceled as well as failed.
                isTaskCanceled.Value = true;
                return false;
            }

            return this.Download(progressNotify, isTaskCanceled);
        }

        private bool Download(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var nodeOperator = (NodeOperatorAS)this.ActionDelegates.GetNodeOperatorAS(_nodeId);
            var hwCommunication = this.ActionDelegates.GetHwCommunication(_nodeId);
            var moduleBase = nodeOperator.GetMainModuleBase();
            bool isAddOnlyNewModule = true;
            // True when the task runs alone, or when the group has no DataExchange download task
            // with an active sub-item. The || short-circuits, so TaskGroup is read only when
            // IsSingleTaskItem is false.
            bool isImplementMainModuleWhenNotSingleTaskItem = SolsaVel.Network.Structure.TemporaryFile.IsSingleTaskItem || !this.TaskGroup.TaskItemList.Any(x => x.Name == ViewControllerDataExchangeDownload.Caption && x.TaskSubItemList.Any(y => y.IsActive));
            var result = hwCommunication.Download(progressNotify, this._asSeriesInfo, isTaskCanceled, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion, isAddOnlyNewModule, isImplementMainModuleWhenNotSingleTaskItem);
            if (result.Result == false)
            {
                this.Information = result.ErrorMessage;
                return false;
            }

            // The manual I/O allocation warning shows only after a successful download and does
            // not change the result.
            var moduleEnable = moduleBase.FieldBus.HardwareConfiguration as IModuleEnable;
            if (moduleEnable != null)
            {
                if (moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.Manual || moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.AutoCombinedManual)
                {
                    MyRestrictMessageBox.ShowDialog(Message.DownloadWhenManualFlags, Common.Warning);
                }
            }

            this.Information = Common.Finished;
            return true;
        }

        private void SetDownloadFlagFromUi()
        {
            var nodeOperator = (NodeOperatorAS)this.ActionDelegates.GetNodeOperatorAS(_nodeId);
            this._asSeriesInfo = nodeOperator.AsPacketHWCONFIGDownload();
            // With no CPU slot info no flags are set, and Download still sends the packet as
            // fetched.
            if (this._asSeriesInfo.CpuSlotInfo == null)
            {
                return;
            }
            foreach (var taskSubItem in this.TaskItem.TaskSubItemList)
            {
                // Sub-items that belong to another node are skipped, so their parameters keep the
                // packet's flags.
                if (((TaskSubItem<DdfParameterDownloadItem>)taskSubItem).Data.NodeId != _nodeId)
                {
                    continue;
                }
                foreach (var ddfParaRWId in ((TaskSubItem<DdfParameterDownloadItem>)taskSubItem).Data.DdfParameterRWIdList)
                {
                    // Ids missing from the packet are ignored.
                    var info = this._asSeriesInfo.CpuSlotInfo.ParameterInfoList.FirstOrDefault(x => x.Id == ddfParaRWId);
                    if (info != null)
                    {
                        info.IsDownload = taskSubItem.IsActive;
                    }
                }
            }
        }
    }
}
