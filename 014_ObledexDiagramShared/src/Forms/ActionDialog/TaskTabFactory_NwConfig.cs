/*
 * Maps each protocol type to a registered delegate that builds a task group and its
 * network-configuration tabs for a node on a given network. RegisterGetMethod fills a shared
 * static dictionary, and Get dispatches on the protocol type the caller supplies. Registration
 * must therefore happen before Get.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    public static class TaskTabFactory_NwConfig
    {
        private static readonly Dictionary<ProtocolType, TaskGroupGenerationDelegate> _taskGroupGeneratingMethods = new Dictionary<ProtocolType, TaskGroupGenerationDelegate>();

        public delegate (TaskGroup taskGroup, IList<TabStuffNwConfig>) TaskGroupGenerationDelegate(ActionDialogDelegates actionDelegate, Guid nodeId, Guid networkId, CommunicationAction barAction);

        /// <summary>
        /// Pairs a tab caption with any XtraUserControl and the task item that tab belongs to.
        /// </summary>
        public class TabStuffNwConfig
        {
            #region Ctor

            public TabStuffNwConfig(string caption, XtraUserControl userControl, TaskItem task)
            {
                Caption = caption;
                UserControl = userControl;
                Task = task;
            }

            #endregion Ctor

            #region Public Prop

            public string Caption { get; }
            public XtraUserControl UserControl { get; }
            public TaskItem Task { get; }

            #endregion Public Prop
        }

        public static void RegisterGetMethod(SolsaVel.Define.Enum.ProtocolType type, TaskGroupGenerationDelegate getMethod)
        {
            // Only the first delegate for a protocol is kept, and repeated registrations return
            // without replacing it.
            if (_taskGroupGeneratingMethods.ContainsKey(type)) { return; }
            _taskGroupGeneratingMethods.Add(type, getMethod);
        }

        /// <summary>
        /// Get task group and tabs based on protocol type
        /// </summary>
        /// <exception cref="NotImplementedException">protocolType is not registered</exception>
        public static (TaskGroup taskGroup, IList<TabStuffNwConfig>) Get(ProtocolType protocolType, ActionDialogDelegates actionDelegate, Guid nodeId, Guid networkId, CommunicationAction barAction)
        {
            // Unlike the hardware factory, this lookup key is taken from the caller rather than
            // read from the node.
            if (_taskGroupGeneratingMethods.ContainsKey(protocolType))
            {
                return _taskGroupGeneratingMethods[protocolType](actionDelegate, nodeId, networkId, barAction);
            }
            throw new NotImplementedException();
        }
    }
}
