using System;
using System.Collections.Generic;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using TaskModel = Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs
{
    /// <summary>
    /// The function-card tabs of an AS controller in the action dialog: the AS-FFTP01 card's
    /// upload. Register is called once at start (209 HWCONFIG) so the generator is known.
    /// </summary>
    public static class TaskTabFactory_FunctionCard
    {
        static TaskTabFactory_FunctionCard()
        {
            TaskTabFactory_FunctionCardConfig.RegisterGetMethod(DeviceType.AS, Get);
        }

        public static void Register()
        {
        }

        public static (TaskModel.TaskGroup, IList<TaskTabFactory_FunctionCardConfig.TabStuffFunctionCard>)
            Get(ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction, FunctionCardSlotType functionCardSlotType)
        {
            var taskGroup = new TaskModel.TaskGroup(functionCardSlotType.GetDisplayName());
            var tabs = new List<TaskTabFactory_FunctionCardConfig.TabStuffFunctionCard>();

            if (functionCardSlotType == FunctionCardSlotType.FC_AS_FFTP01 && barAction == CommunicationAction.Upload)
            {
                var upload = new TaskModel.TaskItem(FunctionCard_AsFFTP01.ViewControllerUpload.Caption, TaskModel.CommunicateType.Upload);
                tabs.Add(new TaskTabFactory_FunctionCardConfig.TabStuffFunctionCard(FunctionCard_AsFFTP01.ViewControllerUpload.Caption,
                    new FunctionCard_AsFFTP01.ActionTab_Upload_UC(new FunctionCard_AsFFTP01.ViewControllerUpload(nodeId, upload, actionDelegate)), upload));
                taskGroup.TaskItemList.Add(upload);
            }

            return (taskGroup, tabs);
        }
    }
}
