/*
 * Defines the contract for the per-series diagnosis controllers that the diagnosis control creates
 * in Redraw, one subclass for AS devices and one for AH devices. The control binds
 * GetViewModelList to its tree list, enables the clear button from CanSendClearLogRequest, and
 * forwards refresh, clear and visibility checks. The generic layer keeps the rows in a BindingList
 * of the series' row type.
 */
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.ComponentModel;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode
{
    public sealed partial class UserControl_Diagnosis
    {
        /// <summary>
        /// Base of the device series specific diagnosis controllers.
        /// 各設備系列診斷控制器的基底
        /// </summary>
        internal abstract class ViewController
        {
            public ViewController(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase)
            {
                _nodeInfoShell = nodeInfoShell;
                _nodeId = nodeId;
                _moduleBase = moduleBase;
            }

            protected NodeInfoShell _nodeInfoShell { get; }

            protected Guid _nodeId { get; }

            protected ModuleBase _moduleBase { get; }

            public abstract bool CanSendClearLogRequest { get; }

            public abstract object GetViewModelList();

            public abstract void RefreshErrorLog();

            public abstract void ClearErrorLog();

            public abstract bool IsVisible();

            /// <summary>
            /// Subclasses call this at the start of refresh and clear to fetch the series
            /// communication object before using it.
            /// </summary>
            protected abstract void InitializeBusinessLogic();
        }

        internal abstract class GenericViewController<T> : ViewController
        {
            public GenericViewController(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase)
                : base(nodeInfoShell, nodeId, moduleBase)
            {
            }

            /// <summary>
            /// A BindingList raises list-change events, so the tree bound to it follows each Clear
            /// and Add.
            /// </summary>
            public BindingList<T> ViewModelList { get; protected set; }

            /// <summary>
            /// Returned as object so that the control can assign it to DataSource without knowing
            /// the row type.
            /// </summary>
            public override object GetViewModelList()
            {
                return ViewModelList;
            }
        }
    }
}
