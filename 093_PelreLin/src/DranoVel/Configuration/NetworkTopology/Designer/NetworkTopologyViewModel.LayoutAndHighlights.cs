using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.ProjectFile.Latest;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Layout, drawing and highlighting of the topology diagram. Device containers carry the device id as Uid,
    /// their port shapes "deviceId/portId/fieldbus[,fieldbus]", horizontal lines the line id, and vertical
    /// connectors "lineId/deviceId/portId".
    /// </summary>
    public partial class NetworkTopologyViewModel
    {
        private const double PORT_SIZE = 20;
        private const double PANEL_SIZE = 100;
        private static readonly Brush PortStroke = Brushes.DimGray;
        private static readonly Brush MasterPortStroke = Brushes.Gold;
        private static readonly Brush ErrorLineStroke = Brushes.Red;
        private static readonly Brush HotKeyLineStroke = Brushes.Orange;
        private static readonly Brush OnlineLineStroke = Brushes.LimeGreen;

        // Connectors drawn in a state colour (duplicates, wrong protocol, slave online state) and by the H hot key,
        // with the stroke they had before, so clearing puts it back.
        private readonly Dictionary<DiagramConnector, (Brush stroke, double thickness)> duplicateHighlights = new Dictionary<DiagramConnector, (Brush, double)>();
        private readonly Dictionary<DiagramConnector, (Brush stroke, double thickness)> hotKeyHighlights = new Dictionary<DiagramConnector, (Brush, double)>();

        #region Layout

        /// <summary>
        /// Lays the devices out in the order of NetworkDevices, then redraws their connectors and drop zones.
        /// </summary>
        public void ArrangeNetworkDevicesUI()
        {
            SetAllDeviceNodesPosition(NetworkDevices);
            UpdateConnectorPositionOfVerticalLines(NetworkDevices);
            GenerateIntervalShapes();
        }

        /// <summary>
        /// Moves the containers of the given devices (by default the devices recorded as moved) to their model
        /// positions and redraws their vertical connectors straight down/up to their lines, dropping extra points.
        /// </summary>
        public void UpdateConnectorPositionOfVerticalLines(IEnumerable<NetworkNodeInfo> networkNodes = null)
        {
            List<NetworkNodeInfo> nodes = (networkNodes ?? _positionChangedDevices).Where(node => node != null).Distinct().ToList();
            if (networkNodes == null)
            {
                _positionChangedDevices.Clear();
            }
            foreach (NetworkNodeInfo node in nodes)
            {
                DiagramContainer container = Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == node.DeviceId);
                if (container == null)
                {
                    continue;
                }
                container.Position = node.Position;
                foreach (DiagramConnector connector in GetVerticalConnectors(node.DeviceId, null))
                {
                    if (connector.BeginItem == null)
                    {
                        continue;
                    }
                    DiagramConnector line = Items.OfType<DiagramConnector>().FirstOrDefault(conn => conn.Uid == connector.Uid.Split(SLASH)[0]);
                    connector.Points.Clear();
                    connector.EndPoint = new Point(container.Position.X + connector.BeginItem.Position.X + connector.BeginItem.Width / 2,
                        line?.EndPoint.Y ?? connector.EndPoint.Y);
                    connector.UpdateRoute();
                }
            }
        }

        /// <summary>
        /// Rebuilds the drop zones between neighbouring devices, above and below the lines.
        /// </summary>
        public void GenerateIntervalShapes()
        {
            foreach (DiagramShape old in Items.OfType<DiagramShape>().Where(shape => shape.Tag is string side && (side == bool.TrueString || side == bool.FalseString)).ToList())
            {
                Items.Remove(old);
            }
            var containers = Items.OfType<DiagramContainer>().Where(container => container.DataContext is NetworkNodeInfo).ToList();
            AddIntervalShapesIntoTopology(new ObservableCollection<DiagramContainer>(containers.Where(c => GetIsAboveLine((NetworkNodeInfo)c.DataContext))), true);
            AddIntervalShapesIntoTopology(new ObservableCollection<DiagramContainer>(containers.Where(c => !GetIsAboveLine((NetworkNodeInfo)c.DataContext))), false);
        }

        /// <summary>
        /// A device dragged to another X takes the place among the devices of its side that this X gives it;
        /// the layout then follows the new order.
        /// </summary>
        internal void HandleItemMoved(DiagramItemsMovingEventArgs e)
        {
            bool moved = false;
            foreach (MovingItem moving in e.Items)
            {
                if (!(moving.Item is DiagramContainer) || !(moving.Item.DataContext is NetworkNodeInfo node) || node.IsModelRightLeftSideOfMainRack)
                {
                    continue;
                }
                bool isAboveLine = GetIsAboveLine(node);
                List<NetworkNodeInfo> others = NetworkDevices.Where(dev => dev != node).ToList();
                List<NetworkNodeInfo> sameSide = others.Where(dev => GetIsAboveLine(dev) == isAboveLine).ToList();
                if (sameSide.Count == 0)
                {
                    continue;
                }
                int before = sameSide.Count(dev => dev.Position.X < moving.NewDiagramPosition.X);
                int newIndex = before < sameSide.Count ? others.IndexOf(sameSide[before]) : others.IndexOf(sameSide.Last()) + 1;
                int oldIndex = NetworkDevices.IndexOf(node);
                if (newIndex != oldIndex)
                {
                    NetworkDevices.Move(oldIndex, newIndex);
                    moved = true;
                }
            }
            ArrangeNetworkDevicesUI();
            if (moved)
            {
                DeviceUiPositionChangedEvent?.Invoke();
                IsModify?.Invoke();
            }
        }

        /// <summary>
        /// Hit test in view coordinates: the topmost item under the point, a port before its container.
        /// </summary>
        public DiagramItem CalcHitItem(Point point)
        {
            return HitTest(Items, PointToDocument(point), new Vector());
        }

        private static DiagramItem HitTest(IEnumerable<DiagramItem> items, Point documentPoint, Vector offset)
        {
            foreach (DiagramItem item in items.Reverse())
            {
                if (item is DiagramConnector connector)
                {
                    Point begin = connector.BeginItem != null
                        ? connector.BeginItem.Position + ((connector.BeginItem.ParentItem?.Position ?? new Point()) - new Point())
                        : connector.BeginPoint;
                    if (DistanceToSegment(documentPoint, begin, connector.EndPoint) <= 3)
                    {
                        return connector;
                    }
                    continue;
                }
                Point position = item.Position + offset;
                // The items of a container are tested first: a port wins over its device, even where the
                // container has no size of its own yet.
                DiagramItem inner = item is DiagramContainer container ? HitTest(container.Items, documentPoint, position - new Point()) : null;
                if (inner != null)
                {
                    return inner;
                }
                double width = double.IsNaN(item.Width) ? item.ActualWidth : item.Width;
                double height = double.IsNaN(item.Height) ? item.ActualHeight : item.Height;
                if (new Rect(position, new Size(Math.Max(0, width), Math.Max(0, height))).Contains(documentPoint))
                {
                    return item;
                }
            }
            return null;
        }

        private static double DistanceToSegment(Point p, Point a, Point b)
        {
            Vector ab = b - a;
            double t = ab.LengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, Vector.Multiply(p - a, ab) / ab.LengthSquared));
            return (p - (a + t * ab)).Length;
        }

        /// <summary>
        /// With Shift held, the clicked device is added to the selection instead of replacing it.
        /// </summary>
        public void MultiSelectionByShift()
        {
            if (!IsActiveShift || CurSelectedDeviceModel == null)
            {
                return;
            }
            DiagramContainer container = Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == CurSelectedDeviceModel.DeviceId);
            if (container != null)
            {
                SelectItems(SelectedItems.Concat(new[] { container }).Distinct().ToList());
            }
        }

        /// <summary>
        /// A toolbox device dropped on a drop zone goes right after the zone's left device.
        /// </summary>
        private void IntervalShape_Drop(object sender, DragEventArgs e)
        {
            if (!(sender is DiagramShape shape) || !e.Data.GetDataPresent("ToolBoxItem"))
            {
                return;
            }
            shape.Background = Brushes.Transparent;
            int index = NetworkDevices.FindIndex(dev => dev.DeviceId == shape.Uid.Split(SLASH)[0]);
            FrontDeviceIndexOfIntervalShape = index >= 0 ? index : (int?)null;
        }

        public bool PrintDocument(object sender)
        {
            Print();
            return true;
        }

        #endregion

        #region Ports

        /// <summary>
        /// Adds one port shape per port of the device that the container lacks, then lines the ports up.
        /// </summary>
        private void DoGeneratePortsAndUpdatePositions(NetworkNodeInfo deviceNode, DiagramContainer diagramContainer)
        {
            foreach (KeyValuePair<int, NetworkInfoCollection> portPair in deviceNode.NetworkInfoCollectionDict.OrderBy(pair => pair.Key))
            {
                AddOrUpdatePortShape(deviceNode, diagramContainer, portPair);
            }
            ArrangePortShapes(deviceNode, diagramContainer);
        }

        /// <summary>
        /// Adds or refreshes (isSynchonization true) or removes (false) the shape of one port in the device's
        /// container, then lines the ports up again.
        /// </summary>
        public void UpdatePortsInCPUContainers(NetworkNodeInfo networkNodeInfo, DiagramContainer diagramContainer, KeyValuePair<int, NetworkInfoCollection> portPair, bool isSynchonization)
        {
            if (networkNodeInfo == null || diagramContainer == null || portPair.Value == null)
            {
                return;
            }
            if (isSynchonization)
            {
                AddOrUpdatePortShape(networkNodeInfo, diagramContainer, portPair);
            }
            else
            {
                foreach (DiagramItem port in GetPortShapes(diagramContainer, networkNodeInfo.DeviceId, portPair.Key.ToString()).ToList())
                {
                    diagramContainer.Items.Remove(port);
                }
            }
            ArrangePortShapes(networkNodeInfo, diagramContainer);
        }

        private void AddOrUpdatePortShape(NetworkNodeInfo deviceNode, DiagramContainer container, KeyValuePair<int, NetworkInfoCollection> portPair)
        {
            NetworkInfo nwInfo = portPair.Value?.FirstOrDefault();
            if (nwInfo == null)
            {
                return;
            }
            DiagramShape port = GetPortShapes(container, deviceNode.DeviceId, portPair.Key.ToString()).FirstOrDefault();
            if (port == null)
            {
                if (CheckIgnoreToAddPort(portPair.Key, nwInfo, container, deviceNode))
                {
                    return;
                }
                port = new DiagramShape { Width = PORT_SIZE, Height = PORT_SIZE, CanMove = false, CanDelete = false, StrokeThickness = 1, Stroke = PortStroke };
                port.MouseEnter += Port_MouseEnter;
                port.MouseLeave += Port_MouseLeave;
                port.MouseDown += Port_MouseDown;
                port.MouseMove += Port_MouseMove;
                port.MouseUp += Port_MouseUp;
                container.Items.Add(port);
            }
            port.Uid = $"{deviceNode.DeviceId}{SLASH}{portPair.Key}{SLASH}{GetFieldbusStringinPortShapeUid(portPair.Value)}";
            port.Name = CheckFieldbusIsEthernet(nwInfo.FieldbusType) ? "Ethernet" : nwInfo.FieldbusType.ToString();
            port.Tag = nwInfo.InterfaceType;
            port.Background = NetworkDataAPI.GetFieldbusColor(nwInfo.FieldbusType);
            // An IP address shows its last byte only, a station number in full.
            port.Content = !string.IsNullOrEmpty(nwInfo.IPAddress) ? nwInfo.IPAddress.Split(DOT).LastOrDefault() : nwInfo.StationInfo;
            UpdatePortShapeFontSize(port);
        }

        /// <summary>
        /// Ports sit in a row of 20-wide shapes, 10 apart, under the device panel (over it for devices below the lines).
        /// </summary>
        private void ArrangePortShapes(NetworkNodeInfo deviceNode, DiagramContainer container)
        {
            List<DiagramShape> ports = container.Items.OfType<DiagramShape>().Where(item => item.Width == PORT_SIZE && item.Height == PORT_SIZE)
                .OrderBy(item => int.TryParse(item.Uid?.Split(SLASH).ElementAtOrDefault(1), out int id) ? id : int.MaxValue).ToList();
            DiagramImage panel = container.Items.OfType<DiagramImage>().LastOrDefault(image => image.Width == PANEL_SIZE && image.Height == PANEL_SIZE);
            if (ports.Count == 0 || panel == null)
            {
                return;
            }
            double x = CalculatePortStartPositionX(ports.Count, container);
            double y = GetIsAboveLine(deviceNode) ? panel.Position.Y + PANEL_SIZE : panel.Position.Y - PORT_SIZE;
            foreach (DiagramShape port in ports)
            {
                port.Position = new Point(x, y);
                x += PORT_SIZE + 10;
            }
        }

        private static IEnumerable<DiagramShape> GetPortShapes(DiagramContainer container, string deviceId, string portId)
        {
            return container.Items.OfType<DiagramShape>().Where(item => item.Uid != null && item.Uid.StartsWith($"{deviceId}/{portId}/"));
        }

        /// <summary>
        /// Shows the new station information on a port shape; an invalid station value is drawn red.
        /// </summary>
        private void UpdatePortShape(DiagramShape shape, DeviceParameterInfo updateParaInstance, string newStationInfo)
        {
            if (shape == null)
            {
                return;
            }
            shape.Content = newStationInfo;
            shape.Foreground = updateParaInstance?.StationIP?.IsBufferValueTextFormatErrorOrOutOfRange == true ? Brushes.Red : Brushes.Black;
            UpdatePortShapeFontSize(shape);
        }

        /// <summary>
        /// A port whose vertical connector is deleted can take a new connector again.
        /// </summary>
        private void RecoverPortShapeAfterDeletingLine(DiagramConnector verticalConnector)
        {
            if (verticalConnector == null)
            {
                return;
            }
            if (verticalConnector.BeginItem != null)
            {
                verticalConnector.BeginItem.CanAttachConnectorBeginPoint = true;
                verticalConnector.BeginItem.CanAttachConnectorEndPoint = true;
            }
            duplicateHighlights.Remove(verticalConnector);
            hotKeyHighlights.Remove(verticalConnector);
        }

        #endregion

        #region Line models and connections

        /// <summary>
        /// Draws the lines that have a fieldbus and the vertical connectors of their devices. With network data
        /// (data exchange view) the line of its selected device is taken over when no line is set yet.
        /// </summary>
        public void AutoConnectNetworkLines(CommonNetworkData commonNetworkData = null)
        {
            if (commonNetworkData?.NetworkLineModelOfSelectedDevice is NetworkLineInfo source && source.FieldbusType.HasValue)
            {
                // The data exchange view draws the line of the selected device once and takes over the devices
                // that joined it since.
                NetworkLineModelOfSelectedDevice = source;
                NetworkLineInfo line = NetworkLines.FirstOrDefault(nwLine => nwLine.FieldbusType == source.FieldbusType);
                if (line == null && NetworkLines.Any(nwLine => nwLine.FieldbusColor == NetworkDataAPI.GetDefaultNetworkLineColor()))
                {
                    line = SetHorizontalNWLineModel(source.FieldbusType.Value, source.DeviceIndexDictionary);
                }
                if (line != null)
                {
                    foreach (KeyValuePair<string, int> pair in source.DeviceIndexDictionary.Where(pair => !line.DeviceIndexDictionary.ContainsKey(pair.Key)).ToList())
                    {
                        line.DeviceIndexDictionary.Add(pair.Key, pair.Value);
                    }
                    line.MasterDevicePort = source.MasterDevicePort;
                }
            }
            foreach (NetworkLineInfo line in NetworkLines.Where(line => line.FieldbusType.HasValue && line.FieldbusType != FieldbusType.NONE).ToList())
            {
                ConnectDevicesOfLine(line, commonNetworkData?.SelectedPortId);
            }
        }

        /// <summary>
        /// Draws the vertical connectors of the remote I/O devices (RTUs) and of the lines they stand on.
        /// </summary>
        public void AutoConnectRTULines()
        {
            foreach (NetworkNodeInfo rtu in NetworkDevices.Where(NetworkDataAPI.IsCurrentNetworkNodeInfoRTU).ToList())
            {
                foreach (IConnectionInfo connInfo in rtu.ConnectionStatus.Connections.ToList())
                {
                    NetworkLineInfo line = GetHorizontalNWLineModel(connInfo.ID);
                    if (line == null)
                    {
                        continue;
                    }
                    if (!line.DeviceIndexDictionary.ContainsKey(rtu.DeviceId))
                    {
                        line.DeviceIndexDictionary.Add(rtu.DeviceId, connInfo.PortID);
                    }
                    ConnectDevicesOfLine(line, null);
                }
            }
        }

        private void ConnectDevicesOfLine(NetworkLineInfo line, int? selectedPortId)
        {
            DiagramConnector lineConnector = SetNetworkLineConnectorByModel(line);
            if (lineConnector == null)
            {
                return;
            }
            foreach (NetworkNodeInfo device in GetConnectedDeviceModel(line))
            {
                ConnectVerticalLineWithPortId(lineConnector, device, line, selectedPortId);
            }
        }

        /// <summary>
        /// Takes a device (one connection, or all of them when connInfo is null) off a line. A line left with
        /// no more than one device is deleted: its last device is taken off too and the line is reset.
        /// </summary>
        public void UpdateNetworkLineModel(string networkLineId, NetworkNodeInfo devModel, IConnectionInfo connInfo)
        {
            NetworkLineInfo line = GetHorizontalNWLineModel(networkLineId);
            if (line == null || devModel == null)
            {
                return;
            }
            if (line.FieldbusType.HasValue)
            {
                UpdateTreeNodeEvent?.Invoke(line, devModel, connInfo);
            }
            if (line.DeviceIndexDictionary.TryGetValue(devModel.DeviceId, out int portId) && (connInfo == null || connInfo.PortID == portId))
            {
                line.DeviceIndexDictionary.Remove(devModel.DeviceId);
            }
            if (line.MasterDevicePort.Key == devModel.DeviceId)
            {
                line.MasterDevicePort = default(KeyValuePair<string, int>);
            }
            if (line.DeviceIndexDictionary.Count > 1)
            {
                return;
            }
            foreach (NetworkNodeInfo lastDevice in GetConnectedDeviceModel(line))
            {
                foreach (IConnectionInfo lastConn in lastDevice.ConnectionStatus.Connections.Where(conn => conn.ID == line.NetworkLineID).ToList())
                {
                    lastDevice.ConnectionStatus.Connections.Remove(lastConn);
                    UpdateTreeNodeEvent?.Invoke(line, lastDevice, lastConn);
                }
                lastDevice.CanMove = GetIfDeviceCanMove(lastDevice);
            }
            foreach (DiagramConnector connector in Items.OfType<DiagramConnector>().Where(conn => conn.Uid != null && conn.Uid.StartsWith(line.NetworkLineID + SLASH)
                && (connInfo == null || conn.Uid != $"{line.NetworkLineID}{SLASH}{devModel.DeviceId}{SLASH}{connInfo.PortID}")).ToList())
            {
                RecoverPortShapeAfterDeletingLine(connector);
                Items.Remove(connector);
            }
            ResetModelAndHorizontalNWConnector(line);
        }

        /// <summary>
        /// A vertical connector dropped on a line: the line takes the port's fieldbus when it has none, the
        /// device joins the line and the connector gets its "line/device/port" Uid.
        /// </summary>
        private bool NetworkLineModelConfiguration(DiagramConnector verticalConnector, DiagramConnector horizontalLine, out NetworkLineInfo curHorLine)
        {
            curHorLine = GetHorizontalNWLineModel(horizontalLine?.Uid);
            string[] portUidArray = verticalConnector?.BeginItem?.Uid?.Split(SLASH);
            if (curHorLine == null || portUidArray == null || portUidArray.Length < 2 || !int.TryParse(portUidArray[1], out int portId))
            {
                return false;
            }
            NetworkNodeInfo devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == portUidArray[0]);
            if (devModel == null || !devModel.NetworkInfoCollectionDict.TryGetValue(portId, out NetworkInfoCollection nwInfos) || !nwInfos.Any())
            {
                return false;
            }
            if (!curHorLine.FieldbusType.HasValue || curHorLine.FieldbusType == FieldbusType.NONE)
            {
                NetworkInfo nwInfo = nwInfos.First();
                curHorLine = SetHorizontalNWLineModel(curHorLine.NetworkLineID, nwInfo.FieldbusType, new Dictionary<string, int> { { devModel.DeviceId, portId } }, false, portUidArray[1], nwInfo.InterfaceType);
            }
            else
            {
                curHorLine.DeviceIndexDictionary[devModel.DeviceId] = portId;
            }
            SetVerticalNWLineModel(portUidArray, curHorLine, verticalConnector);
            SetNetworkLineConnectorByModel(curHorLine);
            verticalConnector.Stroke = NetworkDataAPI.GetFieldbusColor(curHorLine.FieldbusType.Value);
            return true;
        }

        /// <summary>
        /// Whether a scanned device is already in the topology: the same IP address (EtherNet/IP scan) or the
        /// same station on the scanned fieldbus.
        /// </summary>
        public bool CheckDuplicateEvent(DeviceScannedInfoModel model, FieldbusType fieldbusType)
        {
            if (string.IsNullOrEmpty(model?.Address))
            {
                return false;
            }
            bool isEthernet = fieldbusType == FieldbusType.Ethernet || fieldbusType == FieldbusType.EtherNetIP;
            return NetworkDevices.SelectMany(dev => dev.NetworkInfoCollectionDict.Values).SelectMany(infos => infos)
                .Any(info => isEthernet ? info.IPAddress == model.Address : info.FieldbusType == fieldbusType && info.StationInfo == model.Address);
        }

        #endregion

        #region Highlight

        private static void Highlight(Dictionary<DiagramConnector, (Brush stroke, double thickness)> highlights, DiagramConnector connector, Brush brush)
        {
            if (!highlights.ContainsKey(connector))
            {
                highlights.Add(connector, (connector.Stroke, connector.StrokeThickness));
            }
            connector.Stroke = brush;
            connector.StrokeThickness = 4;
        }

        private static void RestoreHighlights(Dictionary<DiagramConnector, (Brush stroke, double thickness)> highlights, Func<DiagramConnector, bool> filter)
        {
            foreach (var pair in highlights.Where(pair => filter(pair.Key)).ToList())
            {
                pair.Key.Stroke = pair.Value.stroke;
                pair.Key.StrokeThickness = pair.Value.thickness;
                highlights.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Vertical connectors of a device, of one of its ports when portId is given.
        /// </summary>
        private IEnumerable<DiagramConnector> GetVerticalConnectors(string deviceId, string portId)
        {
            return Items.OfType<DiagramConnector>().Where(conn =>
            {
                string[] parts = conn.Uid?.Split(SLASH);
                return parts != null && parts.Length == 3 && parts[1] == deviceId && (portId == null || parts[2] == portId);
            }).ToList();
        }

        /// <summary>
        /// Clears the error highlights of one line (its connector and its vertical connectors), of all lines when null.
        /// </summary>
        public void ClearHighlightDuplicate(string nwLineUid)
        {
            RestoreHighlights(duplicateHighlights, conn => nwLineUid == null || conn.Uid == nwLineUid || (conn.Uid?.StartsWith(nwLineUid + SLASH) ?? false));
        }

        /// <summary>
        /// Draws the vertical connectors of the rows with a duplicate station or IP in the error colour.
        /// </summary>
        public void HighlightDuplicateLines(List<DeviceListTableRowModel> errorRows)
        {
            foreach (DeviceListTableRowModel row in errorRows.Where(row => row?.DeviceModel != null))
            {
                foreach (DiagramConnector connector in GetVerticalConnectors(row.DeviceModel.DeviceId, row.PortID))
                {
                    Highlight(duplicateHighlights, connector, ErrorLineStroke);
                }
            }
        }

        /// <summary>
        /// Draws the line of the given name (devices with mismatching protocol settings) in the error colour.
        /// </summary>
        public void HighlightErrorCommLine(string networkLineName)
        {
            NetworkLineInfo line = NetworkLines.FirstOrDefault(nwLine => !string.IsNullOrEmpty(networkLineName) && nwLine.NetworkLineName == networkLineName);
            DiagramConnector connector = Items.OfType<DiagramConnector>().FirstOrDefault(conn => line != null && conn.Uid == line.NetworkLineID);
            if (connector != null)
            {
                Highlight(duplicateHighlights, connector, ErrorLineStroke);
            }
        }

        /// <summary>
        /// Online state of a data exchange slave on its connector: connected green, failed link red, any other
        /// state (still configuring) the normal stroke.
        /// </summary>
        public void HighlightSpecifiedVerticalLine(string deviceId, string portId, CheckStatus connectionStatus)
        {
            foreach (DiagramConnector connector in GetVerticalConnectors(deviceId, portId))
            {
                if (connectionStatus == CheckStatus.Connected)
                {
                    Highlight(duplicateHighlights, connector, OnlineLineStroke);
                }
                else if (connectionStatus == CheckStatus.LinkingFailed || connectionStatus == CheckStatus.Failure)
                {
                    Highlight(duplicateHighlights, connector, ErrorLineStroke);
                }
                else
                {
                    RestoreHighlights(duplicateHighlights, conn => conn == connector);
                }
            }
        }

        /// <summary>
        /// Marks (or unmarks) the port shape of a device port carrying the given fieldbus, such as a data exchange master port.
        /// </summary>
        public void UpdateHighlightPort(string fieldbusString, string portId, string devModelId, bool isHighlight)
        {
            DiagramContainer container = Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == devModelId);
            if (container == null)
            {
                return;
            }
            foreach (DiagramShape port in GetPortShapes(container, devModelId, portId).Where(shape => shape.Uid.Split(SLASH)[2].Contains(fieldbusString)))
            {
                port.Stroke = isHighlight ? MasterPortStroke : PortStroke;
                port.StrokeThickness = isHighlight ? 3 : 1;
            }
        }

        /// <summary>
        /// Marks the master port of every line that has a master.
        /// </summary>
        public void HighlightMasterPortInTopologyUI()
        {
            foreach (NetworkLineInfo line in NetworkLines.Where(line => line.FieldbusType.HasValue && !string.IsNullOrEmpty(line.MasterDevicePort.Key)))
            {
                UpdateHighlightPort(line.FieldbusType.Value.ToString(), line.MasterDevicePort.Value.ToString(), line.MasterDevicePort.Key, true);
            }
        }

        /// <summary>
        /// After an upload the stored highlights are dropped and drawn again from the models.
        /// </summary>
        public void RefreshHighlightInformation(string refreshKey)
        {
            ClearHighlightDuplicate(null);
            HighlightMasterPortInTopologyUI();
            UpdateHotKeyHighlighter();
        }

        /// <summary>
        /// While the H hint is on, the lines of the selected device and their connectors are drawn in the hint
        /// colour and the devices on them are recorded as highlighted.
        /// </summary>
        public void UpdateHotKeyHighlighter()
        {
            RestoreHighlights(hotKeyHighlights, conn => true);
            CurHighlightedDevices.Clear();
            if (!IsActiveHotKey_H || CurSelectedDeviceModel == null)
            {
                return;
            }
            foreach (IConnectionInfo connInfo in CurSelectedDeviceModel.ConnectionStatus.Connections)
            {
                NetworkLineInfo line = GetHorizontalNWLineModel(connInfo.ID);
                if (line == null)
                {
                    continue;
                }
                CurHighlightedDevices.UnionWith(GetConnectedDeviceModel(line));
                foreach (DiagramConnector connector in Items.OfType<DiagramConnector>().Where(conn => conn.Uid == line.NetworkLineID || (conn.Uid?.StartsWith(line.NetworkLineID + SLASH) ?? false)).ToList())
                {
                    Highlight(hotKeyHighlights, connector, HotKeyLineStroke);
                }
            }
        }

        public void CleanHotKeyHighlighter()
        {
            RestoreHighlights(hotKeyHighlights, conn => true);
            CurHighlightedDevices.Clear();
        }

        #endregion
    }
}
