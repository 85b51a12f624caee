/*
 * Defines the Upload action in the action dialog's HWCONFIG group. The constructor registers
 * HWConfigSettingUpload as a selectable sub-item and builds one view model per sub-item in the
 * task. HWConfigSettingUpload validates the communication settings and asks the user to confirm,
 * then uploads through the node's hardware communication object with the main module's
 * firmware/DDF comparison flag. Unlike Scan, it has no simulator check and does not itself report
 * 100 percent progress.
 */
using System;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AH
{
    internal class ViewControllerUpload : ViewControllerBase
    {
        public ViewControllerUpload(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            // Unlike Scan, this row can be selected.
            AllowSelect = true;
            GroupText = "HWCONFIG";
            VM_ModelList = GetViewModelList();
            ActionText = UserInterface.Upload;
        }
        public static string Caption => UserInterface.Upload;

        public override object GetViewModelList()
        {
            // The static Caption (the localized Upload text) names the sub-item.
            TaskSubItem hwConfigUpload = new TaskSubItem(Caption, HWConfigSettingUpload);
            TaskItem.TaskSubItemList.Add(hwConfigUpload);

            BindingListEx<VM_Model> result = new BindingListEx<VM_Model>();
            // Iterates the whole list, not just the new item, so sub-items already in the TaskItem
            // also get rows. For example, one earlier sub-item plus this one gives two rows.
            foreach (TaskSubItem downloadTaskSubItem in TaskItem.TaskSubItemList)
            {
                VM_Model vm_model = new VM_Model(downloadTaskSubItem);
                result.Add(vm_model);
            }

            return result;
        }

        private bool HWConfigSettingUpload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            Information = string.Empty;

            NodeOperatorAH nodeOperatorAH = ActionDelegates.GetNodeOperatorAH(_nodeId);
            if (!nodeOperatorAH.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The dialog shows the invalid-setting message, while Information gets the generic
                // error text.
                Information = UserInterface.ErrorMessage;
                isTaskCanceled.Value = true;
                return false;
            }

            DialogResult result = MyRestrictMessageBox.ShowDialog(Message.ConfirmUpload, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                Information = Common.Cancel;
                // A declined confirmation is recorded as a cancellation.
                isTaskCanceled.Value = true;
                return false;
            }

            SolsaVel.Network.Structure.IHwCommunication hwCommunication = ActionDelegates.GetHwCommunication(_nodeId);
            ModuleBase moduleBase = nodeOperatorAH.GetMainModuleBase();
            // Upload writes its detailed outcome into `_implementResult` and receives the
            // firmware/DDF comparison flag.
            MyResult tempResult = hwCommunication.Upload(progressNotify, out _implementResult, isTaskCanceled
                , moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion);
            if (!tempResult.Result)
            {
                // An upload failure reports its error text without setting the cancel flag.
                Information = tempResult.ErrorMessage;
                return false;
            }

            Information = Common.Finished;
            return true;
        }
    }
}
