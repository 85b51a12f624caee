/*
 * Builds the task group and function card tabs for a node's action dialog by looking up a
 * generator for the device type, which must be registered first. Get resolves the node's main
 * module, reads its device type and its function card slot type, and passes these to the matching
 * generator along with the caller's arguments.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    public static class TaskTabFactory_FunctionCardConfig
    {
        /// <summary>
        /// Static, so registrations are shared for the life of the process; holds one generator per
        /// device type.
        /// </summary>
        private static readonly Dictionary<DeviceType, TaskGroupGenerationDelegate> _taskGroupGeneratingMethods = new Dictionary<DeviceType, TaskGroupGenerationDelegate>();

        public static void RegisterGetMethod(DeviceType type, TaskGroupGenerationDelegate getMethod)
        {
            // A second registration for the same type is ignored, so the first generator stays.
            if (_taskGroupGeneratingMethods.ContainsKey(type))
            {
                return;
            }
            _taskGroupGeneratingMethods.Add(type, getMethod);
        }

        internal static (TaskGroup taskGrp, IList<TabStuffFunctionCard> upCardTaskTabs) Get(ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction)
        {
            var nodeOperator = actionDelegate.GetNodeOperator(nodeId);
            var mainModule = nodeOperator.GetMainModuleBase();
            var isCpuModule = mainModule.IsMainModule;

            var deviceType = mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            var functionCardBox = mainModule.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox;
            // Stays None when the module has no function card box.
            FunctionCardSlotType functionCardSlotType = FunctionCardSlotType.None;
            if (functionCardBox.Type != FunctionCardBoxType.None)
            {
                // Takes the slot with the highest PhysicalPortId; with ports 1 and 3, the type of
                // the port 3 slot is used. Last throws if the slot list is empty.
                functionCardSlotType = functionCardBox.FunctionCardSlotList.OrderBy(x => x.PhysicalPortId).Last().Type;
            }

            if (_taskGroupGeneratingMethods.ContainsKey(deviceType))
            {
                return _taskGroupGeneratingMethods[deviceType](actionDelegate, nodeId, barAction, functionCardSlotType);
            }

            // Reached when no generator was registered for the device type.
            throw new NotImplementedException();
        }

        public delegate (TaskGroup taskGrp, IList<TabStuffFunctionCard> upCardTaskTabs) TaskGroupGenerationDelegate(
            ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction, FunctionCardSlotType functionCardSlotType);

        public class TabStuffFunctionCard
        {
            internal TabStuffFunctionCard(string caption, XtraUserControl userControl, TaskItem task)
            {
                Caption = caption;
                UserControl = userControl;
                Task = task;
            }

            public string Caption { get; }
            public XtraUserControl UserControl { get; }
            public TaskItem Task { get; }
        }
    }
}
