/*
 * Saves and loads an exchange setup for the AS device type as XML shaped
 * Configuration/TotalData/Ports/Port/Tables/Table/Blocks/Block. Save ensures the folder and file
 * exist, then SetAsSeriesEx builds the tree in memory and writes it in one call. Load checks that
 * the file exists, parses it with GetHwExInfoByAs and wraps the outcome in a MyResult. Most
 * numeric block fields go through ReverseBytes and are written as decimal text, and the reader
 * parses that text and applies ReverseBytes again.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HwEx
    {
        /// <summary>
        /// Writes the exchange setup as XML for the AS series and returns true. For any other
        /// device type an existing target file is left as it is and the method returns false.
        /// </summary>
        public static bool Save(HwExInfo hwExInfo, string path)
        {
            // 檢查是否有此目錄
            var dir = Path.GetDirectoryName(path);
            // Path.GetDirectoryName strips the file name; the folder is created along with any
            // missing parents.
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // A missing file is created. An existing file keeps its content until the XML is
            // saved, so an unsupported device type leaves it as it was.
            if (!File.Exists(path))
                File.WriteAllText(path, string.Empty);
            switch (hwExInfo.DeviceType)
            {
                case DeviceType.AS:
                    return SetAsSeriesEx(hwExInfo, path);
                // AH is listed but only breaks, so it ends at the same false as a type with no
                // case.
                case DeviceType.AH:
                    break;
            }

            return false;
        }

        public static MyResult<HwExInfo> Load(DeviceType deviceType, string filePath)
        {
            // Checked first, so a missing file yields a Bad result naming the path instead of an
            // exception from XElement.Load.
            if (!File.Exists(filePath))
            {
                return MyResult<HwExInfo>.Bad(string.Format(Define.Language.Message.FilePathDoesNotExist, filePath));
            }

            HwExInfo info = null;

            // AH is rejected together with every unlisted type as a wrong CPU value; only AS has a
            // reader.
            switch (deviceType)
            {
                case DeviceType.AS:
                    // Parsing exceptions, such as malformed XML or a number that does not fit, are
                    // not caught here and reach the caller of Load.
                    info = GetHwExInfoByAs(filePath);
                    break;
                case DeviceType.AH:
                default:
                    return MyResult<HwExInfo>.Bad(Define.Language.Message.WrongCpuValue);
            }

            if (info != null)
            {
                // The XML holds no device type, so the requested one is stamped on the result
                // after parsing.
                info.DeviceType = deviceType;
                return MyResult<HwExInfo>.Good(info);
            }
            else
            {
                return MyResult<HwExInfo>.Bad(Define.Language.Message.WrongFileFormat);
            }
        }

        private static bool SetAsSeriesEx(HwExInfo hwExInfo, string path)
        {
            // The whole tree is built in memory and written only at the end, so an exception
            // partway through leaves the existing file content untouched.
            var document = new XDocument();
            document.Declaration = new XDeclaration("1.0", "utf-8", "no");
            var configurationEle = new XElement("Configuration");
            // SetAttributeValue with a null value adds no attribute, so a null MasterDeviceType is
            // left out and stays null after a load.
            configurationEle.SetAttributeValue("MasterDeviceType", hwExInfo.MasterDeviceType);
            var totalDataEle = new XElement("TotalData");
            var portEle = new XElement("Ports");
            // Each port gets exactly one Tables element holding one Table, which carries all of
            // that port's blocks.
            foreach (var port in hwExInfo.PortList)
            {
                var everyPortEle = new XElement("Port");
                // Uppercase hex with no prefix: index 10 is written as "A" and 255 as "FF".
                everyPortEle.SetAttributeValue("Index", port.Index.ToString("X"));
                var tablesEle = new XElement("Tables");
                var tableEle = new XElement("Table");
                tableEle.SetAttributeValue("ProtocolType", port.ProtocolType.ToString());
                // The mode is written as its numeric value rather than its name. Enum.TryParse on
                // load accepts that numeric text.
                tableEle.SetAttributeValue("Mode", Convert.ToInt16(port.Mode));
                // Written only for Modbus master ports, as "1" or "0" from Convert.ToInt16 of the
                // flag.
                if (port.ProtocolType == ProtocolType.ModbusMaster)
                {
                    tableEle.SetAttributeValue("AutoScan", Convert.ToInt16(port.IsAutoScan));
                }

                var blocksEle = new XElement("Blocks");
                foreach (var block in port.BlockList)
                {
                    // Enabled is written as "256" and disabled as "0".
                    var enable = block.Enable ? "256" : "0";
                    // The cast keeps only the low 16 bits, so StationAddr must be at most 65535 to
                    // round-trip; 65537 would be saved as if it were 1.
                    var stationAddr = ((ushort)block.StationAddr).ReverseBytes().ToString();
                    // The device type is stored as the code returned by DdfMappingTable and turned
                    // back with the reverse lookup on load.
                    var deviceTypeCode = DdfMappingTable.GetDeviceTypeCodeByRemoteDeviceType(block.DeviceTypeCode);
                    // Each numeric field goes through ReverseBytes before ToString, so the stored
                    // decimal is the transformed value, not the field as held in memory.
                    var inAddr = block.InAddress.ReverseBytes().ToString();
                    var outAddr = block.OutAddress.ReverseBytes().ToString();
                    var readAddr = block.ReadAddress.ReverseBytes().ToString();
                    var writeAddr = block.WriteAddress.ReverseBytes().ToString();
                    var readAmt = block.ReadAmount.ReverseBytes().ToString();
                    var writeAmt = block.WriteAmount.ReverseBytes().ToString();
                    var writeFunctionCode = block.WriteFunctionCode.ReverseBytes().ToString();
                    var readFunctionCode = block.ReadFunctionCode.ReverseBytes().ToString();
                    // The ushort cast keeps the low 16 bits, so an IntervalTime of 70000 would be
                    // written as 4464.
                    var intervalTime = ((ushort)block.IntervalTime).ReverseBytes().ToString();
                    var timeout = block.TimeOut.ReverseBytes().ToString();
                    // AddrType is the only numeric field written without ReverseBytes, and the
                    // load reads it back the same way.
                    var addrType = block.AddrType.ToString();
                    var blockEle = new XElement("Block");
                    blockEle.SetAttributeValue("Enable", enable);
                    blockEle.SetAttributeValue("StationAddr", stationAddr);
                    // RemoteIP is written only for Modbus TCP master ports. RemoteIp must be
                    // non-null there, or ToString throws.
                    if (port.ProtocolType == ProtocolType.ModbusTcpMaster)
                    {
                        blockEle.SetAttributeValue("RemoteIP", block.RemoteIp.ToString());
                    }

                    blockEle.SetAttributeValue("DeviceTypeCode", deviceTypeCode);
                    blockEle.SetAttributeValue("In_Address", inAddr);
                    blockEle.SetAttributeValue("Out_Address", outAddr);
                    blockEle.SetAttributeValue("Read_Address", readAddr);
                    blockEle.SetAttributeValue("Write_Address", writeAddr);
                    blockEle.SetAttributeValue("Read_Amount", readAmt);
                    blockEle.SetAttributeValue("Write_Amount", writeAmt);
                    blockEle.SetAttributeValue("W_FuncCode", writeFunctionCode);
                    blockEle.SetAttributeValue("R_FuncCode", readFunctionCode);
                    blockEle.SetAttributeValue("Interval_Time", intervalTime);
                    blockEle.SetAttributeValue("TimeOut", timeout);
                    blockEle.SetAttributeValue("AddrType", addrType);

                    // after append this block to list
                    blocksEle.Add(blockEle);
                }

                // after Block for loop
                tableEle.Add(blocksEle);
                // 加入Table
                tablesEle.Add(tableEle);
                // 加入Tables
                everyPortEle.Add(tablesEle);
                // 聚合所有的Port節點
                portEle.Add(everyPortEle);
            } // after Port list loop

            totalDataEle.Add(portEle);
            configurationEle.Add(totalDataEle);

            document.Add(configurationEle);
            document.Save(path);
            return true;
        }

        private static HwExInfo GetHwExInfoByAs(string path)
        {
            var hwExInfo = new HwExInfo();

            // XElement.Load throws on a missing or malformed file; the name of the root element is
            // not checked.
            var configurationEle = XElement.Load(path);
            if (configurationEle.Attribute("MasterDeviceType") != null)
            {
                hwExInfo.MasterDeviceType = configurationEle.Attribute("MasterDeviceType").Value;
            }

            // Only the first TotalData and its first Ports element are read, because Element
            // returns the first match.
            if (configurationEle.Element("TotalData") != null && configurationEle.Element("TotalData").Element("Ports") != null)
            {
                foreach (var portEle in configurationEle.Element("TotalData").Element("Ports").Elements("Port"))
                {
                    var port = new HwExPortInfo();
                    // A missing Index leaves the port at 0, and the port is still added.
                    if (portEle.Attribute("Index") != null)
                    {
                        // Index is parsed as hex on load, as the save writes it.
                        port.Index = portEle.Attribute("Index").Value.ConvertHexStringToUInt16();
                    }

                    // Only the first Table is read. Without one, the port keeps its default
                    // protocol and mode and has no blocks.
                    if (portEle.Element("Tables") != null && portEle.Element("Tables").Element("Table") != null)
                    {
                        var tableEle = portEle.Element("Tables").Element("Table");
                        if (tableEle.Attribute("ProtocolType") != null)
                        {
                            // An unknown name keeps the default protocol instead of failing the
                            // load.
                            if (Enum.TryParse(tableEle.Attribute("ProtocolType").Value, out ProtocolType result))
                            {
                                port.ProtocolType = result;
                            }
                        }

                        if (tableEle.Attribute("Mode") != null)
                        {
                            if (Enum.TryParse(tableEle.Attribute("Mode").Value, out DataExchangeMode mode))
                            {
                                port.Mode = mode;
                            }
                        }

                        if (tableEle.Attribute("AutoScan") != null)
                        {
                            // Any text other than "0", such as "1" or "true", turns auto-scan on.
                            port.IsAutoScan = tableEle.Attribute("AutoScan").Value.Equals("0") ? false : true;
                        }

                        if (tableEle.Element("Blocks") != null)
                        {
                            foreach (var blockEle in tableEle.Element("Blocks").Elements("Block"))
                            {
                                var block = new HwExBlockInfo();
                                if (blockEle.Attribute("Enable") != null)
                                {
                                    // The saved "256" reads back as true; only the exact text "0"
                                    // reads as false.
                                    block.Enable = blockEle.Attribute("Enable").Value.Equals("0") ? false : true;
                                }

                                if (blockEle.Attribute("StationAddr") != null)
                                {
                                    // Parse expects decimal digits and throws on non-digits or on
                                    // values above 65535. ReverseBytes is then applied, as on
                                    // save.
                                    block.StationAddr = UInt16.Parse(blockEle.Attribute("StationAddr").Value).ReverseBytes();
                                }

                                // Relies on ProtocolType having been parsed above, so only a TCP
                                // port's blocks pick up RemoteIP. IPAddress.Parse throws on bad
                                // text.
                                if (port.ProtocolType == ProtocolType.ModbusTcpMaster && blockEle.Attribute("RemoteIP") != null)
                                {
                                    block.RemoteIp = IPAddress.Parse(blockEle.Attribute("RemoteIP").Value);
                                }

                                if (blockEle.Attribute("DeviceTypeCode") != null)
                                {
                                    block.DeviceTypeCode = DdfMappingTable.GetRemoteDeviceTypeByDeviceTypeCode(blockEle.Attribute("DeviceTypeCode").Value);
                                }

                                if (blockEle.Attribute("In_Address") != null)
                                {
                                    // Addresses are parsed as 32-bit, while amounts, function
                                    // codes and times are parsed as 16-bit, matching the field
                                    // widths.
                                    block.InAddress = UInt32.Parse(blockEle.Attribute("In_Address").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("Out_Address") != null)
                                {
                                    block.OutAddress = UInt32.Parse(blockEle.Attribute("Out_Address").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("Read_Address") != null)
                                {
                                    block.ReadAddress = UInt32.Parse(blockEle.Attribute("Read_Address").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("Write_Address") != null)
                                {
                                    block.WriteAddress = UInt32.Parse(blockEle.Attribute("Write_Address").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("Read_Amount") != null)
                                {
                                    block.ReadAmount = UInt16.Parse(blockEle.Attribute("Read_Amount").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("Write_Amount") != null)
                                {
                                    block.WriteAmount = UInt16.Parse(blockEle.Attribute("Write_Amount").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("R_FuncCode") != null)
                                {
                                    block.ReadFunctionCode = UInt16.Parse(blockEle.Attribute("R_FuncCode").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("W_FuncCode") != null)
                                {
                                    block.WriteFunctionCode = UInt16.Parse(blockEle.Attribute("W_FuncCode").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("Interval_Time") != null)
                                {
                                    block.IntervalTime = UInt16.Parse(blockEle.Attribute("Interval_Time").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("TimeOut") != null)
                                {
                                    block.TimeOut = UInt16.Parse(blockEle.Attribute("TimeOut").Value).ReverseBytes();
                                }

                                if (blockEle.Attribute("AddrType") != null)
                                {
                                    block.AddrType = UInt16.Parse(blockEle.Attribute("AddrType").Value);
                                }

                                // Blocks are kept in file order, which is the order SetAsSeriesEx
                                // wrote them.
                                port.BlockList.Add(block);
                            }
                        }
                    }

                    hwExInfo.PortList.Add(port);
                }
            }

            return hwExInfo;
        }
    }
}
