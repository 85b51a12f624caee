/*
 * Maps each device type to a registered delegate that builds a task group and its
 * hardware-configuration tabs for a node. Registration fills a shared static dictionary, and Get
 * later reads the node's device type and calls the matching delegate. Each type must therefore be
 * registered before the dialog asks for it.
 */
using System;
using System.Collections.Generic;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    public static class TaskGroupFactory_Hwconfig
    {
        private static readonly Dictionary<DeviceType, TaskGroupGenerationDelegate> _taskGroupGeneratingMethods = new Dictionary<DeviceType, TaskGroupGenerationDelegate>();

        public delegate (TaskGroup taskGroup, IList< TabStuffHwconfig>)TaskGroupGenerationDelegate(ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction);

        /// <summary>
        /// Pairs a tab caption with its general action-tab control and the task item that tab
        /// shows.
        /// </summary>
        public class TabStuffHwconfig
        {
            #region Ctor

            public TabStuffHwconfig(string caption, UserControl_ActionTab_General userControl, TaskItem task)
            {
                Caption = caption;
                UserControl = userControl;
                Task = task;
            }
            #endregion Ctor

            #region Public Prop

            public string Caption { get; }
            public UserControl_ActionTab_General UserControl { get; }
            public TaskItem Task { get; }

            #endregion Public Prop
        }

        public static void RegisterGetMethod(DeviceType type, TaskGroupGenerationDelegate getMethod)
        {
            // The first delegate registered for a type wins, and later registrations for the same
            // type are silently ignored.
            if (_taskGroupGeneratingMethods.ContainsKey(type)) { return; }
            _taskGroupGeneratingMethods.Add(type, getMethod);
        }

        internal static (TaskGroup taskGroup, IList <TabStuffHwconfig>) Get(ActionDialogDelegates actionDelegate, Guid nodeId, CommunicationAction barAction)
        {
            ModuleBase node = actionDelegate.GetNodeOperator(nodeId).GetMainModuleBase();
            _ = node.IsMainModule;
            // The device type comes from the main module's field bus hardware configuration, not
            // from the node id itself.
            DeviceType deviceType = node.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;

            if (_taskGroupGeneratingMethods.ContainsKey(deviceType))
            {
                return _taskGroupGeneratingMethods[deviceType](actionDelegate, nodeId, barAction);
            }

            throw new NotImplementedException();
        }
    }
}
