// Adapted from 009 (UserControl_ECAT_NetworkView.Redraw.cs): only the members 098's own partials lack; bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Diagram;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    // The init, selection, edit/communication click and redraw members that the other files of
    // this view call (the same members as the DranoVel EtherCAT view's .3 file).
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {















        private bool Upload_Download_Scan_ClickEvent(CommunicationAction action, bool alwaysReturnTrue)
        {
            if (UiState != UiState.Online)
                return false;

            var masterNode = Network.MasterNode;
            if (masterNode.IsMasterModuleExists == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.EcatUnknownMasterDevice, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }

            // A network that fails to compile is never downloaded.
            if (action == CommunicationAction.Download)
            {
                var compileResult = Network.Compile();
                if (compileResult.Result == false)
                {
                    MyRestrictMessageBox.ShowDialog(compileResult.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }

            var dialogResult = RaiseNotify_OpenActionDialog(new ActionDialogEventArgs
            {
                NodeId = masterNode.Id,
                NetworkId = Network.Id,
                BarAction = action,
                ProtocolType = ProtocolType,
                TaskTab = ActionDialogTaskTab.Process,
            });
            return alwaysReturnTrue || dialogResult == DialogResult.OK;
        }




        public event Action<ShowDeviceViewEventArgs, bool, EditAreaInnerTab> Notify_ShowDeviceView;

        /// <summary>
        /// Collects the ports that the node pressed on (through its port or its non-fixed
        /// hot-connect header) may be reconnected to: they are highlighted and put into the 2-D
        /// tree that the mouse move snaps the connector to.
        /// </summary>
        private void SetAvailablePortTreeAndList(DiagramItem startItem, Guid nodeId)
        {
            ClearAvailablePort();
            _chosenPortList.Clear();
            foreach (var connectTo in Network.GetAvailableReconnectPortList(nodeId))
            {
                var port = GetDiagramShapePortByNodeIdAndPortType(connectTo.Node.Id, connectTo.Port);
                if (port == null || port == startItem)
                    continue;
                _chosenPortList.Add(port);
                var position = port.DiagramPosition();
                _availablePinTree.Add(new[] { (float)position.X, (float)position.Y }, port);
            }
            ShowAvailablePort();
        }
    }
}
