/*
 * Runs the HWCONFIG upload as one task sub-item bound to HWConfigSettingUpload. GetViewModelList
 * appends that sub-item and wraps every sub-item in the task item as a view model.
 * HWConfigSettingUpload checks the connection settings and asks the user to confirm. It then runs
 * the hardware upload, which writes its implement result into base._implementResult. Information
 * ends as an error message, Cancel, or Finished.
 */
using System;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AS
{
    internal class ViewControllerUpload : ViewControllerBase
    {
        public ViewControllerUpload(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            base.AllowSelect = true;
            base.GroupText = "HWCONFIG";
            base.VM_ModelList = GetViewModelList();
            base.ActionText = UserInterface.Upload;
        }

        public static string Caption
        {
            get
            {
                return UserInterface.Upload;
            }
        }

        public override object GetViewModelList()
        {
            var taskSubItem = new TaskSubItem(Caption, HWConfigSettingUpload);
            this.TaskItem.TaskSubItemList.Add(taskSubItem);

            var modelList = new BindingListEx<VM_Model>();
            // Wraps every sub-item in the task item's list, including any added before this call.
            foreach (var taskSub in this.TaskItem.TaskSubItemList)
            {
                var vmModel = new VM_Model(taskSub);
                modelList.Add(vmModel);
            }

            return modelList;
        }

        private bool HWConfigSettingUpload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            this.Information = string.Empty;
            var nodeOperator = (SolsaVel.Network.Operator.NodeOperatorAS)this.ActionDelegates.GetNodeOperatorAS(_nodeId);
            // Invalid settings warn the user, record the generic error text, and mark the task
            // canceled.
            if (!nodeOperator.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning);
                this.Information = UserInterface.ErrorMessage;
                isTaskCanceled.Value = true;
                return false;
            }

            // Only an explicit No cancels; any other answer goes on to the upload.
            if (MyRestrictMessageBox.ShowDialog(Message.ConfirmUpload, Common.Confirm, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
            {
                this.Information = Common.Cancel;
                isTaskCanceled.Value = true;
                return false;
            }

            var hwCommunication = this.ActionDelegates.GetHwCommunication(_nodeId);
            var moduleBase = nodeOperator.GetMainModuleBase();
            // The firmware/DDF version check comes from the node's hardware configuration.
            // Progress reporting is left to the hardware layer, since this method never sends 100
            // itself.
            var result = hwCommunication.Upload(progressNotify, out base._implementResult, isTaskCanceled, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion);
            // On failure the hardware layer's error message replaces Information and the task is
            // not marked canceled.
            if (result.Result == false)
            {
                this.Information = result.ErrorMessage;
                return false;
            }

            this.Information = Common.Finished;
            return true;
        }
    }
}
