using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MoreLinq;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using SolsaVel.Communication.IfdSeries;
using SolsaVel.Common.Communication.Protocol.AS;

namespace Obledex.Diagram.IFD.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_IFD
{
    /// <summary>
    /// Class ViewControllerGeneralDownload.
    /// Implements the <see cref="ViewControllerBase" />
    /// </summary>
    /// <seealso cref="ViewControllerBase" />
    class ViewControllerGeneralDownload : ViewControllerBase
    {
        #region Fields

        /// <summary>
        /// Set by SetDownloadFlagFormUi on each real download attempt and passed to the device
        /// download call, so its IsDownload flags come from the current checkbox state.
        /// </summary>
        private AsSeriesInfo _asSeriesInfo;

        #endregion

        #region Method

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewControllerGeneralDownload"/> class.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="taskItem">The task item.</param>
        /// <param name="actionDialogDelegates">The action dialog delegates.</param>
        public ViewControllerGeneralDownload(Guid? nodeId, TaskItem taskItem, Shared.Forms.ActionDialog.ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            // ActionText has to be set before VM_ModelList, because GetViewModelList rebuilds the
            // sub-task list.
            ActionText = UserInterface.Download;

            VM_ModelList = GetViewModelList();
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public static string Caption => $@"HWCONFIG {UserInterface.General}";

        /// <summary>
        /// Gets the view model list.
        /// </summary>
        /// <returns>System.Object.</returns>
        public override object GetViewModelList()
        {
            // The sub-task list is rebuilt from the parameter menus each time, so the rows always
            // match the current hardware configuration.
            InitDownload();

            BindingListEx<VM_Model> viewModelList = new BindingListEx<VM_Model>();
            foreach (var subTask in TaskItem.TaskSubItemList)
            {
                VM_Model viewModel = new VM_Model(subTask);
                viewModelList.Add(viewModel);
            }

            return viewModelList;
        }

        /// <summary>
        /// Initializes the download.
        /// </summary>
        public void InitDownload(bool callByOnline = false)
        {
            // Cleared first so repeated calls don't duplicate rows; any earlier Result values are
            // dropped as well.
            TaskItem.TaskSubItemList.Clear();

            var moduleBaseFieldBus = ActionDelegates.GetNodeOperator(_nodeId).GetMainModuleBase().FieldBus;
            // Each parameter menu becomes one selectable sub-task, and every one of them runs
            // HWConfigSettingDownload.
            foreach (IParamMenu ddfParameter in moduleBaseFieldBus.HardwareConfiguration.ParameterBehavior.GetParamMenu())
            {
                TaskSubItem<DdfParameterDownloadItem> taskSubModel = new TaskSubItem<DdfParameterDownloadItem>(ddfParameter.Name, HWConfigSettingDownload);

                List<int> ddfParaRWList = new List<int>();
                // Only the ids are kept; SetDownloadFlagFormUi later maps them onto the packet's
                // parameter list.
                ddfParaRWList.AddRange(ddfParameter.ParamRwList.Select(x => (int)x.Id));
                taskSubModel.Data = new DdfParameterDownloadItem(ddfParaRWList);

                TaskItem.TaskSubItemList.Add(taskSubModel);
            }

            // An online caller forces every group to be selected; otherwise the IsActive defaults
            // stay.
            if (callByOnline)
            {
                TaskItem.TaskSubItemList.ToList().ForEach(x => x.IsActive = true);
            }
        }

        /// <summary>
        /// Ddf general page parameter setting download.
        /// </summary>
        /// <param name="progressNotify">The progress notify.</param>
        /// <param name="isTaskCanceled">The is task canceled.</param>
        /// <returns><c>true</c> if the download succeeded; otherwise, <c>false</c>.</returns>
        public bool HWConfigSettingDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // All sub-tasks share one download. Once any of them has a result, the transfer has
            // already run for the whole set. Later sub-tasks then report 100% and return true if
            // any result was true, without a second transfer.
            if (TaskItem.TaskSubItemList.Any(x => x.Result.HasValue))
            {
                progressNotify(100);

                return TaskItem.TaskSubItemList.Any(x => x.Result.HasValue && x.Result.Value);
            }

            // Information is cleared first, so a value left from an earlier run can't be mistaken
            // for this run's outcome.
            Information = string.Empty;

            // The flags must be built before the validity check and the download, because the
            // download sends _asSeriesInfo as prepared here.
            SetDownloadFlagFormUi();

            var nodeOperator = (NodeOperatorIFD)ActionDelegates.GetNodeOperatorIFD(_nodeId);

            // Only Item1 of the validity tuple is used. The warning box blocks until the user
            // closes it, then the task fails without any device access.
            if (!nodeOperator.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.InvalidCommunicationSetting, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                Information = UserInterface.ErrorMessage;
                return false;
            }

            MyResult result = ActionDelegates.GetHwCommunication(_nodeId).Download(progressNotify, _asSeriesInfo, isTaskCanceled, false, true, true);

            if (!result.Result)
            {
                Information = result.ErrorMessage;
                return false;
            }

            Information = Common.Finished;
            return true;
        }

        /// <summary>
        /// Sets the download flag form UI. 
        /// </summary>
        private void SetDownloadFlagFormUi()
        {
            var nodeOperator = (NodeOperatorIFD)ActionDelegates.GetNodeOperatorIFD(_nodeId);

            // A fresh packet is built on every attempt. When CpuSlotInfo is null, no flags are
            // applied and the packet goes to the download call unchanged.
            _asSeriesInfo = nodeOperator.IfdPacketHWCONFIGDownload();
            if (_asSeriesInfo.CpuSlotInfo == null)
            {
                return;
            }

            // The cast assumes InitDownload filled the list, since it only adds
            // TaskSubItem<DdfParameterDownloadItem> entries.
            foreach (TaskSubItem<DdfParameterDownloadItem> subItem in TaskItem.TaskSubItemList)
            {
                foreach (var ddfParaId in subItem.Data.DdfParameterRWIdList)
                {
                    // Ids missing from the packet are skipped. If two groups share an id, the
                    // group processed later decides its flag.
                    var paraInfo = _asSeriesInfo.CpuSlotInfo.ParameterInfoList.FirstOrDefault(x => x.Id == ddfParaId);
                    if (paraInfo != null)
                        paraInfo.IsDownload = subItem.IsActive;
                }
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Class DdfParameterDownloadItem.
        /// </summary>
        private class DdfParameterDownloadItem
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="DdfParameterDownloadItem"/> class.
            /// </summary>
            /// <param name="ddfParaRWList">The DDF para rw list.</param>
            public DdfParameterDownloadItem(List<int> ddfParaRWList)
            {
                DdfParameterRWIdList = ddfParaRWList;
            }

            /// <summary>
            /// Gets or sets the DDF parameter rw identifier list.
            /// </summary>
            /// <value>The DDF parameter rw identifier list.</value>
            public List<int> DdfParameterRWIdList { get; set; }
        }

        #endregion
    }
}
