#region using

using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DDF;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

#endregion

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// Holds no topology data between calls: each save or load works on the collections passed in,
    /// and the only instance state is the error list manager and the EIP parameter callback, so one
    /// instance can serve repeated saves and loads.
    /// </summary>
    public class FileFormatRepositoy
    {
        #region const Value

        // Main 下第一階 Node
        private static readonly string NWTOPOLOGY = "NetworkTopology";

        // Main 下第二階 Node
        private static readonly string MAININFO = "MainInfo";
        /// <summary>
        /// The element and attribute names in this region are shared by the writers
        /// (AppendNwToplogyXml, AppendCANopenXML's callers, AppendSCMDeviceData) and the reader
        /// classes below, so renaming one changes the file format and stops files written with the
        /// old name from loading.
        /// </summary>
        private static readonly string NWTOPOLOGYFILEINFO = "NetworkTopologyFileInfo";

        /// <summary>
        /// Attribute of NetworkTopologyFileInfo; the writer stamps V1.0.01 and the reader only
        /// stores the text, nothing in this class branches on it.
        /// </summary>
        private static readonly string FORMATVERSION = "FormatVersion";

        /// <summary>
        /// Container of NetworkDevice elements. Its Counts attribute is written from
        /// networkDevices.Count, which includes devices the writer leaves out, so the reader
        /// enumerates the children instead of trusting the count.
        /// </summary>
        private static readonly string NETWORKNODES = "NetworkNodes";

        /// <summary>
        /// One element per written device; its attributes are read back by XNetworkDevice and its
        /// FunctionCard and EIPDeviceParameter children by the recovery helpers.
        /// </summary>
        private static readonly string NETWORKDEVICE = "NetworkDevice";

        /// <summary>
        /// Child of NetworkLine naming one device and the port on that device that the line
        /// attaches to.
        /// </summary>
        private static readonly string CONNECTEDDEVICE = "ConnectedDevice";

        /// <summary>
        /// Container of NetworkLine elements, one per line model, including lines that have no
        /// devices.
        /// </summary>
        private static readonly string NETWORKALLOCATION = "NetworkAllocation";

        /// <summary>
        /// Written for every line; a line with no devices carries only its id and FieldbusType
        /// NONE.
        /// </summary>
        private static readonly string NETWORKLINE = "NetworkLine";

        private static readonly string PARTNUMBER = "PartNumber";

        /// <summary>
        /// Port number on the device, written from connection.PortID and parsed back with
        /// Convert.ToInt32 into DeviceIndexDictionary values.
        /// </summary>
        private static readonly string CONNECTEDPORTID = "ConnectedPortId";

        /// <summary>
        /// Holds the connected port's IP address, or its station info when the IP is null.
        /// </summary>
        private static readonly string NETWORKINFO = "NetworkInfo";

        private static readonly string ANNOTATION = "Annotation";

        /// <summary>
        /// Written as "x,y" from a Point with InvariantCulture; the loaders split on the comma and
        /// accept only exactly two parts.
        /// </summary>
        private static readonly string POSITION = "Position";

        /// <summary>
        /// Shared by NetworkNodes and NetworkAllocation; readers parse it but build their
        /// collections from the child elements.
        /// </summary>
        private static readonly string COUNTS = "Counts";

        private static readonly string CANOPENID = "CANopenId";

        /// <summary>
        /// Child element filled by AppendEIPDevParaEvent during save; the reader keeps only its
        /// first ParameterGroup descendant.
        /// </summary>
        private static readonly string EIP_DEV_PARA = "EIPDeviceParameter";

        private static readonly string FUNCTIONCARD = "FunctionCard";

        private static readonly string PARAMETERGROUP = "ParameterGroup";

        /// <summary>
        /// Presence of this attribute sends a device down the EtherNetIP rebuild path when it is
        /// not already in the project.
        /// </summary>
        private static readonly string EIP_EDSNAME = "EIPEdsName";

        private static readonly string CAN_EDSNAME = "CANopenEdsName";

        /// <summary>
        /// Stores a DeviceProduct enum member name; the loader parses it back with Enum.Parse, so
        /// it must match an existing member.
        /// </summary>
        private static readonly string CAN_DEVTYPE = "CANopenDevType";

        /// <summary>
        /// RTU relation: written from rtuMasterRelationDict keyed by device id and rebuilt into
        /// DesignerNetworkData.RTUMasterRelationDict on load.
        /// </summary>
        private static readonly string MASTERDEVID = "MasterDevId";

        private static readonly string NETWORKSUBNET = "NetworkSubnet";

        /// <summary>
        /// May hold several EtherNetIP addresses joined with '/', as built in the save loop; a
        /// rebuilt device passes the whole string to NetworkInfoManager.
        /// </summary>
        private static readonly string ADDRESS = "AddressIP";

        /// <summary>
        /// AS1, AS2 and AS3 are matched with Contains against product types and controller module
        /// names, so any name containing them counts, not only exact matches.
        /// </summary>
        private static readonly string AS1 = "AS1";

        private static readonly string AS2 = "AS2";

        private static readonly string AS3 = "AS3";

        /// <summary>
        /// Used only in the device filter conditions, where the part number is split on this
        /// character.
        /// </summary>
        private readonly char LEFT_PARENTHESES = Convert.ToChar("(");
        #endregion const Value

        #region property

        /// <summary>
        /// Taken from UIFrameworkManager in the constructor; ShowMessageInErrorListLayout needs it
        /// non-null, and the internal setter allows another manager to be set.
        /// </summary>
        internal IErrorListManager ErrorListManager { get; set; }

        #endregion property

        #region delegate

        /// <summary>
        /// Invoked during save for each written device that supports EtherNetIP, with the device id
        /// and an empty EIPDeviceParameter element; the element it returns is embedded, while a
        /// null return or no handler leaves the device without that child.
        /// </summary>
        public Func<string, XElement, XElement> AppendEIPDevParaEvent;

        #endregion delegate

        #region internal class

        // Main
        internal class XNetworkTopology
        {
            /// <summary>
            /// The three section readers are always constructed, even when their element is
            /// missing, so callers test their inner collections rather than these properties for
            /// null.
            /// </summary>
            internal XMainInfo MainInfo { get; set; }
            internal XNetworkNodes NetworkNodes { get; set; }
            internal XNetworkAllocation NetworkAllocation { get; set; }
            /// <summary>
            /// Kept as raw XML and parsed later by LoadCANopenXML; null when the file has no
            /// CANopenNetwork element.
            /// </summary>
            internal XElement CANopenNetwork { get; set; }

            /// <summary>
            /// Each section is taken from the first matching element anywhere below src, not only
            /// direct children. src must be non-null; a missing section yields a reader whose
            /// collection stays null, which the loaders and CheckXmlContent use to detect an
            /// incomplete file.
            /// </summary>
            internal XNetworkTopology(XElement src)
            {
                MainInfo = new XMainInfo(src.Descendants(MAININFO).FirstOrDefault());
                NetworkNodes = new XNetworkNodes(src.Descendants(NETWORKNODES).FirstOrDefault());
                NetworkAllocation = new XNetworkAllocation(src.Descendants(NETWORKALLOCATION).FirstOrDefault());
                CANopenNetwork = src.Descendants("CANopenNetwork").FirstOrDefault();
            }
        }

        /// <summary>
        /// Leaves NetworkTopologyFileInfo null when the MainInfo element is absent.
        /// </summary>
        internal class XMainInfo
        {
            internal XNetworkTopologyFileInfo NetworkTopologyFileInfo { get; set; }
            internal XMainInfo(XElement src)
            {
                if (src != null)
                {
                    // XNetworkTopologyFileInfo reads FormatVersion unconditionally, so a MainInfo
                    // with no NetworkTopologyFileInfo child, or one without that attribute, throws
                    // here and aborts the whole parse.
                    NetworkTopologyFileInfo = new XNetworkTopologyFileInfo(src.Descendants(NWTOPOLOGYFILEINFO).FirstOrDefault());
                }
            }
        }

        internal class XNetworkTopologyFileInfo
        {
            internal string FormatVersion { get; set; }

            internal XNetworkTopologyFileInfo(XElement src)
            {
                // Throws NullReferenceException when the attribute is missing.
                FormatVersion = src.Attribute(FORMATVERSION).Value;
            }
        }

        /// <summary>
        /// Counts and NetworkDeviceCollection stay 0 and null when the NetworkNodes element is
        /// absent; CheckXmlContent treats the null collection as a failed file.
        /// </summary>
        internal class XNetworkNodes
        {
            internal int Counts { get; set; }
            internal ObservableCollection<XNetworkDevice> NetworkDeviceCollection { get; set; }

            internal XNetworkNodes(XElement src)
            {
                if (src != null)
                {
                    int counts = 0;
                    // The Counts attribute must exist; a non-numeric value gives 0, e.g.
                    // Counts="abc" becomes 0 while Counts="3" becomes 3. The value neither sizes
                    // nor bounds the collection below.
                    Counts = int.TryParse(src.Attribute(COUNTS).Value,out counts ) ? counts : 0;
                    NetworkDeviceCollection = new ObservableCollection<XNetworkDevice>();
                    // Descendants finds NetworkDevice elements at any depth in document order;
                    // that order later serves as the insertion index for rebuilt devices.
                    foreach (XElement devElement in src.Descendants(NETWORKDEVICE))
                    {
                        XNetworkDevice networkDevice = new XNetworkDevice(devElement);
                        NetworkDeviceCollection.Add(networkDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Flat snapshot of one NetworkDevice element. Missing optional attributes become null, and
        /// the loaders use those nulls to choose between the EtherNetIP, CANopen and DDF-only
        /// rebuild paths.
        /// </summary>
        internal class XNetworkDevice
        {
            internal string DeviceName { get; set; }
            internal string DeviceId { get; set; }
            internal string PartNumber { get; set; }
            internal string ProductClassCode { get; set; }
            internal string ProductCode { get; set; }
            internal string EIPEdsName { get; set; }
            internal string CANopenEdsName { get; set; }
            internal string CANopenDevType { get; set; }
            internal string Annotation { get; set; }
            internal string Position { get; set; }
            internal string CANopenId { get; set; }
            internal string AddressIP { get; set; }
            internal XElement EIPParaGroup { get; set; }
            internal ObservableCollection<XFunctionCardNwInfo> FunctionCardNetworkInfoCollection { get; set; }
            internal string MasterDevId { get; set; }

            internal XNetworkDevice(XElement src)
            {
                DeviceName = src.Attribute("DeviceName")?.Value;
                DeviceId = src.Attribute("DeviceId")?.Value;
                PartNumber = src.Attribute(PARTNUMBER)?.Value;
                ProductClassCode = src.Attribute("ProductClassCode")?.Value;
                ProductCode = src.Attribute("ProductCode")?.Value;
                // The hasAttribute test and the ?. both give null for a missing attribute; an
                // attribute present with an empty value gives an empty string, which the loaders'
                // null checks treat as a present EDS name.
                EIPEdsName = hasAttribute(src, EIP_EDSNAME) ? src.Attribute(EIP_EDSNAME)?.Value : null;
                CANopenEdsName = hasAttribute(src, CAN_EDSNAME) ? src.Attribute(CAN_EDSNAME)?.Value : null;
                CANopenDevType = hasAttribute(src, CAN_DEVTYPE) ? src.Attribute(CAN_DEVTYPE)?.Value : null;
                Annotation = src.Attribute(ANNOTATION)?.Value;
                Position = hasAttribute(src, POSITION) ? src.Attribute(POSITION)?.Value : null;
                CANopenId = hasAttribute(src, CANOPENID) ? src.Attribute(CANOPENID)?.Value : null;
                AddressIP = hasAttribute(src, ADDRESS) ? src.Attribute(ADDRESS)?.Value : null;
                // Becomes the first ParameterGroup under the first EIPDeviceParameter, or null if
                // either is missing; RecoverFieldbusInformation reads it.
                EIPParaGroup = src.Descendants(EIP_DEV_PARA)?.FirstOrDefault()?.Descendants(PARAMETERGROUP)?.FirstOrDefault();
                // The property has no initializer, so it is still null here and a new collection
                // is created; function cards found anywhere below the device element are added in
                // document order.
                FunctionCardNetworkInfoCollection = FunctionCardNetworkInfoCollection ?? new ObservableCollection<XFunctionCardNwInfo>();
                foreach (XElement fcElement in src.Descendants(FUNCTIONCARD))
                {
                    XFunctionCardNwInfo funcCardNwInfo = new XFunctionCardNwInfo(fcElement);
                    FunctionCardNetworkInfoCollection.Add(funcCardNwInfo);
                }

                MasterDevId = hasAttribute(src, MASTERDEVID)? src.Attribute(MASTERDEVID).Value : null;
            }

            /// <summary>
            /// Same result as src.Attribute(attributeName) != null; the string converts to an XName
            /// without a namespace, so only unqualified attributes match.
            /// </summary>
            private bool hasAttribute(XElement src, string attributeName)
            {
                return src.Attributes().FirstOrDefault(attr => attr.Name == attributeName) != null;
            }
        }

        internal class XFunctionCardNwInfo
        {
            internal string PortId { get; set; }
            internal string SlotId { get; set; }
            internal string FunctionCardName { get; set; }
            internal string FirmwareVersion { get; set; }
            internal FieldbusType FieldbusType { get; set; }
            internal InterfaceType InterfaceType { get; set; }
            internal string StationInfo { get; set; }
            internal string IPAddress { get; set; }
            internal string StationSubInfo { get; set; }
            internal bool IsMaster { get; set; }

            internal XFunctionCardNwInfo(XElement src)
            {
                PortId = src.Attribute("PortId")?.Value;
                SlotId = src.Attribute("SlotId")?.Value;
                FunctionCardName = src.Attribute("FunctionCardName")?.Value;
                // An empty FirmwareVersion leaves the property null, matching the writer, which
                // emits an empty string for a null version.
                if (src.Attribute("FirmwareVersion") != null)
                {
                    if (src.Attribute("FirmwareVersion")?.Value != string.Empty)
                    {
                        FirmwareVersion = src.Attribute("FirmwareVersion")?.Value;
                    }
                }
                // Case-insensitive parse; a missing or unknown value falls back to
                // FieldbusType.NONE instead of throwing.
                FieldbusType = Enum.TryParse(src.Attribute("FieldbusType")?.Value, true, out FieldbusType fieldbus) ? fieldbus : FieldbusType.NONE;
                // Unlike FieldbusType, this parse is case-sensitive and throws for a missing or
                // unknown InterfaceType, which aborts reading the whole device element and so the
                // whole file.
                InterfaceType = (InterfaceType)Enum.Parse(typeof(InterfaceType), src.Attribute("InterfaceType")?.Value);
                StationInfo = src.Attribute("StationInfo")?.Value;
                IPAddress = src.Attribute("IPAddress")?.Value;
                StationSubInfo = src.Attribute("StationSubInfo")?.Value;
                // Convert.ToBoolean returns false for a null string, so a missing IsMaster reads
                // as false; the writer emits the bool's true/false text.
                IsMaster = Convert.ToBoolean(src.Attribute("IsMaster")?.Value);
            }
        }

        /// <summary>
        /// Same shape as XNetworkNodes: a missing NetworkAllocation element leaves Counts at 0 and
        /// NetworkLineCollection null.
        /// </summary>
        internal class XNetworkAllocation
        {
            internal int Counts { get; set; }
            internal ObservableCollection<XNetworkLine> NetworkLineCollection { get; set; }
            internal XNetworkAllocation(XElement src)
            {
                if (src != null)
                {
                    int counts = 0;
                    // Counts is required, an unparsable value gives 0, and the count plays no part
                    // in reading the lines.
                    Counts = int.TryParse(src.Attribute(COUNTS).Value,out counts ) ? counts : 0;
                    NetworkLineCollection = new ObservableCollection<XNetworkLine>();
                    foreach (XElement lineElement in src.Descendants(NETWORKLINE))
                    {
                        XNetworkLine networkLine = new XNetworkLine(lineElement);
                        NetworkLineCollection.Add(networkLine);
                    }
                }
            }
        }

        /// <summary>
        /// NetworkLineID and FieldbusType attributes are required; the name and interface type are
        /// optional and stay null when absent.
        /// </summary>
        internal class XNetworkLine
        {
            internal string NetworkLineName { get; set; }
            internal string NetworkLineID { get; set; }
            internal FieldbusType FieldbusType { get; set; }
            internal InterfaceType? InterfaceType { get; set; }
            internal ObservableCollection<XConnectedDevice> ConnectedDeviceCollection { get; set; }
            internal XNetworkLine(XElement src)
            {
                NetworkLineName = hasAttribute(src, "NetworkLineName") ? src.Attribute("NetworkLineName").Value : null;
                NetworkLineID = src.Attribute("NetworkLineID").Value;
                // A line saved without devices carries FieldbusType NONE, which parses back to
                // NONE; unknown text also maps to NONE.
                FieldbusType = Enum.TryParse(src.Attribute("FieldbusType").Value, true, out FieldbusType fieldbus) ? fieldbus : FieldbusType.NONE;
                // The writer emits an empty InterfaceType for lines without one; that fails
                // TryParse and leaves the nullable property null, so "no interface" survives the
                // round trip.
                if (hasAttribute(src, "InterfaceType") && Enum.TryParse(src.Attribute("InterfaceType").Value, true, out InterfaceType interfaceType))
                {
                   InterfaceType = interfaceType;
                }
                // ConnectedDeviceCollection stays null for a line element with no children, such
                // as an empty line written by the saver; the loaders check for null before using
                // it.
                if (src.HasElements)
                {
                    ConnectedDeviceCollection = new ObservableCollection<XConnectedDevice>();
                    foreach (XElement connectedDevElement in src.Descendants(CONNECTEDDEVICE))
                    {
                        XConnectedDevice connectedDevice = new XConnectedDevice(connectedDevElement);
                        ConnectedDeviceCollection.Add(connectedDevice);
                    }
                }
            }

            private bool hasAttribute(XElement src, string attributeName)
            {
                return src.Attributes().FirstOrDefault(attr => attr.Name == attributeName) != null;
            }
        }

        /// <summary>
        /// Stored as-is in DesignerNetworkData.ConnectedDeviceDict, keeping the device id, port and
        /// network values as strings without conversion.
        /// </summary>
        public class XConnectedDevice
        {
            public string ConnectedDeviceID { get; set; }
            public string ConnectedPort { get; set; }
            public string NetworkInfo { get; set; }
            public string NetworkSubnet { get; set; }

            /// <summary>
            /// Used when building entries from Project_ConnectedDevice objects in
            /// Load_NetworkLines.
            /// </summary>
            internal XConnectedDevice()
            {

            }

            /// <summary>
            /// All four attributes are required; both writers in this class emit all four, with an
            /// empty string for a null subnet.
            /// </summary>
            internal XConnectedDevice(XElement src)
            {
                ConnectedDeviceID = src.Attribute("DeviceId").Value;
                ConnectedPort = src.Attribute(CONNECTEDPORTID).Value;
                NetworkInfo = src.Attribute(NETWORKINFO).Value;
                NetworkSubnet = src.Attribute(NETWORKSUBNET).Value;
            }
        }

        #endregion internal class

        /// <summary>
        /// Captures the global error list manager once, at construction.
        /// </summary>
        public FileFormatRepositoy()
        {
            ErrorListManager = UIFrameworkManager.ErrorListManager;
        }

        /// <summary>
        /// Uses projectDirectory.ToString(), so any object whose string form is the project path
        /// works; a project folder P gives P combined with NetworkTopology, and the same name is
        /// reused as the file's base name.
        /// </summary>
        public string GetNetworkDirectory(object projectDirectory)
        {
            return Path.Combine(projectDirectory.ToString(), NWTOPOLOGY);
        }

        /// <summary>
        /// Writes NetworkTopology.dianwcfg in that folder, creating the folder if needed and
        /// overwriting an existing file. When AppendNwToplogyXml fails it returns null and nothing
        /// is written, so the previous file stays; exceptions from folder creation or saving are
        /// logged, not rethrown, so the caller gets no failure signal.
        /// </summary>
        public void SaveNwToplogyXml(object projectDirectory, ObservableCollection<NetworkLineInfo> networkLines, ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos, Dictionary<string,string> rtuMasterRelationDict)
        {
            try
            {
                XElement xmlRoot = AppendNwToplogyXml(networkLines, networkDevices, canopenNetworkInfos, rtuMasterRelationDict);

                if (xmlRoot != null)
                {

                    // Document
                    XDocument xmlData = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Network Topology save only in BribeLor"));
                    // The declaration and a fixed XML comment come before the root element in the
                    // document.
                    xmlData.Add(xmlRoot);

                    // Project/NetworkTopology/NetworkTopology.dianwcfg
                    string networkFolderPath = GetNetworkDirectory(projectDirectory);
                    string nwFilePath;
                    // The folder must exist first because XDocument.Save does not create
                    // directories.
                    if (!Directory.Exists(networkFolderPath))
                    {
                        Directory.CreateDirectory(networkFolderPath);
                    }
                    // The path reuses the root element name, and the format string below adds the
                    // extension, giving NetworkTopology.dianwcfg.
                    nwFilePath = Path.Combine(networkFolderPath, NWTOPOLOGY);
                    xmlData.Save(string.Format("{0}.dianwcfg", nwFilePath));
                }
            }
            catch (Exception ex)
            {
                // Only the message and exception are logged; the method returns normally.
                NWMessageLog.WriteToFileLog(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns a root holding MainInfo, NetworkNodes, NetworkAllocation and, when a CANopen
        /// network is given, CANopenNetwork; if either collection is empty the root comes back with
        /// no children. Any exception is logged and becomes a null return, which SaveNwToplogyXml
        /// treats as "do not write".
        /// </summary>
        public XElement AppendNwToplogyXml(ObservableCollection<NetworkLineInfo> networkLines, ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos, Dictionary<string,string> rtuMasterRelationDict)
        {
            try
            {
                // NetworkTopology
                XElement xmlRoot = new XElement(NWTOPOLOGY);

                // Both collections must be non-empty; e.g. lines but no devices give a bare
                // NetworkTopology element, which CheckXmlContent later rejects because
                // NetworkNodes is missing.
                if (networkLines.Count > 0 && networkDevices.Count > 0)
                {
                    // MainInfo
                    XElement xmlMainInfo = new XElement(MAININFO);
                    // <NetworkTopologyFileInfo FormatVersion="V1.0.01"/>
                    XElement xmlNWTopoFileInfo = new XElement(NWTOPOLOGYFILEINFO, new XAttribute(FORMATVERSION, "V1.0.01"));

                    xmlMainInfo.Add(xmlNWTopoFileInfo);
                    xmlRoot.Add(xmlMainInfo);

                    // NetworkDevices(Array)
                    XElement xmlNWNodes = new XElement(NETWORKNODES, new XAttribute(COUNTS, networkDevices.Count.ToString()));

                    // NetworkDevice
                    foreach (NetworkNodeInfo devModel in networkDevices)
                    {
                        // A device is written unless it has a controller module and
                        // IsModelRightLeftSideOfMainRack is true; the excluded devices still count
                        // in the Counts attribute above.
                        if (devModel == null || devModel.ControllerModule == null || !devModel.IsModelRightLeftSideOfMainRack)
                        {
                            // <NetworkDevice DeviceName="" DeviceId="" PartNumber="" ProductClassCode="" ProductCode="" Annotation="" Position=""/>
                            XElement xmlNWDevice = new XElement(NETWORKDEVICE
                                                                , new XAttribute("DeviceName", devModel.DeviceName)
                                                                , new XAttribute("DeviceId", devModel.DeviceId)
                                                                , new XAttribute(PARTNUMBER, devModel.ProductType)
                                                                , new XAttribute("ProductClassCode", devModel.ProductClassCode ?? string.Empty)
                                                                , new XAttribute("ProductCode", devModel.ProductCode ?? string.Empty)
                                                                , new XAttribute(ANNOTATION, devModel.Comment)
                                                                , new XAttribute(POSITION, devModel.Position.ToString(CultureInfo.InvariantCulture)));

                            // 處理"不是透過Scan掃起來" + "有卡匣" A.使用預設IP，有新增卡匣 B.使用者修改過IP
                            if ((devModel.DeviceDescription == null) && (devModel.EDSNetworkNodeInfo != null))
                            {
                                // Collects ports whose first NetworkInfo is EtherNetIP. Only
                                // devices with no device description but with EIP EDS info get
                                // this attribute, and it is what the loader passes to
                                // NetworkInfoManager when rebuilding such a device.
                                var smcList = devModel.NetworkInfoCollectionDict.Where(x => x.Value.FirstOrDefault().FieldbusType == FieldbusType.EtherNetIP).ToList();
                                string ip = "";//SCM是可以有兩個IP
                                // Joins the addresses with '/': two EtherNetIP ports with
                                // addresses A and B give "A/B"; with no such port the attribute is
                                // written empty.
                                for (int tmp = 0; tmp < smcList.Count; tmp++)
                                {
                                    if (tmp == 0)
                                    {
                                        ip = smcList[0].Value.FirstOrDefault().IPAddress;
                                    }
                                    else
                                    {
                                        ip = ip + "/" + smcList[tmp].Value.FirstOrDefault().IPAddress;
                                    }
                                }

                                xmlNWDevice.Add(new XAttribute(ADDRESS, ip));
                            }

                            // The supported fieldbus list decides which protocol parts follow; one
                            // device can receive both the EtherNetIP and the CANopen parts.
                            List<FieldbusType> fieldbusTypes = NetworkDataAPI.GetSupportedFieldbus(devModel);

                            if (fieldbusTypes.Contains(FieldbusType.EtherNetIP))
                            {
                                // EIPParameterGroup
                                XElement xmlEIPDevPara = new XElement(EIP_DEV_PARA);
                                // The handler may return a different element; with no subscriber
                                // the ?. yields null and the EIPDeviceParameter child is omitted.
                                xmlEIPDevPara = AppendEIPDevParaEvent?.Invoke(devModel.DeviceId, xmlEIPDevPara);

                                if (xmlEIPDevPara != null)
                                {
                                    xmlNWDevice.Add(xmlEIPDevPara);
                                }

                                // EIP ETS
                                if (devModel.EDSNetworkNodeInfo != null)
                                {
                                    // The EDS name written here is what the loader uses to choose
                                    // the EtherNetIP rebuild path and the device image.
                                    xmlNWDevice.Add(new XAttribute(EIP_EDSNAME, devModel.EDSNetworkNodeInfo.EdsName.ToString()));
                                }
                            }

                            if (fieldbusTypes.Contains(FieldbusType.CANopen))
                            {
                              
                                NetworkInfo networkInfo = null;
                                {
                                    // Only the first CANopen network info is used; its StationInfo
                                    // becomes CANopenId, which the loader feeds to
                                    // NetworkInfoManager for a rebuilt CANopen device.
                                    networkInfo = NetworkDataAPI.GetNetworkInfoList(devModel, FieldbusType.CANopen).FirstOrDefault().Item2;
                                }
                                

                                // <NetworkDevice DeviceName="" PartNumber="" Description="" CANopenId="">
                                xmlNWDevice.Add(new XAttribute(CANOPENID, networkInfo != null ? networkInfo.StationInfo : string.Empty));

                                // CANopen ETS
                                if (devModel.EDSNetworkNodeCANopenInfo != null)
                                {
                                    xmlNWDevice.Add(new XAttribute(CAN_EDSNAME, devModel.EDSNetworkNodeCANopenInfo.EdsName.ToString()));
                                    // The device type is stored as the enum member name so the
                                    // loaders can Enum.Parse it back to DeviceProduct; renaming
                                    // enum members makes older files fail to load.
                                    xmlNWDevice.Add(new XAttribute(CAN_DEVTYPE, devModel.EDSNetworkNodeCANopenInfo.DeviceProductType.ToString()));
                                }
                            }

                            //RTU
                            string masterDevId = null;
                            // rtuMasterRelationDict must be non-null; only devices found in it get
                            // MasterDevId, and the loader restores the same pairs through
                            // RecoverRTUMasterDict.
                            if (rtuMasterRelationDict.TryGetValue(devModel.DeviceId, out masterDevId))
                            {
                                xmlNWDevice.Add(new XAttribute(MASTERDEVID, masterDevId));
                            }

                            //FunctionCardInfo
                            devModel.NetworkFunctionCardInfoList.ForEach(cardInfo =>
                            {
                                // A card is written only when its PortId has an entry in
                                // NetworkInfoCollectionDict; otherwise FirstOrDefault returns a
                                // pair with a null Value and the card is skipped. Interface,
                                // fieldbus, station and IP come from the first NetworkInfo of that
                                // port, and nulls become empty strings that the loader maps back
                                // to null.
                                var dictPair = devModel.NetworkInfoCollectionDict.FirstOrDefault(pair => pair.Key == cardInfo.PortId);
                                if (dictPair.Value != null)
                                {
                                    XElement xmlFunctionCard = new XElement(FUNCTIONCARD,
                                                                new XAttribute("PortId", cardInfo.PortId),
                                                                new XAttribute("SlotId", cardInfo.SlotId),
                                                                new XAttribute("FunctionCardName", cardInfo.FunctionCardName),
                                                                new XAttribute("FirmwareVersion", cardInfo.FirmwareVersion ?? string.Empty),
                                                                new XAttribute("InterfaceType", dictPair.Value.FirstOrDefault().InterfaceType),
                                                                new XAttribute("FieldbusType", dictPair.Value.FirstOrDefault().FieldbusType),
                                                                new XAttribute("StationInfo", dictPair.Value.FirstOrDefault().StationInfo ?? string.Empty),
                                                                new XAttribute("IPAddress", dictPair.Value.FirstOrDefault().IPAddress ?? string.Empty),
                                                                new XAttribute("StationSubInfo", dictPair.Value.FirstOrDefault().StationSubInfo ?? string.Empty),
                                                                new XAttribute("IsMaster", dictPair.Value.FirstOrDefault().IsMaster));
                                    xmlNWDevice.Add(xmlFunctionCard);
                                }
                            });

                            // Added inside the condition, so excluded devices produce no element
                            // at all.
                            xmlNWNodes.Add(xmlNWDevice);

                        }
                    }

                    xmlRoot.Add(xmlNWNodes);

                    // NetworkLines(Array)
                    XElement xmlNWLines = new XElement(NETWORKALLOCATION, new XAttribute(COUNTS, networkLines.Count.ToString()));

                    // NetworkLine
                    foreach (NetworkLineInfo lineInfo in networkLines)
                    {
                        // A line without devices is written with only its id and FieldbusType
                        // NONE; its name and interface type are not saved.
                        if (lineInfo.DeviceIndexDictionary.Count == 0)
                        {
                            XElement xmlEmptyNWLine = new XElement(NETWORKLINE, new XAttribute("NetworkLineID", lineInfo.NetworkLineID), new XAttribute("FieldbusType", FieldbusType.NONE.ToString()));
                            xmlNWLines.Add(xmlEmptyNWLine);
                            continue;
                        }

                        // <NetworkLine > Name="ZZZ" NetworkLineID="ZZ1" FieldbusType="CANopen"/>
                        XElement xmlNWLine = new XElement(NETWORKLINE, new XAttribute("NetworkLineName", lineInfo.NetworkLineName), 
                                                            new XAttribute("NetworkLineID", lineInfo.NetworkLineID), 
                                                            new XAttribute("FieldbusType", lineInfo.FieldbusType.Value.ToString()),
                                                            new XAttribute("InterfaceType", lineInfo.InterfaceType.HasValue ? lineInfo.InterfaceType.ToString() : string.Empty));

                        // Each entry maps a device id to that device's port on this line; the
                        // matching NetworkNodeInfo supplies the connection records for the port,
                        // and ids not found in networkDevices are skipped silently. The line
                        // element above needs lineInfo.FieldbusType to have a value.
                        foreach (KeyValuePair<string, int> pair in lineInfo.DeviceIndexDictionary)
                        {
                            NetworkNodeInfo dev = networkDevices.FirstOrDefault(x => x.DeviceId == pair.Key);

                            if (dev != null)
                            {
                                var connectionInfos = dev.ConnectionStatus.Connections.Where(conn => pair.Value == conn.PortID);

                                foreach (var connection in connectionInfos)
                                {
                                    NetworkInfo connectedPort;
                                    // For devices whose description reports the AS300 series, a
                                    // connection can list several connected ports, so the one
                                    // whose InterfaceType matches the line is chosen when the line
                                    // has an interface; in every other case the first entry is
                                    // used.
                                    if (dev.DeviceDescription != null && dev.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(EnumData.ASDASeriesName.AS300))
                                    {
                                        // A3 要處理磁碟櫃跳的情況(目前只有 A3)
                                        if (lineInfo.InterfaceType != null) connectedPort = connection.ConnectedPortInfoCollection.FirstOrDefault(s => s.InterfaceType == lineInfo.InterfaceType);
                                        else connectedPort = connection.ConnectedPortInfoCollection.FirstOrDefault();

                                    }
                                    else {
                                        // 其他系列都是跳一格
                                        connectedPort = connection.ConnectedPortInfoCollection.FirstOrDefault();
                                    }

                                    // A connection with no connected port entry writes nothing;
                                    // NetworkInfo falls back to StationInfo when the IP is null,
                                    // and a null subnet becomes empty.
                                    if (connectedPort != null)
                                    {
                                        XElement xmlNWConnectedDevice = new XElement(CONNECTEDDEVICE
                                                                            , new XAttribute("DeviceId", pair.Key)
                                                                            , new XAttribute(CONNECTEDPORTID, connection.PortID.ToString())
                                                                            , new XAttribute(NETWORKINFO, connectedPort.IPAddress ?? connectedPort.StationInfo)
                                                                            , new XAttribute(NETWORKSUBNET, connectedPort.StationSubInfo ?? string.Empty));
                                        xmlNWLine.Add(xmlNWConnectedDevice);
                                    }
                                }
                            }
                        }

                        xmlNWLines.Add(xmlNWLine);
                    }

                    xmlRoot.Add(xmlNWLines);


                    // The CANopen section is appended last and only when a network object is
                    // given; AppendCANopenXML catches its own exceptions.
                    if (canopenNetworkInfos != null)
                    {
                        XElement xmlCANOpenNetwork = AppendCANopenXML(canopenNetworkInfos.Master, canopenNetworkInfos.Slaves);
                        xmlRoot.Add(xmlCANOpenNetwork);
                    }
                }
                return xmlRoot;
            }
            catch (Exception ex)
            {
                NWMessageLog.WriteToFileLog(ex.Message, ex);
                // A null return tells SaveNwToplogyXml to skip writing.
                return null;
            }
        }

        /// <summary>
        /// Builds a CANopenNetwork element with an optional Master and a Slaves element holding
        /// each slave's identity, check options, node guarding, heartbeat consumers, emergency
        /// COB-ID, Tx and Rx PDOs with their mappings, and init SDOs. Attribute names, including
        /// the spellings Peroid and Suppport, must stay in step with LoadCANopenXML.
        /// </summary>
        public XElement AppendCANopenXML(CANopenMaster canOpenMaster, List<CANopenSlave> canOpenSlaveList)
        {
            XElement xmlCANopenNetwork = new XElement("CANopenNetwork");
            try
            {
                // Master
                if (canOpenMaster != null)
                {
                    var master = canOpenMaster.IdentityObj;

                    XElement xmlMaster = new XElement("Master",
                        new XAttribute("ID", (canOpenMaster.NodeId)),
                        new XAttribute("Baudrate", (canOpenMaster.Baudrate)),
                        new XAttribute("DeviceID", canOpenMaster.DeviceId),
                        new XAttribute("DeviceName", canOpenMaster.Name = canOpenMaster.Name ?? ""));
                    
                    XElement xmlMasterIdentity = new XElement("IdentityObject", new XAttribute("VendorID", master.VendorID)
                                                            , new XAttribute("DeviceType", master.DeviceType)
                                                            , new XAttribute("ProductCode", master.ProductCode)
                                                            , new XAttribute("Revision", master.Revision));

                    // Each COB-ID is split into its ID and an IsOffset flag; the loader rebuilds
                    // both halves from these two attributes.
                    XElement xmlSyncObject = new XElement("SyncObject", new XAttribute("CobId", (canOpenMaster.SyncCobId.ID))
                                                        , new XAttribute("CobIdOffset", (canOpenMaster.SyncCobId.IsOffset))
                                                        , new XAttribute("Peroid", (canOpenMaster.SyncPeriod)));

                    XElement xmlHeartbeat = new XElement("Heartbeat", new XAttribute("Checked", canOpenMaster.CheckedHeartbeat)
                                                        , new XAttribute("ProducerTime", canOpenMaster.HBProducerTime));
                    xmlMaster.Add(xmlMasterIdentity);
                    xmlMaster.Add(xmlSyncObject);
                    xmlMaster.Add(xmlHeartbeat);
                    xmlCANopenNetwork.Add(xmlMaster);
                }


                // Slaves
                XElement xmlSlaves = new XElement("Slaves", new XAttribute("Count", (canOpenSlaveList.Count)));
                // canOpenSlaveList must be non-null; a null list throws, the catch below logs it,
                // and the returned element then has the master but no Slaves child.
                foreach (var slave in canOpenSlaveList)
                {
                    var identity = slave.IdentityObj;

                    XElement xmlSalve = new XElement("Slave", new XAttribute("ID", (slave.NodeId))
                                                        , new XAttribute("DeviceID", slave.DeviceId)
                                                        , new XAttribute("DeviceName", slave.Name));

                    XElement xmlIdentity = new XElement("IdentityObject", new XAttribute("VendorID", identity.VendorID)
                                                    , new XAttribute("DeviceType", identity.DeviceType)
                                                    , new XAttribute("ProductCode", identity.ProductCode)
                                                    , new XAttribute("Revision", identity.Revision));

                    var checkOptions = slave.CheckOptions;

                    XElement xmlCheckOptions = new XElement("CheckProperties", new XAttribute("VendorID", checkOptions.ChkVendorID)
                                                    , new XAttribute("DeviceType", checkOptions.ChkDeviceType)
                                                    , new XAttribute("ProductCode", checkOptions.ChkProdcutCode)
                                                    , new XAttribute("Revision", checkOptions.ChkRevision));

                    XElement xmlNodetGuarding = new XElement("NodeGuarding", new XAttribute("Support", slave.SupportNodeGuard)
                                                    , new XAttribute("Checked", slave.CheckedNodeGuard)
                                                    , new XAttribute("CobId", slave.GuardCobId.ID)
                                                    , new XAttribute("CobIdOffset", slave.GuardCobId.IsOffset)
                                                    , new XAttribute("GuardTime", slave.GuardTime)
                                                    , new XAttribute("LifeTimeFactor", slave.LifeTimeFactor));

                    // The support attribute is spelled Suppport and LoadCANopenXML reads that
                    // exact name; ConsumerCount is written for reference, while the loader counts
                    // the MonitoredNode children instead.
                    XElement xmHeartbeat = new XElement("Heartbeat", new XAttribute("Suppport", slave.SupportHeartbeat)
                                                    , new XAttribute("Checked", slave.CheckedHeartbeat)
                                                    , new XAttribute("ProducerTime", slave.HBProducerTime)
                                                    , new XAttribute("MasterConsumTimeout", slave.MasterHBConsumTimeout)
                                                    , new XAttribute("MaxConsumerCount", slave.maxConsumeNodeNum)
                                                    , new XAttribute("ConsumerCount", slave.Consumers.Count));


                    foreach (var heartbeatConsumer in slave.Consumers)
                    {
                        XElement xmlHeartbeatConsumer = new XElement("MonitoredNode", new XAttribute("DeviceID", heartbeatConsumer.DeviceId)
                                                                    , new XAttribute("ID", heartbeatConsumer.NodeId)
                                                                    , new XAttribute("Timeout", heartbeatConsumer.Timeout));
                        xmHeartbeat.Add(xmlHeartbeatConsumer);
                    }

                    XElement xmlEmergency = new XElement("Emergency", new XAttribute("CobId", slave.EmergencyCobId.ID)
                                                                    , new XAttribute("CobIdOffset", slave.EmergencyCobId.IsOffset));

                    // TxPdoCount, RxPDOCount and PdoMappingCount are not read back; the loader
                    // rebuilds PDOs and mappings from the child elements.
                    XElement xmlDataExchange = new XElement("DataExchange", new XAttribute("TxPdoCount", slave.TxPdos.Count)
                                                                    , new XAttribute("RxPDOCount", slave.RxPdos.Count)
                                                                    , new XAttribute("TxPdoStartOffset", slave.TxPdoStartOffset)
                                                                    , new XAttribute("RxPdoStartOffset", slave.RxPdoStartOffset)
                                                                    , new XAttribute("EnableDataExchangement", slave.EnableDataExchangement));


                    foreach (var txPdo in slave.TxPdos)
                    {
                        XElement xmlTxPdo = new XElement("TxPDO", new XAttribute("CobId", txPdo.CobId.ID)
                                                                    , new XAttribute("CobIdOffset", txPdo.CobId.IsOffset)
                                                                    , new XAttribute("Name", txPdo.Name)
                                                                    , new XAttribute("Index", txPdo.Index)
                                                                    , new XAttribute("TransmittedType", txPdo.TransmittedType)
                                                                    , new XAttribute("EventTime", txPdo.EventTime)
                                                                    , new XAttribute("InhibitTime", txPdo.InhibitTime)
                                                                    , new XAttribute("Enable", txPdo.Enable)
                                                                    , new XAttribute("Length", txPdo.Length)
                                                                    , new XAttribute("PdoMappingCount", txPdo.PdoMappings.Count));



                        foreach (var pdoMapping in txPdo.PdoMappings)
                        {
                            // TagName is coalesced to an empty string so the attribute exists,
                            // since the loader reads it without a null check.
                            XElement xmlPdoMapping = new XElement("PdoMapping", new XAttribute("Name", pdoMapping.Name)
                                                                    , new XAttribute("Index", pdoMapping.Index)
                                                                    , new XAttribute("SubIndex", pdoMapping.SubIndex)
                                                                    , new XAttribute("Length", pdoMapping.Length)
                                                                    , new XAttribute("TagName", pdoMapping.TagName ?? ""));

                            xmlTxPdo.Add(xmlPdoMapping);
                        }
                        xmlDataExchange.Add(xmlTxPdo);
                    }

                    foreach (var rxPdo in slave.RxPdos)
                    {
                        XElement xmlRxPdo = new XElement("RxPDO", new XAttribute("CobId", rxPdo.CobId.ID)
                                                                    , new XAttribute("CobIdOffset", rxPdo.CobId.IsOffset)
                                                                    , new XAttribute("Name", rxPdo.Name)
                                                                    , new XAttribute("Index", rxPdo.Index)
                                                                    , new XAttribute("TransmittedType", rxPdo.TransmittedType)
                                                                    , new XAttribute("EventTime", rxPdo.EventTime)
                                                                    , new XAttribute("InhibitTime", rxPdo.InhibitTime)
                                                                    , new XAttribute("Enable", rxPdo.Enable)
                                                                    , new XAttribute("Length", rxPdo.Length)
                                                                    , new XAttribute("PdoMappingCount", rxPdo.PdoMappings.Count));

                        foreach (var pdoMapping in rxPdo.PdoMappings)
                        {
                            XElement xmlPdoMapping = new XElement("PdoMapping", new XAttribute("Name", pdoMapping.Name)
                                                                    , new XAttribute("Index", pdoMapping.Index)
                                                                    , new XAttribute("SubIndex", pdoMapping.SubIndex)
                                                                    , new XAttribute("Length", pdoMapping.Length)
                                                                    , new XAttribute("TagName", pdoMapping.TagName ?? ""));

                            xmlRxPdo.Add(xmlPdoMapping);
                        }
                        xmlDataExchange.Add(xmlRxPdo);
                    }

                    XElement xmlInitSDO = new XElement("InitSDO", new XAttribute("Count", slave.InitSdos.Count));
                    foreach (var initSDO in slave.InitSdos)
                    {
                        // The Comment attribute carries initSDO.Command and is not read by
                        // LoadCANopenXML; Value is parsed back as a base-10 Int64.
                        XElement xmlSDO = new XElement("SDO", new XAttribute("Name", initSDO.Name ?? string.Empty)
                                                                    , new XAttribute("Index", initSDO.Index)
                                                                    , new XAttribute("SubIndex", initSDO.SubIndex)
                                                                    , new XAttribute("Value", initSDO.Value)
                                                                    , new XAttribute("Length", initSDO.Length)
                                                                    , new XAttribute("DataType", initSDO.DataType ?? string.Empty)
                                                                    , new XAttribute("Comment", initSDO.Command));
                        xmlInitSDO.Add(xmlSDO);
                    }



                    // Children are appended in a fixed order, but the loader finds them by element
                    // name, so their order does not affect loading.
                    xmlSalve.Add(xmlIdentity);
                    xmlSalve.Add(xmlCheckOptions);
                    xmlSalve.Add(xmlNodetGuarding);
                    xmlSalve.Add(xmHeartbeat);
                    xmlSalve.Add(xmlEmergency);
                    xmlSalve.Add(xmlDataExchange);
                    xmlSalve.Add(xmlInitSDO);

                    xmlSlaves.Add(xmlSalve);

                }
                xmlCANopenNetwork.Add(xmlSlaves);

            }
            catch (Exception ex)
            {
                NWMessageLog.WriteToFileLog(ex.Message, ex);
            }
            // After an exception the element holds whatever was added before the failure.
            return xmlCANopenNetwork;

        }

        /// <summary>
        /// Returns true only when the file exists and both the NetworkNodes and NetworkAllocation
        /// sections are present; empty sections still pass, e.g. a NetworkNodes element with
        /// Counts="0" gives an empty, non-null collection. A file without the NetworkTopology root,
        /// or malformed XML, throws from here because nothing is caught.
        /// </summary>
        public bool CheckXmlContent(object projectDirectory)
        {
            bool checkResult = false;

            string networkFolderPath = GetNetworkDirectory(projectDirectory);

            string nwFilePath = System.IO.Path.Combine(networkFolderPath, string.Format("{0}.dianwcfg", NWTOPOLOGY));

            if (Directory.Exists(networkFolderPath) && File.Exists(nwFilePath))
            {
                checkResult = true;
                bool isLoadFileSuccess = true;

                XNetworkTopology nwXml = new XNetworkTopology(XDocument.Load(nwFilePath).Descendants(NWTOPOLOGY).FirstOrDefault());
                if (nwXml.NetworkNodes.NetworkDeviceCollection == null || nwXml.NetworkAllocation.NetworkLineCollection == null)
                {
                    isLoadFileSuccess = false;
                }


                if (!isLoadFileSuccess)
                {
                    checkResult = false;
                }
            }

            return checkResult;
        }

        /// <summary>
        /// Loads saved devices into the caller's collection; without the folder or file it reports
        /// an error to the error list and returns a result flagged unsuccessful with no nodes,
        /// lines or dictionaries set.
        /// </summary>
        public DesignerNetworkData LoadNwTopologyXml_NetworkDevicesAndNonProjectDevices(object projectDirectory, ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos)
        {
            // Project/NetworkTopology/NetworkTopology.dianwcfg
            string networkFolderPath = GetNetworkDirectory(projectDirectory);
            string nwXmlFilePath = Path.Combine(networkFolderPath, string.Format("{0}.dianwcfg",NWTOPOLOGY));

            if (Directory.Exists(networkFolderPath) && File.Exists(nwXmlFilePath))
            {
                // The root is searched anywhere in the document and the first match is used.
                XElement xmlSrc = XDocument.Load(nwXmlFilePath).Descendants(NWTOPOLOGY).FirstOrDefault();
                return LoadXml_NetworkDevices(xmlSrc, networkDevices, canopenNetworkInfos);
            }
            else
            {
                DesignerNetworkData designerNetworkData = new DesignerNetworkData();
                designerNetworkData.IsLoadFileSuccessed = false;
                ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_LOADFILEFAIL"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));
                return designerNetworkData;
            }
        }

        /// <summary>
        /// Merges the saved devices into networkDevices, which becomes
        /// designerNetworkData.NetworkNodes, so inserts and updates change the caller's collection.
        /// Known ids get their comment, position, RTU, card and EIP parameter data; unknown ids are
        /// rebuilt from DDF or EDS data and inserted at their saved index. Entries whose DDF lookup
        /// fails are removed from the parsed list with positions shifted, saved positions are
        /// re-applied, and the CANopen section is parsed last.
        /// </summary>
        public DesignerNetworkData LoadXml_NetworkDevices(XElement xElement, ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos)
        {
            DesignerNetworkData designerNetworkData = new DesignerNetworkData();
            designerNetworkData.IsLoadFileSuccessed = true;
            designerNetworkData.NetworkNodes = networkDevices;
            designerNetworkData.ConnectedDeviceDict = new Dictionary<string, ObservableCollection<XConnectedDevice>>();
            designerNetworkData.RTUMasterRelationDict = new Dictionary<string, string>();

            XNetworkTopology nwXml = new XNetworkTopology(xElement);

            List<XNetworkDevice> deleteNetworkDevices = new List<XNetworkDevice>();
            foreach (XNetworkDevice nwDevXml in nwXml.NetworkNodes.NetworkDeviceCollection)
            {
                #region 跳過 SCM

                // The body is skipped only for an entry that has no EIP or CANopen EDS name and
                // whose part number equals the literal compared here; every other entry is
                // processed.
                if (nwDevXml == null || nwDevXml.EIPEdsName != null || nwDevXml.CANopenEdsName != null || string.IsNullOrEmpty(nwDevXml.PartNumber) || nwDevXml.PartNumber != "AS00SCM-A" || nwDevXml.PartNumber.Split(LEFT_PARENTHESES).Length == 0)
                {
                    // -1 marks "no usable position": it stays -1 when Position is missing or does
                    // not split into exactly two parts, while a part that fails TryParse becomes
                    // 0. E.g. "120,80" gives (120,80), "120" gives (-1,-1) and "abc,80" gives
                    // (0,80).
                    double x = -1;
                    double y = -1;
                    if (nwDevXml.Position != null)
                    {
                        string[] positions = nwDevXml.Position.Split(',');
                        if (positions.Length == 2)
                        {
                            double.TryParse(positions[0], out x);
                            double.TryParse(positions[1], out y);
                        }
                    }

                    // Matching is by DeviceId, and the first model with that id is updated.
                    NetworkNodeInfo networkNodeInfo = designerNetworkData.NetworkNodes.FirstOrDefault(dev => dev.DeviceId == nwDevXml.DeviceId);
                    if (networkNodeInfo != null)
                    {
                        networkNodeInfo.Comment = nwDevXml.Annotation;
                        // The node moves only when neither coordinate is -1; otherwise it keeps
                        // its current position.
                        if (x != -1 && y != -1)
                        {
                            networkNodeInfo.Position = new Point(x, y);
                        }

                        // RTU MasterDevId
                        RecoverRTUMasterDict(ref designerNetworkData, nwDevXml);
                        // 卡匣
                        RecoverFunctionCardInformation(ref designerNetworkData, ref canopenNetworkInfos, nwDevXml, ref networkNodeInfo);
                        // 已經Match過可以直接處理
                        RecoverFieldbusInformation(nwDevXml, ref canopenNetworkInfos, ref networkNodeInfo);

                    }
                    else
                    {
                        // canOperate true means "report and skip": it becomes true only when both
                        // product codes are non-empty and no DDF could be obtained.
                        bool canOperate = false;

                        IDeviceDescription ddf = null;
                        // Codes read as null because the attribute was missing are not equal to
                        // string.Empty, so they also enter this lookup.
                        if (nwDevXml.ProductClassCode != string.Empty && nwDevXml.ProductCode != string.Empty)
                        {
                            if (DdfManager.TryGetDevice(nwDevXml.ProductClassCode, nwDevXml.ProductCode, out DeviceModel deviceModel))
                            {
                                ddf = DeviceDescription.CreateDDFByFullProductCode(nwDevXml.ProductClassCode, nwDevXml.ProductCode, "");
                            }
                            else
                            {
                                // Failed lookups are remembered so the parsed entry can be removed
                                // after the loop.
                                deleteNetworkDevices.Add(nwDevXml);
                            }
                            // ddf stays null when TryGetDevice fails or CreateDDFByFullProductCode
                            // returns null; in the else branch with both codes present, ddf is
                            // therefore non-null.
                            canOperate = ddf == null;
                        }

                        // 如果有角色則必須要成功才加入
                        if (canOperate)
                        {
                            ShowMessageInErrorListLayout(ErrorListItemType.Warning, string.Format("{0}({1}) {2}", nwDevXml.DeviceName, nwDevXml.PartNumber, UIFrameworkManager.LanguageManager.GetString("NWC_LoadFile_HasQIPButLoseDDF")), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));
                        }
                        else
                        {
                            #region 重建 Device Model

                            // A rebuilt node starts with ProductClass Unknown, movable, and all
                            // status images hidden; the DDF block below replaces ProductClass when
                            // both codes are present.
                            networkNodeInfo = new NetworkNodeInfo()
                            {
                                DeviceName = nwDevXml.DeviceName,
                                DeviceId = nwDevXml.DeviceId,
                                ProductType = nwDevXml.PartNumber,
                                ProductClassCode = nwDevXml.ProductClassCode,
                                ProductCode = nwDevXml.ProductCode,
                                ProductClass = ProductClassCode.Unknown,
                                Comment = nwDevXml.Annotation,
                                CanMove = true,
                                LightImageVisible = Visibility.Hidden,
                                StatusImageVisible = Visibility.Hidden,
                                MSLampImageVisible = Visibility.Hidden,
                                NSLampImageVisible = Visibility.Hidden
                            };

                            #region Position

                            if (x != -1 && y != -1)
                            {
                                networkNodeInfo.Position = new Point(x, y);
                            }

                            #endregion Position

                            #region Device Image

                            // The EIP EDS name wins when both EDS names exist. A device without
                            // saved function cards gets its port dictionary from
                            // NetworkInfoManager using the saved AddressIP; with cards, an empty
                            // dictionary is created and RecoverFunctionCardInformation fills it
                            // afterwards.
                            if (nwDevXml.EIPEdsName != null)
                            {
                                networkNodeInfo.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(nwDevXml.EIPEdsName, FieldbusType.EtherNetIP)));
                                networkNodeInfo.EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(nwDevXml.EIPEdsName);
								if(nwDevXml.FunctionCardNetworkInfoCollection.Count <= 0)//A3沒卡匣所以NetworkModel要另外建
								{
									networkNodeInfo.NetworkInfoCollectionDict = new NetworkInfoManager(nwDevXml.EIPEdsName, FieldbusType.EtherNetIP, string.Empty, nwDevXml.AddressIP).NetworkInfoCollectionDict;
								}
								else
								{
									networkNodeInfo.NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
								}
                            }
                            else if (nwDevXml.CANopenEdsName != null)
                            {
                                // CANopenDevType must name a DeviceProduct member or Enum.Parse
                                // throws; the CANopen port dictionary is built from the saved
                                // CANopenId and a fixed IP string.
                                networkNodeInfo.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(nwDevXml.CANopenEdsName, FieldbusType.CANopen)));
                                ProdListToolBoxItem toolBoxItem = new ProdListToolBoxItem() { EDSName = nwDevXml.CANopenEdsName, DeviceProductType = (DeviceProduct)Enum.Parse(typeof(DeviceProduct), nwDevXml.CANopenDevType) };
                                ((UIViewModelBase)toolBoxItem).DisplayName = nwDevXml.PartNumber;
                                networkNodeInfo.EDSNetworkNodeCANopenInfo = NetworkDataAPI.GetCANopenEDSNetworkNodeInfo(toolBoxItem);
								if(nwDevXml.FunctionCardNetworkInfoCollection.Count <= 0)//A3沒卡匣所以NetworkModel要另外建
								{
									networkNodeInfo.NetworkInfoCollectionDict = new NetworkInfoManager(nwDevXml.CANopenEdsName, FieldbusType.CANopen, nwDevXml.CANopenId, "192.168.1.1").NetworkInfoCollectionDict;
								}
								else
								{
									networkNodeInfo.NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
								}
                            }

                            #endregion Device Image

                            #region 解析DDF

                            // A node built without an EDS name keeps whatever
                            // NetworkInfoCollectionDict the new NetworkNodeInfo has; a null
                            // dictionary here means the device cannot be shown, so it is disposed,
                            // reported and skipped, including RTU and card recovery.
                            if (networkNodeInfo.ProductClassCode != string.Empty && networkNodeInfo.ProductCode != string.Empty)
                            {
                                if (networkNodeInfo.NetworkInfoCollectionDict == null)
                                {
                                    networkNodeInfo.Dispose();
                                    networkNodeInfo = null;
                                    ShowMessageInErrorListLayout(ErrorListItemType.Warning, string.Format("{0}({1}) {2}", nwDevXml.DeviceName, nwDevXml.PartNumber, UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_NOTSUPPORTED")), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));

                                    continue;
                                }
                                // ddf comes from the lookup above, and DeviceType is set to the
                                // product class name.
                                networkNodeInfo.DeviceDescription = ddf;
                                networkNodeInfo.ProductClass = ddf.Product.ProductClass;
                                networkNodeInfo.DeviceType = ddf.Product.ProductClass.ToString(); // 在xml沒有存到DeviceType，這邊剛好是跟ProdcutClass是一樣的，先用這解法

                            }

                            #endregion 解析DDF

                            #region 檢查是否Project內已有地同DeviceId的Device, 如果有，差別只是在加入的device會被加在已存在的device的前面, 關係只是在Position不同而已

                            // RTU MasterDevId
                            RecoverRTUMasterDict(ref designerNetworkData, nwDevXml);
                            // 卡匣
                            RecoverFunctionCardInformation(ref designerNetworkData, ref canopenNetworkInfos, nwDevXml, ref networkNodeInfo);
                            // 已經Match過可以直接處理
                            RecoverFieldbusInformation(nwDevXml, ref canopenNetworkInfos, ref networkNodeInfo);
                            // The saved index decides placement: with 3 nodes present, saved index
                            // 1 inserts at position 1 while saved index 5 appends at the end.
                            // IndexOf compares the parsed entries by reference.
                            int loadNetworkNodesIndex = nwXml.NetworkNodes.NetworkDeviceCollection.IndexOf(nwDevXml);
                            if (designerNetworkData.NetworkNodes.Count > loadNetworkNodesIndex)
                            {
                                designerNetworkData.NetworkNodes.Insert(loadNetworkNodesIndex, networkNodeInfo);
                            }
                            else
                            {
                                designerNetworkData.NetworkNodes.Add(networkNodeInfo);
                            }

                            #endregion 檢查是否Project內已有地同DeviceId的Device, 如果有，差別只是在加入的device會被加在已存在的device的前面, 關係只是在Position不同而已
                            #endregion 重建 Device Model
                        }
                    }
                }

                #endregion 跳過 SCM
            }

            #region 已經不支援導入已刪除的裝置

            // Removal works on the parsed nwXml only, after the loop, so it affects the position
            // re-application below but not nodes already merged.
            if (deleteNetworkDevices != null && deleteNetworkDevices.Count > 0 && (nwXml != null) && (nwXml.NetworkNodes != null) && (nwXml.NetworkNodes.NetworkDeviceCollection != null) && (nwXml.NetworkNodes.NetworkDeviceCollection.Count > 0))
            {
                foreach (XNetworkDevice device in deleteNetworkDevices)
                {
                    if (device != null && nwXml.NetworkNodes.NetworkDeviceCollection.Contains(device))
                    {
                        ////以原本的位置 做刪除後的重新調整 Device Position
                        for (int i = nwXml.NetworkNodes.NetworkDeviceCollection.Count - 1; i > nwXml.NetworkNodes.NetworkDeviceCollection.IndexOf(device); i--)
                        {
                            nwXml.NetworkNodes.NetworkDeviceCollection[i].Position = nwXml.NetworkNodes.NetworkDeviceCollection[i - 1].Position;
                        }
                        nwXml.NetworkNodes.NetworkDeviceCollection.Remove(device);
                        nwXml.NetworkNodes.Counts = nwXml.NetworkNodes.Counts - 1;
                    }
                }
            }

            #endregion 已經不支援導入已刪除的裝置

            #region 重新調整Position

            if (nwXml != null && nwXml.NetworkNodes != null && nwXml.NetworkNodes.NetworkDeviceCollection != null && nwXml.NetworkNodes.NetworkDeviceCollection.Count > 0)
            {
                // Re-applies each saved position to the matching node; unlike the first pass, a
                // missing or malformed position is applied too, as (-1,-1).
                foreach (XNetworkDevice dev in nwXml.NetworkNodes.NetworkDeviceCollection)
                {
                    if (dev != null)
                    {
                        // The first node with that DeviceId receives the position.
                        NetworkNodeInfo devModel = designerNetworkData.NetworkNodes.Where(s => s.DeviceId == dev.DeviceId).FirstOrDefault();
                        if (devModel != null)
                        {
                            #region 決定X,Y

                            double x = -1;
                            double y = -1;
                            if (dev.Position != null)
                            {
                                string[] positions = dev.Position.Split(',');
                                if (positions.Length == 2)
                                {
                                    double.TryParse(positions[0], out x);
                                    double.TryParse(positions[1], out y);
                                }
                            }

                            #endregion 決定X,Y

                            var savePoint = new Point(x, y);
                            // Assigns only on change, so unchanged nodes see no property write.
                            if (devModel.Position != savePoint)
                            {
                                devModel.Position = savePoint;
                            }
                        }
                    }
                }
            }

            #endregion 重新調整Position

            #region 解析CANopen

            if (nwXml.CANopenNetwork != null)
            {
                CANopenMaster canOpenMaster;
                List<CANopenSlave> canOpenSlaveList;
                // LoadCANopenXML throws on missing required children or attributes and this call
                // is not guarded; the slave list is null when the section has no Slaves element.
                LoadCANopenXML(nwXml.CANopenNetwork, out canOpenMaster, out canOpenSlaveList);
                if (canOpenMaster != null)
                {
                    designerNetworkData.CANopenMaster = canOpenMaster;
                    // CANopenMasterNodeId receives the master's DeviceId text, or null when it has
                    // none.
                    designerNetworkData.CANopenMasterNodeId = designerNetworkData.CANopenMaster.DeviceId?.ToString();
                }
                designerNetworkData.CANopenSlaveList = canOpenSlaveList;
            }

            #endregion 解析CANopen

            return designerNetworkData;
        }

        /// <summary>
        /// Reloads saved data for a single device, curDevModel: RTU relations are restored for
        /// every saved device, but cards and EIP parameters only for the entry with curDevModel's
        /// DeviceId. Nodes are never added or removed and NetworkNodes is left unset.
        /// </summary>
        public DesignerNetworkData LoadXml_NetworkDevices_CDM(XElement xElement, NetworkNodeInfo curDevModel, CANopenNetwork canopenNetworkInfos)
        {
            DesignerNetworkData designerNetworkData = new DesignerNetworkData();
            designerNetworkData.IsLoadFileSuccessed = true;
            designerNetworkData.ConnectedDeviceDict = new Dictionary<string, ObservableCollection<XConnectedDevice>>();
            designerNetworkData.RTUMasterRelationDict = new Dictionary<string, string>();

            XNetworkTopology nwXml = new XNetworkTopology(xElement);

            if (nwXml.NetworkNodes.NetworkDeviceCollection != null)
            {
                foreach (XNetworkDevice nwDevXml in nwXml.NetworkNodes.NetworkDeviceCollection)
                {
                    // Unlike the full loader there is no empty part number test here, so a null or
                    // empty part number differs from the literal and is processed.
                    if (nwDevXml == null || nwDevXml.EIPEdsName != null || nwDevXml.CANopenEdsName != null || nwDevXml.PartNumber != "AS00SCM-A") //跳過SCM
                    {
                        // RTU MasterDevId
                        RecoverRTUMasterDict(ref designerNetworkData, nwDevXml);

                        // The id comparison selects the one saved entry that belongs to
                        // curDevModel; curDevModel.ControllerModule must be non-null.
                        if (nwDevXml.DeviceId == curDevModel.DeviceId)
                        {
                            //切換控制器型號無支援卡匣的情況下 舊卡匣資訊要被改寫掉
                            if (curDevModel.ControllerModule.IsSupportExtenCard)
                            {
                                // 卡匣
                                RecoverFunctionCardInformation(ref designerNetworkData, ref canopenNetworkInfos, nwDevXml, ref curDevModel);
                            }
                            // 已經Match過可以直接處理
                            RecoverFieldbusInformation(nwDevXml, ref canopenNetworkInfos, ref curDevModel);
                        }
                    }
                }
            }


            // Start values used when the file has no CANopen section: no master and an empty slave
            // list.
            CANopenMaster canOpenMaster = null;
            List<CANopenSlave> canOpenSlaveList = new List<CANopenSlave>();
            if (nwXml.CANopenNetwork != null)
            {
                LoadCANopenXML(nwXml.CANopenNetwork, out canOpenMaster, out canOpenSlaveList);
                if (canOpenMaster != null)
                {
                    designerNetworkData.CANopenMaster = canOpenMaster;
                    designerNetworkData.CANopenMasterNodeId = designerNetworkData.CANopenMaster.DeviceId?.ToString();
                }
            }

            // A product type containing AS1 gets a fresh master with NodeId 1 and the device's own
            // id, replacing any loaded master; one containing AS2 gets it only when the file had
            // no master. E.g. an AS2 product with a saved master keeps the saved one.
            if (curDevModel.ProductType.Contains(AS1) || (curDevModel.ProductType.Contains(AS2) && canOpenMaster == null))
            {
                canOpenMaster = new CANopenMaster();
                canOpenMaster.NodeId = 1;//不會驅動DataExchange
                canOpenMaster.DeviceId = curDevModel.DeviceId;
                canOpenMaster.Name = curDevModel.ProductType;
                designerNetworkData.CANopenMaster = canOpenMaster;
                designerNetworkData.CANopenMasterNodeId = designerNetworkData.CANopenMaster.DeviceId?.ToString();
            }
            // Empty when the file had no CANopen section; null when it had one without a Slaves
            // element.
            designerNetworkData.CANopenSlaveList = canOpenSlaveList;


            return designerNetworkData;
        }

        /// <summary>
        /// Same file check as the device loader; on failure it flags and reports on the
        /// DesignerNetworkData passed in, so data from the device load is kept.
        /// </summary>
        public DesignerNetworkData LoadNwTopologyXml_NetworkLines(object projectDirectory, DesignerNetworkData designerNetworkData, ObservableCollection<NetworkLineInfo> networkLines)
        {
            // Project/NetworkTopology/NetworkTopology.dianwcfg
            string networkFolderPath = GetNetworkDirectory(projectDirectory);
            string nwFilePath = Path.Combine(networkFolderPath, string.Format("{0}.dianwcfg", NWTOPOLOGY));

            if (Directory.Exists(networkFolderPath) && File.Exists(nwFilePath))
            {
                XElement xmlSrc = XDocument.Load(nwFilePath).Descendants(NWTOPOLOGY).FirstOrDefault();
                return LoadXml_NetworkLines(xmlSrc, designerNetworkData, networkLines);
            }
            else
            {
                designerNetworkData.IsLoadFileSuccessed = false;
                ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_LOADFILEFAIL"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));
                return designerNetworkData;
            }
        }

        /// <summary>
        /// Adds one line model per saved line to networkLines, which becomes
        /// designerNetworkData.NetworkLines. ConnectedDeviceDict must already exist, as the device
        /// loaders create it, and the NetworkAllocation section must be present or the loop throws.
        /// </summary>
        public DesignerNetworkData LoadXml_NetworkLines(XElement xElement, DesignerNetworkData designerNetworkData, ObservableCollection<NetworkLineInfo> networkLines)
        {
            XNetworkTopology nwXml = new XNetworkTopology(xElement);

            // Assigning the caller's collection means the Add calls below grow it directly.
            designerNetworkData.NetworkLines = networkLines;

            foreach (XNetworkLine lineXml in nwXml.NetworkAllocation.NetworkLineCollection)
            {
                // InterfaceType stays null when the saved attribute was empty or unknown.
                NetworkLineInfo nwLineModel = new NetworkLineInfo() { NetworkLineID = lineXml.NetworkLineID, NetworkLineName = lineXml.NetworkLineName ?? null, InterfaceType = lineXml.InterfaceType };
                // EIP_Client lines become EtherNetIP in the model while the color is still chosen
                // from the saved type; NONE lines keep the model's default fieldbus and get the
                // default color.
                if (lineXml.FieldbusType != FieldbusType.NONE)
                {
                    // EIP透過客戶端進來時來當作TCPIP
                    if (lineXml.FieldbusType == FieldbusType.EIP_Client)
                    {
                        nwLineModel.FieldbusType = FieldbusType.EtherNetIP;
                    }
                    else
                    {
                        nwLineModel.FieldbusType = lineXml.FieldbusType;
                    }

                    nwLineModel.FieldbusColor = NetworkDataAPI.GetFieldbusColor(lineXml.FieldbusType);
                }
                else
                {
                    nwLineModel.FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor();
                }
                if (lineXml.ConnectedDeviceCollection != null && lineXml.ConnectedDeviceCollection.Count > 0)
                {
                    foreach (XConnectedDevice devXml in lineXml.ConnectedDeviceCollection)
                    {
                        // When a device appears twice on a line the first port wins; port text
                        // must be an integer or Convert.ToInt32 throws.
                        if (!nwLineModel.DeviceIndexDictionary.ContainsKey(devXml.ConnectedDeviceID))
                        {
                            int portId = Convert.ToInt32(devXml.ConnectedPort);

                            nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, portId);
                        }
                    }

                    // The raw XML entries, duplicates included, are stored per line id;
                    // Dictionary.Add throws on a second line with the same id.
                    designerNetworkData.ConnectedDeviceDict.Add(lineXml.NetworkLineID, lineXml.ConnectedDeviceCollection);
                }

                // Every saved line is added, including lines with no devices.
                designerNetworkData.NetworkLines.Add(nwLineModel);
            }

            return designerNetworkData;
        }

        /// <summary>
        /// Like LoadXml_NetworkLines, but the entries of tarDev are checked against its new port
        /// layout, with oldProdType as its product type before the change. Other devices keep their
        /// saved ports, and a line left with no devices is replaced by a NONE line keeping only its
        /// id.
        /// </summary>
        public DesignerNetworkData LoadXml_NetworkLines_CDM(XElement xElement, DesignerNetworkData designerNetworkData, ObservableCollection<NetworkLineInfo> networkLines, NetworkNodeInfo tarDev, string oldProdType)
        {
            XNetworkTopology nwXml = new XNetworkTopology(xElement);

            designerNetworkData.NetworkLines = networkLines;

            if (nwXml.NetworkAllocation.NetworkLineCollection != null)
            {
                foreach (XNetworkLine lineXml in nwXml.NetworkAllocation.NetworkLineCollection)
                {
                    NetworkLineInfo nwLineModel = new NetworkLineInfo() { NetworkLineID = lineXml.NetworkLineID, NetworkLineName = lineXml.NetworkLineName ?? null, InterfaceType = lineXml.InterfaceType };
                    if (lineXml.FieldbusType != FieldbusType.NONE)
                    {
                        // EIP透過客戶端進來時來當作TCPIP
                        if (lineXml.FieldbusType == FieldbusType.EIP_Client)
                        {
                            nwLineModel.FieldbusType = FieldbusType.EtherNetIP;
                        }
                        else
                        {
                            nwLineModel.FieldbusType = lineXml.FieldbusType;
                        }

                        nwLineModel.FieldbusColor = NetworkDataAPI.GetFieldbusColor(lineXml.FieldbusType);
                    }
                    else
                    {
                        nwLineModel.FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor();
                    }

                    if (lineXml.ConnectedDeviceCollection != null && lineXml.ConnectedDeviceCollection.Count > 0)
                    {
                        foreach (XConnectedDevice devXml in lineXml.ConnectedDeviceCollection)
                        {
                            // Conversion happens before the duplicate test, so a malformed port
                            // throws even for a duplicate entry.
                            int portId = Convert.ToInt32(devXml.ConnectedPort);
                            if (nwLineModel.DeviceIndexDictionary.ContainsKey(devXml.ConnectedDeviceID))
                            {
                                continue;
                            }
                            if (devXml.ConnectedDeviceID == tarDev.DeviceId)
                            {
                                // The From flags require a CANopen line and test the old product
                                // type by substring; the Tar flags test the new controller module
                                // name.
                                bool isFromAS1_NeedTranferFlg = nwLineModel.FieldbusType == FieldbusType.CANopen && oldProdType.Contains(AS1);
                                bool isFromAS2_NeedTranferFlg = nwLineModel.FieldbusType == FieldbusType.CANopen && oldProdType.Contains(AS2);
                                bool isFromAS3_NeedTranferFlg = nwLineModel.FieldbusType == FieldbusType.CANopen && oldProdType.Contains(AS3);

                                bool isAS1_TarCDM = tarDev.ControllerModule.ModuleName.Contains(AS1);
                                bool isAS2_TarCDM = tarDev.ControllerModule.ModuleName.Contains(AS2);
                                bool isAS3_TarCDM = tarDev.ControllerModule.ModuleName.Contains(AS3);
                                // Ports 4 and 5 are the only ports whose CANopen capability the
                                // remap rules check.
                                bool isTarPort4WithCANopen = tarDev.NetworkInfoCollectionDict.ContainsKey(4) && tarDev.NetworkInfoCollectionDict[4].Any(o => o.FieldbusType == FieldbusType.CANopen);
                                bool isTarPort5WithCANopen = tarDev.NetworkInfoCollectionDict.ContainsKey(5) && tarDev.NetworkInfoCollectionDict[5].Any(o => o.FieldbusType == FieldbusType.CANopen);

                                // Remap rules in order, first match wins: AS2/AS3 to AS1 moves
                                // port 4 to 5; AS1 to AS2/AS3 moves 5 to 4; AS2 to AS3/AS1 moves 4
                                // to 5; AS3/AS1 to AS2 moves 5 to 4. E.g. old AS2, saved port 4,
                                // new module AS1 with CANopen on port 5 gives port 5.
                                if ((isFromAS2_NeedTranferFlg || isFromAS3_NeedTranferFlg) && portId == 4 && isAS1_TarCDM && isTarPort5WithCANopen)
                                {
                                    nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, 5);
                                }
                                else if (isFromAS1_NeedTranferFlg && portId == 5 && (isAS2_TarCDM || isAS3_TarCDM) && isTarPort4WithCANopen)
                                {
                                    nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, 4);
                                }
                                else if (isFromAS2_NeedTranferFlg && portId == 4 && (isAS3_TarCDM || isAS1_TarCDM) && isTarPort5WithCANopen)
                                {
                                    nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, 5);
                                }
                                else if ((isFromAS3_NeedTranferFlg || isFromAS1_NeedTranferFlg) && portId == 5 && isAS2_TarCDM && isTarPort4WithCANopen)
                                {
                                    nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, 4);
                                }
                                else if (tarDev.NetworkInfoCollectionDict.ContainsKey(portId) &&
                                         tarDev.NetworkInfoCollectionDict[portId].Any(o => o.FieldbusType == nwLineModel.FieldbusType || (o.FieldbusType == FieldbusType.EIP_Client && nwLineModel.FieldbusType == FieldbusType.EtherNetIP)))
                                {
                                    nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, portId);
                                }
                            }
                            else
                            {
                                nwLineModel.DeviceIndexDictionary.Add(devXml.ConnectedDeviceID, portId);
                            }
                        }

                        // The raw entries still include tarDev even when it was dropped above.
                        designerNetworkData.ConnectedDeviceDict.Add(lineXml.NetworkLineID, lineXml.ConnectedDeviceCollection);
                    }

                    // ---------------------------------------------------------
                    // 為了換機種可以導入有對到的連線保留下來，即使是None也保留
                    // ---------------------------------------------------------
                    if (nwLineModel.DeviceIndexDictionary.Count != 0)
                    {
                        designerNetworkData.NetworkLines.Add(nwLineModel);
                    }
                    else
                    {
                        // The replacement keeps only the saved id; name, interface and fieldbus
                        // are reset so the line shows as unassigned.
                        NetworkLineInfo none_nwLineModel = new NetworkLineInfo();
                        none_nwLineModel.DeviceIndexDictionary.Clear();
                        none_nwLineModel.NetworkLineName = null;
                        none_nwLineModel.InterfaceType = null;
                        none_nwLineModel.FieldbusType = FieldbusType.NONE;
                        none_nwLineModel.FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor();
                        none_nwLineModel.NetworkLineID = lineXml.NetworkLineID;

                        designerNetworkData.NetworkLines.Add(none_nwLineModel);
                    }
                }
            }

            return designerNetworkData;
        }

        /// <summary>
        /// Forwards unchanged to Load_NetworkDevices.
        /// </summary>
        public DesignerNetworkData LoadNwTopology_NetworkDevices(Project_NetworkTopology project_NW, ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos)
        {
            return Load_NetworkDevices(project_NW, networkDevices, canopenNetworkInfos);
        }

        /// <summary>
        /// Project-object counterpart of LoadXml_NetworkDevices with the same filter, merge,
        /// rebuild, removal and position steps. Differences: CANopen data comes from LoadCANopen,
        /// and entries whose DDF lookup fails are removed from project_NW.NetworkDeviceList itself,
        /// so the caller's project object changes.
        /// </summary>
        public DesignerNetworkData Load_NetworkDevices(Project_NetworkTopology project_NW, ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos)
        {
            DesignerNetworkData designerNetworkData = new DesignerNetworkData();
            designerNetworkData.IsLoadFileSuccessed = true;
            designerNetworkData.NetworkNodes = networkDevices;
            designerNetworkData.ConnectedDeviceDict = new Dictionary<string, ObservableCollection<XConnectedDevice>>();
            designerNetworkData.RTUMasterRelationDict = new Dictionary<string, string>();

            List<Project_NetworkDevice> deleteNetworkDevices = new List<Project_NetworkDevice>();
            foreach (Project_NetworkDevice nwDev in project_NW.NetworkDeviceList)
            {
                #region 跳過 SCM

                // Same filter as the XML loader: an entry is skipped only when it has no EDS name
                // and its part number equals the literal.
                if (nwDev == null || nwDev.EIPEdsName != null || nwDev.CANopenEdsName != null || string.IsNullOrEmpty(nwDev.PartNumber) || nwDev.PartNumber != "AS00SCM-A" || nwDev.PartNumber.Split(LEFT_PARENTHESES).Length == 0)
                {
                    double x = -1;
                    double y = -1;
                    if (nwDev.Position != null)
                    {
                        string[] positions = nwDev.Position.Split(',');
                        if (positions.Length == 2)
                        {
                            double.TryParse(positions[0], out x);
                            double.TryParse(positions[1], out y);
                        }
                    }

                    #region 檢查Project內是否已有deviceId相同的Device

                    // 檢查Project內是否已有deviceId相同的Device
                    NetworkNodeInfo networkNodeInfo = designerNetworkData.NetworkNodes.FirstOrDefault(dev => dev.DeviceId == nwDev.DeviceId);
                    // Matching by DeviceId, as in the XML loader; a match only gets its comment,
                    // position and recovered data updated.
                    if (networkNodeInfo != null)
                    {
                        networkNodeInfo.Comment = nwDev.Annotation;
                        if (x != -1 && y != -1)
                        {
                            networkNodeInfo.Position = new Point(x, y);
                        }

                        // RTU MasterDevId
                        RecoverRTUMasterDict(ref designerNetworkData, nwDev);
                        // 卡匣
                        RecoverFunctionCardInformation(ref designerNetworkData, ref canopenNetworkInfos, nwDev, ref networkNodeInfo);
                        // 已經Match過可以直接處理
                        RecoverFieldbusInformation(nwDev, ref canopenNetworkInfos, ref networkNodeInfo);
                    }
                    else
                    {
                        bool canOperate = false;

                        IDeviceDescription ddf = null;
                        if (nwDev.ProductClassCode != string.Empty && nwDev.ProductCode != string.Empty)
                        {
                            if (DdfManager.TryGetDevice(nwDev.ProductClassCode, nwDev.ProductCode, out DeviceModel deviceModel))
                            {
                                ddf = DeviceDescription.CreateDDFByFullProductCode(nwDev.ProductClassCode, nwDev.ProductCode, "");
                            }
                            else
                            {
                                deleteNetworkDevices.Add(nwDev);
                            }
                            // Same rule as the XML loader: canOperate is true when both codes are
                            // present and no DDF was obtained.
                            canOperate = ddf == null;
                        }
                        // 如果有角色則必須要成功才加入
                        if (canOperate)
                        {
                            ShowMessageInErrorListLayout(ErrorListItemType.Warning, string.Format("{0}({1}) {2}", nwDev.DeviceName, nwDev.PartNumber, UIFrameworkManager.LanguageManager.GetString("NWC_LoadFile_HasQIPButLoseDDF")), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));
                        }
                        else
                        {
                            #region 重建 Device Model

                            networkNodeInfo = new NetworkNodeInfo()
                            {
                                DeviceName = nwDev.DeviceName,
                                DeviceId = nwDev.DeviceId,
                                ProductType = nwDev.PartNumber,
                                ProductClassCode = nwDev.ProductClassCode,
                                ProductCode = nwDev.ProductCode,
                                ProductClass = ProductClassCode.Unknown,// reloadFix
                                Comment = nwDev.Annotation,
                                CanMove = true,
                                LightImageVisible = Visibility.Hidden,
                                StatusImageVisible = Visibility.Hidden,
                                MSLampImageVisible = Visibility.Hidden,
                                NSLampImageVisible = Visibility.Hidden
                            };

                            #region Position

                            if (x != -1 && y != -1)
                            {
                                networkNodeInfo.Position = new Point(x, y);
                            }

                            #endregion Position

                            #region Device Image

                            if (nwDev.EIPEdsName != null)
                            {
                                networkNodeInfo.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(nwDev.EIPEdsName, FieldbusType.EtherNetIP)));
                                networkNodeInfo.EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(nwDev.EIPEdsName);
                                // Project devices list cards in FunctionCardNetworkInfoList; an
                                // empty list triggers the NetworkInfoManager layout, as in the XML
                                // path.
                                if(nwDev.FunctionCardNetworkInfoList.Count <= 0)//A3沒卡匣所以NetworkModel要另外建
								{
									networkNodeInfo.NetworkInfoCollectionDict = new NetworkInfoManager(nwDev.EIPEdsName, FieldbusType.EtherNetIP, string.Empty, nwDev.AddressIP).NetworkInfoCollectionDict;
								}
								else
								{
									networkNodeInfo.NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
								}
                            }
                            else if (nwDev.CANopenEdsName != null)
                            {
                                networkNodeInfo.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(nwDev.CANopenEdsName, FieldbusType.CANopen)));
                                ProdListToolBoxItem toolBoxItem = new ProdListToolBoxItem() { EDSName = nwDev.CANopenEdsName, DeviceProductType = (DeviceProduct)Enum.Parse(typeof(DeviceProduct), nwDev.CANopenDevType) };
                                ((UIViewModelBase)toolBoxItem).DisplayName = nwDev.PartNumber;
                                networkNodeInfo.EDSNetworkNodeCANopenInfo = NetworkDataAPI.GetCANopenEDSNetworkNodeInfo(toolBoxItem);
                                if(nwDev.FunctionCardNetworkInfoList.Count <= 0)//A3沒卡匣所以NetworkModel要另外建
								{
									networkNodeInfo.NetworkInfoCollectionDict = new NetworkInfoManager(nwDev.CANopenEdsName, FieldbusType.CANopen, nwDev.CANopenId, "192.168.1.1").NetworkInfoCollectionDict;
								}
								else
								{
									networkNodeInfo.NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
								}
                            }
                            #endregion Device Image

                            #region 解析DDF

                            if (networkNodeInfo.ProductClassCode != string.Empty && networkNodeInfo.ProductCode != string.Empty)
                            {
                                // A null port dictionary means the device cannot be shown, so it
                                // is disposed, reported and skipped before any recovery runs.
                                if (networkNodeInfo.NetworkInfoCollectionDict == null)
                                {
                                    networkNodeInfo.Dispose();
                                    networkNodeInfo = null;
                                    ShowMessageInErrorListLayout(ErrorListItemType.Warning, string.Format("{0}({1}) {2}", nwDev.DeviceName, nwDev.PartNumber, UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_NOTSUPPORTED")), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"));

                                    continue;
                                }
                                networkNodeInfo.DeviceDescription = ddf;
                                networkNodeInfo.ProductClass = ddf.Product.ProductClass;
                                networkNodeInfo.DeviceType = ddf.Product.ProductClass.ToString(); // 在xml沒有存到DeviceType，這邊剛好是跟ProdcutClass是一樣的，先用這解法

                            }

                            #endregion 解析DDF

                            #region 檢查是否Project內已有地同DeviceId的Device, 如果有，差別只是在加入的device會被加在已存在的device的前面, 關係只是在Position不同而已

                            // RTU MasterDevId
                            RecoverRTUMasterDict(ref designerNetworkData, nwDev);
                            // 卡匣
                            RecoverFunctionCardInformation(ref designerNetworkData, ref canopenNetworkInfos, nwDev, ref networkNodeInfo);
                            // 已經Match過可以直接處理
                            RecoverFieldbusInformation(nwDev, ref canopenNetworkInfos, ref networkNodeInfo);
                            // The index in the project list sets the insertion position, as in the
                            // XML loader.
                            int loadNetworkNodesIndex = project_NW.NetworkDeviceList.IndexOf(nwDev);
                            if (designerNetworkData.NetworkNodes.Count > loadNetworkNodesIndex)
                            {
                                designerNetworkData.NetworkNodes.Insert(loadNetworkNodesIndex, networkNodeInfo);
                            }
                            else
                            {
                                designerNetworkData.NetworkNodes.Add(networkNodeInfo);
                            }

                            #endregion 檢查是否Project內已有地同DeviceId的Device, 如果有，差別只是在加入的device會被加在已存在的device的前面, 關係只是在Position不同而已
                            #endregion 重建 Device Model
                        }
                    }

                    #endregion 檢查Project內是否已有deviceId相同的Device
                }

                #endregion 跳過 SCM
            }

            #region 已經不支援導入已刪除的裝置

            if (deleteNetworkDevices != null && deleteNetworkDevices.Count > 0 && (project_NW != null) && (project_NW.NetworkDeviceList != null) && (project_NW.NetworkDeviceList.Count > 0))
            {
                foreach (var device in deleteNetworkDevices)
                {
                    if (device != null && project_NW.NetworkDeviceList.Contains(device))
                    {
                        ////以原本的位置 做刪除後的重新調整 Device Position
                        for (int i = project_NW.NetworkDeviceList.Count - 1; i > project_NW.NetworkDeviceList.IndexOf(device); i--)
                        {
                            project_NW.NetworkDeviceList[i].Position = project_NW.NetworkDeviceList[i - 1].Position;
                        }
                        project_NW.NetworkDeviceList.Remove(device);
                    }
                }
            }

            #endregion 已經不支援導入已刪除的裝置

            #region 重新調整Position

            if (project_NW != null && project_NW.NetworkDeviceList != null && project_NW.NetworkDeviceList.Count > 0)
            {
                foreach (var dev in project_NW.NetworkDeviceList)
                {
                    if (dev != null)
                    {
                        NetworkNodeInfo devModel = designerNetworkData.NetworkNodes.FirstOrDefault(s => s.DeviceId == dev.DeviceId);
                        if (devModel != null)
                        {
                            #region 決定X,Y

                            double x = -1;
                            double y = -1;
                            if (dev.Position != null)
                            {
                                string[] positions = dev.Position.Split(',');
                                if (positions.Length == 2)
                                {
                                    double.TryParse(positions[0], out x);
                                    double.TryParse(positions[1], out y);
                                }
                            }

                            #endregion 決定X,Y

                            // A missing or malformed position is applied as (-1,-1), and only a
                            // changed point is written.
                            var savePoint = new Point(x, y);
                            if (devModel.Position != savePoint)
                            {
                                devModel.Position = savePoint;
                            }
                        }
                    }
                }
            }

            #endregion 重新調整Position

            #region 解析CANopen

            if (project_NW.CANopenNetwork != null)
            {
                CANopenMaster canOpenMaster;
                List<CANopenSlave> canOpenSlaveList;
                // project_NW.CANopenNetwork was checked just above; the slave list stays null when
                // its CANopenSlaveList is null.
                LoadCANopen(project_NW.CANopenNetwork, out canOpenMaster, out canOpenSlaveList);
                if (canOpenMaster != null)
                {
                    designerNetworkData.CANopenMaster = canOpenMaster;
                    designerNetworkData.CANopenMasterNodeId = designerNetworkData.CANopenMaster.DeviceId?.ToString();
                }
                designerNetworkData.CANopenSlaveList = canOpenSlaveList;
            }

            #endregion 解析CANopen

            return designerNetworkData;
        }

        /// <summary>
        /// Copies a Project_CANopenNetwork into model objects. Each optional block that is null
        /// leaves the new object's defaults, duplicate slave DeviceIDs are skipped so the first one
        /// wins, and each output is null when its source is null.
        /// </summary>
        public void LoadCANopen(Project_CANopenNetwork canopenNW, out CANopenMaster canOpenMaster, out List<CANopenSlave> canOpenSlaveList)
        {
            canOpenMaster = null;
            canOpenSlaveList = null;

            // Master
            Project_CANopenMaster master = canopenNW.CANopenMaster;

            if (master != null)
            {
                canOpenMaster = new CANopenMaster();
                canOpenMaster.NodeId = master.ID;
                canOpenMaster.Baudrate = master.Baudrate;
                canOpenMaster.DeviceId = master.DeviceID;
                canOpenMaster.Name = master.DeviceName;
                if (master.IdentityObject != null)
                {
                    canOpenMaster.IdentityObj.VendorID = master.IdentityObject.VendorID;
                    canOpenMaster.IdentityObj.DeviceType = master.IdentityObject.DeviceType;
                    canOpenMaster.IdentityObj.ProductCode = master.IdentityObject.ProductCode;
                    canOpenMaster.IdentityObj.Revision = master.IdentityObject.Revision;
                }
                if (master.SyncObject != null)
                {
                    canOpenMaster.SyncCobId.ID = master.SyncObject.CobId;
                    canOpenMaster.SyncCobId.IsOffset = master.SyncObject.CobIdOffset;
                    canOpenMaster.SyncPeriod = master.SyncObject.Period;
                }

                if (master.Heartbeat != null)
                {
                    canOpenMaster.CheckedHeartbeat = master.Heartbeat.Checked;
                    canOpenMaster.HBProducerTime = master.Heartbeat.ProducerTime;
                }
            }


            // CANopenSlave
            List<Project_CANopenSlave> slaveInfoList = canopenNW.CANopenSlaveList;
            if (slaveInfoList != null)
            {
                canOpenSlaveList = new List<CANopenSlave>();
                foreach (var s in slaveInfoList)
                {
                    string curSlaveDevId = s.DeviceID;
                    //同设备id不处理
                    if (canOpenSlaveList.Any(slaveInfo => slaveInfo.DeviceId.ToString() == curSlaveDevId))
                    {
                        continue;
                    }

                    CANopenSlave slave = new CANopenSlave();
                    slave.NodeId = s.ID;
                    slave.DeviceId = curSlaveDevId;
                    slave.Name = s.DeviceName;
                    if (s.IdentityObject != null)
                    {
                        slave.IdentityObj.VendorID = s.IdentityObject.VendorID;
                        slave.IdentityObj.DeviceType = s.IdentityObject.DeviceType;
                        slave.IdentityObj.ProductCode = s.IdentityObject.ProductCode;
                        slave.IdentityObj.Revision = s.IdentityObject.Revision;
                    }

                    if (s.CompatibilityOptions != null)
                    {
                        slave.CheckOptions.ChkVendorID = s.CompatibilityOptions.ChkVendorID;
                        slave.CheckOptions.ChkDeviceType = s.CompatibilityOptions.ChkDeviceType;
                        slave.CheckOptions.ChkProdcutCode = s.CompatibilityOptions.ChkProdcutCode;
                        slave.CheckOptions.ChkRevision = s.CompatibilityOptions.ChkRevision;
                    }

                    if (s.NodeGuarding != null)
                    {
                        slave.SupportNodeGuard = s.NodeGuarding.Support;
                        slave.CheckedNodeGuard = s.NodeGuarding.Checked;
                        slave.GuardCobId.ID = s.NodeGuarding.CobId;
                        slave.GuardCobId.IsOffset = s.NodeGuarding.CobIdOffset;
                        slave.GuardTime = s.NodeGuarding.GuardTime;
                        slave.LifeTimeFactor = s.NodeGuarding.LifeTimeFactor;
                    }

                    if (s.Heartbeat != null)
                    {
                        slave.SupportHeartbeat = s.Heartbeat.Support;
                        slave.CheckedHeartbeat = s.Heartbeat.Checked;
                        slave.HBProducerTime = s.Heartbeat.ProducerTime;
                        slave.MasterHBConsumTimeout = s.Heartbeat.MasterConsumTimeout;
                        slave.maxConsumeNodeNum = s.Heartbeat.MaxConsumerCount;

                        // Consumers are replaced only when Heartbeat exists; the list holds new
                        // HeartbeatConsumer objects built from the monitored nodes.
                        List<HeartbeatConsumer> hbconsumer = new List<HeartbeatConsumer>();
                        foreach (var h in s.Heartbeat.MonitoredNodeList)
                        {
                            HeartbeatConsumer h1 = new HeartbeatConsumer();
                            h1.DeviceId = h.DeviceID;
                            h1.NodeId = h.ID;
                            h1.Timeout = h.Timeout;
                            hbconsumer.Add(h1);
                        }
                        slave.Consumers = hbconsumer;
                    }

                    if (s.Emergency != null)
                    {
                        slave.EmergencyCobId.ID = s.Emergency.CobId;
                        slave.EmergencyCobId.IsOffset = s.Emergency.CobIdOffset;
                    }

                    if (s.DataExchange != null)
                    {
                        slave.RxPdoStartOffset = s.DataExchange.RxPdoStartOffset;
                        slave.TxPdoStartOffset = s.DataExchange.TxPdoStartOffset;
                        slave.EnableDataExchangement = s.DataExchange.EnableDataExchangement;

                        // Tx and Rx PDO lists and their mappings are rebuilt as new objects, and
                        // PdoType is set from the list each PDO came from.
                        ObservableCollection<PDO> pdo = new ObservableCollection<PDO>();
                        foreach (var txPdo in s.DataExchange.TxPDOList)
                        {
                            PDO txpdo = new PDO();
                            txpdo.CobId.ID = txPdo.CobId;
                            txpdo.CobId.IsOffset = txPdo.CobIdOffset;
                            txpdo.Name = txPdo.Name;
                            txpdo.Index = txPdo.Index;
                            txpdo.TransmittedType = txPdo.TransmittedType;
                            txpdo.EventTime = txPdo.EventTime;
                            txpdo.InhibitTime = txPdo.InhibitTime;
                            txpdo.Enable = txPdo.Enable;
                            txpdo.Length = txPdo.Length;
                            txpdo.PdoType = PdoDirection.TxPDO;

                            foreach (var pdoMapping in txPdo.PdoMappingList)
                            {
                                PdoMapping pdomapping = new PdoMapping();
                                pdomapping.Name = pdoMapping.Name;
                                pdomapping.Index = pdoMapping.Index;
                                pdomapping.SubIndex = pdoMapping.SubIndex;
                                pdomapping.Length = pdoMapping.Length;
                                pdomapping.TagName = pdoMapping.TagName;
                                txpdo.PdoMappings.Add(pdomapping);
                            }

                            pdo.Add(txpdo);
                        }
                        slave.TxPdos = pdo;


                        ObservableCollection<PDO> rxpdo = new ObservableCollection<PDO>();
                        foreach (var rxPdo in s.DataExchange.RxPDOList)
                        {
                            PDO txpdo = new PDO();
                            txpdo.CobId.ID = rxPdo.CobId;
                            txpdo.CobId.IsOffset = rxPdo.CobIdOffset;
                            txpdo.Name = rxPdo.Name;
                            txpdo.Index = rxPdo.Index;
                            txpdo.TransmittedType = rxPdo.TransmittedType;
                            txpdo.EventTime = rxPdo.EventTime;
                            txpdo.InhibitTime = rxPdo.InhibitTime;
                            txpdo.Enable = rxPdo.Enable;
                            txpdo.Length = rxPdo.Length;
                            txpdo.PdoType = PdoDirection.RxPDO;

                            foreach (var pdoMapping in rxPdo.PdoMappingList)
                            {
                                PdoMapping pdomapping = new PdoMapping();
                                pdomapping.Name = pdoMapping.Name;
                                pdomapping.Index = pdoMapping.Index;
                                pdomapping.SubIndex = pdoMapping.SubIndex;
                                pdomapping.Length = pdoMapping.Length;
                                pdomapping.TagName = pdoMapping.TagName;
                                txpdo.PdoMappings.Add(pdomapping);
                            }

                            rxpdo.Add(txpdo);
                        }
                        slave.RxPdos = rxpdo;
                    }


                    List<SDO> sdos = new List<SDO>();
                    // InitSDOList is iterated without a null check, so it must be non-null; each
                    // SDO copies Name through DataType.
                    foreach (var initSdo in s.InitSDOList)
                    {
                        SDO sdo = new SDO();
                        sdo.Name = initSdo.Name;
                        sdo.Index = initSdo.Index;
                        sdo.SubIndex = initSdo.SubIndex;
                        sdo.Value = initSdo.Value;
                        sdo.Length = initSdo.Length;
                        sdo.DataType = initSdo.DataType;

                        sdos.Add(sdo);
                    }
                    slave.InitSdos = sdos;

                    canOpenSlaveList.Add(slave);
                }
            }
        }

        public DesignerNetworkData LoadNwTopology_NetworkLines(Project_NetworkTopology project_NW, DesignerNetworkData designerNetworkData, ObservableCollection<NetworkLineInfo> networkLines)
        {
            return Load_NetworkLines(project_NW, designerNetworkData, networkLines);
        }

        /// <summary>
        /// Must run after the device load, since devices are looked up in
        /// designerNetworkData.NetworkNodes. A connected device whose port is missing from its
        /// NetworkInfoCollectionDict is reported as an error and left off the line, and devices not
        /// found at all are skipped without a message; ConnectedDeviceDict still receives every
        /// saved entry.
        /// </summary>
        public DesignerNetworkData Load_NetworkLines(Project_NetworkTopology project_NW, DesignerNetworkData designerNetworkData, ObservableCollection<NetworkLineInfo> networkLines)
        {
            designerNetworkData.NetworkLines = networkLines;

            foreach (Project_NetworkLine line in project_NW.NetworkLineList)
            {
                NetworkLineInfo nwLineModel = new NetworkLineInfo()
                {
                    NetworkLineID = line.NetworkLineID,
                    NetworkLineName = line.NetworkLineName,
                    InterfaceType = line.InterfaceType.HasValue && Enum.TryParse(line.InterfaceType.ToString(), true, out InterfaceType lineInterface) ? lineInterface : (InterfaceType?)null
                };
                if (line.FieldbusType != FieldbusType.NONE)
                {
                    // EIP透過客戶端進來時來當作TCPIP
                    if (line.FieldbusType == FieldbusType.EIP_Client)
                    {
                        nwLineModel.FieldbusType = FieldbusType.EtherNetIP;
                    }
                    else
                    {
                        nwLineModel.FieldbusType = line.FieldbusType;
                    }

                    nwLineModel.FieldbusColor = NetworkDataAPI.GetFieldbusColor(line.FieldbusType);
                }
                else
                {
                    nwLineModel.FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor();
                }
                if (line.ConnectedDeviceList != null && line.ConnectedDeviceList.Count > 0)
                {
                    foreach (Project_ConnectedDevice connDev in line.ConnectedDeviceList)
                    {
                        NetworkNodeInfo devModel = designerNetworkData.NetworkNodes.FirstOrDefault(x => string.Equals(x.DeviceId, connDev.DeviceId));
                        if (devModel != null)
                        {
                            int portId = Convert.ToInt32(connDev.ConnectedPortId);
                            if (!devModel.NetworkInfoCollectionDict.ContainsKey(portId))
                            {
                                var msg = new StringBuilder();
                                msg.Append($"{UIFrameworkManager.LanguageManager.GetString("NWC_CONNECTVERTICALLINE_ERROR")} : ");
                                // The localized format string receives the device name and the
                                // port number as its arguments.
                                msg.AppendFormat($"{UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_FOR_DISPLAY_NAME")}", devModel.DeviceName, portId);
                                ShowMessageInErrorListLayout(ErrorListItemType.Error, msg.ToString(), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), devModel.DeviceName);
                            }
                            else if (!nwLineModel.DeviceIndexDictionary.ContainsKey(connDev.DeviceId))
                            {
                                nwLineModel.DeviceIndexDictionary.Add(connDev.DeviceId, portId);
                            }
                        }
                    }

                    ObservableCollection<XConnectedDevice> connectedDevices = new ObservableCollection<XConnectedDevice>();

                    foreach (Project_ConnectedDevice connDev in line.ConnectedDeviceList)
                    {
                        XConnectedDevice connectedDevice = new XConnectedDevice();
                        connectedDevice.ConnectedDeviceID = connDev.DeviceId;
                        connectedDevice.ConnectedPort = connDev.ConnectedPortId;
                        connectedDevice.NetworkInfo = connDev.NetworkInfo;
                        connectedDevice.NetworkSubnet = connDev.NetworkSubnet;

                        connectedDevices.Add(connectedDevice);
                    }

                    // Adding a second line with the same id throws.
                    designerNetworkData.ConnectedDeviceDict.Add(line.NetworkLineID, connectedDevices);
                }

                // Every project line is added, with or without devices.
                designerNetworkData.NetworkLines.Add(nwLineModel);
            }

            return designerNetworkData;
        }

        /// <summary>
        /// Clears canopenNetworkInfos and refills it: the master is added and its settings copied,
        /// each loaded slave is added only if its device is in networkDevice and an EDS path is
        /// found, and devices with CANopen info but no slave entry then get default entries.
        /// designerNetworkData.CANopenSlaveList must be non-null.
        /// </summary>
        public void LoadCANopenNetworkInfos(CANopenNetwork canopenNetworkInfos, DesignerNetworkData designerNetworkData, ObservableCollection<NetworkNodeInfo> networkDevice)
        {
            // Reset first, so entries from an earlier load do not remain.
            canopenNetworkInfos.Reset();

            // Master
            if (designerNetworkData.CANopenMaster != null)
            {
                var masterItem = designerNetworkData.CANopenMaster;
                // AddMaster is called before the field copies, which then write into
                // canopenNetworkInfos.Master.
                canopenNetworkInfos.AddMaster(masterItem.DeviceId, masterItem.NodeId);
                canopenNetworkInfos.Master.NodeId = masterItem.NodeId;
                canopenNetworkInfos.Master.DeviceId = masterItem.DeviceId;
                canopenNetworkInfos.Master.Name = masterItem.Name;
                canopenNetworkInfos.Master.Baudrate = masterItem.Baudrate;
                canopenNetworkInfos.Master.IdentityObj = masterItem.IdentityObj;
                canopenNetworkInfos.Master.SyncCobId = masterItem.SyncCobId;
                canopenNetworkInfos.Master.SyncPeriod = masterItem.SyncPeriod;
                canopenNetworkInfos.Master.CheckedHeartbeat = masterItem.CheckedHeartbeat;
                canopenNetworkInfos.Master.HBProducerTime = masterItem.HBProducerTime;
            }

            // Slave
            if (designerNetworkData.CANopenSlaveList.Count > 0)
            {
                foreach (CANopenSlave canOpenSlaveItem in designerNetworkData.CANopenSlaveList)
                {
                    //跳過已添加同設備id的裝置，解決同IP的問題
                    if (canopenNetworkInfos.Slaves != null && !canopenNetworkInfos.Slaves.Any(slaveInfo => slaveInfo.DeviceId.ToString() == canOpenSlaveItem.DeviceId.ToString()))
                    {
                        // 檢查canOpenSlaveItem的DeviceId有除了存在Slaves, 在NetworkDevice也要存在, 若DeviceId只存在Slaves但卻不存在NetworkDevice就該跳過
                        if (networkDevice != null)
                        {
                            NetworkNodeInfo dev = networkDevice.FirstOrDefault(x => x.DeviceId == canOpenSlaveItem.DeviceId.ToString());
                            if (dev != null)
                            {
                                // The EDS path comes from the first SendData document title of the
                                // device description, or, when the device has no
                                // DeviceDescription, from its CANopen EDS name; with no path
                                // AddSlave is not called.
                                var ddf = dev.DeviceDescription as DeviceDescription;
                                if (ddf != null)
                                {
                                    var documentTitle = ddf.Product.GetDocumentTitles(WorkingMode.SendData);
                                    if (documentTitle.Count > 0)
                                    {
                                        var edsPath = EDSManager.GetEdsPathByName(documentTitle.FirstOrDefault(), FieldbusType.CANopen);
                                        if (!string.IsNullOrEmpty(edsPath))
                                        {
                                            // The DDF branch registers the loaded slave's id and
                                            // name, while the EDS branch below uses the network
                                            // device's own id and name.
                                            canopenNetworkInfos.AddSlave(canOpenSlaveItem.DeviceId, canOpenSlaveItem.NodeId, canOpenSlaveItem.Name, edsPath);
                                        }
                                    }
                                }
                                else
                                {
                                    var edsPath = EDSManager.GetEdsPathByName(dev.EDSNetworkNodeCANopenInfo?.EdsName, FieldbusType.CANopen);
                                    if (!string.IsNullOrEmpty(edsPath))
                                    {
                                        canopenNetworkInfos.AddSlave(dev.DeviceId, canOpenSlaveItem.NodeId, dev.DeviceName, edsPath);
                                    }
                                }

                                CANopenSlave slave = new CANopenSlave();
                                // When GetSlave finds an entry for this device id, every saved
                                // setting of the loaded slave, including PDOs, SDOs and consumers,
                                // replaces the entry's current values.
                                if(canopenNetworkInfos.GetSlave(canOpenSlaveItem.DeviceId, ref slave))
                                { 
							        slave.NodeId = canOpenSlaveItem.NodeId;
							        slave.DeviceId = canOpenSlaveItem.DeviceId;
							        slave.Name = canOpenSlaveItem.Name;
							        slave.IdentityObj = canOpenSlaveItem.IdentityObj;
							        slave.CheckOptions = canOpenSlaveItem.CheckOptions;
							        slave.SupportNodeGuard = canOpenSlaveItem.SupportNodeGuard;
							        slave.CheckedNodeGuard = canOpenSlaveItem.CheckedNodeGuard;
							        slave.GuardCobId.ID = canOpenSlaveItem.GuardCobId.ID;
							        slave.GuardCobId.IsOffset = canOpenSlaveItem.GuardCobId.IsOffset;
							        slave.GuardTime = canOpenSlaveItem.GuardTime;
							        slave.LifeTimeFactor = canOpenSlaveItem.LifeTimeFactor;
							        slave.SupportHeartbeat = canOpenSlaveItem.SupportHeartbeat;
							        slave.CheckedHeartbeat = canOpenSlaveItem.CheckedHeartbeat;
							        slave.HBProducerTime = canOpenSlaveItem.HBProducerTime;
							        slave.MasterHBConsumTimeout = canOpenSlaveItem.MasterHBConsumTimeout;
							        slave.maxConsumeNodeNum = canOpenSlaveItem.maxConsumeNodeNum;
							        slave.Consumers = canOpenSlaveItem.Consumers;
							        slave.EmergencyCobId.ID = canOpenSlaveItem.EmergencyCobId.ID;
							        slave.EmergencyCobId.IsOffset = canOpenSlaveItem.EmergencyCobId.IsOffset;
							        slave.RxPdoStartOffset = canOpenSlaveItem.RxPdoStartOffset;
							        slave.TxPdoStartOffset = canOpenSlaveItem.TxPdoStartOffset;
							        slave.EnableDataExchangement = canOpenSlaveItem.EnableDataExchangement;
							        slave.TxPdos = canOpenSlaveItem.TxPdos;
							        slave.RxPdos = canOpenSlaveItem.RxPdos;
							        slave.InitSdos = canOpenSlaveItem.InitSdos;
						        }
                            }
                        }
                    }
                }
            }

            // Runs even when no slaves were loaded, so a file without a CANopen section still
            // yields slave entries for CANopen-capable devices.
            CheckMappingBetweenNetworkDevicesAndCANopenSlaves(networkDevice, canopenNetworkInfos);
        }

        /// <summary>
        /// For each device with CANopen network info but no slave entry, adds one whose node id
        /// comes from StationInfo, e.g. StationInfo "3" gives node 3; non-numeric StationInfo
        /// throws. The log line is written for each such device even when no EDS path was found and
        /// nothing was added.
        /// </summary>
        private void CheckMappingBetweenNetworkDevicesAndCANopenSlaves(ObservableCollection<NetworkNodeInfo> networkDevices, CANopenNetwork canopenNetworkInfos)
        {
            if (networkDevices == null || canopenNetworkInfos == null)
            {
                return;
            }
            foreach (NetworkNodeInfo devModel in networkDevices)
            {
                var canOpenNetworkInfo = NetworkDataAPI.GetNetworkInfoList(devModel, FieldbusType.CANopen).FirstOrDefault().Item2;
                // canopenNetworkInfos.Slaves must be non-null here.
                if (canOpenNetworkInfo == null || canopenNetworkInfos.Slaves.Any(slaveInfo => slaveInfo.DeviceId.ToString() == devModel.DeviceId))
                {
                    continue;
                }

                var ddf = devModel.DeviceDescription as DeviceDescription;
                if (ddf != null)
                {
                    var documentTitle = ddf.Product.GetDocumentTitles(WorkingMode.SendData);
                    if (documentTitle.Count > 0)
                    {
                        var edsPath = EDSManager.GetEdsPathByName(documentTitle.FirstOrDefault(), FieldbusType.CANopen);
                        if (!string.IsNullOrEmpty(edsPath))
                        {
                            canopenNetworkInfos.AddSlave(devModel.DeviceId, Convert.ToUInt32(canOpenNetworkInfo.StationInfo), devModel.DeviceName, edsPath);
                        }
                    }
                }
                else
                {
                    var edsPath = EDSManager.GetEdsPathByName(devModel.EDSNetworkNodeCANopenInfo?.EdsName, FieldbusType.CANopen);
                    if (!string.IsNullOrEmpty(edsPath))
                    {
                        canopenNetworkInfos.AddSlave(devModel.DeviceId, Convert.ToUInt32(canOpenNetworkInfo.StationInfo), devModel.DeviceName, edsPath);
                    }
                }
                NWMessageLog.WriteToFileLog(string.Format("{0} add default CANopen slave info back to CANopenNetworkInfos because of load file missing.", devModel.DeviceName));
            }
        }

        /// <summary>
        /// Reads the section written by AppendCANopenXML. Numeric attributes are parsed as base 10
        /// and throw on malformed or out-of-range text, e.g. a ProducerTime of 70000 overflows
        /// UInt16; required children such as IdentityObject, SyncObject and Heartbeat must exist,
        /// and nothing here catches the resulting exceptions.
        /// </summary>
        public void LoadCANopenXML(XElement element, out CANopenMaster canOpenMaster, out List<CANopenSlave> canOpenSlaveList)
        {
            canOpenMaster = null;
            canOpenSlaveList = null;

            // Master
            XElement master = element.Element("Master");

            if (master != null)
            {
                canOpenMaster = new CANopenMaster();
                canOpenMaster.NodeId = Convert.ToUInt32(master.Attribute("ID").Value, 10);
                canOpenMaster.Baudrate = Convert.ToUInt32(master.Attribute("Baudrate").Value, 10);
                canOpenMaster.DeviceId = master.Attribute("DeviceID")?.Value;
                canOpenMaster.Name = master.Attribute("DeviceName")?.Value;

                XElement identity = master.Element("IdentityObject");
                canOpenMaster.IdentityObj.VendorID = Convert.ToUInt32(identity.Attribute("VendorID").Value, 10);
                canOpenMaster.IdentityObj.DeviceType = Convert.ToUInt32(identity.Attribute("DeviceType").Value, 10);
                canOpenMaster.IdentityObj.ProductCode = Convert.ToUInt32(identity.Attribute("ProductCode").Value, 10);
                canOpenMaster.IdentityObj.Revision = Convert.ToUInt32(identity.Attribute("Revision").Value, 10);

                XElement syncObject = master.Element("SyncObject");
                canOpenMaster.SyncCobId.ID = Convert.ToUInt32(syncObject.Attribute("CobId").Value, 10);
                canOpenMaster.SyncCobId.IsOffset = Convert.ToBoolean(syncObject.Attribute("CobIdOffset").Value);
                canOpenMaster.SyncPeriod = Convert.ToUInt32(syncObject.Attribute("Peroid").Value, 10);

                XElement hb = master.Element("Heartbeat");
                canOpenMaster.CheckedHeartbeat = Convert.ToBoolean(hb.Attribute("Checked").Value);
                canOpenMaster.HBProducerTime = Convert.ToUInt16(hb.Attribute("ProducerTime").Value, 10);
            }

            // Slaves
            XElement slaveInfoList = element.Element("Slaves");
            if (slaveInfoList != null)
            {
                canOpenSlaveList = new List<CANopenSlave>();
                foreach (XElement s in slaveInfoList.Elements("Slave"))
                {
                    string curSlaveDevId = s.Attribute("DeviceID")?.Value;
                    //同设备id不处理
                    if (canOpenSlaveList.Any(slaveInfo => slaveInfo.DeviceId.ToString() == curSlaveDevId))
                    {
                        continue;
                    }

                    CANopenSlave slave = new CANopenSlave();
                    slave.NodeId = Convert.ToUInt32(s.Attribute("ID").Value, 10);
                    slave.DeviceId = curSlaveDevId;
                    slave.Name = s.Attribute("DeviceName")?.Value;

                    XElement identity = s.Element("IdentityObject");
                    slave.IdentityObj.VendorID = Convert.ToUInt32(identity.Attribute("VendorID").Value, 10);
                    slave.IdentityObj.DeviceType = Convert.ToUInt32(identity.Attribute("DeviceType").Value, 10);
                    slave.IdentityObj.ProductCode = Convert.ToUInt32(identity.Attribute("ProductCode").Value, 10);
                    slave.IdentityObj.Revision = Convert.ToUInt32(identity.Attribute("Revision").Value, 10);

                    XElement checkOptions = s.Element("CheckProperties");
                    slave.CheckOptions.ChkVendorID = Convert.ToBoolean(checkOptions.Attribute("VendorID").Value);
                    slave.CheckOptions.ChkDeviceType = Convert.ToBoolean(checkOptions.Attribute("DeviceType").Value);
                    slave.CheckOptions.ChkProdcutCode = Convert.ToBoolean(checkOptions.Attribute("ProductCode").Value);
                    slave.CheckOptions.ChkRevision = Convert.ToBoolean(checkOptions.Attribute("Revision").Value);

                    XElement nodeGurading = s.Element("NodeGuarding");
                    slave.SupportNodeGuard = Convert.ToBoolean(nodeGurading.Attribute("Support").Value);
                    slave.CheckedNodeGuard = Convert.ToBoolean(nodeGurading.Attribute("Checked").Value);
                    slave.GuardCobId.ID = Convert.ToUInt32(nodeGurading.Attribute("CobId").Value, 10);
                    slave.GuardCobId.IsOffset = Convert.ToBoolean(nodeGurading.Attribute("CobIdOffset").Value);
                    slave.GuardTime = Convert.ToUInt16(nodeGurading.Attribute("GuardTime").Value);
                    slave.LifeTimeFactor = Convert.ToByte(nodeGurading.Attribute("LifeTimeFactor").Value);

                    XElement hb = s.Element("Heartbeat");
                    slave.SupportHeartbeat = Convert.ToBoolean(hb.Attribute("Suppport").Value);
                    slave.CheckedHeartbeat = Convert.ToBoolean(hb.Attribute("Checked").Value);
                    slave.HBProducerTime = Convert.ToUInt16(hb.Attribute("ProducerTime").Value);
                    slave.MasterHBConsumTimeout = Convert.ToUInt16(hb.Attribute("MasterConsumTimeout").Value);
                    slave.maxConsumeNodeNum = Convert.ToUInt16(hb.Attribute("MaxConsumerCount").Value);

                    List<HeartbeatConsumer> hbconsumer = new List<HeartbeatConsumer>();
                    foreach (XElement monitorNode in hb.Elements("MonitoredNode"))
                    {
                        HeartbeatConsumer h = new HeartbeatConsumer();
                        h.DeviceId = monitorNode.Attribute("DeviceID")?.Value;
                        // A MonitoredNode ID must fit in a byte, 0 to 255, or Convert.ToByte
                        // throws.
                        h.NodeId = Convert.ToByte(monitorNode.Attribute("ID").Value);
                        h.Timeout = Convert.ToUInt16(monitorNode.Attribute("Timeout").Value);
                        hbconsumer.Add(h);
                    }
                    slave.Consumers = hbconsumer;

                    XElement emergency = s.Element("Emergency");
                    slave.EmergencyCobId.ID = Convert.ToUInt32(emergency.Attribute("CobId").Value, 10);
                    slave.EmergencyCobId.IsOffset = Convert.ToBoolean(emergency.Attribute("CobIdOffset").Value);

                    XElement dataExchange = s.Element("DataExchange");
                    int txOffset = -1, rxOffset = -1;
                    // Start offsets use TryParse, so a malformed value keeps the CANopenSlave
                    // default instead of throwing, unlike the other fields.
                    if (int.TryParse(dataExchange.Attribute("TxPdoStartOffset").Value, out txOffset))
                    {
                        slave.TxPdoStartOffset = txOffset;
                    }
                    if (int.TryParse(dataExchange.Attribute("RxPdoStartOffset").Value, out rxOffset))
                    {
                        slave.RxPdoStartOffset = rxOffset;
                    }
                    slave.EnableDataExchangement = Convert.ToBoolean(dataExchange.Attribute("EnableDataExchangement").Value);

                    ObservableCollection<PDO> txs = new ObservableCollection<PDO>();
                    ObservableCollection<PDO> rxs = new ObservableCollection<PDO>();
                    foreach (XElement txPdo in dataExchange.Elements("TxPDO"))
                    {
                        PDO phyPdo = new PDO();
                        phyPdo.CobId.ID = Convert.ToUInt32(txPdo.Attribute("CobId").Value, 10);
                        phyPdo.CobId.IsOffset = Convert.ToBoolean(txPdo.Attribute("CobIdOffset").Value);
                        phyPdo.Name = txPdo.Attribute("Name").Value;
                        phyPdo.Index = Convert.ToUInt16(txPdo.Attribute("Index").Value);
                        phyPdo.TransmittedType = Convert.ToByte(txPdo.Attribute("TransmittedType").Value);
                        phyPdo.EventTime = Convert.ToUInt16(txPdo.Attribute("EventTime").Value, 10);
                        phyPdo.InhibitTime = Convert.ToUInt16(txPdo.Attribute("InhibitTime").Value, 10);
                        phyPdo.Enable = Convert.ToBoolean(txPdo.Attribute("Enable").Value);
                        phyPdo.Length = Convert.ToByte(txPdo.Attribute("Length").Value);
                        phyPdo.PdoType = PdoDirection.TxPDO;

                        foreach (XElement pdoMapping in txPdo.Elements("PdoMapping"))
                        {
                            PdoMapping pdo = new PdoMapping();
                            pdo.Name = pdoMapping.Attribute("Name").Value;
                            pdo.Index = Convert.ToUInt16(pdoMapping.Attribute("Index").Value, 10);
                            pdo.SubIndex = Convert.ToByte(pdoMapping.Attribute("SubIndex").Value);
                            pdo.Length = Convert.ToByte(pdoMapping.Attribute("Length").Value);
                            // TagName is required; the writer emits it, empty when null.
                            pdo.TagName = pdoMapping.Attribute("TagName").Value;
                            phyPdo.PdoMappings.Add(pdo);
                        }
                        txs.Add(phyPdo);
                    }
                    slave.TxPdos = txs;


                    foreach (XElement rxPdo in dataExchange.Elements("RxPDO"))
                    {
                        PDO phyPdo = new PDO();
                        phyPdo.CobId.ID = Convert.ToUInt32(rxPdo.Attribute("CobId").Value, 10);
                        phyPdo.CobId.IsOffset = Convert.ToBoolean(rxPdo.Attribute("CobIdOffset").Value);
                        phyPdo.Name = rxPdo.Attribute("Name").Value;
                        phyPdo.Index = Convert.ToUInt16(rxPdo.Attribute("Index").Value);
                        phyPdo.TransmittedType = Convert.ToByte(rxPdo.Attribute("TransmittedType").Value);
                        phyPdo.EventTime = Convert.ToUInt16(rxPdo.Attribute("EventTime").Value, 10);
                        phyPdo.InhibitTime = Convert.ToUInt16(rxPdo.Attribute("InhibitTime").Value, 10);
                        phyPdo.Enable = Convert.ToBoolean(rxPdo.Attribute("Enable").Value);
                        phyPdo.Length = Convert.ToByte(rxPdo.Attribute("Length").Value);
                        phyPdo.PdoType = PdoDirection.RxPDO;
                        foreach (XElement pdoMapping in rxPdo.Elements("PdoMapping"))
                        {
                            PdoMapping pdo = new PdoMapping();
                            pdo.Name = pdoMapping.Attribute("Name").Value;
                            pdo.Index = Convert.ToUInt16(pdoMapping.Attribute("Index").Value, 10);
                            pdo.SubIndex = Convert.ToByte(pdoMapping.Attribute("SubIndex").Value);
                            pdo.Length = Convert.ToByte(pdoMapping.Attribute("Length").Value);
                            pdo.TagName = pdoMapping.Attribute("TagName").Value;
                            phyPdo.PdoMappings.Add(pdo);
                        }
                        rxs.Add(phyPdo);
                    }
                    slave.RxPdos = rxs;


                    List<SDO> sdos = new List<SDO>();
                    // InitSDO must exist; the Comment attribute of each SDO is not read.
                    XElement initSdo = s.Element("InitSDO");
                    foreach (XElement sdo in initSdo.Elements("SDO"))
                    {
                        SDO sdoItem = new SDO();
                        sdoItem.Name = sdo.Attribute("Name").Value;
                        sdoItem.Index = Convert.ToUInt16(sdo.Attribute("Index").Value, 10);
                        sdoItem.SubIndex = Convert.ToByte(sdo.Attribute("SubIndex").Value);
                        sdoItem.Value = Convert.ToInt64(sdo.Attribute("Value").Value, 10);
                        sdoItem.Length = Convert.ToByte(sdo.Attribute("Length").Value);
                        sdoItem.DataType = sdo.Attribute("DataType").Value;
                        sdos.Add(sdoItem);
                    }
                    slave.InitSdos = sdos;

                    canOpenSlaveList.Add(slave);
                }
            }
        }

        #region Private Function

        /// <summary>
        /// Records DeviceId to MasterDevId only when a master id was saved and the device id is not
        /// yet a key, so the first entry for a device wins and repeated loads into the same
        /// dictionary do not throw.
        /// </summary>
        private static void RecoverRTUMasterDict(ref DesignerNetworkData designerNetworkData, XNetworkDevice nwDevXml)
        {
            if ((nwDevXml.MasterDevId != null) && (!designerNetworkData.RTUMasterRelationDict.ContainsKey(nwDevXml.DeviceId)))
            {
                designerNetworkData.RTUMasterRelationDict.Add(nwDevXml.DeviceId, nwDevXml.MasterDevId);
            }
        }

        /// <summary>
        /// Same rule for project devices.
        /// </summary>
        private static void RecoverRTUMasterDict(ref DesignerNetworkData designerNetworkData, Project_NetworkDevice nwDev)
        {
            if ((nwDev.MasterDevId != null) && (!designerNetworkData.RTUMasterRelationDict.ContainsKey(nwDev.DeviceId)))
            {
                designerNetworkData.RTUMasterRelationDict.Add(nwDev.DeviceId, nwDev.MasterDevId);
            }
        }

        /// <summary>
        /// For each saved card port not yet in NetworkInfoCollectionDict, adds a new collection
        /// holding one NetworkInfo built from the card; ports that already exist keep their current
        /// info. A card summary joins NetworkFunctionCardInfoList only if no card with that port is
        /// listed. Both the dictionary and the list must be non-null.
        /// </summary>
        private static void RecoverFunctionCardInformation(ref DesignerNetworkData designerNetworkData, ref CANopenNetwork canopenNetworkInfos, XNetworkDevice nwDevXml, ref NetworkNodeInfo networkNodeInfo)
        {
            if (nwDevXml.FunctionCardNetworkInfoCollection.Count > 0)
            {
                // FunctionCardNetworkInfo
                foreach (XFunctionCardNwInfo funcCardNwInfoXml in nwDevXml.FunctionCardNetworkInfoCollection)
                {
                    // Convert.ToInt32 maps a null PortId to 0 and throws on non-numeric text.
                    int portId = Convert.ToInt32(funcCardNwInfoXml.PortId);

                    if (!networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId))
                    {
                        networkNodeInfo.NetworkInfoCollectionDict.Add(portId, new NetworkInfoCollection());

                        // Empty StationInfo becomes "0"; empty subnet and IP become null, undoing
                        // the empty strings written for nulls on save.
                        NetworkInfo networkInfo = new NetworkInfo()
                        {
                            InterfaceType = funcCardNwInfoXml.InterfaceType,
                            FieldbusType = funcCardNwInfoXml.FieldbusType,
                            IsMaster = funcCardNwInfoXml.IsMaster,
                            // 不讓值為null
                            StationInfo = string.IsNullOrEmpty(funcCardNwInfoXml.StationInfo) ? 0.ToString() : funcCardNwInfoXml.StationInfo,
                            StationSubInfo = funcCardNwInfoXml.StationSubInfo == string.Empty ? null : funcCardNwInfoXml.StationSubInfo,
                            IPAddress = funcCardNwInfoXml.IPAddress == string.Empty ? null : funcCardNwInfoXml.IPAddress,
                            Name = funcCardNwInfoXml.FunctionCardName
                        };
                        networkNodeInfo.NetworkInfoCollectionDict[portId].Add(networkInfo);
                    }

                    if (!networkNodeInfo.NetworkFunctionCardInfoList.Any(oriFcInfo => oriFcInfo.PortId == portId))
                    {
                        networkNodeInfo.NetworkFunctionCardInfoList.Add(new NetworkFunctionCardInfo()
                        {
                            PortId = portId,
                            SlotId = Convert.ToInt32(funcCardNwInfoXml.SlotId),
                            FunctionCardName = funcCardNwInfoXml.FunctionCardName,
                            FirmwareVersion = funcCardNwInfoXml.FirmwareVersion
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Project-object version; InterfaceType is converted by name, case-insensitively, and
        /// throws if the name is unknown to the parser enum.
        /// </summary>
        private static void RecoverFunctionCardInformation(ref DesignerNetworkData designerNetworkData, ref CANopenNetwork canopenNetworkInfos, Project_NetworkDevice nwDev, ref NetworkNodeInfo networkNodeInfo)
        {
            if (nwDev.FunctionCardNetworkInfoList.Count > 0)
            {
                // FunctionCardNetworkInfo
                foreach (Project_FunctionCardNetworkInfo funcCardNwInfo in nwDev.FunctionCardNetworkInfoList)
                {
                    int portId = Convert.ToInt32(funcCardNwInfo.PortId);

                    if (!networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId))
                    {
                        networkNodeInfo.NetworkInfoCollectionDict.Add(portId, new NetworkInfoCollection());

                        NetworkInfo networkInfo = new NetworkInfo()
                        {
                            InterfaceType = (InterfaceType)Enum.Parse(typeof(InterfaceType), funcCardNwInfo.InterfaceType.ToString(), true),
                            FieldbusType = funcCardNwInfo.FieldbusType,
                            IsMaster = funcCardNwInfo.IsMaster,
                            // 不讓值為null
                            StationInfo = string.IsNullOrEmpty(funcCardNwInfo.StationInfo) ? 0.ToString() : funcCardNwInfo.StationInfo,
                            StationSubInfo = funcCardNwInfo.StationSubInfo == string.Empty ? null : funcCardNwInfo.StationSubInfo,
                            IPAddress = funcCardNwInfo.IPAddress == string.Empty ? null : funcCardNwInfo.IPAddress,
                            Name = funcCardNwInfo.FunctionCardName
                        };
                        networkNodeInfo.NetworkInfoCollectionDict[portId].Add(networkInfo);
                    }

                    if (!networkNodeInfo.NetworkFunctionCardInfoList.Any(oriFcInfo => oriFcInfo.PortId == portId))
                    {
                        networkNodeInfo.NetworkFunctionCardInfoList.Add(new NetworkFunctionCardInfo()
                        {
                            PortId = portId,
                            SlotId = Convert.ToInt32(funcCardNwInfo.SlotId),
                            FunctionCardName = funcCardNwInfo.FunctionCardName,
                            FirmwareVersion = funcCardNwInfo.FirmwareVersion
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Restores EIP device parameters only when the node supports EtherNetIP or EIP_Client. The
        /// stored ParameterGroup is searched for a nested ParameterGroup, and each descendant of
        /// the first one becomes a parameter from its Id, Name and ModifyValue attributes; with
        /// children but no nested group, an empty parameter group is assigned.
        /// </summary>
        private void RecoverFieldbusInformation(XNetworkDevice nwDevXml, ref CANopenNetwork canopenNetworkInfos, ref NetworkNodeInfo devModel)
        {
            List<FieldbusType> fieldbusTypes = NetworkDataAPI.GetSupportedFieldbus(devModel);

            if (fieldbusTypes.Contains(FieldbusType.EtherNetIP) || fieldbusTypes.Contains(FieldbusType.EIP_Client))
            {
                // Descendants().Count() > 0 means the stored group has at least one child element.
                if ((nwDevXml.EIPParaGroup != null) && (nwDevXml.EIPParaGroup.Descendants().Count() > 0))
                {
                    // EIP_Device_Parameter
                    Project_EIPParameterGroup project_EIPParameterGroup = new Project_EIPParameterGroup();
                    if (nwDevXml.EIPParaGroup.Descendants("ParameterGroup").Count() > 0)
                    {
                        foreach (var eipPara in nwDevXml.EIPParaGroup.Descendants("ParameterGroup").FirstOrDefault().Descendants())
                        {
                            Project_EIPParameter eipParameter = new Project_EIPParameter();
                            eipParameter.Id = eipPara.Attribute("Id")?.Value;
                            eipParameter.Name = eipPara.Attribute("Name")?.Value;
                            eipParameter.ModifyValue = eipPara.Attribute("ModifyValue")?.Value;

                            project_EIPParameterGroup.EIPParameterList.Add(eipParameter);
                        }
                    }
                    devModel.EIPParaGroup = project_EIPParameterGroup;
                }
            }
        }

        /// <summary>
        /// When the project group has at least one parameter, that group object itself is assigned
        /// to the node; otherwise the node's group is left untouched.
        /// </summary>
        private void RecoverFieldbusInformation(Project_NetworkDevice nwDev, ref CANopenNetwork canopenNetworkInfos, ref NetworkNodeInfo devModel)
        {
            List<FieldbusType> fieldbusTypes = NetworkDataAPI.GetSupportedFieldbus(devModel);

            if (fieldbusTypes.Contains(FieldbusType.EtherNetIP) || fieldbusTypes.Contains(FieldbusType.EIP_Client))
            {
                if ((nwDev.EIPParaGroup != null) && (nwDev.EIPParaGroup.EIPParameterList.Count > 0))
                {
                    devModel.EIPParaGroup = nwDev.EIPParaGroup;
                }
            }
        }

        /// <summary>
        /// Each call adds one working-space item and brings the error list layout forward; a null
        /// position is stored as empty.
        /// </summary>
        public void ShowMessageInErrorListLayout(ErrorListItemType itemType, string description, string program, string position = null)
        {
            ErrorListManager.AddItem(ErrorListType.WorkingSpace, itemType, description, program, (position == null ? string.Empty : position), string.Empty);
            ErrorListManager.ShowLayout(ErrorListType.WorkingSpace);
        }

        #endregion Private Function

        #region SCM Device 移出Main

        /// <summary>
        /// Writes the line connections of one node: a new NetworkTopology element holding a
        /// NetworkAllocation of every non-null line, each with ConnectedDevice entries only for
        /// networkNodeInfo, is added under the caller's xmlRoot, and xmlRoot is returned. With no
        /// node or no lines xmlRoot comes back unchanged; lines keep name and interface even
        /// without devices, and the first connected port is used.
        /// </summary>
        public static XElement AppendSCMDeviceData(ObservableCollection<NetworkLineInfo> networkLines, NetworkNodeInfo networkNodeInfo, XElement xmlRoot)
        {
            XElement nwTopoNode = new XElement(NWTOPOLOGY);
            if (networkNodeInfo != null && networkLines != null && networkLines.Count > 0)
            {
                // NetworkLines(Array)
                XElement xmlNWLines = new XElement(NETWORKALLOCATION, new XAttribute(COUNTS, networkLines.Count.ToString()));
                // NetworkLine
                foreach (NetworkLineInfo lineInfo in networkLines)
                {
                    if (lineInfo != null)
                    {
                        // <NetworkLine > Name="ZZZ" NetworkLineID="ZZ1" FieldbusType="CANopen"/>
                        XElement xmlNWLine = new XElement(NETWORKLINE, new XAttribute("NetworkLineName", lineInfo.NetworkLineName),
                                                            new XAttribute("NetworkLineID", lineInfo.NetworkLineID),
                                                            new XAttribute("FieldbusType", lineInfo.FieldbusType.Value.ToString()),
                                                            new XAttribute("InterfaceType", lineInfo.InterfaceType.HasValue ? lineInfo.InterfaceType.ToString() : string.Empty));

                        // Only entries whose key equals this node's id produce output, so other
                        // devices on the same line are left out; each line's FieldbusType must
                        // have a value.
                        foreach (KeyValuePair<string, int> pair in lineInfo.DeviceIndexDictionary)
                        {
                            if (networkNodeInfo.DeviceId == pair.Key)
                            {
                                var connectionInfos = networkNodeInfo.ConnectionStatus.Connections.Where(conn => pair.Value == conn.PortID);
                                foreach (var connection in connectionInfos)
                                {
                                    var connectedPort = connection.ConnectedPortInfoCollection.FirstOrDefault();
                                    if (connectedPort != null)
                                    {
                                        XElement xmlNWConnectedDevice = new XElement(CONNECTEDDEVICE
                                                                            , new XAttribute("DeviceId", pair.Key)
                                                                            , new XAttribute(CONNECTEDPORTID, connection.PortID.ToString())
                                                                            , new XAttribute(NETWORKINFO, connectedPort.IPAddress ?? connectedPort.StationInfo)
                                                                            , new XAttribute(NETWORKSUBNET, connectedPort.StationSubInfo ?? string.Empty));

                                        // NetworkLine
                                        xmlNWLine.Add(xmlNWConnectedDevice);
                                    }
                                }
                            }
                        }

                        xmlNWLines.Add(xmlNWLine);
                    }
                }

                // NetworkTopology
                nwTopoNode.Add(xmlNWLines);
                // The caller's root gains the new element in place.
                xmlRoot.Add(nwTopoNode);
            }

            return xmlRoot;
        }

        /// <summary>
        /// Reverse of AppendSCMDeviceData: each saved line is matched by id to an existing line
        /// model or created and appended, its name and interface are overwritten, and its fieldbus
        /// is set unless NONE. The node is attached with the port of the first ConnectedDevice
        /// entry, whatever device id that entry stores. Returns false for a null element or node,
        /// or when there is no NetworkAllocation section.
        /// </summary>
        public static bool ParserSCMDeviceData(XElement xElement, ObservableCollection<NetworkLineInfo> networkLines, NetworkNodeInfo networkNodeInfo)
        {
            bool isLoadFileSuccess = true;
            if (xElement == null)
            {
                return false;
            }

            XNetworkTopology nwXml = new XNetworkTopology(xElement);

            if (nwXml != null && networkNodeInfo != null)
            {
                // NetworkAllocation
                if (nwXml.NetworkAllocation != null && nwXml.NetworkAllocation.NetworkLineCollection != null)
                {
                    foreach (XNetworkLine nwlineXml in nwXml.NetworkAllocation.NetworkLineCollection)
                    {
                        NetworkLineInfo nwLineModel = null;
                        if (networkLines.Any(s => s.NetworkLineID == nwlineXml.NetworkLineID))
                        {
                            nwLineModel = networkLines.FirstOrDefault(s => s.NetworkLineID == nwlineXml.NetworkLineID);
                        }
                        else
                        {
                            // 才需要產生networkLines
                            nwLineModel = new NetworkLineInfo() { NetworkLineID = nwlineXml.NetworkLineID };
                            networkLines.Add(nwLineModel);
                        }

                        nwLineModel.NetworkLineName = (nwlineXml.NetworkLineName == null ? null : nwlineXml.NetworkLineName);
                        // EIP_Client is kept as is here, unlike in the file and project line
                        // loaders.
                        nwLineModel.InterfaceType = nwlineXml.InterfaceType;
                        if (nwlineXml.FieldbusType != FieldbusType.NONE)
                        {
                            nwLineModel.FieldbusType = nwlineXml.FieldbusType;
                            nwLineModel.FieldbusColor = NetworkDataAPI.GetFieldbusColor(nwlineXml.FieldbusType);
                        }
                        else
                        {
                            nwLineModel.FieldbusColor = NetworkDataAPI.GetDefaultNetworkLineColor();
                        }

                        if (nwlineXml.ConnectedDeviceCollection != null && nwlineXml.ConnectedDeviceCollection.Count > 0)
                        {
                            foreach (XConnectedDevice devXml in nwlineXml.ConnectedDeviceCollection)
                            {
                                // The key is the node's own id, so only the first entry per line
                                // is applied; e.g. two entries with ports 1 and 2 attach the node
                                // at port 1.
                                if (!nwLineModel.DeviceIndexDictionary.ContainsKey(networkNodeInfo.DeviceId))
                                {
                                    int portId = Convert.ToInt32(devXml.ConnectedPort);

                                    nwLineModel.DeviceIndexDictionary.Add(networkNodeInfo.DeviceId, portId);

                                    // 這個ParserSCMDeviceData只被SCM Matching時呼叫
                                    NetworkDataAPI.SetConnectionStatus(portId, nwLineModel, networkNodeInfo);
                                }
                            }
                        }
                    }
                }
                else
                {
                    isLoadFileSuccess = false;
                }
            }
            else
            {
                isLoadFileSuccess = false;
            }

            return isLoadFileSuccess;
        }

        #endregion SCM Device 移出Main
    }
}
