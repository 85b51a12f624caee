/*
 * Positions port shapes under a device image, sets up invisible gap shapes between neighbouring
 * device containers, and tracks the mouse for drawing connectors from ports. Port x positions come
 * from the last 100x100 DiagramImage in a container and a port count: either the 20x20 shapes
 * already drawn plus any being added, or the node's NetworkInfoCollectionDict entries. Each gap
 * shape is a transparent rectangle placed between two containers sorted by X. Its handlers
 * highlight it during toolbox drags and record FrontDeviceIndexOfIntervalShape for clipboard
 * pastes. The port handlers share isDraw, DropSource and VerticalConnDragSource with the rest of
 * the view model and switch ActiveTool between the connector, pointer and pan tools.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using UIHelper = PelreLin.DranoVel.UIFramework.Helpers.EnumHelper;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        #region Method

        #region Calculate XAxis Of Port

        /// <summary>
        /// Return the x axis to display when adding the port
        /// </summary>
        private int GetUpdatedPortStartPositionX(dynamic deviceContainer, int extraPortCount)
        {
            // Existing ports are recognised only as shapes exactly 20x20 in the container;
            // extraPortCount adds ports not yet drawn, so the layout already fits the new total.
            var portCount = ((deviceContainer as DiagramContainer).Items.OfType<DiagramShape>().ToList().Where(x => x.Width == 20 && x.Height == 20)).Count();
            return CalculatePortStartPositionX(portCount + extraPortCount, deviceContainer);
        }

        /// <summary>
        /// Return the x axis of the port to display
        /// </summary>
        private int GetInitPortStartPositionX(NetworkNodeInfo deviceNode, dynamic deviceContainer)
        {
            // Counts the node's port entries rather than drawn shapes, for laying out ports when a
            // device is first shown.
            int portCount = deviceNode.NetworkInfoCollectionDict.Count;
            return CalculatePortStartPositionX(portCount, deviceContainer);
        }

        /// <summary>
        /// Calculate the x axis starting from the NetworkDevice
        /// </summary>
        private int CalculatePortStartPositionX(int portCount, dynamic deviceContainer)
        {
            int startX = 0;
            // The device picture is taken as the last 100x100 DiagramImage in the container; ports
            // are 20 wide with 10 between them.
            DiagramImage PanelDevice = (deviceContainer as DiagramContainer).Items.OfType<DiagramImage>().Where(x => x.Width == 100 & x.Height == 100).LastOrDefault();
            // Four or more ports need at least 4*20+3*10 = 110 units, wider than the 100-unit
            // image, so they cannot be centred inside it.
            if (portCount > 3)
            {
                if (PanelDevice.Position.X < 100)
                {
                    // Near the left edge the ports start 5 units inside the image and run to the
                    // right, past its right edge.
                    startX = Convert.ToInt32(PanelDevice.Position.X + 5);
                }
                else
                {
                    // Otherwise the row is right-aligned to the image's right edge and runs to the
                    // left; e.g. X=300 with 4 ports gives 400-80-30 = 290.
                    startX = Convert.ToInt32(PanelDevice.Position.X + 100) - (portCount * 20) - ((portCount - 1) * 10);
                }
            }
            else
            {
                // Up to three ports are centred under the image with integer division; e.g. 3
                // ports span 80, so (100-80)/2 = 10 and startX = X+10; one port gives X+40.
                startX = Convert.ToInt32(PanelDevice.Position.X + ((100 - ((portCount * 20) + ((portCount - 1) * 10))) / 2));
            }
            return startX;
        }

        #endregion

        #region Update DevName

        /// <summary>
        /// Update the DevName of the DeviceContainer when the device is added to the right and left sides of the MainRack
        /// </summary>
        private void UpdateDevNameShapeInDevContainer(NetworkNodeInfo deviceNode, DiagramContainer deviceContainer)
        {
            if (deviceNode != null && deviceContainer != null)
            {
                // The name label is taken to be the first rotated shape (non-zero Angle) in the
                // container.
                DiagramShape DevNameShapeInDevContainer = (deviceContainer.Items.OfType<DiagramShape>()).FirstOrDefault(item => item.Angle != 0);
                // Only RTU nodes get their name label locked against selection and editing; other
                // nodes are left unchanged.
                if (DevNameShapeInDevContainer != null && NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(deviceNode))
                {
                    DevNameShapeInDevContainer.CanSelect = false;
                    DevNameShapeInDevContainer.CanEdit = false;
                }
            }
        }

        #endregion

        #region IsRTUOrPort
        /// <summary>
        /// Whether the device is located above the line or below the line
        /// </summary>
        public bool GetIsAboveLine(NetworkNodeInfo deviceNode)
        {
            bool isAboveLine = false;
            // Nodes with a DDF description are above the line when their product is a
            // PANEL_DEVICE; the EDS checks apply only without one.
            if (deviceNode.DeviceDescription is DeviceDescription deviceDescription)
            {
                isAboveLine = deviceDescription.Product.IsLocationType(PelreLin.DranoVel.Product.DescriptionFile.LocationType.PANEL_DEVICE);
            }
            else
            {
                if (deviceNode.EDSNetworkNodeInfo != null)
                {
                    // An Ethernet EDS node counts as above the line only when it is an Assembler;
                    // this check wins over the CANopen one when both are set.
                    isAboveLine = deviceNode.EDSNetworkNodeInfo.CIPDeviceType == CIPDeviceType.Assembler;
                    return isAboveLine;
                }
                if (deviceNode.EDSNetworkNodeCANopenInfo != null)
                {
                    isAboveLine = deviceNode.EDSNetworkNodeCANopenInfo.DeviceProductType == DeviceProduct.RTU;
                    return isAboveLine;
                }
            }
            // A node with none of the three descriptions is treated as below the line.
            return isAboveLine;
        }


        /// <summary>
        /// The port that will be added is determined whether it needs to be discarded.
        /// </summary>
        private bool CheckIgnoreToAddPort(int portId, NetworkInfo nwPortInfo, dynamic deviceContainer, NetworkNodeInfo devModel)
        {
            // EthernetC ports are never drawn.
            if (nwPortInfo.FieldbusType == PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.EthernetC)
                return true;

            // Only tagged items count as existing ports; a container with none accepts the port.
            List<DiagramItem> existDevices = (deviceContainer as DiagramContainer).Items.ToList().FindAll(item => item.Tag != null);
            if (existDevices.Count < 1)
            {
                return false;
            }

            // A non-CANopen IT_CMM_NWK port shares one shape with any IT_CMM_NWK port already
            // drawn for the same device and port id.
            if (nwPortInfo.InterfaceType == PelreLin.DranoVel.Product.DDF.Parser.InterfaceType.IT_CMM_NWK
                && nwPortInfo.FieldbusType != PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.CANopen)
            {
                // The match is a substring test on the Uid for the device id and port id joined by
                // SLASH, plus an IT_CMM_NWK tag.
                DiagramItem port = existDevices.FirstOrDefault(existDevice => existDevice.Uid.Contains($"{devModel.DeviceId}{SLASH}{portId.ToString()}") && (existDevice.Tag as PelreLin.DranoVel.Product.DDF.Parser.InterfaceType?).Value == PelreLin.DranoVel.Product.DDF.Parser.InterfaceType.IT_CMM_NWK);
                if (port != null)
                {
                    // The new fieldbus name is appended to the existing shape's Uid after a comma,
                    // so that shape records every fieldbus it stands for while the duplicate is
                    // skipped.
                    port.Uid = $"{port.Uid},{nwPortInfo.FieldbusType.ToString()}";
                }

                return port != null;
            }
            else if (nwPortInfo.InterfaceType == PelreLin.DranoVel.Product.DDF.Parser.InterfaceType.COM
                && devModel.ProductClass == PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Vfd
                && devModel.DeviceDescription != null && devModel.DeviceDescription.Product.ProdSubseries == UIHelper.GetDescription(EnumData.ASDASeriesName.AC500M))
            {
                // COM ports on VFDs of the AC500M subseries are not drawn.
                return true;
            }
            return false;
        }

        #endregion

        #region VerticalLine
        /// <summary>
        /// Start drawing only from the port until the event ends
        /// </summary>
        private void Port_MouseEnter(object sender, MouseEventArgs e)
        {
            // While a connector is being drawn with the left button held, the port under the mouse
            // becomes the drop target; MouseLeave clears it.
            if (isDraw && e.LeftButton == MouseButtonState.Pressed)
            {
                DropSource = e.Source as DiagramShape;
            }
        }

        private void Port_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isDraw && e.LeftButton == MouseButtonState.Pressed)
            {
                DropSource = null;
            }
        }

        private void Port_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A press on a port starts drawing only if the connector tool is already active,
                // but the pressed port is kept as the drag source either way.
                if (ActiveTool == ConnectorTool)
                {
                    isDraw = true;
                }
                VerticalConnDragSource = e.Source as DiagramShape;
            }
        }

        private void Port_MouseMove(object sender, MouseEventArgs e)
        {
            // If the button is released outside a MouseUp that ends the drawing, the first move
            // afterwards stops it and restores the normal tool.
            if (e.LeftButton == MouseButtonState.Released && isDraw)
            {
                isDraw = false;
                // The ?? binds before ?:, so pan is chosen only when hand mode is checked; a
                // missing toolbar view model falls back to the pointer tool.
                ActiveTool = NetworkTopologyDesignerToolBarVM?.IsChecked_NWHandMode ?? false ? PanTool : PointerTool;
            }

        }

        private void Port_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse-up on a port is handled the same way as on the connection lines.
            EachLines_MouseUp(sender, e);
        }

        internal void SetActiveTool(MouseEventArgs e)
        {
            // The tool is not switched while the button is down, so a drag already under way keeps
            // its tool.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }

            if (!NetworkDevices.Any())
            {
                return;
            }

            Point pos = e.GetPosition(this);
            DiagramItem diagramItem = CalcHitItem(pos);
            // Interval shapes have a transparent background, so only visible tagged shapes such as
            // ports can turn on the connector tool.
            if (diagramItem is DiagramShape && diagramItem.Tag != null && diagramItem.Background != Brushes.Transparent)
            {
                Rect r = new Rect(diagramItem.Position, new Size(diagramItem.Width, diagramItem.Height));
                Point documentPosition = PointToDocument(pos);
                // The shape's rectangle is shrunk by 5 on every side, so only its outer band gives
                // the connector; e.g. a 20x20 port at (100,50) keeps (105,55)-(115,65), and a
                // point at (102,60) falls outside it.
                r.Inflate(-5, -5);
                if (!r.Contains(documentPosition))
                {
                    ActiveTool = ConnectorTool;
                    return;
                }
            }
            // Over a shape's inner area, or over no shape, the normal tool is restored.
            ActiveTool = NetworkTopologyDesignerToolBarVM?.IsChecked_NWHandMode ?? false ? PanTool : PointerTool;
        }
        #endregion

        #region IntervalShape

        private void AddIntervalShapesIntoTopology(ObservableCollection<DiagramContainer> deviceContainers, bool isAboveLine)
        {
            try
            {
                #region AddNetworkDevicesNetwork
                // Sorting rebinds the parameter to a new collection, so the caller's collection
                // keeps its order.
                deviceContainers = new ObservableCollection<DiagramContainer>(deviceContainers.OrderBy(device => device.Position.X));
                // Each neighbouring pair gets one gap, so n containers give at most n-1 shapes.
                for (int index = 0; index < deviceContainers.Count - 1; index++)
                {
                    if (deviceContainers[index] != null)
                    {
                        // No gap is made before a container whose node sits to the right or left
                        // of the main rack.
                        if ((deviceContainers[index + 1].DataContext as NetworkNodeInfo)?.IsModelRightLeftSideOfMainRack == true)
                            continue;

                        string shapeUid = $"{deviceContainers[index].Uid}{SLASH}{deviceContainers[index + 1].Uid}";
                        // The Uid built from both containers' Uids keeps repeated calls from
                        // adding the same gap twice.
                        if (Items.FirstOrDefault(item => item.Uid == shapeUid) == null)
                        {
                            DiagramShape diagramShape = new DiagramShape();

                            diagramShape.Uid = shapeUid;
                            diagramShape.Shape = BasicShapes.Rectangle;
                            // The Tag holds "True" or "False" as text, which
                            // IntervalShape_MouseEnter compares with each copied device's side of
                            // the line.
                            diagramShape.Tag = isAboveLine.ToString();

                            double width = deviceContainers[index].Width;
                            // The gap starts at the left container's right edge; its top is a
                            // third of that container's Y above the line, or 20 units higher below
                            // it. E.g. a container at (200,150), 120 wide and 100 high, above the
                            // line gives (320,50) and a height of 130.
                            double height = isAboveLine ? deviceContainers[index].Position.Y / 3 : deviceContainers[index].Position.Y - 20;
                            diagramShape.Position = new Point(deviceContainers[index].Position.X + width, height);

                            diagramShape.Width = 80;
                            double isAboveLineHeight = isAboveLine ? 1.3 : 1.2;
                            diagramShape.Height = deviceContainers[index].Height * isAboveLineHeight;

                            // The shape is invisible and inert except for the drag and mouse
                            // handlers below.
                            diagramShape.Background = Brushes.Transparent;
                            diagramShape.Stroke = Brushes.Transparent;
                            diagramShape.CanSelect = false;
                            diagramShape.CanMove = false;
                            diagramShape.CanAttachConnectorBeginPoint = false;
                            diagramShape.CanAttachConnectorEndPoint = false;
                            diagramShape.DragOver += IntervalShape_DragOver;
                            diagramShape.DragLeave += IntervalShape_DragLeave;
                            diagramShape.Drop += IntervalShape_Drop;
                            diagramShape.MouseEnter += IntervalShape_MouseEnter;
                            diagramShape.MouseLeave += IntervalShape_MouseLeave;
                            diagramShape.MouseDown += IntervalShape_MouseDown;

                            Items.Add(diagramShape);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so gaps added before the failure stay in the
                // diagram.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_ADDINTERVALSHAPE_ERROR"), ex);
            }
        }
        private void IntervalShape_DragOver(object sender, DragEventArgs e)
        {
            // Only toolbox drags highlight the gap; DragLeave below restores the transparent
            // background on the same condition.
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                (sender as DiagramShape).Background = Brushes.LightPink;
            }
        }
        private void IntervalShape_DragLeave(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                (sender as DiagramShape).Background = Brushes.Transparent;
            }
        }

        private void IntervalShape_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only matters while items are on the diagram clipboard.
            if (DiagramItemClipboard.Count > 0)
            {
                DiagramShape currentShape = sender as DiagramShape;

                List<bool> isAboveLines = new List<bool>();
                // Each copied device adds whether its side of the line matches this gap's Tag; cut
                // entries add nothing.
                foreach (var kvp in DiagramItemClipboard)
                {
                    switch (kvp.Value)
                    {
                        case DeviceEditType.Copy:
                            {
                                if ((kvp.Key.DataContext is NetworkNodeInfo deviceNode))
                                {
                                    if (deviceNode.DeviceDescription != null)
                                    {
                                        isAboveLines.Add(deviceNode.DeviceDescription.Product.IsLocationType(PelreLin.DranoVel.Product.DescriptionFile.LocationType.PANEL_DEVICE).ToString() == currentShape.Tag.ToString());
                                    }
                                    else if (deviceNode.EDSNetworkNodeInfo != null)
                                    {
                                        isAboveLines.Add((deviceNode.EDSNetworkNodeInfo.CIPDeviceType == CIPDeviceType.Assembler).ToString() == currentShape.Tag.ToString());
                                    }
                                    else if (deviceNode.EDSNetworkNodeCANopenInfo != null)
                                    {
                                        isAboveLines.Add((deviceNode.EDSNetworkNodeCANopenInfo.DeviceProductType == DeviceProduct.RTU).ToString() == currentShape.Tag.ToString());
                                    }
                                }
                            }
                            break;
                        case DeviceEditType.Cut:
                            break;
                        default:
                            break;

                    }

                }

                // Leaves the distinct match results: none, only true, only false, or both.
                var groupValues = isAboveLines.GroupBy(x => x).Where(x => x.Count() > 0).Select(x => x.Key);

                // The index is set only when the list has entries and all of them match; an empty
                // list gives FirstOrDefault() = false and clears it.
                if (groupValues.Count() <= 1 && groupValues.FirstOrDefault())
                {
                    // The device whose DeviceId equals the first SLASH part of the gap's Uid is
                    // the one before the gap; FindIndex gives -1 if none matches.
                    FrontDeviceIndexOfIntervalShape = NetworkDevices.FindIndex(dev => dev.DeviceId == currentShape.Uid.Split(SLASH)[0]);
                    return;
                }
                FrontDeviceIndexOfIntervalShape = null;

            }
        }
        private void IntervalShape_MouseLeave(object sender, MouseEventArgs e)
        {
            // A right-click recorded earlier keeps the index when the mouse leaves the gap.
            if ((DiagramItemClipboard.Count > 0 && !HasRecordIntervalShapeIndex))
            {
                FrontDeviceIndexOfIntervalShape = null;
            }
        }
        private void IntervalShape_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (DiagramItemClipboard.Count > 0 && e.ChangedButton == MouseButton.Right)
            {
                // Right-click marks the index as recorded so that MouseLeave no longer clears it.
                HasRecordIntervalShapeIndex = true;
            }
        }
        #endregion


        #region Regulation on quick connection processing
        /// <summary>
        /// Check if the device from QuickConnection can be added
        /// </summary>
        private bool CheckDeviceFromQCCanBeSelected(string fieldbus, string deviceIdFromQC, int portIdFromQC)
        {
            NetworkNodeInfo deviceModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == deviceIdFromQC);
            // A quick-connection device is refused when it already has a connection on the same
            // port id.
            if (deviceModel.ConnectionStatus.Connections.Count > 0 && deviceModel.ConnectionStatus.Connections.Any(connInfo => connInfo.PortID == portIdFromQC))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #endregion
    }
}
