/*
 * Copies a device's CANopen slave settings or EIP parameters onto another node, draws the dotted
 * horizontal network lines, and handles port connectors being dragged and items being moved in the
 * diagram. Default lines sit at a Y of 330 plus the line number times HORIZONTAL_LINES_SPACE, and
 * defaultLines maps each such Y to the line's Uid. The connection-changing handler uses that map
 * to decide which line a connector end was dropped on. Creating a line pushes every field device,
 * as chosen by GetCurrentFieldDevices, down by one spacing. A drop that leaves no dotted connector
 * creates a new one, and reconnections update the device's connection list, the line models and
 * the data exchange events raised here.
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    #region Using directives
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
    using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.DevExpressExtention.Diagram;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using DevExpress.Diagram.Core;
    using DevExpress.Xpf.Diagram;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Media;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;
    #endregion Using directives

    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        private void CopyPasteCANopenInformation(NetworkNodeInfo devModel)
        {
            // Nothing is copied when there is no CANopen network data or the source is the CANopen
            // master; only slave settings are pasted.
            if (CANopenNetworkInfos == null || devModel.DeviceId == this.CANopenMasterNodeId)
                return;

            CANopenSlave destCANopenSlaveDev = null;
            // The whole master and slave configuration is written to XML and placed on the
            // clipboard with the source DeviceId as the data format, then read back and parsed, so
            // the slave picked below comes from the serialized text.
            XElement destXE1 = fileFormatRepositoy.AppendCANopenXML(CANopenNetworkInfos.Master, CANopenNetworkInfos.Slaves);
            Clipboard.SetData(devModel.DeviceId, destXE1.ToString());

            XElement srcXE2 = XElement.Parse(Clipboard.GetData(devModel.DeviceId).ToString());
            fileFormatRepositoy.LoadCANopenXML(srcXE2, out CANopenMaster _, out List<CANopenSlave> destSlaves);
            // Picks the source's slave by comparing its DeviceId as text; if the source is not
            // among the slaves, or no target device is selected, the method stops without changes.
            destCANopenSlaveDev = destSlaves.FirstOrDefault(x => x.DeviceId.ToString() == devModel.DeviceId);

            if (destCANopenSlaveDev == null || CurSelectedDeviceModel == null)
                return;

            // The copy takes the target's DeviceId, and any slave already stored under that id is
            // removed before the copy is added, so the target has one entry.
            destCANopenSlaveDev.DeviceId = CurSelectedDeviceModel.DeviceId;
            CANopenNetworkInfos.DeleteSlave(destCANopenSlaveDev.DeviceId);
            CANopenNetworkInfos.AddSlave(ref destCANopenSlaveDev);

            // The target keeps its own EDS file name and name: both are read before the copied
            // slave replaces CurCANopenSlave and are written back right after.
            string destEdsFileName = CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.EdsFileName;
            string destName = CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.Name;
            CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave = destCANopenSlaveDev;
            CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.EdsFileName = destEdsFileName;
            CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.Name = destName;

            NetworkNodeInfo src_model = CurSelectedDeviceModel;
            // Uses the first CANopen network info of the target; its Item1 and the copied slave's
            // NodeId are passed on to the parameter settings.
            var curNetworkInfo = NetworkDataAPI.GetNetworkInfoList(CurSelectedDeviceModel, FieldbusType.CANopen).FirstOrDefault();
            UpdateNetworkInfoToParaSetting(src_model, curNetworkInfo.Item1.ToString(), destCANopenSlaveDev.NodeId.ToString(), null);

            // Data exchange is not carried over: if it was on in the copy, it is switched off,
            // both PDO start offsets go back to 0 and every Tx and Rx PDO mapping loses its tag
            // name, so the target does not reuse the source's tags.
            if (CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.EnableDataExchangement)
            {
                CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.EnableDataExchangement = false;
                CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.TxPdoStartOffset = 0;
                foreach (var item in CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.TxPdos)
                {
                    foreach (var pdo in item.PdoMappings)
                    {
                        if (!string.IsNullOrEmpty(pdo.TagName))
                            pdo.TagName = string.Empty;
                    }
                }
                CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.RxPdoStartOffset = 0;
                foreach (var item in CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos.CurCANopenSlave.RxPdos)
                {
                    foreach (var pdo in item.PdoMappings)
                    {
                        if (!string.IsNullOrEmpty(pdo.TagName))
                            pdo.TagName = string.Empty;
                    }
                }
            }

            // Refreshes the target device's CAN table view, looked up by its DeviceId, with the
            // new slave properties and init SDOs.
            var devICP = this.NetworkTableViewModel.DeviceMultiTableViewDict[destCANopenSlaveDev.DeviceId.ToString()].DataContext as DeviceMultiTableViewModel;
            devICP.CANMultiTableVM.SlavePropertyVM.UpdateView(CurSelectedDeviceModel.FieldbusConfigInfoModel.CANopenConfigInfos);
            devICP.CANMultiTableVM.InitSDOVM.UpdateView(destCANopenSlaveDev.InitSdos);
        }

        private void CopyPasteEIPDeviceParameters(string oldDeviceID, string newDeviceID)
        {
            // AppendEIPDeviceParameter fills src_xe with the old device's parameters; nothing
            // happens when it returns null or the new id is null, and the final load is skipped if
            // the new device has no EIP parameter view.
            XElement src_xe = new("EIPDeviceParameter");
            if (AppendEIPDeviceParameter(oldDeviceID, src_xe) is not null && newDeviceID is not null)
            {
                Project_EIPParameter parameter = null;
                Project_EIPParameterGroup pg = new();

                // Only the first ParameterGroup is read, and every descendant element in it, at
                // any depth, becomes one parameter; a missing Id, Name or ModifyValue attribute
                // leaves that field null. Example: a group holding two flat parameter elements
                // yields a list of two.
                if (src_xe.Descendants("ParameterGroup").Count() > 0)
                {
                    foreach (XElement eachxe in src_xe.Descendants("ParameterGroup").FirstOrDefault().Descendants())
                    {
                        parameter = new Project_EIPParameter();
                        parameter.Id = eachxe.Attribute("Id")?.Value;
                        parameter.Name = eachxe.Attribute("Name")?.Value;
                        parameter.ModifyValue = eachxe.Attribute("ModifyValue")?.Value;

                        pg.EIPParameterList.Add(parameter);
                    }
                }

                (NetworkTableViewModel.DeviceMultiTableViewDict[newDeviceID].DataContext as DeviceMultiTableViewModel).EIPMultiTableVM?.DeviceParameterVM?.ParameterLoad(pg);
            }
        }

        /// <summary>
        /// Example: lineno 2 gives Uid NetworkLine_2 and a line from X 120 to
        /// currentNWLineEndPointPositionX at Y 330 + 2 × HORIZONTAL_LINES_SPACE, dashed 10 on 10,
        /// with moving, rerouting and resizing turned off but editing allowed.
        /// </summary>
        protected override void CreateNewDefaultLine(int lineno)
        {
            string connectorUid = string.Format($"NetworkLine_{lineno}");
            DiagramConnectorEx lineConnector = new DiagramConnectorEx
            {
                CustomStyleId = "textLeftStyle",
                Uid = connectorUid,
                CanMove = false,
                CanEdit = true,
                CanChangeRoute = false,
                CanResize = false,
                BeginPoint = new Point(120, 330 + lineno * HORIZONTAL_LINES_SPACE),
                EndPoint = new Point(currentNWLineEndPointPositionX, 330 + lineno * HORIZONTAL_LINES_SPACE),
                EndArrow = null,
                BeginArrowSize = new Size(5, 5),
                EndArrowSize = new Size(5, 5),
                Stroke = NetworkDataAPI.GetDefaultNetworkLineColor(),
                StrokeDashArray = new DoubleCollection() { 10, 10 },
                Type = ConnectorType.Straight
            };
            // The Uid doubles as the automation id, and the mouse handlers are attached before the
            // line joins the diagram items.
            AutomationProperties.SetAutomationId(lineConnector, connectorUid);
            lineConnector.MouseEnter += EachLines_MouseEnter;
            lineConnector.MouseLeave += EachLines_MouseLeave;
            lineConnector.MouseUp += EachLines_MouseUp;
            Items.Add(lineConnector);
            // Registers the line's Y so drops can be matched to it, plus a NetworkLineInfo
            // carrying the same Uid and stroke color as its model.
            defaultLines.Add((330 + lineno * HORIZONTAL_LINES_SPACE), connectorUid); // horizontal lines are dotted lines.
            NetworkLines.Add(new NetworkLineInfo { NetworkLineID = lineConnector.Uid, FieldbusColor = lineConnector.Stroke });
            // Called with no argument, this moves every field device down by one line spacing,
            // then GenerateIntervalShapes runs on the new layout.
            AdjustYPointOfSlaveDevices();
            GenerateIntervalShapes();

            CheckAndIncreasingNWLines(connectorUid);
        }

        /// <summary>
        /// Shifts every field device down by a number of line spacings: one when no argument is
        /// given, none for 0, and times_LoadFile minus 5 otherwise, so values from 1 to 5 move
        /// nothing. Example: 8 moves each device down 3 × HORIZONTAL_LINES_SPACE.
        /// </summary>
        internal void AdjustYPointOfSlaveDevices(int? times_LoadFile = null)
        {
            // 1st NWLine may be connected to a slave device 
            //  when loading from a designer topology file which format is designer created.
            int adjustHorizonalLinesNumber = times_LoadFile.HasValue ? (times_LoadFile.Value != 0 ? times_LoadFile.Value - 5 : 0) : 1;

            if (adjustHorizonalLinesNumber > 0)
            {
                foreach (NetworkNodeInfo item in GetCurrentFieldDevices())
                {
                    // Each pass adds one spacing by assigning a new Position built from the
                    // current X and Y.
                    for (int i = 0; i < adjustHorizonalLinesNumber; i++)
                    {
                        item.Position = new(item.Position.X, item.Position.Y + HORIZONTAL_LINES_SPACE);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new collection of the non-main devices; NetworkDevices itself is not changed.
        /// </summary>
        private ObservableCollection<NetworkNodeInfo> GetCurrentFieldDevices()
        {
            ObservableCollection<NetworkNodeInfo> filteredCollection = [];
            foreach (NetworkNodeInfo model in NetworkDevices)
            {
                // Devices with a DeviceDescription are decided only by whether their product is a
                // Main location type; they never reach the EIP or CANopen checks.
                if (model.DeviceDescription is DeviceDescription deviceDescription)
                {
                    if (!deviceDescription.Product.IsLocationType(LocationType.Main))
                    {
                        filteredCollection.Add(model);
                    }
                    continue;
                }

                // EIP
                if (model.EDSNetworkNodeInfo is not null && model.EDSNetworkNodeInfo.CIPDeviceType != CIPDeviceType.ProgrammableLogicController)
                {
                    // EIP nodes count unless they are programmable logic controllers, and CANopen
                    // nodes unless their product type is BribeLorController.
                    filteredCollection.Add(model);
                    continue;
                }

                // CANOpen
                if (model.EDSNetworkNodeCANopenInfo is not null && model.EDSNetworkNodeCANopenInfo.DeviceProductType != DeviceProduct.BribeLorController)
                {
                    filteredCollection.Add(model);
                    continue;
                }
            }

            // A node matching none of the three cases, such as an EIP programmable logic
            // controller, is left out.
            return filteredCollection;
        }

        /// <summary>
        /// Only connectors whose Uid contains SLASH are handled; their Uid splits into a connection
        /// id, the DeviceId and a port id, used below to find the device and its old connection.
        /// </summary>
        private void DiagramControl_ConnectionChanging(object sender, DevExpress.Xpf.Diagram.DiagramConnectionChangingEventArgs e)
        {
            if (e.Connector.Uid.IndexOf(SLASH) < 0)
                return;

            DiagramConnector cenu = e.Connector;
            IEnumerable<DiagramConnector> ictor = Items.OfType<DiagramConnector>();
            string newHorizontalLineConnectorUid = string.Empty;
            bool isDrop = false;
            double NWLinePositionY = 0;

            // A drop hits a line when the new Y, as an integer, lies in the 20 values starting 10
            // below the line's Y; the first match wins. Example: a line at 330 accepts 320 to 339,
            // so a drop at 338 picks it.
            foreach (double yPos in defaultLines.Keys)
            {
                isDrop = Enumerable.Range(Convert.ToInt32(yPos) - 10, 20).Contains(Convert.ToInt32(e.NewPoint.Y));
                if (isDrop)
                {
                    newHorizontalLineConnectorUid = defaultLines[yPos];
                    NWLinePositionY = yPos;
                    break;
                }
            }

            DiagramConnector newHorLine = ictor.FirstOrDefault(conn => conn.Uid == newHorizontalLineConnectorUid);
            DiagramShape beginItem = (DiagramShape)cenu.BeginItem;
            string[] connectorUidArray = cenu.Uid.Split(SLASH);
            NetworkNodeInfo curDevModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == connectorUidArray[1]);
            // CheckCanBeDrop decides before anything changes; a false result leaves the handler
            // without resetting the tool or creating a spare line.
            if (CheckCanBeDrop(newHorLine, beginItem) == false)
                return;

            if (isDrop)
            {
                // The line must be unnamed or share the port's Name, which is compared with
                // fieldbus type names; a Modbus port with a different interface type, or a CANopen
                // link refused by CheckIsValidCANopenConnect, only reports an error.
                if (string.IsNullOrEmpty(newHorLine.Name) || newHorLine.Name == beginItem.Name)
                {
                    NetworkLineInfo curHorLineModel = GetHorizontalNWLineModel(newHorizontalLineConnectorUid);
                    if (newHorLine.Name == beginItem.Name && beginItem.Name == FieldbusType.Modbus.ToString() && CheckDifferentInterfaceTypeInModbus(newHorLine.Uid, (InterfaceType)beginItem.Tag, curDevModel))
                    {
                        string diffModbusInterfaceErrMsg = GetDiffModbusInterfaceErrorMessage(curDevModel);
                        fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Error, diffModbusInterfaceErrMsg, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curDevModel.DeviceName);
                    }
                    else if (newHorLine.Name == beginItem.Name && beginItem.Name == FieldbusType.CANopen.ToString() && !CheckIsValidCANopenConnect(curDevModel, curHorLineModel))
                    {
                        fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_MODE_ERROR"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curDevModel.DeviceName);
                    }
                    else
                    {
                        if (curHorLineModel != null)
                        {
                            // 數量判斷
                            if (curHorLineModel.FieldbusType != null)
                            {
                                // When the line already has a fieldbus type,
                                // CheckIsValidSCMConnect can refuse the device; the error text
                                // differs for CANopen and other fieldbuses, and the handler
                                // returns at once.
                                if (!CheckIsValidSCMConnect((FieldbusType)curHorLineModel.FieldbusType, curDevModel, curHorLineModel))
                                {
                                    if (curHorLineModel.FieldbusType == FieldbusType.CANopen)
                                    {
                                        fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curDevModel.DeviceName);
                                    }
                                    else
                                    {
                                        fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curDevModel.DeviceName);
                                    }
                                    return;
                                }
                            }
                        }

                        // RTU devices return here without any connection change.
                        if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(curDevModel))
                        {
                            return;
                        }
                        // The line the connector leaves is found through defaultLines by the old
                        // Y; the reconnection is applied only when that line has no dash array,
                        // unlike the dotted default lines created in this file.
                        DiagramConnector old = ictor.FirstOrDefault(conn => conn.Uid == defaultLines[e.OldPoint.Y]);
                        if (old.StrokeDashArray == null)
                        {
                            NetworkLineInfo orgHorLineModel = GetHorizontalNWLineModel(old.Uid);
                            string orgNetworkLineName = orgHorLineModel.NetworkLineName;
                            // The old connection is matched by connection id and port id from the
                            // connector Uid; removing it updates the old line's model, raises the
                            // delete event and restores the port shape before the new line is set
                            // up.
                            IConnectionInfo orgConnInfo = curDevModel.ConnectionStatus.Connections.FirstOrDefault(connInfo => connInfo.ID == connectorUidArray[0] && connInfo.PortID == Convert.ToInt32(connectorUidArray[2]));
                            if (orgConnInfo != null)
                            {
                                curDevModel.ConnectionStatus.Connections.Remove(orgConnInfo); // Remove the data of the preceding line from the device.
                                UpdateNetworkLineModel(orgHorLineModel.NetworkLineID, curDevModel, orgConnInfo);
                                SyncDeleteDataExchangeEvent?.Invoke(orgConnInfo, curDevModel, orgHorLineModel, CANopenNetworkInfos);
                                RecoverPortShapeAfterDeletingLine(cenu);
                            }

                            _ = NetworkLineModelConfiguration(cenu, newHorLine, out NetworkLineInfo curHorLine);
                            // The end point is placed 10 to the right of the port's X within its
                            // parent, on the new line's Y, and the port then accepts no connector
                            // ends.
                            cenu.EndPoint = new Point(((DiagramShape)cenu.BeginItem).ParentItem.Position.X + ((DiagramShape)cenu.BeginItem).Position.X + 10, NWLinePositionY);
                            cenu.BeginItem.CanAttachConnectorBeginPoint = false;
                            cenu.BeginItem.CanAttachConnectorEndPoint = false;
                            // A tree node for the new line is created only when
                            // ChangeConnectedLineForRTU reports true; the add event then runs for
                            // the port and the new line.
                            if (ChangeConnectedLineForRTU(curDevModel, curHorLine, curHorLine.FieldbusType.Value))
                            {
                                CreateTreeNodeEvent?.Invoke(curHorLine);
                            }
                            SetAndInvokeSyncAddDataExchangeEvent((DiagramShape)cenu.BeginItem, newHorLine);
                        }

                        // The device table row refreshes whenever this branch is reached,
                        // including when the old line was dotted.
                        UpdateNetworkDeviceTableRowDatas(curDevModel);
                    }
                }
                else if (newHorLine.Name != ((DiagramShape)cenu.BeginItem).Name)
                {
                    // A drop onto a line whose Name differs from the port's is refused with an
                    // error.
                    this.fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_DIFF_FIELDBUS_WARN"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), curDevModel.DeviceName);
                }
            }

            // After any drop that passed CheckCanBeDrop, a new default line numbered
            // defaultLines.Count + 1 is created if no dashed connector remains, then drawing ends
            // and the tool returns to pan or pointer per the toolbar.
            if (ictor.FirstOrDefault(conn => conn.StrokeDashArray is not null) is null)
            {
                this.CreateNewDefaultLine(defaultLines.Count + 1);
            }
            isDraw = false;
            ActiveTool = NetworkTopologyDesignerToolBarVM?.IsChecked_NWHandMode == true ? PanTool : PointerTool;

            cenu.UpdateRoute();
        }

        /// <summary>
        /// The port's parent container Uid is the DeviceId and the second part of the port Uid is
        /// the port id; these locate the connection passed to SyncAddDataExchangeEvent with the
        /// line model and CANopen data, after which the data exchange toolbar item is created.
        /// </summary>
        private void SetAndInvokeSyncAddDataExchangeEvent(DiagramShape portShape, DiagramConnector horizontalLineConnector)
        {
            NetworkLineInfo netLineModel = GetHorizontalNWLineModel(horizontalLineConnector.Uid);
            NetworkNodeInfo nodeModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == ((DiagramContainer)(portShape.ParentItem as DiagramContainer)).Uid);
            string[] portUidArray = portShape.Uid.Split(SLASH);
            IConnectionInfo connInfo = nodeModel.ConnectionStatus.Connections.FirstOrDefault(connInfo => connInfo.PortID.ToString() == portUidArray[1]);
            SyncAddDataExchangeEvent?.Invoke(connInfo, nodeModel, netLineModel, CANopenNetworkInfos);
            this.CreateDataExchangeToolBarItem();
        }

        /// <summary>
        /// Only single-item moves are checked. Dropping into a container is allowed only when the
        /// moving node and the container's node are on the same side of the line per
        /// GetIsAboveLine, and any other target allows the drop; if either data context is not a
        /// NetworkNodeInfo, AllowDrop is left unchanged.
        /// </summary>
        internal void HandleItemMoving(DiagramItemsMovingEventArgs e)
        {
            if (e.Items.Count == 1)
            {
                if (e.Items[0].NewParent is DiagramContainer)
                {
                    if (((FrameworkElement)e.Items[0].Item).DataContext is NetworkNodeInfo movingNode
                        && ((FrameworkElement)e.Items[0].NewParent).DataContext is NetworkNodeInfo parentNode)
                    {
                        ((UIElement)e.Items[0].NewParent).AllowDrop = GetIsAboveLine(movingNode) == GetIsAboveLine(parentNode);
                    }
                }
                else
                {
                    ((UIElement)e.Items[0].NewParent).AllowDrop = true;
                }
            }
        }
    }
}
