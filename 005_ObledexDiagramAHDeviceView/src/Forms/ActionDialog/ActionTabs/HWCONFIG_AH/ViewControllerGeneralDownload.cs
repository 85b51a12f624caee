/*
 * Builds the HWCONFIG general-parameter download task. InitDownload replaces the sub-items with
 * one per parameter menu of the main module, each holding the Ids of that menu's read/write
 * parameters. HWConfigSettingDownload is shared by every sub-item. It rebuilds the packet info,
 * copies each sub-item's IsActive onto the matching CPU parameter entries, validates the
 * connection setting, and performs one download. It always marks the download as a hardware-config
 * task. Parameters are sent only when no data-exchange task in the TaskGroup has an active
 * sub-item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AH
{
    internal class ViewControllerGeneralDownload : ViewControllerBase
    {
        public ViewControllerGeneralDownload(
            Guid? nodeId,
            TaskItem taskItem,
            ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            ActionText = UserInterface.Download;
            GroupText = "HWCONFIG";
            VM_ModelList = GetViewModelList();
        }

        #region Member

        private SolsaVel.Common.Communication.Protocol.AH.AhSeriesInfo _ahSeriesInfo;

        #endregion

        #region Property

        public static string Caption => $"HWCONFIG {UserInterface.General}";

        public TaskGroup TaskGroup { get; set; }

        #endregion

        #region Public Function

        public override object GetViewModelList()
        {
            // With callByOnline false, sub-items keep their default IsActive.
            InitDownload(callByOnline: false);

            BindingListEx<VM_Model> viewModelList = new BindingListEx<VM_Model>();

            foreach (var item in TaskItem.TaskSubItemList)
            {
                VM_Model vmModel = new VM_Model(item);
                viewModelList.Add(vmModel);
            }

            return viewModelList;
        }

        /// <summary>
        /// Clears the list first, so repeated calls replace the sub-items rather than add to them.
        /// </summary>
        public void InitDownload(bool callByOnline = false)
        {
            TaskItem.TaskSubItemList.Clear();

            var moduleBase = ActionDelegates.GetNodeOperator(_nodeId).GetMainModuleBase();
            var paraMenuList = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu();
            foreach (var para in paraMenuList)
            {
                TaskSubItem<DdfParameterDownloadItem> taskSubItem =
                    new TaskSubItem<DdfParameterDownloadItem>(para.Name, HWConfigSettingDownload);

                List<int> ddfParaRwList = new List<int>();
                // The Ids are cast to int so they can be compared with ParameterInfoList Ids
                // later.
                ddfParaRwList.AddRange(para.ParamRwList.Select(x => (int)x.Id));
                taskSubItem.Data = new DdfParameterDownloadItem(ddfParaRwList);
                TaskItem.TaskSubItemList.Add(taskSubItem);
            }

            // A caller passing true gets every menu selected for download.
            if (callByOnline)
            {
                TaskItem.TaskSubItemList.ToList()
                    .ForEach(x => { x.IsActive = true; });
            }
        }

        public bool HWConfigSettingDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Since every sub-item shares this method, a recorded result returns without
            // downloading again. There is no IsTaskCanceled check here.
            if (TaskItem.TaskSubItemList.Any(x => x.Result.HasValue))
            {
                progressNotify(100);
                return TaskItem.TaskSubItemList.Any(x => x.Result.HasValue && x.Result.Value);
            }

            Information = string.Empty;
            SetDownloadFlagFormUi();
            var operator_AH = ActionDelegates.GetNodeOperatorAH(_nodeId);
            if (!operator_AH.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning);
                Information = UserInterface.ErrorMessage;
                isTaskCanceled.Value = true;
                return false;
            }

            var hwCommucation = ActionDelegates.GetHwCommunication(_nodeId);
            var moduleBase = operator_AH.GetMainModuleBase();

            var isHwConfigTask = true;
            // Depends on activity, not results. If the data-exchange task has sub-items [inactive,
            // active], this is false. If all are inactive, it is true.
            var isDownloadParameter = TemporaryFile.IsSingleTaskItem || !TaskGroup.TaskItemList.Any(
                x => x.Name == ViewControllerDataExchangeDownload.Caption && x.TaskSubItemList.Any(y => y.IsActive));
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

        /// <summary>
        /// 將 UI 設定的 Parameter 套用到 AhSeriesInfo 中
        /// </summary>
        private void SetDownloadFlagFormUi()
        {
            var operator_AH = ActionDelegates.GetNodeOperatorAH(_nodeId);
            _ahSeriesInfo = operator_AH.AhPacketHWCONFIGDownload();

            // When there is no CPU slot info, no IsDownload flag is changed and Download gets the
            // packet as built.
            if (_ahSeriesInfo.CpuSlotInfo == null)
            {
                return;
            }

            foreach (TaskSubItem<DdfParameterDownloadItem> taskSubItem in TaskItem.TaskSubItemList)
            {
                // Ids with no matching parameter are ignored. If two menus share an Id, the later
                // sub-item's IsActive wins.
                foreach (int id in taskSubItem.Data.DdfParameterRWIdList)
                {
                    var data = _ahSeriesInfo.CpuSlotInfo.ParameterInfoList.FirstOrDefault(x => x.Id == id);
                    if (data != null)
                    {
                        data.IsDownload = taskSubItem.IsActive;
                    }
                }
            }
        }

        #endregion

        #region Internal Class

        /// <summary>
        /// Payload for each sub-item: the read/write parameter Ids of one menu.
        /// </summary>
        private class DdfParameterDownloadItem
        {
            public DdfParameterDownloadItem(List<int> ddfParaRWList)
            {
                DdfParameterRWIdList = ddfParaRWList;
            }

            public List<int> DdfParameterRWIdList { get; set; }
        }

        #endregion
    }
}
