using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using System;
using System.Windows.Forms;
using SolsaVel.Communication.IfdSeries;

namespace Obledex.Diagram.IFD.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_IFD
{
    /// <summary>
    /// Class ViewControllerUpload.
    /// Implements the <see cref="ViewControllerBase" />
    /// </summary>
    /// <seealso cref="ViewControllerBase" />
    class ViewControllerUpload : ViewControllerBase
    {
        #region Method

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewControllerUpload"/> class.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="taskItem">The task item.</param>
        /// <param name="actionDialogDelegates">The action dialog delegates.</param>
        public ViewControllerUpload(Guid nodeId, TaskItem taskItem, Shared.Forms.ActionDialog.ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            // Upload always moves everything as one task, so the user can't pick groups.
            AllowSelect = false;

            // Here the list is built before ActionText is set. GetViewModelList appends one
            // sub-task and doesn't clear, so each call adds another row.
            VM_ModelList = GetViewModelList();
            ActionText = UserInterface.Upload;
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public static string Caption => UserInterface.Upload;

        /// <summary>
        /// Gets the view model list.
        /// </summary>
        /// <returns>System.Object.</returns>
        public override object GetViewModelList()
        {
            // A single sub-task covers every DDF parameter, and its caption is the Upload caption.
            TaskSubItem setAllDdfParaUploadTask = new TaskSubItem(Caption, HWConfigSettingUpload);
            TaskItem.TaskSubItemList.Add(setAllDdfParaUploadTask);

            BindingListEx<VM_Model> viewModelList = new BindingListEx<VM_Model>();
            foreach (var subTask in TaskItem.TaskSubItemList)
            {
                VM_Model viewModel = new VM_Model(subTask);
                viewModelList.Add(viewModel);
            }

            return viewModelList;
        }

        /// <summary>
        /// ddf general page parameter setting upload.
        /// </summary>
        /// <param name="progressNotify">The progress notify.</param>
        /// <param name="isTaskCanceled">The is task canceled.</param>
        /// <returns><c>true</c> if the upload succeeded; otherwise, <c>false</c>.</returns>
        private bool HWConfigSettingUpload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Information is reset, so a failure message from an earlier run isn't shown for this
            // one.
            Information = string.Empty;

            var nodeOperator = ActionDelegates.GetNodeOperator(_nodeId);

            // An invalid setting stops the task before the confirmation prompt, so the user is
            // never asked to confirm an upload that can't run.
            if (!nodeOperator.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.InvalidCommunicationSetting, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                Information = UserInterface.ErrorMessage;
                return false;
            }

            // Answering No marks the task as failed through the error text; nothing is sent to the
            // device.
            if (MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.ConfirmIFDUpload, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                Information = UserInterface.ErrorMessage;
                return false;
            }

            // Do upload.
            MyResult transferResult = ActionDelegates.GetHwCommunication(_nodeId).Upload(progressNotify, out _implementResult, isTaskCanceled, true);

            // The out parameter _implementResult is written by the upload call, but only
            // transferResult decides success here.
            if (!transferResult.Result)
            {
                Information = transferResult.ErrorMessage;
                return false;
            }

            Information = Common.Finished;
            return true;
        }
        #endregion
    }
}
