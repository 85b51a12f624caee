/*
 * Decides whether a dragged network line or port shape may be dropped on a device port, fills
 * display data for device nodes, and lays the nodes out on the topology diagram. NetworkDevices
 * drives most of it: its change handler binds each added node's product data and images, applies
 * station and CANopen setup, then places added nodes beside existing ones or shifts neighbours
 * back after a removal. Nodes for which GetIsAboveLine is true form a row from X 120 at Y 75, and
 * the rest form a row from X 130 at Y 500. On save, node order is read from the diagram. On open,
 * that order feeds a full relayout, then lines are auto-connected and vertical connectors moved to
 * match.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.UIFramework;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Network Topology Designer
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo
    {
        #region Setting Network Port

        /// <summary>
        /// Returns false to refuse the drop. A line model found by the horizontal line's Uid is
        /// checked against the port's fieldbus and interface. When no model is found, shape mode
        /// compares the dragged DropSource shape with the target port.
        /// </summary>
        internal bool CheckCanBeDrop(DiagramItem horizontalLine, DiagramShape verticalLine)
        {
            if (horizontalLine == null)
            {
                return false;
            }

            if (verticalLine == null)
            {
                return false;
            }

            // The port Uid is split on SLASH into a device id, a port number read with
            // Convert.ToInt32, and the port's fieldbus type text. A missing part throws where it
            // is read and ends in the catch below.
            try
            {
                //驗證是否是設備相同Slot
                var portUidArray = verticalLine.Uid.Split(SLASH); // 40300/0/CanOpen

                // 允許拖拉 Default 水平線
                if (horizontalLine.Stroke == NetworkDataAPI.GetDefaultNetworkLineColor())
                {
                    // A line still drawn in the default color passes before any fieldbus check or
                    // model lookup.
                    return true;
                }

                var dropLineModel = NetworkLines.FirstOrDefault(model => model.NetworkLineID == horizontalLine.Uid);

                // In this branch the local isValid flags a mismatch. When it ends true the drop is
                // refused, and only a false value goes on to CheckVerticalNWLineIsValid.
                if (dropLineModel != null)
                {
                    string availableFieldbusTypes = portUidArray[2];
                    bool isValid = false;

                    // 檢查FieldbusType是否存在於可用的類型中
                    if (availableFieldbusTypes.IndexOf(COMMA) > 0)
                    {
                        // IndexOf > 0 means a comma appears after the first character, so the text
                        // is a list. The line is flagged when no entry equals its fieldbus name,
                        // ignoring case. Text that starts with a comma takes the single-type
                        // branch.
                        isValid = !availableFieldbusTypes.Split(COMMA).
                            Any(checkStr => string.Equals(checkStr, dropLineModel.FieldbusType.Value.ToString(),
                                StringComparison.OrdinalIgnoreCase));
                    }
                    else
                    {
                        // Device owning the target port, looked up by the id part and used by the
                        // SOLRADEX and CANopen checks below.
                        var dropDeviceNode = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == portUidArray[0]);

                        // 檢查連線類型
                        if (dropLineModel.InterfaceType != null)
                        {
                            var orgFieldbusType =
                                availableFieldbusTypes
                                    .GetEnumFromDescription<FieldbusType>();

                            // For an MCi line the port fieldbus must be CoreMcLink or EtherNetIP.
                            // Any other type flags a mismatch.
                            if (dropLineModel.InterfaceType == InterfaceType.MCi)
                            {
                                isValid = orgFieldbusType != FieldbusType.CoreMcLink &&
                                          orgFieldbusType != FieldbusType.EtherNetIP;
                            }
                            else
                            {
                                // A port whose Tag text differs from the line's interface type
                                // flags a mismatch.
                                if (((FrameworkElement)verticalLine).Tag.ToString() != dropLineModel.InterfaceType.Value.ToString()) isValid = true;

                                // On an SOLRADEX_A2A2M device, the mismatch stands only when that port
                                // has no Ethernet network info. Any Ethernet entry clears it.
                                if (isValid && dropDeviceNode.DeviceDescription != null &&
                                    dropDeviceNode.DeviceDescription.Product.ProdSubseries ==
                                    CommonModel.EnumData.ASDASeriesName.SOLRADEX_A2A2M.GetDescription())
                                {
                                    // All returns true on an empty list, so a SOLRADEX port with
                                    // no network info at all keeps the mismatch.
                                    isValid = NetworkDataAPI.GetNetworkInfoList(dropDeviceNode,
                                        Convert.ToInt32(portUidArray[1])).All(nwInfo =>
                                        nwInfo.InterfaceType !=
                                        InterfaceType.Ethernet);

                                }

                                //指定列表邏輯。
                                if (!isValid)
                                {
                                    // When the interface matched, CheckIsValidConnectLine has the
                                    // last word, and a false result from it becomes a refusal.
                                    isValid = !CheckIsValidConnectLine(orgFieldbusType, dropDeviceNode, ((UIElement)horizontalLine).Uid);
                                }
                            }
                        }
                        else
                        {
                            // Issue#32345 / Issue#32646: 水平線及垂直Port都是CANopen Fieldbus，另外還需額外檢查是否符合主站限定可拖拉的卡片
                            isValid = !string.Equals(availableFieldbusTypes, dropLineModel.FieldbusType.Value.ToString(), StringComparison.OrdinalIgnoreCase);
                            // A line without an interface type needs an exact, case-insensitive
                            // fieldbus name match. A matching CANopen pair must also pass
                            // CheckIsValidCANopenConnect.
                            if (!isValid && dropLineModel.FieldbusType == FieldbusType.CANopen)
                            {
                                isValid = !CheckIsValidCANopenConnect(dropDeviceNode, dropLineModel);
                            }
                        }
                    }

                    // Any flagged mismatch ends here, before the vertical line is checked.
                    if (isValid)
                    {
                        return false;
                    }

                    // 判斷垂直線是否符合拖拉條件
                    return CheckVerticalNWLineIsValid(portUidArray[0], dropLineModel, Convert.ToInt32(portUidArray[1]));
                }
                //Implement In Shape Mode
                else
                {
                    // In shape mode the dragged port shape comes from DropSource, and from here on
                    // isValid means allowed, the opposite of the branch above.
                    DiagramShape dropShape = DropSource as DiagramShape;

                    // A shape whose Uid begins with the target device id is taken as a port of the
                    // same device and refused.
                    if (((UIElement)dropShape).Uid.StartsWith(portUidArray[0]))
                    {
                        return false;
                    }

                    // curDev owns the target port and destDev owns the dragged shape.
                    var curDev = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == portUidArray[0]);
                    var destDev = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == ((UIElement)dropShape).Uid.Split(SLASH)[0]);

                    // Two ports match only when both Name, compared against fieldbus names below,
                    // and Tag, compared against interface types, agree.
                    bool isNameValid = ((FrameworkElement)dropShape).Name == ((FrameworkElement)verticalLine).Name;
                    bool isTagValid = ((FrameworkElement)dropShape).Tag.ToString() == ((FrameworkElement)verticalLine).Tag.ToString();

                    bool isValid = isNameValid && isTagValid;

                    //issue#31977 / Issue#32885: 主站 + Ethernet橫線處理
                    if (((FrameworkElement)dropShape).Name == FieldbusType.CANopen.ToString())
                    {
                        // CANopen pairs also need CheckIsValidCANopenConnect to accept the two
                        // devices.
                        return isValid && CheckIsValidCANopenConnect(curDev, destDev);
                    }
                    else if (isNameValid && !isTagValid && ((FrameworkElement)dropShape).Name == FieldbusType.ModbusTcp.ToString())
                    {
                        // This applies to ModbusTCP ports with the same fieldbus but different
                        // interface tags. Here the SOLRADEX_A2A2M subseries decides whether the pair is
                        // allowed.
                        bool isCurDevSolradex = curDev.DeviceDescription != null && curDev.DeviceDescription.Product.ProdSubseries == CommonModel.EnumData.ASDASeriesName.SOLRADEX_A2A2M.GetDescription();
                        bool isDestDevSolradex = destDev.DeviceDescription != null && destDev.DeviceDescription.Product.ProdSubseries == CommonModel.EnumData.ASDASeriesName.SOLRADEX_A2A2M.GetDescription();

                        // Tags are uppercased before they are compared with the Ethernet and Both
                        // descriptions. The pair stays refused unless one device is SOLRADEX_A2A2M
                        // and the port on the other device is tagged Ethernet or Both.
                        if (isCurDevSolradex && (((FrameworkElement)dropShape).Tag.ToString().ToUpper() == InterfaceType.Ethernet.GetDescription() || ((FrameworkElement)dropShape).Tag.ToString().ToUpper() == InterfaceType.Both.GetDescription())
                            || isDestDevSolradex && (((FrameworkElement)verticalLine).Tag.ToString().ToUpper() == InterfaceType.Ethernet.GetDescription() || ((FrameworkElement)verticalLine).Tag.ToString().ToUpper() == InterfaceType.Both.GetDescription()))
                        {
                            // The pair is allowed when the SOLRADEX device has any ModbusTCP info over
                            // Ethernet. The source device is checked first when both are SOLRADEX.
                            isValid = NetworkDataAPI.GetNetworkInfoList(isCurDevSolradex ? curDev : destDev, FieldbusType.ModbusTcp, InterfaceType.Ethernet).Any();
                        }
                    }


                    // Any other fieldbus name is decided by the Name and Tag match alone.
                    return isValid;
                }
            }
            catch (Exception ex)
            {

                // Any exception is logged and the drop is then allowed, not refused.
                NWMessageLog.WriteToFileLog(ex.Message, ex);
                return true;
            }
        }
        #endregion Setting Network Port

        #region Show Network Device

        /// <summary>
        /// Display the devices.
        /// </summary>
        private void DisplayDevices()
        {
            // Binds every node first, then lays them all out from scratch. An exception during
            // binding skips the layout and is only logged with a localized message.
            try
            {
                foreach (var device in NetworkDevices)
                {
                    BindDeviceInTopology(device);
                }

                SetAllDeviceNodesPosition();

            }
            catch (Exception e)
            {
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_DISPLAYDEV_ERROR"), e);
            }

        }

        /// <summary>
        /// Added nodes are bound and, outside data exchange, get station, CANopen and gateway
        /// setup. Added or removed nodes are then placed, or their neighbours shifted, but only
        /// while a file is loaded or has just been opened. Reset, Replace and Move leave the list
        /// empty and change no positions.
        /// </summary>
        private void NetworkDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Extra downward offset for the below-line row, set only when the added node is the
            // lone field device.
            int? extra_Y_Coordinate = null;
            var newDevModels = new ObservableCollection<NetworkNodeInfo>();
            var isAddCase = false;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                isAddCase = true;
                foreach (NetworkNodeInfo newItem in e.NewItems)
                {
                    BindDeviceInTopology(newItem);

                    if (this.IsUsedForDataExchange == false)
                    {
                        // Applies only on the first open after loading, and only when the node's
                        // first ModbusTcp entry has a non-null Item2.
                        if (NetworkDataAPI.GetNetworkInfoList(newItem,
                                FieldbusType.ModbusTcp).FirstOrDefault().Item2 != null &&
                            FirstOpenAfterLoadedFile)
                        {
                            //This Case is deal For  遠端裝置(開啟工程檔案) 
                            CheckAndGetNonDuplicateStationId(newItem, FieldbusType.ModbusTcp);
                        }

                        // Issue#: #31546 / #32286 設定CANopen can以及device port都是Productclass 0，protocol和product class 都必須對應起來
                        InitCANopenNetworkInfos(newItem, FirstOpenAfterLoadedFile);

                        // Issue#13700 Gateway(ProductClass is 3)同步Protocol站號與Port
                        if (newItem.ProductClass == ProductClassCode.Gateway)
                        {
                            SyncProtocolStationAndPort(newItem);
                        }

                        // issue#12971 / 017548 => 連線後再加備品調整位置
                        var otherNodeList = GetCurrentFieldDevices();
                        // The new node is taken out of the field device list, so the count shows
                        // whether any other field device exists.
                        otherNodeList.Remove(newItem);
                        if (otherNodeList.Count <= 0)
                        {
                            // With more than five network lines, the offset grows by one
                            // HORIZONTAL_LINES_SPACE per line beyond five. For example, 8 lines
                            // give 3 × HORIZONTAL_LINES_SPACE, which is added to the below-line
                            // row's Y when placing.
                            if (NetworkLines.Count > 5)
                            {
                                for (int i = 0; i < NetworkLines.Count - 5; i++)
                                {
                                    extra_Y_Coordinate = (extra_Y_Coordinate ?? 0) + HORIZONTAL_LINES_SPACE;
                                }
                            }
                        }
                    }

                    newDevModels.Add(newItem);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                //刪除節點會在圖形元素被刪除時運作。
                foreach (NetworkNodeInfo oldItem in e.OldItems)
                {
                    // Removed nodes are only collected here, and SetSpecificDeviceNodesPosition
                    // shifts their right-hand neighbours back.
                    newDevModels.Add(oldItem);
                }
            }

            //issue#13886 loadfile 無遮蔽
            if (e.Action != NotifyCollectionChangedAction.Reset && newDevModels.Count > 0)
            {
                if (IsLoadedFile || this.FirstOpenAfterLoadedFile)
                {
                    //20220510前未拆分，剛點進工程網路時設備沒有自排位置
                    //必須確認先從檔案開啟，如果是AddDevice()則FirstOpenAfterLoadedFile為false
                    this.SetSpecificDeviceNodesPosition(newDevModels, isAddCase, extra_Y_Coordinate);
                }
            }
        }

        /// <summary>
        /// Fills a node's product data, image, lamp visibility, comment and movability. With a
        /// device description, values already set are kept and only missing ones are taken from it.
        /// Without one, only the data-exchange case is handled, using EDS info, and other nodes are
        /// left unchanged.
        /// </summary>
        private void BindDeviceInTopology(NetworkNodeInfo deviceNode)
        {
            if (deviceNode.DeviceDescription != null)
            {
                deviceNode.ProductClassCode = deviceNode.ProductClassCode ?? deviceNode.DeviceDescription.Product.ProdClassCode;
                deviceNode.ProductCode = deviceNode.ProductCode ?? deviceNode.DeviceDescription.Product.ProdCode;
                deviceNode.ProductType = deviceNode.ProductType ?? NetworkDataAPI.GetDeviceProductType(deviceNode);
                // ProductClass is always recomputed from the class code, even when an existing
                // code was kept.
                var prodClass = TypeHelper.ToProdClass(deviceNode.ProductClassCode);
                deviceNode.ProductClass = prodClass;

                //設定設備的圖片
                deviceNode.DeviceImageSource = NetworkDataAPI.GetDeviceImage(deviceNode.DeviceDescription as DeviceDescription);

                //設定燈號
                deviceNode.LightImageVisible = Visibility.Hidden;
                deviceNode.StatusImageVisible = Visibility.Hidden;
                deviceNode.MSLampImageVisible = Visibility.Hidden;
                deviceNode.NSLampImageVisible = Visibility.Hidden;

                // The product type becomes the comment only when the node has no comment yet.
                deviceNode.Comment = deviceNode.Comment ?? deviceNode.ProductType;//110320 comment卡片初始化
                deviceNode.CanMove = GetIfDeviceCanMove(deviceNode) ;
            }
            else
            {
                if (IsUsedForDataExchange) //多筆數據交換情境
                {
                    // EtherNetIP EDS info wins over CANopen EDS info when both exist, and the
                    // image is looked up by EDS name for the matching fieldbus.
                    if (deviceNode.EDSNetworkNodeInfo != null)
                    {
                        deviceNode.ProductType = deviceNode.EDSNetworkNodeInfo.ProdName;

                        deviceNode.DeviceImageSource = new BitmapImage(
                            new Uri(EDSManager.GetEdsDevImageByName(
                                deviceNode.EDSNetworkNodeInfo.EdsName, PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.EtherNetIP))
                        );

                        //20230503 在Data Exchange中多Enable這個條件
                        if (deviceNode.EDSNetworkNodeInfo.IsSupportInDataExchange == false)
                        {
                            // A device marked as not supported in data exchange gets a visible
                            // warning icon.
                            deviceNode.DeviceNotSupportIconSource = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png"));
                            deviceNode.WarningIconVisible = Visibility.Visible;
                        }
                    }
                    else if (deviceNode.EDSNetworkNodeCANopenInfo != null)
                    {
                        deviceNode.ProductType = deviceNode.EDSNetworkNodeCANopenInfo.ProdName;
                   
                        deviceNode.DeviceImageSource = new BitmapImage(
                            new Uri(EDSManager.GetEdsDevImageByName(
                                deviceNode.EDSNetworkNodeCANopenInfo.EdsName, FieldbusType.CANopen))
                        );
                    }

                    deviceNode.LightImageVisible = Visibility.Hidden;
                    deviceNode.StatusImageVisible = Visibility.Hidden;
                    deviceNode.MSLampImageVisible = Visibility.Hidden;
                    deviceNode.NSLampImageVisible = Visibility.Hidden;

                    // Unlike the described-device branch, the comment is always overwritten with
                    // the product type here.
                    deviceNode.Comment = deviceNode.ProductType;
                    deviceNode.CanMove = GetIfDeviceCanMove(deviceNode);
                }
            }
        }
        #endregion Show Network Device

        #region DeviceNode Position

        /// <summary>
        /// A node can move only while it has no connections and is not a model placed beside the
        /// main rack. For example, a drive with one connection stays fixed.
        /// </summary>
        private bool GetIfDeviceCanMove(NetworkNodeInfo deviceNode) 
        {
           return deviceNode.ConnectionStatus.Connections.Count <= 0 &&
                  deviceNode?.IsModelRightLeftSideOfMainRack != true;
        }

        /// <summary>
        /// Relays out every node in NetworkDevices order.
        /// </summary>
        private void SetAllDeviceNodesPosition()
        {
            SetAllDeviceNodesPosition(NetworkDevices);
        }

        /// <summary>
        /// Nodes are placed in list order, so the order decides left-to-right placement. Above-line
        /// nodes run from X 120 at Y 75, and the others from X 130, 300 apart, at a Y of 500 or
        /// deeper.
        /// </summary>
        private void SetAllDeviceNodesPosition(IEnumerable<NetworkNodeInfo> networkNodeInfoList)
        {
            // 第一台裝置位置
            var controllerPosition_X = 120d;
            var controllerPosition_Y = 75d;
            var driverPosition_X = 130d;
            var driverPosition_Y = 500d;

            var isFirstItem = true;
            var lastSet = Product.DescriptionFile.SetupPosition.INVALID_POSITION;
            foreach (NetworkNodeInfo networkNode in networkNodeInfoList)
            {
                Point point = new Point();

                #region 線下位置
                // 避免位置偏離過遠，設備擺在線上
                if (networkNode.Position.Y >= driverPosition_Y)
                {
                    // The below-line row moves down to the deepest Y seen so far among visited
                    // nodes. Each node's old position is read before it is overwritten, so drives
                    // placed after a deeper node use that node's Y.
                    driverPosition_Y = networkNode.Position.Y;
                }

                #endregion 線下位置

                // X steps by a gap chosen from this node's setup side and the previous one's, then
                // by the node's width. For example, a controller placed at 120 moves X to 340. A
                // Right module after it gets no gap, sits at 340, and moves X to 440. A second
                // Right sits at 440 and moves X to 540. A following controller gets an 80 gap and
                // sits at 620.
                if (GetIsAboveLine(networkNode))
                {
                    var curSet = Product.DescriptionFile.SetupPosition.INVALID_POSITION;
                    // Only side-of-rack models with a controller module get a real setup side. All
                    // other nodes count as INVALID_POSITION.
                    if (networkNode.IsModelRightLeftSideOfMainRack && networkNode.ControllerModule != null)
                    {
                        curSet = networkNode.ControllerModule.SetupPosition;
                    }

                    // The first above-line node keeps X 120 with no gap.
                    if (isFirstItem)
                    {
                        isFirstItem = false;
                    }
                    else if (IsUsedForDataExchange)
                    {
                        // In data exchange every node after the first gets an 80 gap, whatever its
                        // side.
                        var gap = 80;
                        controllerPosition_X += gap;
                    }
                    else if (curSet == Product.DescriptionFile.SetupPosition.INVALID_POSITION &&
                        lastSet == curSet)
                    {
                        // Two nodes in a row without a setup side get an 80 gap.
                        controllerPosition_X += 80;
                    }
                    else if (lastSet == Product.DescriptionFile.SetupPosition.INVALID_POSITION
                             && curSet == Product.DescriptionFile.SetupPosition.Right)
                    {
                        //201488 確保順序
                        controllerPosition_X += 0;
                    }
                    else if (lastSet == Product.DescriptionFile.SetupPosition.Left
                             && curSet == Product.DescriptionFile.SetupPosition.INVALID_POSITION)
                    {
                        // A Left module followed by a node without a setup side adds no gap.
                        controllerPosition_X += 0;
                    }
                    else if (lastSet == curSet)
                    {
                        controllerPosition_X += 0;
                    }
                    else
                    {
                        controllerPosition_X += 80;
                    }

                    point.X = controllerPosition_X;
                    point.Y = controllerPosition_Y;

                    // Side-of-rack models take 100 of width and other nodes take 220. In data
                    // exchange every node takes 220.
                    if (!IsUsedForDataExchange && networkNode.IsModelRightLeftSideOfMainRack)
                    {
                        controllerPosition_X += 100;
                    }
                    else
                    {
                        controllerPosition_X += 220;
                    }
                    // lastSet only tracks above-line nodes, since drives never reach this branch.
                    lastSet = curSet;
                }
                else
                {
                    point.X = driverPosition_X;
                    point.Y = driverPosition_Y;
                    // Drives sit 300 apart on a single row.
                    driverPosition_X += 300;
                }

                // Position is written for every node in the list, replacing any earlier value.
                networkNode.Position = point;
            }

        }
        /// <summary>
        /// 指定特定工程畫面物件位置
        /// </summary>
        /// <param name="newDevModels"></param>
        /// <param name="isAddCase"></param>
        private void SetSpecificDeviceNodesPosition(IEnumerable<NetworkNodeInfo> newDevModels, bool isAddCase, int? extra_Y_Coordinate = null)
        {
            //此值為設備預留隔開的長度
            var driverWidth = 220d;
            var xPortWidth = 100;
            var controllerWidth = 120d;
            var driverSpace = 300d;
            var xPortHeight = 75d;

            #region 

            // With no other device on the same side, an added above-line device lands at (120, 75)
            // and a drive at (130, 500) plus any extra Y.
            var controllerNewName_X = controllerWidth;
            var controllerNewName_Y = xPortHeight;

            var driverPosition_X = 130d;
            var driverPosition_Y = 500d;

            if (extra_Y_Coordinate != null)
            {
                driverPosition_Y += extra_Y_Coordinate.Value;
            }


            #endregion

            foreach (NetworkNodeInfo newDevModel in newDevModels)
            {
                Point point = new Point();

                var lastPoint = new Point();
                var curIsAboveLine = GetIsAboveLine(newDevModel);

                // Other devices on the same side of the line. The query is lazy, so it reads
                // current positions each time it is enumerated.
                var hadPositionDevices = this.NetworkDevices.Where(dev => GetIsAboveLine(dev) == curIsAboveLine
                                                                          && dev.DeviceId != newDevModel.DeviceId);

                IEnumerable<NetworkNodeInfo> nextDevs = null; //Bugfix#11583 下一台移位，插入idx位置之後的後續物件須要移位。
                var useFrontDevicePosition = false; // issue#35888 備品跳過cluster需求重做
                if (isAddCase)
                {
                    //在原本已有設備的線上
                    if (hadPositionDevices.Any())
                    {
                        // With a front device index set, the new device goes right after that
                        // device and every same-side device to its right is shifted. Otherwise it
                        // goes after the rightmost same-side device and nothing shifts.
                        if (this.FrontDeviceIndexOfIntervalShape != null)
                        {
                            lastPoint = this.NetworkDevices[this.FrontDeviceIndexOfIntervalShape.Value].Position;
                            nextDevs = hadPositionDevices.Where(device => device.Position.X > lastPoint.X);
                            useFrontDevicePosition = this.NetworkDevices[this.FrontDeviceIndexOfIntervalShape.Value]?.IsModelRightLeftSideOfMainRack == true;
                        }
                        else
                        {
                            //已經有設備且無設備狀態Index做判斷是否需要重排
                            hadPositionDevices = hadPositionDevices.OrderByDescending(dev => dev.Position.X); //最右邊一台相同Y
                            // The Any check above guarantees a first element here.
                            lastPoint = hadPositionDevices.FirstOrDefault().Position;
                        }


                        if (curIsAboveLine)
                        {
                            controllerNewName_X = lastPoint.X; 
                            // An above-line device goes 180 past a side-of-rack front device and
                            // 300 past any other. For example, after a controller at X 340 it
                            // lands at 640.
                            controllerNewName_X += useFrontDevicePosition ? xPortWidth + 80 : driverWidth + 80;
                            controllerNewName_Y = lastPoint.Y;                      
                        }
                        else
                        {
                            // A drive goes 300 right of the previous device, at the same Y.
                            driverPosition_X = lastPoint.X;
                            driverPosition_X += driverSpace;
                            driverPosition_Y = lastPoint.Y;
                        }
                    }

                    if (curIsAboveLine)
                    {
                        point.X = controllerNewName_X;
                        point.Y = (controllerNewName_Y);
                    }
                    else
                    {
                        point.X = driverPosition_X;
                        point.Y = driverPosition_Y;
                    }

                    newDevModel.Position = point;
                }
                else
                {
                    // On removal, the node's last position marks where its right-hand neighbours
                    // begin.
                    lastPoint = newDevModel.Position;

                    nextDevs = hadPositionDevices.Where(device => device.Position.X > lastPoint.X);
                }

                // Neighbours move 300 right on add and 300 left on removal, above or below the
                // line alike, and each moved device is recorded in _positionChangedDevices. For
                // example, after a front device at 340 the new one sits at 640 and a device at 640
                // moves to 940.
                if (nextDevs != null && nextDevs.Any())
                {
                    foreach (var dev in nextDevs)
                    {
                        var pt = (Point)dev.Position;
                        if (isAddCase)
                        {
                            dev.Position = new Point(pt.X = pt.X + driverSpace, pt.Y);
                        }
                        else
                        {
                            dev.Position = new Point(pt.X = pt.X - driverSpace, pt.Y);
                        }

                        _positionChangedDevices.Add(dev);
                    }
                }
            }
        }
 
        #endregion DeviceNode Position

        #region Save And Open File

        /// <summary>
        /// GetNetworkNodesUiPosition
        /// 取得網路工程圖上裝置的UI位置資訊
        /// 儲存專案檔後執行
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetNetworkNodesUiPosition()
        {
            // Collects device containers ordered top to bottom, then left to right, each as
            // {DeviceId, X, Y}.
            return this.Items.OfType<DiagramContainer>()
                       .Where(item => item.DataContext is NetworkNodeInfo)
                       .OrderBy(x => ((DiagramContainer)x).Position.Y)
                       .ThenBy(x => ((DiagramContainer)x).Position.X)
                       .Select(x => new object[]
                       {
                           ((NetworkNodeInfo)((DiagramContainer)x).DataContext).DeviceId, // Device UId
                           ((DiagramContainer)x).Position.X, // X Value
                           ((DiagramContainer)x).Position.Y // Y Value
                       })
                       .ToList();
        }

        /// <summary>
        /// Update Network Devices' position
        /// This function will be execute after load file (open proejct file)
        /// </summary>
        /// <param name="uiPosition"></param>
        public void UpdateNetworkNodesPosition(List<object[]> uiPosition)
        {
            // Only the device id at index 0 of each entry is read, and ids not found in
            // NetworkDevices are skipped. The nodes are laid out again in the saved order rather
            // than placed at the stored X and Y.
            var curNwNodes = new List<NetworkNodeInfo>();
            foreach (var deviceNWPositionInfo in uiPosition)
            {
                var curNetworkNode = this.NetworkDevices.FirstOrDefault(x => x.DeviceId == deviceNWPositionInfo[0].ToString());
                if (curNetworkNode != null)
                {
                    curNwNodes.Add(curNetworkNode);
                }
            }

            SetAllDeviceNodesPosition(curNwNodes);

            // Lines are connected after the layout, and vertical connectors are updated last, once
            // nodes and lines have their final positions.
            AutoConnectNetworkLines();

            UpdateConnectorPositionOfVerticalLines(curNwNodes);
        }

        /// <summary>
        /// Runs the per-item overload for each diagram container.
        /// </summary>
        public void GeneratePortsAndUpdatePositions()
        {
            var containers = this.Items.OfType<DiagramContainer>();
            foreach (var item in containers)
            {
                GeneratePortsAndUpdatePositions(item);
            }
        }

        /// <summary>
        /// GeneratePortsAndUpdatePositions
        /// </summary>
        internal void GeneratePortsAndUpdatePositions(DiagramItem diagramItem)
        {
            // Items that are not containers, or whose DataContext is not a NetworkNodeInfo, are
            // skipped. Ports are generated before the device name shape is updated.
            if ((diagramItem as DiagramContainer) is not DiagramContainer diagramContainer)
            {
                return;
            }
            if (((FrameworkElement)diagramContainer).DataContext is not NetworkNodeInfo deviceNode)
            {
                return;
            }

            DoGeneratePortsAndUpdatePositions(deviceNode, diagramContainer);
            UpdateDevNameShapeInDevContainer(deviceNode, diagramContainer);
        }
        #endregion Save And Open File
    }
}
