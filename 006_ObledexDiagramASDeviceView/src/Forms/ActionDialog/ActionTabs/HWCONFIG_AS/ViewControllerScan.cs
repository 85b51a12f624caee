/*
 * Runs the HWCONFIG scan as a single task sub-item bound to HWConfigScan. HWConfigScan refuses
 * invalid connection settings and simulator connections. If I/O allocation is Manual or
 * AutoCombinedManual, it asks for confirmation. It then asks a Yes/No/Cancel question whose answer
 * sets _setDefaultParameter for the hardware scan. The scan writes its implement result to
 * _implementResult through an out parameter. Each refusal or Cancel answer marks the task canceled
 * and stores a reason in Information.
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
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_AS
{
    internal class ViewControllerScan : ViewControllerBase
    {
        public ViewControllerScan(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            base.AllowSelect = false;
            base.GroupText = "HWCONFIG";
            base.VM_ModelList = GetViewModelList();
            base.ActionText = UserInterface.Scan;
        }

        public static string Caption
        {
            get
            {
                return UserInterface.Scan;
            }
        }

        public override object GetViewModelList()
        {
            var modelList = new BindingListEx<VM_Model>();
            // Exactly one sub-item, named after the Scan caption, drives the whole scan.
            var taskSubItem = new TaskSubItem(UserInterface.Scan, HWConfigScan);
            this.TaskItem.TaskSubItemList.Add(taskSubItem);
            var vmModel = new VM_Model(taskSubItem);
            modelList.Add(vmModel);
            return modelList;
        }

        public bool HWConfigScan(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
           this.Information = string.Empty;
            NodeOperatorAS nodeOperator = (NodeOperatorAS)this.ActionDelegates.GetNodeOperatorAS(_nodeId);
            // Settings are checked before any prompt, so an invalid connection never reaches the
            // questions below.
            if (!nodeOperator.ConnectorSetting.IsSettingValid().Item1)
            {
                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting, Common.Warning);
                this.Information = Message.InvalidCommunicationSetting;
                isTaskCanceled.Value = true;
                return false;
            }

            // Simulator connections are refused outright instead of being scanned.
            if (nodeOperator.ConnectorSetting.IsSimulator)
            {
                MyRestrictMessageBox.ShowDialog(Message.SimulatorNotSupport, Common.Warning);
                this.Information = Message.SimulatorNotSupport;
                isTaskCanceled.Value = true;
                return false;
            }

            var moduleBase = nodeOperator.GetMainModuleBase();

            var moduleEnable = moduleBase.FieldBus.HardwareConfiguration as IModuleEnable;
            if (moduleEnable != null)
            {
                // In either manual mode the user must confirm; OK continues to the next question
                // and Cancel stops the task.
                if (moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.Manual || moduleEnable.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.AutoCombinedManual)
                {
                    if (MyRestrictMessageBox.ShowDialog(Message.ScanWhenManualFlagsConfirm, Common.Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                    {
                        this.Information = Common.Cancel;
                        isTaskCanceled.Value = true;
                        return false;
                    }
                }
            }

            //確認是否使用 default setting 或 scan 的硬體結果
            DialogResult res = MyRestrictMessageBox.ShowDialog(Message.AsSeriesIoScanConfirm, Common.Confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            // Yes clears _setDefaultParameter and No sets it; any other answer, such as Cancel or
            // closing the box, cancels the task.
            if (res == DialogResult.Yes)
            {
                _setDefaultParameter = false;
            }
            else if (res == DialogResult.No)
            {
                _setDefaultParameter = true;
            }
            else
            {
                this.Information = Common.Cancel;
                isTaskCanceled.Value = true;
                return false;
            }

            // Reads the firmware/DDF version check from the hardware configuration and passes the
            // chosen flag on. A failed scan stores its error message and returns without reporting
            // 100%.
            var result = this.ActionDelegates.GetHwCommunication(_nodeId).Scan(progressNotify, out _implementResult, isTaskCanceled, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion, this._setDefaultParameter);
            if (!result.Result)
            {
                this.Information = result.ErrorMessage;
                return false;
            }

            // The null-conditional call allows a null progress callback on the success path.
            progressNotify?.Invoke(100);
            this.Information = Common.Finished;
            return true;
        }
    }
}
