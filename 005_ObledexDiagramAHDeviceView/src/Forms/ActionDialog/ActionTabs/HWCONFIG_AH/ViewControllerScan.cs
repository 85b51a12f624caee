/*
 * Defines the Scan action in the action dialog's HWCONFIG group. The constructor registers one
 * unselectable task sub-item whose work is HWConfigScan. HWConfigScan checks the communication
 * settings, rejects the simulator and asks the user to confirm, then scans through the node's
 * hardware communication object and reports the outcome text in Information. Stops caused by those
 * checks set the cancel flag, but a failed scan does not.
 */
using System;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;


namespace Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AH
{
    internal class ViewControllerScan : ViewControllerBase
    {
        public ViewControllerScan(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            // The row cannot be selected; it holds one fixed scan item.
            AllowSelect = false;
            GroupText = "HWCONFIG";
            // GetViewModelList appends a sub-item to TaskItem on every call, so it is called here
            // once, during construction.
            VM_ModelList = GetViewModelList();
            ActionText = UserInterface.Scan;
        }

        public static string Caption => UserInterface.Scan;

        public override object GetViewModelList()
        {
            BindingListEx<VM_Model> result = new BindingListEx<VM_Model>();

            // The sub-item pairs the Scan caption with HWConfigScan, which is later invoked with a
            // progress callback and a cancel flag.
            TaskSubItem hwConfigScan = new TaskSubItem(UserInterface.Scan, HWConfigScan);
            TaskItem.TaskSubItemList.Add(hwConfigScan);

            var vm_model = new VM_Model(hwConfigScan);
            result.Add(vm_model);

            return result;
        }

        public bool HWConfigScan(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            Information = string.Empty;

            NodeOperatorAH nodeOperatorAH = ActionDelegates.GetNodeOperatorAH(_nodeId);

            // Item1 of the returned tuple is the validity flag.
            if (!nodeOperatorAH.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Information = Message.InvalidCommunicationSetting;
                // Invalid settings, a simulator connection and a declined confirmation are all
                // recorded as cancellations, unlike a failed scan further down.
                isTaskCanceled.Value = true;
                return false;
            }

            if (nodeOperatorAH.ConnectorSetting.IsSimulator)
            {
                MyRestrictMessageBox.ShowDialog(Message.SimulatorNotSupport, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Information = Message.SimulatorNotSupport;
                isTaskCanceled.Value = true;
                return false;
            }

            DialogResult result = MyRestrictMessageBox.ShowDialog(Message.AhScanDefaultModuleParameter, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                Information = Common.Cancel;
                isTaskCanceled.Value = true;
                return false;
            }

            SolsaVel.Network.Structure.IHwCommunication hwCommunication = ActionDelegates.GetHwCommunication(_nodeId);
            // The main module's firmware/DDF version-comparison flag is read here and passed to
            // Scan.
            bool isModuleVersionCompareSuccessful = nodeOperatorAH.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion;
            // Scan writes its detailed outcome into `_implementResult` through the out parameter.
            MyResult tempResult = hwCommunication.Scan(progressNotify, out _implementResult, isTaskCanceled, isModuleVersionCompareSuccessful, true);
            if (!tempResult.Result)
            {
                // A failed scan returns its error text without setting the cancel flag.
                Information = tempResult.ErrorMessage;
                return false;
            }

            // Progress is reported as 100 only after Scan succeeds.
            progressNotify?.Invoke(100);
            Information = Common.Finished;
            return true;
        }
    }
}
