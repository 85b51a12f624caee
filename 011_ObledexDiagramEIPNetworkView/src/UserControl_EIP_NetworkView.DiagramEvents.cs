/*
 * Handles diagram canvas events for the EtherNet/IP network view. It turns the selected diagram
 * item into a focused building block or network bus, paints selection borders and the background,
 * supplies tooltips, and refuses network connectors offered through the adding-item event;
 * connectors are instead placed from code as vertical lines between a port and its bus. Lookup
 * helpers walk the diagram item tree (node groups, nodes, node areas, modules, logic port areas,
 * ports) to find items by id. Upload, download and scan all pass the same checks before the action
 * dialog opens: online state, EtherNet/IP on the first communication module, no simulator, and a
 * Commgr Ethernet driver.
 */
using ConnectorType = SolsaVel.Common.Communication.ConnectorSource.ConnectorType;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;

using MoreLinq;

using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.EIP.NetworkView;

public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
{
	/// <summary>
	/// Adds a vertical connector whose ends both sit at the port's horizontal centre, and does
	/// nothing if a connector with this id is already on the canvas, so repeated calls leave one
	/// item. For Scanner or Adapter ports the line runs from the port's bottom edge to the bus's
	/// top Y; for other ports it runs from the port's top edge to the bus's bottom edge. Example: a
	/// Scanner port at (100,40) sized 20x10 with the bus at Y=200 gives begin (110,50) and end
	/// (110,200).
	/// </summary>
	private void AddConnectorToCanvas(DiagramShape_LogicPort startPort, DiagramContainer_NetworkBus networkBus, Guid connectorId, bool isDashConnection = false)
	{
		System.Windows.Point diagramPosition = startPort.DiagramPosition();
		System.Windows.Point diagramPosition2 = networkBus.GetNetworkBus().DiagramPosition();
		if (!diagramControl.Items.OfType<DiagramConnector_NetworkConnector>().Any((DiagramConnector_NetworkConnector x) => x.Id == connectorId))
		{
			DiagramConnector_NetworkConnector diagramConnector_NetworkConnector = new DiagramConnector_NetworkConnector(connectorId);
			if ((startPort.GroupLocation == DiagramContainer_NodeGroup.NodeGroupRole.Scanner) || (startPort.GroupLocation == DiagramContainer_NodeGroup.NodeGroupRole.Adapter))
			{
				diagramConnector_NetworkConnector.BeginPoint = new DevExpress.Utils.PointFloat((float)diagramPosition.X + ((DiagramItem)startPort).Width / 2f, (float)diagramPosition.Y + ((DiagramItem)startPort).Height);
				diagramConnector_NetworkConnector.EndPoint = new DevExpress.Utils.PointFloat((float)diagramPosition.X + ((DiagramItem)startPort).Width / 2f, (float)diagramPosition2.Y);
			}
			else
			{
				diagramConnector_NetworkConnector.BeginPoint = new DevExpress.Utils.PointFloat((float)diagramPosition.X + ((DiagramItem)startPort).Width / 2f, (float)diagramPosition.Y);
				diagramConnector_NetworkConnector.EndPoint = new DevExpress.Utils.PointFloat((float)diagramPosition.X + ((DiagramItem)startPort).Width / 2f, (float)diagramPosition2.Y + ((DiagramItem)networkBus.GetNetworkBus()).Height);
			}
			diagramConnector_NetworkConnector.SetDashConnector(isDashConnection);
			diagramControl.Items.Add(diagramConnector_NetworkConnector);
		}
	}

	/// <summary>
	/// With no primary selection, focus is cleared. Otherwise focus follows the item, and the view
	/// is centred on it unless the item is the diagram root.
	/// </summary>
	private void DiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
	{
		DiagramItem primarySelection = diagramControl.PrimarySelection;
		if (primarySelection == null)
		{
			UpdateFocus(null, true);
			return;
		}
		UpdateFocusByDiagramItem(primarySelection);
		if (!(primarySelection is DiagramRoot))
		{
			diagramControl.BringSelectionIntoView(BringIntoViewMode.Center);
		}
	}

	/// <summary>
	/// The type tests run in order and the first match wins, so their order decides which focus a
	/// given item produces. CurrentFocusNetworkBusId is cleared first and set again only by the two
	/// bus branches; selecting a connector notifies its bus but leaves the id null.
	/// </summary>
	private void UpdateFocusByDiagramItem(DiagramItem item)
	{
		CurrentFocusNetworkBusId = null;
		DiagramContainer_NodeArea diagramContainer_NodeArea = item as DiagramContainer_NodeArea;
		if (diagramContainer_NodeArea != null)
		{
			UpdateFocus(new BuildingBlock
			{
				NodeId = diagramContainer_NodeArea.NodeId,
				ModuleId = diagramContainer_NodeArea.MainModuleId,
				Protocol = ProtocolType.EtherNetIp
			}, true);
			return;
		}
		DiagramContainer_Module diagramContainer_Module = item as DiagramContainer_Module;
		if (diagramContainer_Module != null)
		{
			UpdateFocus(new BuildingBlock
			{
				NodeId = diagramContainer_Module.NodeId,
				ModuleId = diagramContainer_Module.ModuleId,
				Protocol = ProtocolType.EtherNetIp
			}, true);
			return;
		}
		DiagramShape_LogicPort diagramShape_LogicPort = item as DiagramShape_LogicPort;
		if (diagramShape_LogicPort != null)
		{
			UpdateFocus(new BuildingBlock
			{
				NodeId = diagramShape_LogicPort.BuildingBlock.NodeId,
				ModuleId = diagramShape_LogicPort.BuildingBlock.ModuleId,
				Protocol = ProtocolType.EtherNetIp
			}, true);
			return;
		}
		DiagramShape_NetworkBus diagramShape_NetworkBus = item as DiagramShape_NetworkBus;
		if (diagramShape_NetworkBus != null)
		{
			UpdateFocus(null, true);
			Notify_NetworkBus_UpdateFocus(diagramShape_NetworkBus.Id);
			CurrentFocusNetworkBusId = diagramShape_NetworkBus.Id;
			return;
		}
		// Catches any item whose parent is a bus container and that no earlier test matched, and
		// treats it as a focus on that bus.
		DiagramContainer_NetworkBus diagramContainer_NetworkBus = item.ParentItem as DiagramContainer_NetworkBus;
		if (diagramContainer_NetworkBus != null)
		{
			UpdateFocus(null, true);
			Notify_NetworkBus_UpdateFocus(diagramContainer_NetworkBus.Id);
			CurrentFocusNetworkBusId = diagramContainer_NetworkBus.Id;
			return;
		}
		DiagramConnector_NetworkConnector diagramConnector_NetworkConnector = item as DiagramConnector_NetworkConnector;
		if (diagramConnector_NetworkConnector != null)
		{
			UpdateFocus(null, true);
			// The connector's own id is a connection id, so the bus to notify is looked up through
			// the network model.
			Notify_NetworkBus_UpdateFocus(((NetworkBusType)_network).GetNetworkBusIdByConnectionId(diagramConnector_NetworkConnector.Id));
			return;
		}
		DiagramContainer_Module_As diagramContainer_Module_As = item as DiagramContainer_Module_As;
		if (diagramContainer_Module_As != null)
		{
			// AS modules also carry a rack id and are tagged with the AS protocol rather than
			// EtherNet/IP.
			UpdateFocus(new BuildingBlock
			{
				NodeId = diagramContainer_Module_As.NodeId,
				RackId = diagramContainer_Module_As.RackId,
				ModuleId = diagramContainer_Module_As.ModuleId,
				Protocol = ProtocolType.AS
			}, true);
			return;
		}
		// A plain label focuses the main module of its node area; a label with any other parent
		// falls through to the later checks.
		if (item is DiagramShape_Label)
		{
			DiagramContainer_NodeArea diagramContainer_NodeArea2 = item.ParentItem as DiagramContainer_NodeArea;
			if (diagramContainer_NodeArea2 != null)
			{
				UpdateFocus(new BuildingBlock
				{
					NodeId = diagramContainer_NodeArea2.NodeId,
					ModuleId = diagramContainer_NodeArea2.MainModuleId,
					Protocol = ProtocolType.EtherNetIp
				}, true);
				return;
			}
		}
		DiagramShape_IpLabel diagramShape_IpLabel = item as DiagramShape_IpLabel;
		// IP labels move focus only when they are editable; other IP labels end in the cleared
		// focus below.
		if (diagramShape_IpLabel != null && diagramShape_IpLabel.CanEditLabel)
		{
			UpdateFocus(new BuildingBlock
			{
				NodeId = diagramShape_IpLabel.NodeId,
				ModuleId = diagramShape_IpLabel.ModuleId,
				Protocol = ProtocolType.EtherNetIp
			}, true);
			return;
		}
		UpdateFocus(null, true);
	}

	private void DiagramControl_CustomDrawItem(object sender, CustomDrawItemEventArgs e)
	{
		// Selected items are drawn by the default routine with the skin's selection border, and
		// Handled keeps the control from drawing them a second time. Unselected items are left to
		// the control.
		if (e.Item.IsSelected)
		{
			e.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
			e.DefaultDraw(CustomDrawItemMode.All);
			e.Handled = true;
		}
	}

	/// <summary>
	/// Walks node groups, then nodes, then the modules in each node area, then the first logic port
	/// area of each module. First() throws if a module has no logic port area, so every module must
	/// contain one.
	/// </summary>
	private IEnumerable<DiagramShape_LogicPort> GetAllDiagramPorts()
	{
		List<DiagramShape_LogicPort> list = new List<DiagramShape_LogicPort>();
		foreach (DiagramContainer_NodeGroup item in diagramControl.Items.OfType<DiagramContainer_NodeGroup>())
		{
			foreach (DiagramContainer_Node item2 in item.Items.OfType<DiagramContainer_Node>())
			{
				foreach (DiagramContainer_Module item3 in item2.GetNodeArea().Items.OfType<DiagramContainer_Module>())
				{
					foreach (DiagramShape_LogicPort item4 in item3.Items.OfType<DiagramContainer_LogicPortArea>().First().Items.OfType<DiagramShape_LogicPort>())
					{
						list.Add(item4);
					}
				}
			}
		}
		return list;
	}

	private void DiagramControl_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
	{
		// Refuses network connectors offered through this event, so users cannot draw them;
		// AddConnectorToCanvas adds connectors straight to Items.
		if (e.Item is DiagramConnector_NetworkConnector)
		{
			e.Cancel = true;
		}
	}

	private void ToolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
	{
		// Joins the fourth element of each IP entry with newlines and adds no trailing newline,
		// e.g. entries "a" and "b" give "a\nb". It returns null when the area has tooltips turned
		// off.
		DevExpress.Utils.ToolTipControlInfo ShowIpAreaToolTip(DiagramContainer_IpArea ipArea)
		{
			if (ipArea.IsEnableToolTip)
			{
				IList<(Guid, Guid, int, string)> nodeAllIpList = ipArea.GetNodeAllIpList();
				string text = string.Empty;
				for (int i = 0; i < nodeAllIpList.Count; i++)
				{
					text += nodeAllIpList[i].Item4;
					if (i != nodeAllIpList.Count - 1)
					{
						text += "\n";
					}
				}
				return new DevExpress.Utils.ToolTipControlInfo(ipArea, text);
			}
			return null;
		}

		DevExpress.Utils.ToolTipControlInfo toolTipControlInfo = null;
		DiagramItem diagramItem = diagramControl.CalcHitItem(e.ControlMousePosition);
		DiagramImage_Icon diagramImage_Icon = diagramItem as DiagramImage_Icon;
		if (diagramImage_Icon != null)
		{
			toolTipControlInfo = new DevExpress.Utils.ToolTipControlInfo(diagramImage_Icon, diagramImage_Icon.ErrorMessage);
		}
		else
		{
			DiagramShape_Label diagramShape_Label = diagramItem as DiagramShape_Label;
			if (diagramShape_Label != null)
			{
				if (diagramShape_Label.IsTextTooLong)
				{
					toolTipControlInfo = new DevExpress.Utils.ToolTipControlInfo(diagramShape_Label, diagramShape_Label.OriginalText);
				}
			}
			else
			{
				DiagramShape_IpLabel diagramShape_IpLabel = diagramItem as DiagramShape_IpLabel;
				if (diagramShape_IpLabel != null)
				{
					toolTipControlInfo = ShowIpAreaToolTip(diagramShape_IpLabel.ParentItem as DiagramContainer_IpArea);
				}
				else
				{
					DiagramContainer_IpArea diagramContainer_IpArea = diagramItem as DiagramContainer_IpArea;
					if (diagramContainer_IpArea != null)
					{
						toolTipControlInfo = ShowIpAreaToolTip(diagramContainer_IpArea);
					}
				}
			}
		}
		// e.Info is set only when some item supplied a tooltip and is otherwise left as it came
		// in.
		if (toolTipControlInfo != null)
		{
			e.Info = toolTipControlInfo;
		}
	}

	private DiagramConnector_NetworkConnector GetConnectorNetworkConnectorByConnectorId(Guid networkConnectorId)
	{
		return diagramControl.Items.OfType<DiagramConnector_NetworkConnector>().FirstOrDefault((DiagramConnector_NetworkConnector x) => x.Id == networkConnectorId);
	}

	private DiagramContainer_NetworkBus GetContainerNetworkBusByBusId(Guid busId)
	{
		// Requires a network bus group on the canvas, because the result of
		// GetContainerNetworkGroup is used without a null check. It returns null when no bus has
		// this id.
		return GetContainerNetworkGroup().Items.OfType<DiagramContainer_NetworkBus>().FirstOrDefault((DiagramContainer_NetworkBus x) => x.Id == busId);
	}

	private DiagramContainer_NetworkBusGroup GetContainerNetworkGroup()
	{
		return diagramControl.Items.OfType<DiagramContainer_NetworkBusGroup>().FirstOrDefault();
	}

	private DiagramContainer_NodeGroup GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole groupRole)
	{
		return diagramControl.Items.OfType<DiagramContainer_NodeGroup>().FirstOrDefault((DiagramContainer_NodeGroup x) => x.GroupRole == groupRole);
	}

	/// <summary>
	/// Searches node groups in canvas order and returns the first node with a matching id, or null.
	/// </summary>
	private DiagramContainer_Node GetContainerNodeByNodeId(Guid nodeId)
	{
		foreach (DiagramContainer_NodeGroup item in diagramControl.Items.OfType<DiagramContainer_NodeGroup>())
		{
			DiagramContainer_Node diagramContainer_Node = item.Items.OfType<DiagramContainer_Node>().FirstOrDefault((DiagramContainer_Node x) => x.NodeId == nodeId);
			if (diagramContainer_Node != null)
			{
				return diagramContainer_Node;
			}
		}
		return null;
	}

	private bool DeleteClickEvent()
	{
		return Delete(true);
	}

	private bool CutClickEvent()
	{
		return Cut(true);
	}

	private bool CopyClickEvent()
	{
		return Copy(true);
	}

	private bool PasteClickEvent()
	{
		return Paste(true);
	}

	private bool UploadClickEvent()
	{
		return Upload_Download_Scan_ClickEvent(CommunicationAction.Upload, checkIsSimulator: true, alwaysReturnTrue: false);
	}

	private bool DownloadClickEvent()
	{
		// The flag becomes true when any port of any master communication module has a data
		// exchange table. The break leaves only the inner loop, and the flag stays set.
		bool flag = false;
		foreach (ModuleBase item in _network.MasterNode.CommunicationModuleBaseList)
		{
			for (int i = 0; i < item.FieldBus.EtherNetIp.PortList.Count<PortEtherNetIp>(); i++)
			{
				PortEtherNetIp port = item.FieldBus.EtherNetIp.PortList.ToList()[i];
				if (item.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault((IDataExchangeTable x) => x.PortId == port.Id) != null)
				{
					flag = true;
					break;
				}
			}
		}
		// With no data exchange table, download still goes ahead if some adapter node's first
		// module has an EDS that supports parameter backup; otherwise a warning is shown and the
		// command reports failure.
		if (!flag && !_network.AdapterNodes.Any((NodeInfo_EIP_Slave x) => x.AllModuleBaseList.Any() && EdsReader.IsSupportParameterBackup(x.AllModuleBaseList.First().FieldBus.EtherNetIp.EdsInfo)))
		{
			MyRestrictMessageBox.ShowDialog(Message.EIP_Download_NoTasksToPerform, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			return false;
		}
		// Once the checks pass, download reports success even if the action dialog is not closed
		// with OK.
		return Upload_Download_Scan_ClickEvent(CommunicationAction.Download, checkIsSimulator: true, alwaysReturnTrue: true);
	}

	private bool ScanClickEvent()
	{
		return Upload_Download_Scan_ClickEvent(CommunicationAction.Scan, checkIsSimulator: true, alwaysReturnTrue: false);
	}

	/// <summary>
	/// Returns false at the first failed check: not online, no EtherNet/IP on the first
	/// communication module (the list must not be empty), simulator connection when
	/// checkIsSimulator is set, or a failed driver check. Otherwise it opens the action dialog on
	/// the data exchange tab. The result is true when alwaysReturnTrue is set or the dialog returns
	/// OK.
	/// </summary>
	private bool Upload_Download_Scan_ClickEvent(CommunicationAction action, bool checkIsSimulator, bool alwaysReturnTrue)
	{
		if (UiState != UiState.Online)
		{
			return false;
		}
		NodeInfo_EIP_Master masterNode = _network.MasterNode;
		if (masterNode.CommunicationModuleBaseList[0].FieldBus.EtherNetIp == null)
		{
			Log.Write(Level.Error, "Master node does not support EtherNet/IP field bus");
			return false;
		}
		if (checkIsSimulator && masterNode.ConnectorSetting.IsSimulator)
		{
			Log.Write(Level.Error, Message.SimulatorNotSupport);
			return false;
		}
		if (!CheckIsEthernetDriver())
		{
			return false;
		}
		DialogResult dialogResult = RaiseNotify_OpenActionDialog(new ActionDialogEventArgs
		{
			NodeId = masterNode.Id,
			NetworkId = _network.Id,
			BarAction = action,
			ProtocolType = ProtocolType,
			TaskTab = ActionDialogTaskTab.DataExchange
		});
		return alwaysReturnTrue || dialogResult == DialogResult.OK;
	}

	private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
	{
		// Fills the full drawing bounds with the skin's back colour on each background paint.
		e.GraphicsCache.FillRectangle(new SolidBrush(AutoColorDefine.FromSkin.BACKCOLOR), e.TotalBounds);
	}

	private bool CheckIsEthernetDriver()
	{
		// Two checks in order: the data source must be a Commgr source (logged as a warning), and
		// that source's driver must be an Ethernet driver (logged as an error).
		ConnectorSetting connectorSetting = _network.MasterNode.ConnectorSetting;
		if (!(connectorSetting.DataSource is CommgrConnectorSource))
		{
			string message = string.Format(Message.ExternalSoftRequiresCommgrSetting, ProtocolType.GetDisplayName());
			Log.Write(Level.Warn, message);
			return false;
		}
		if (connectorSetting.DataSource is CommgrConnectorSource commgrConnectorSource && !CommgrSetInfo.IsEthernetDriver(commgrConnectorSource.DriverName))
		{
			Log.Write(Level.Error, Message.SelectEthernetDriverToCommunication);
			return false;
		}
		return true;
	}

	private void BarCheckPointTool_CheckedChanged(object sender, ItemClickEventArgs e)
	{
		// Toggling the check tool sets the active tool back to whatever GetDefaultActiveTool
		// returns.
		diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
	}

	private void BarButtonItem_ShowTagPage_ItemClick(object sender, ItemClickEventArgs e)
	{
		// Asks listeners to show the tag page for this view's station.
		RaiseNotify_ShowTagPage(new ShowPLCTagViewEventArgs(base.StationId));
	}
}
