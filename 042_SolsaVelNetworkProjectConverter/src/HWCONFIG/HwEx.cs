/*
 * Reads and writes a hardware configuration XML file that lists ports and their data-exchange
 * blocks, moving it to and from an HwExInfo object. Load checks that the file exists, picks
 * LoadEx_As or LoadEx_Ah by the device type passed in, and stores that type on the result. Save
 * creates the folder and file, then picks SaveEx_As or SaveEx_Ah by the DeviceType held on the
 * object. The two readers share one element and attribute layout, and so do the two writers.
 * Numeric block fields pass through ReverseBytes on both load and save, and errors inside the
 * readers and writers become a failed MyResult with a localized message.
 */
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.ProjectFile.V0008;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using LanguageResource = SolsaVel.Language.Message;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG
{
    /// <summary>
    /// All members are static and the class has no fields, so calls share no state and each works
    /// only from its arguments and the file.
    /// </summary>
    public sealed class HwEx
    {
        /// <summary>
        /// Builds an HwExInfo from the XML at path. Missing elements or attributes are skipped and
        /// leave the defaults of the new objects. Malformed XML, numbers or IP text throw, and the
        /// whole load then fails with no partial result.
        /// </summary>
        private static MyResult<HwExInfo> LoadEx_Ah(string path)
        {
            HwExInfo hwExInfo = new HwExInfo();
            try
            {
                // XElement.Load returns the root element whatever its name, and that name is never
                // checked; only MasterDeviceType and the TotalData/Ports path below the root are
                // used.
                var xdoc = XElement.Load(path);
                // MasterDeviceType is kept as raw text and written back unchanged by the writer;
                // SetAttributeValue with a null value leaves the attribute out.
                if (xdoc.Attribute("MasterDeviceType") != null)
                {
                    hwExInfo.MasterDeviceType = xdoc.Attribute("MasterDeviceType").Value;
                }
                if (xdoc.Element("TotalData") != null && xdoc.Element("TotalData").Element("Ports") != null)
                {
                    // Ports are added to PortList in document order, and a file without
                    // TotalData/Ports still loads successfully as a configuration with no ports.
                    foreach (XElement xePort in xdoc.Element("TotalData").Element("Ports").Elements("Port"))
                    {
                        HwExPortInfo hwExPortInfo = new HwExPortInfo();
                        if (xePort.Attribute("Index") != null)
                        {
                            // The writer stores Index as uppercase hexadecimal with ToString("X"),
                            // so port 10 is written as "A"; this is the text read back through
                            // ConvertHexStringToUInt16.
                            hwExPortInfo.Index = xePort.Attribute("Index").Value.ConvertHexStringToUInt16();
                        }
                        // Only the first Table under Tables is read, and further Table elements
                        // are ignored. A port with no Tables is still added, with default protocol
                        // and mode and no blocks.
                        if (xePort.Element("Tables") != null && xePort.Element("Tables").Element("Table") != null)
                        {
                            XElement xeTable = xePort.Element("Tables").Element("Table");
                            // Enum.TryParse accepts a member name or a numeric string, so it reads
                            // both the name the writer uses for ProtocolType and the number it
                            // uses for Mode. Text that matches neither leaves the default.
                            if (xeTable.Attribute("ProtocolType") != null && Enum.TryParse<ProtocolType>(xeTable.Attribute("ProtocolType").Value, out ProtocolType parsednum))
                                hwExPortInfo.ProtocolType = parsednum;
                            if (xeTable.Attribute("Mode") != null && Enum.TryParse<DataExchangeMode>(xeTable.Attribute("Mode").Value, out DataExchangeMode parsednum2))
                                hwExPortInfo.Mode = parsednum2;
                            // Any value other than "0" counts as on. The writer emits AutoScan
                            // only for CANopen ports, so on other ports IsAutoScan stays at its
                            // default.
                            if (xeTable.Attribute("AutoScan") != null)
                                hwExPortInfo.IsAutoScan = (xeTable.Attribute("AutoScan").Value.Equals("0") ? false : true);

                            if (xeTable.Element("Blocks") != null)
                            {
                                foreach (XElement xeBlock in xeTable.Element("Blocks").Elements("Block"))
                                {
                                    HwExBlockInfo hwExBlockInfo = new HwExBlockInfo();
                                    // As with AutoScan, only "0" means disabled, so the "256" the
                                    // writer emits for an enabled block reads back as true.
                                    if (xeBlock.Attribute("Enable") != null)
                                        hwExBlockInfo.Enabled = (xeBlock.Attribute("Enable").Value.Equals("0") ? false : true);
                                    if (xeBlock.Attribute("StationAddr") != null)
                                        hwExBlockInfo.StationAddr = (UInt32)ushort.Parse(xeBlock.Attribute("StationAddr").Value).ReverseBytes();
                                    // ProtocolType was parsed from the table before the blocks, so
                                    // this check sees the port's own protocol. RemoteIP is read
                                    // only on Ethernet ports, and IPAddress.Parse throws on text
                                    // that is not an address.
                                    if (hwExPortInfo.ProtocolType == ProtocolType.Ethernet && xeBlock.Attribute("RemoteIP") != null)
                                        hwExBlockInfo.RemoteIp = IPAddress.Parse(xeBlock.Attribute("RemoteIP").Value);
                                    // DdfMappingTable turns the code text into a remote device
                                    // type, and the writer maps it back with
                                    // GetDeviceTypeCodeByRemoteDeviceType.
                                    if (xeBlock.Attribute("DeviceTypeCode") != null)
                                        hwExBlockInfo.DeviceTypeCode = DdfMappingTable.GetRemoteDeviceTypeByDeviceTypeCode(xeBlock.Attribute("DeviceTypeCode").Value); ;
                                    // The four address fields are parsed as 32 bits, and the
                                    // amounts, function codes and timeout as 16 bits. Each value
                                    // passes through ReverseBytes here and again in the writer
                                    // before ToString, so both directions apply the same step.
                                    if (xeBlock.Attribute("In_Address") != null)
                                        hwExBlockInfo.InAddress = uint.Parse(xeBlock.Attribute("In_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Out_Address") != null)
                                        hwExBlockInfo.OutAddress = uint.Parse(xeBlock.Attribute("Out_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Read_Address") != null)
                                        hwExBlockInfo.ReadAddress = uint.Parse(xeBlock.Attribute("Read_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Write_Address") != null)
                                        hwExBlockInfo.WriteAddress = uint.Parse(xeBlock.Attribute("Write_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Read_Amount") != null)
                                        hwExBlockInfo.ReadAmount = ushort.Parse(xeBlock.Attribute("Read_Amount").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Write_Amount") != null)
                                        hwExBlockInfo.WriteAmount = ushort.Parse(xeBlock.Attribute("Write_Amount").Value).ReverseBytes();
                                    if (xeBlock.Attribute("R_FuncCode") != null)
                                        hwExBlockInfo.ReadFunctionCode = ushort.Parse(xeBlock.Attribute("R_FuncCode").Value).ReverseBytes();
                                    if (xeBlock.Attribute("W_FuncCode") != null)
                                        hwExBlockInfo.WriteFunctionCode = ushort.Parse(xeBlock.Attribute("W_FuncCode").Value).ReverseBytes();
                                    // Interval_Time is read as 16 bits and widened to uint. The
                                    // writer casts it back to ushort, so only the low 16 bits of
                                    // IntervalTime are ever written.
                                    if (xeBlock.Attribute("Interval_Time") != null)
                                        hwExBlockInfo.IntervalTime = (uint)ushort.Parse(xeBlock.Attribute("Interval_Time").Value).ReverseBytes();
                                    if (xeBlock.Attribute("TimeOut") != null)
                                        hwExBlockInfo.Timeout = ushort.Parse(xeBlock.Attribute("TimeOut").Value).ReverseBytes();
                                    // AddrType is the only numeric block field stored as plain
                                    // decimal, with no ReverseBytes, on both load and save.
                                    if (xeBlock.Attribute("AddrType") != null)
                                        hwExBlockInfo.AddrType = ushort.Parse(xeBlock.Attribute("AddrType").Value);

                                    // Blocks keep their document order within the port's
                                    // BlockList.
                                    hwExPortInfo.BlockList.Add(hwExBlockInfo);
                                }
                            }
                        }
                        hwExInfo.PortList.Add(hwExPortInfo);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the try ends here, whether from bad XML, a parse or the mapping
                // call. The partly filled hwExInfo is dropped, and only the message formatted with
                // the path is returned.
                return MyResult<HwExInfo>.Failure(string.Format(LanguageResource.FailedToLoadFile, path));
            }
            return MyResult<HwExInfo>.OK(hwExInfo);
        }
        /// <summary>
        /// Builds a new XML tree that mirrors what LoadEx_Ah reads: a Configuration root, then
        /// TotalData and Ports, then for each port one Tables/Table/Blocks chain. Any exception
        /// while building or saving returns FailedToSaveFile instead of throwing.
        /// </summary>
        private static MyResult<bool> SaveEx_Ah(HwExInfo hwExInfo, string path)
        {
            try
            {
                XDocument xdoc = new XDocument();
                // XDocument.Save writes this declaration at the top of the file, marking the
                // document as UTF-8 with standalone="no".
                xdoc.Declaration = new XDeclaration("1.0", "utf-8", "no");
                XElement xeConfiguration = new XElement("Configuration");
                xeConfiguration.SetAttributeValue("MasterDeviceType", hwExInfo.MasterDeviceType);
                XElement xeTotalData = new XElement("TotalData");
                XElement xePorts = new XElement("Ports");
                foreach (var item_PortIndex in hwExInfo.PortList)
                {
                    XElement xePort = new XElement("Port");
                    // Index is written as uppercase hex with no prefix, so 26 becomes "1A", which
                    // is the form the reader parses.
                    xePort.SetAttributeValue("Index", item_PortIndex.Index.ToString("X"));
                    XElement xeTables = new XElement("Tables");
                    XElement xeTable = new XElement("Table");
                    xeTable.SetAttributeValue("ProtocolType", item_PortIndex.ProtocolType.ToString());
                    // Mode is written as its number and ProtocolType as its name, and the reader's
                    // Enum.TryParse takes either form.
                    xeTable.SetAttributeValue("Mode", Convert.ToInt16(item_PortIndex.Mode));

                    // AutoScan is written only for CANopen ports, as 1 or 0 from Convert.ToInt16
                    // on the bool.
                    if (item_PortIndex.ProtocolType == ProtocolType.CANopen)
                        xeTable.SetAttributeValue("AutoScan", Convert.ToInt16(item_PortIndex.IsAutoScan));

                    XElement xeBlocks = new XElement("Blocks");
                    foreach (var item_HwExBlockInfo in item_PortIndex.BlockList)
                    {
                        // Enabled becomes "256" or "0", and the reader treats anything but "0" as
                        // enabled, so both values round-trip.
                        string sEnabled;
                        if (item_HwExBlockInfo.Enabled == true)
                            sEnabled = "256";//big endian
                        else
                            sEnabled = "0";
                        // StationAddr is narrowed to ushort before ReverseBytes, so only its low
                        // 16 bits reach the file, which matches the 16-bit parse on load.
                        string sStationAddress = ((ushort)item_HwExBlockInfo.StationAddr).ReverseBytes().ToString();
                        // This maps the remote device type back to the code text that the reader
                        // passes to GetRemoteDeviceTypeByDeviceTypeCode.
                        string sDeviceTypeCode = DdfMappingTable.GetDeviceTypeCodeByRemoteDeviceType(item_HwExBlockInfo.DeviceTypeCode);
                        string sInAddress = item_HwExBlockInfo.InAddress.ReverseBytes().ToString();
                        string sOutAddress = item_HwExBlockInfo.OutAddress.ReverseBytes().ToString();
                        string sReadAddress = item_HwExBlockInfo.ReadAddress.ReverseBytes().ToString();
                        string sWriteAddress = item_HwExBlockInfo.WriteAddress.ReverseBytes().ToString();
                        string sReadAmount = item_HwExBlockInfo.ReadAmount.ReverseBytes().ToString();
                        string sWriteAmount = item_HwExBlockInfo.WriteAmount.ReverseBytes().ToString();
                        string sWriteFunctionCode = item_HwExBlockInfo.WriteFunctionCode.ReverseBytes().ToString();
                        string sReadFunctionCode = item_HwExBlockInfo.ReadFunctionCode.ReverseBytes().ToString();
                        string sIntervalTime = ((ushort)item_HwExBlockInfo.IntervalTime).ReverseBytes().ToString();
                        string sTimeout = item_HwExBlockInfo.Timeout.ReverseBytes().ToString();
                        string sAddrType = item_HwExBlockInfo.AddrType.ToString();

                        XElement xeBlock = new XElement("Block");
                        xeBlock.SetAttributeValue("Enable", sEnabled);
                        xeBlock.SetAttributeValue("StationAddr", sStationAddress);
                        // RemoteIP is written only for Ethernet ports. A null RemoteIp on such a
                        // port throws here, and the caller gets FailedToSaveFile.
                        if (item_PortIndex.ProtocolType == ProtocolType.Ethernet)
                            xeBlock.SetAttributeValue("RemoteIP", item_HwExBlockInfo.RemoteIp.ToString());
                        xeBlock.SetAttributeValue("DeviceTypeCode", sDeviceTypeCode);
                        xeBlock.SetAttributeValue("In_Address", sInAddress);
                        xeBlock.SetAttributeValue("Out_Address", sOutAddress);
                        xeBlock.SetAttributeValue("Read_Address", sReadAddress);
                        xeBlock.SetAttributeValue("Write_Address", sWriteAddress);
                        xeBlock.SetAttributeValue("Read_Amount", sReadAmount);
                        xeBlock.SetAttributeValue("Write_Amount", sWriteAmount);
                        xeBlock.SetAttributeValue("W_FuncCode", sWriteFunctionCode);
                        xeBlock.SetAttributeValue("R_FuncCode", sReadFunctionCode);
                        xeBlock.SetAttributeValue("Interval_Time", sIntervalTime);
                        xeBlock.SetAttributeValue("TimeOut", sTimeout);
                        xeBlock.SetAttributeValue("AddrType", sAddrType);

                        xeBlocks.Add(xeBlock);
                    }
                    // The chain is attached from the inside out, Blocks into Table into Tables
                    // into Port, so every port gets exactly one Table, even when its BlockList is
                    // empty.
                    xeTable.Add(xeBlocks);
                    xeTables.Add(xeTable);
                    xePort.Add(xeTables);
                    xePorts.Add(xePort);
                }
                xeTotalData.Add(xePorts);
                xeConfiguration.Add(xeTotalData);
                xdoc.Add(xeConfiguration);
                // Save replaces any existing content of the file.
                xdoc.Save(path);
            }
            catch
            {
                // Errors from building the tree, from the mapping call or from xdoc.Save all end
                // here, so the caller gets a failed result instead of an exception.
                return MyResult<bool>.Failure(string.Format(LanguageResource.FailedToSaveFile, path));
            }
            return MyResult<bool>.OK(true);
        }
        /// <summary>
        /// A missing file returns FilePathDoesNotExist before any XML is read, and a device type
        /// other than AS or AH returns WrongCpuValue. On success, the device type passed in is
        /// stored on the result.
        /// </summary>
        public static MyResult<HwExInfo> Load(DeviceType deviceType, string filePath)
        {
            if (!File.Exists(filePath))
                return MyResult<HwExInfo>.Failure(string.Format(LanguageResource.FilePathDoesNotExist, filePath));

            MyResult<HwExInfo> myResult = null;
            switch (deviceType)
            {
                case DeviceType.AS:
                    myResult = LoadEx_As(filePath);
                    break;
                case DeviceType.AH:
                    myResult = LoadEx_Ah(filePath);
                    break;
                default:
                    return MyResult<HwExInfo>.Failure(LanguageResource.WrongCpuValue);
            }
            // A failed load from either reader is passed back unchanged and keeps its
            // FailedToLoadFile message.
            if (!myResult.Result)
            {
                return myResult;
            }
            if (myResult != null)
            {
                // The device type is not stored in the XML, so it comes from the caller here. Save
                // later dispatches on this field to choose the writer.
                myResult.ReturnValue.DeviceType = deviceType;

                return myResult;
            }
            return MyResult<HwExInfo>.Failure(LanguageResource.WrongFileFormat);
        }

        /// <summary>
        /// Creates the folder when it is missing, and creates the file when it is missing, before
        /// dispatching on hwExInfo.DeviceType. An existing file keeps its content until the XML
        /// is saved.
        /// </summary>
        public static MyResult<bool> Save(HwExInfo hwExInfo, string path)
        {
            // A failure while checking or creating the folder or the placeholder file returns
            // FailedToCreateFile before any XML is built.
            try
            {
                string directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                    directory.CreateAndSetEveryone();

                // This creates a new file when none exists, and proves the path is writable
                // before the XML is built.
                if (!File.Exists(path))
                    File.WriteAllText(path, string.Empty);
            }
            catch
            {
                return MyResult<bool>.Failure(string.Format(LanguageResource.FailedToCreateFile, path));
            }

            MyResult<bool> result = null;
            // The writer is chosen by hwExInfo.DeviceType, which Load sets. Any other device type
            // returns WrongCpuValue after the folder and empty file have already been created.
            switch (hwExInfo.DeviceType)
            {
                case DeviceType.AS:
                    result = SaveEx_As(hwExInfo, path);
                    break;

                case DeviceType.AH:
                    result = SaveEx_Ah(hwExInfo, path);
                    break;

                default:
                    return MyResult<bool>.Failure(LanguageResource.WrongCpuValue);
            }
            // result comes straight from the chosen writer, so a failed write carries
            // FailedToSaveFile with the path.
            return result;
        }

        /// <summary>
        /// Reads the same layout as LoadEx_Ah, with the same defaults and the same error handling,
        /// so a file that one reads loads the same way in the other. Load calls it for
        /// DeviceType.AS.
        /// </summary>
        private static MyResult<HwExInfo> LoadEx_As(string path)
        {
            HwExInfo hwExInfo = new HwExInfo();
            try
            {
                var xdoc = XElement.Load(path);
                if (xdoc.Attribute("MasterDeviceType") != null)
                {
                    hwExInfo.MasterDeviceType = xdoc.Attribute("MasterDeviceType").Value;
                }
                // When TotalData/Ports is missing the result still succeeds with an empty
                // PortList, so a file holding only a root element loads as an empty configuration.
                if (xdoc.Element("TotalData") != null && xdoc.Element("TotalData").Element("Ports") != null)
                {
                    foreach (XElement xePort in xdoc.Element("TotalData").Element("Ports").Elements("Port"))
                    {
                        HwExPortInfo hwExPortInfo = new HwExPortInfo();
                        if (xePort.Attribute("Index") != null)
                        {
                            hwExPortInfo.Index = xePort.Attribute("Index").Value.ConvertHexStringToUInt16();
                        }
                        if (xePort.Element("Tables") != null && xePort.Element("Tables").Element("Table") != null)
                        {
                            XElement xeTable = xePort.Element("Tables").Element("Table");
                            // ProtocolType is parsed before the blocks because the RemoteIP step
                            // below depends on it; if the name or number is not recognised, the
                            // default value stays.
                            if (xeTable.Attribute("ProtocolType") != null && Enum.TryParse<ProtocolType>(xeTable.Attribute("ProtocolType").Value, out ProtocolType parsednum))
                                hwExPortInfo.ProtocolType = parsednum;
                            if (xeTable.Attribute("Mode") != null && Enum.TryParse<DataExchangeMode>(xeTable.Attribute("Mode").Value, out DataExchangeMode parsednum2))
                                hwExPortInfo.Mode = parsednum2;
                            if (xeTable.Attribute("AutoScan") != null)
                                hwExPortInfo.IsAutoScan = (xeTable.Attribute("AutoScan").Value.Equals("0") ? false : true);

                            if (xeTable.Element("Blocks") != null)
                            {
                                foreach (XElement xeBlock in xeTable.Element("Blocks").Elements("Block"))
                                {
                                    HwExBlockInfo hwExBlockInfo = new HwExBlockInfo();
                                    if (xeBlock.Attribute("Enable") != null)
                                        hwExBlockInfo.Enabled = (xeBlock.Attribute("Enable").Value.Equals("0") ? false : true);
                                    if (xeBlock.Attribute("StationAddr") != null)
                                        hwExBlockInfo.StationAddr = (UInt32)ushort.Parse(xeBlock.Attribute("StationAddr").Value).ReverseBytes();
                                    // Only Ethernet ports read RemoteIP. On other protocols
                                    // RemoteIp stays at its default, even if the attribute is
                                    // present.
                                    if (hwExPortInfo.ProtocolType == ProtocolType.Ethernet && xeBlock.Attribute("RemoteIP") != null)
                                        hwExBlockInfo.RemoteIp = IPAddress.Parse(xeBlock.Attribute("RemoteIP").Value);
                                    if (xeBlock.Attribute("DeviceTypeCode") != null)
                                        hwExBlockInfo.DeviceTypeCode = DdfMappingTable.GetRemoteDeviceTypeByDeviceTypeCode(xeBlock.Attribute("DeviceTypeCode").Value); ;
                                    if (xeBlock.Attribute("In_Address") != null)
                                        hwExBlockInfo.InAddress = uint.Parse(xeBlock.Attribute("In_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Out_Address") != null)
                                        hwExBlockInfo.OutAddress = uint.Parse(xeBlock.Attribute("Out_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Read_Address") != null)
                                        hwExBlockInfo.ReadAddress = uint.Parse(xeBlock.Attribute("Read_Address").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Write_Address") != null)
                                        hwExBlockInfo.WriteAddress = uint.Parse(xeBlock.Attribute("Write_Address").Value).ReverseBytes();
                                    // The amounts are parsed as ushort, so negative text or text
                                    // above 65535 throws and fails the whole load.
                                    if (xeBlock.Attribute("Read_Amount") != null)
                                        hwExBlockInfo.ReadAmount = ushort.Parse(xeBlock.Attribute("Read_Amount").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Write_Amount") != null)
                                        hwExBlockInfo.WriteAmount = ushort.Parse(xeBlock.Attribute("Write_Amount").Value).ReverseBytes();
                                    if (xeBlock.Attribute("R_FuncCode") != null)
                                        hwExBlockInfo.ReadFunctionCode = ushort.Parse(xeBlock.Attribute("R_FuncCode").Value).ReverseBytes();
                                    if (xeBlock.Attribute("W_FuncCode") != null)
                                        hwExBlockInfo.WriteFunctionCode = ushort.Parse(xeBlock.Attribute("W_FuncCode").Value).ReverseBytes();
                                    if (xeBlock.Attribute("Interval_Time") != null)
                                        hwExBlockInfo.IntervalTime = (uint)ushort.Parse(xeBlock.Attribute("Interval_Time").Value).ReverseBytes();
                                    if (xeBlock.Attribute("TimeOut") != null)
                                        hwExBlockInfo.Timeout = ushort.Parse(xeBlock.Attribute("TimeOut").Value).ReverseBytes();
                                    // AddrType is parsed without ReverseBytes, matching its plain
                                    // decimal form on save. Text that is not a 16-bit number
                                    // throws here.
                                    if (xeBlock.Attribute("AddrType") != null)
                                        hwExBlockInfo.AddrType = ushort.Parse(xeBlock.Attribute("AddrType").Value);

                                    hwExPortInfo.BlockList.Add(hwExBlockInfo);
                                }
                            }
                        }
                        hwExInfo.PortList.Add(hwExPortInfo);
                    }
                }
            }
            catch (Exception)
            {
                // Whatever threw inside the try, the caller sees only FailedToLoadFile with the
                // path, and the partly built hwExInfo is discarded.
                return MyResult<HwExInfo>.Failure(string.Format(LanguageResource.FailedToLoadFile, path));
            }
            return MyResult<HwExInfo>.OK(hwExInfo);
        }

        /// <summary>
        /// Writes the same layout as SaveEx_Ah, which LoadEx_As reads back. Save calls it for
        /// DeviceType.AS.
        /// </summary>
        private static MyResult<bool> SaveEx_As(HwExInfo hwExInfo, string path)
        {
            try
            {
                XDocument xdoc = new XDocument();
                xdoc.Declaration = new XDeclaration("1.0", "utf-8", "no");
                XElement xeConfiguration = new XElement("Configuration");
                xeConfiguration.SetAttributeValue("MasterDeviceType", hwExInfo.MasterDeviceType);
                XElement xeTotalData = new XElement("TotalData");
                XElement xePorts = new XElement("Ports");
                foreach (var item_PortIndex in hwExInfo.PortList)
                {
                    XElement xePort = new XElement("Port");
                    xePort.SetAttributeValue("Index", item_PortIndex.Index.ToString("X"));
                    XElement xeTables = new XElement("Tables");
                    XElement xeTable = new XElement("Table");
                    xeTable.SetAttributeValue("ProtocolType", item_PortIndex.ProtocolType.ToString());
                    xeTable.SetAttributeValue("Mode", Convert.ToInt16(item_PortIndex.Mode));

                    // As in the AH writer, AutoScan appears only on CANopen tables, and the reader
                    // leaves IsAutoScan at its default elsewhere.
                    if (item_PortIndex.ProtocolType == ProtocolType.CANopen)
                        xeTable.SetAttributeValue("AutoScan", Convert.ToInt16(item_PortIndex.IsAutoScan));

                    XElement xeBlocks = new XElement("Blocks");
                    foreach (var item_HwExBlockInfo in item_PortIndex.BlockList)
                    {
                        string sEnabled;
                        if (item_HwExBlockInfo.Enabled == true)
                            sEnabled = "256";//big endian
                        else
                            sEnabled = "0";
                        // The cast to ushort keeps only the low 16 bits of StationAddr, so a value
                        // such as 70000 cannot round-trip.
                        string sStationAddress = ((ushort)item_HwExBlockInfo.StationAddr).ReverseBytes().ToString();
                        string sDeviceTypeCode = DdfMappingTable.GetDeviceTypeCodeByRemoteDeviceType(item_HwExBlockInfo.DeviceTypeCode);
                        string sInAddress = item_HwExBlockInfo.InAddress.ReverseBytes().ToString();
                        string sOutAddress = item_HwExBlockInfo.OutAddress.ReverseBytes().ToString();
                        string sReadAddress = item_HwExBlockInfo.ReadAddress.ReverseBytes().ToString();
                        string sWriteAddress = item_HwExBlockInfo.WriteAddress.ReverseBytes().ToString();
                        string sReadAmount = item_HwExBlockInfo.ReadAmount.ReverseBytes().ToString();
                        string sWriteAmount = item_HwExBlockInfo.WriteAmount.ReverseBytes().ToString();
                        string sWriteFunctionCode = item_HwExBlockInfo.WriteFunctionCode.ReverseBytes().ToString();
                        string sReadFunctionCode = item_HwExBlockInfo.ReadFunctionCode.ReverseBytes().ToString();
                        // IntervalTime is cast to ushort before ReverseBytes, so values above
                        // 65535 keep only their low 16 bits; 65536, for example, is treated as 0.
                        string sIntervalTime = ((ushort)item_HwExBlockInfo.IntervalTime).ReverseBytes().ToString();
                        string sTimeout = item_HwExBlockInfo.Timeout.ReverseBytes().ToString();
                        string sAddrType = item_HwExBlockInfo.AddrType.ToString();

                        XElement xeBlock = new XElement("Block");
                        xeBlock.SetAttributeValue("Enable", sEnabled);
                        xeBlock.SetAttributeValue("StationAddr", sStationAddress);
                        // A port marked Ethernet needs a non-null RemoteIp here; otherwise
                        // ToString throws and the save fails with FailedToSaveFile.
                        if (item_PortIndex.ProtocolType == ProtocolType.Ethernet)
                            xeBlock.SetAttributeValue("RemoteIP", item_HwExBlockInfo.RemoteIp.ToString());
                        xeBlock.SetAttributeValue("DeviceTypeCode", sDeviceTypeCode);
                        xeBlock.SetAttributeValue("In_Address", sInAddress);
                        xeBlock.SetAttributeValue("Out_Address", sOutAddress);
                        xeBlock.SetAttributeValue("Read_Address", sReadAddress);
                        xeBlock.SetAttributeValue("Write_Address", sWriteAddress);
                        xeBlock.SetAttributeValue("Read_Amount", sReadAmount);
                        xeBlock.SetAttributeValue("Write_Amount", sWriteAmount);
                        xeBlock.SetAttributeValue("W_FuncCode", sWriteFunctionCode);
                        xeBlock.SetAttributeValue("R_FuncCode", sReadFunctionCode);
                        xeBlock.SetAttributeValue("Interval_Time", sIntervalTime);
                        xeBlock.SetAttributeValue("TimeOut", sTimeout);
                        xeBlock.SetAttributeValue("AddrType", sAddrType);

                        xeBlocks.Add(xeBlock);
                    }
                    // Each port gets one Tables element holding one Table with its Blocks, which
                    // is the single Table the reader looks at.
                    xeTable.Add(xeBlocks);
                    xeTables.Add(xeTable);
                    xePort.Add(xeTables);
                    xePorts.Add(xePort);
                }
                xeTotalData.Add(xePorts);
                xeConfiguration.Add(xeTotalData);
                xdoc.Add(xeConfiguration);
                // xdoc.Save writes over the file that Save found or created at path.
                xdoc.Save(path);
            }
            catch
            {
                // Errors from building the tree, mapping the device type or writing the file all
                // return FailedToSaveFile with the path instead of throwing.
                return MyResult<bool>.Failure(string.Format(LanguageResource.FailedToSaveFile, path));
            }
            return MyResult<bool>.OK(true);
        }
    }
}
