/*
 * Adds a download action for the AS-FFTP01 function card on the node's main module. The
 * constructor finds the card, registers one download subtask when a card is present, and wraps
 * each subtask in a view model for the dialog. When the task runs, IotDownload checks that the
 * controller is an AS 300 series unit. It then builds an IiotFileInfo addressed by slave ID,
 * module group and the function-card slot constant, carrying the card's checksum and a password
 * callback. It packs an IoT zip and an OPC UA zip and sends both in one download. Status and
 * errors are reported through Information, which is cleared at each start.
 */
using System;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings;

using Message = SolsaVel.Language.Message;

using As300Series = SolsaVel.Communication.AsSeries.As300Series;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.FunctionCard_AsFFTP01
{
    internal class ViewControllerDownload : ViewControllerBase
    {
        private readonly AsFFTP01 _asFFTP01;

        public ViewControllerDownload(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            ModuleBase master = ActionDelegates.GetNodeOperator(_nodeId).GetMainModuleBase();
            _asFFTP01 = master.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
            // The card lookup may yield null; GroupText is then null and InitializeDownload adds
            // no subtask, so the list stays empty.
            GroupText = _asFFTP01?.ToString();
            AllowSelect = true;
            ActionText = UserInterface.Download;
            // GetViewModelList adds the subtask before wrapping, so calling it a second time would
            // register a duplicate download subtask.
            VM_ModelList = GetViewModelList();

            // The zip failure paths append to Information with +=, so clearing it at start keeps
            // text from an earlier run out of the new result.
            TaskItem.OnStart += TaskItem_OnStart;
        }

        public static string Caption => UserInterface.Download;

        public override object GetViewModelList()
        {
            InitializeDownload();
            var vmModels = new BindingListEx<VM_Model>();
            foreach (var subTask in TaskItem.TaskSubItemList)
            {
                var model = new VM_Model(subTask);
                vmModels.Add(model);
            }

            return vmModels;
        }

        private void InitializeDownload()
        {
            if (_asFFTP01 == null)
            {
                return;
            }

            var subTask = new TaskSubItem(UserInterface.Download, IotDownload);
            TaskItem.TaskSubItemList.Add(subTask);
        }

        private void TaskItem_OnStart()
        {
            Information = string.Empty;
        }

        private bool AskLoginPassword()
        {
            // The card's stored password is offered as the default; on OK the new one is kept on
            // the card, and on cancel the stored password is left unchanged and false is returned.
            var result = MyPasswordRequest.ShowDialogAskPassword(_asFFTP01.Password, out string lPassword);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                _asFFTP01.Password = lPassword;
                return true;
            }

            return false;
        }

        private bool IotDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var operatorAS = ActionDelegates.GetNodeOperatorAS(_nodeId);
            var as300series = operatorAS.GetAsSeriesBusinessLogic() as As300Series;

            if (as300series == null)
            {
                Information = "AS-FFTP01 function card supported by AS 300 series only";
                return false;
            }

            var intf = operatorAS.GetAsStructureScan(operatorAS.GetMainModuleBase());
            var lConnId = (short)operatorAS.ConnectorSetting.SlaveID;
            var lGroup = 0;
            var lIndex = 0;
            var mainModule = operatorAS.GetMainModuleBase();
            // Only the group is used below, as the module address given to IiotFileInfo together
            // with the connector's slave ID.
            operatorAS.GetModuleLocation(mainModule, out lGroup, out lIndex);

            var iotFileInfo = new IiotFileInfo(lConnId, lGroup, As300Series.FUNCTION_CARD_2_SID)
            {
                Checksum = _asFFTP01.CalculateChecksum()
            };
            // The getter reads the card's current password, so a password confirmed in
            // AskLoginPassword is what the file info sees afterwards.
            iotFileInfo.SetupLoginPasswordEventHandler(AskLoginPassword, () => _asFFTP01.Password);

            // The IoT zip is built first and the OPC UA zip second; either failure ends the task
            // before anything is sent to the device.
            var iotZipResult = IndustrialInternetOfThingsFactory.GetFtpMqttLogZip(_asFFTP01);
            if (!iotZipResult.Result)
            {
                Information += iotZipResult.ErrorMessage;
                return false;
            }

            iotFileInfo.AddFileInfo(FileInfoType.Iot, iotZipResult.ReturnValue.Item1, iotZipResult.ReturnValue.Item2);
            var opcuaZipResult = IndustrialInternetOfThingsFactory.GetOpcuaZip(_asFFTP01);
            if (!opcuaZipResult.Result)
            {
                Information += opcuaZipResult.ErrorMessage;
                return false;
            }

            iotFileInfo.AddFileInfo(FileInfoType.Opcua, opcuaZipResult.ReturnValue.Item1, opcuaZipResult.ReturnValue.Item2);

            var result = as300series.AsFFTP01FileDownload(intf, progressNotify, isTaskCanceled, iotFileInfo);
            if (!result.Result)
            {
                Information = result.ErrorMessage;
                return false;
            }

            // A successful download can still carry a message, which is shown in place of the
            // finished text while the task reports success.
            if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                Information = result.ErrorMessage;
            }
            else
            {
                Information = Common.Finished;
            }

            return true;
        }
    }
}
