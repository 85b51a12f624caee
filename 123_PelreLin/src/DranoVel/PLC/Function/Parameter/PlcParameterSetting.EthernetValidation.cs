/*
 * Reads and writes the Ethernet settings of a PLC parameter set, checks static IP, subnet mask and
 * gateway entries for one or two ports, and writes parameter buffers to a module. The accessors
 * for the second port and the operating mode only act when DeviceOption.IsDvpEx3 accepts the
 * product series and type. Each validator finds parameters by address in TotalParameter and parses
 * BufferValueText with IPAddress.TryParse. A failing check builds its error as "group\description
 * : localized text". WriteParametersToModule first checks the module's serial number over the
 * Modbus link, then packs parameters into byte runs and writes each run with WriteIOModuleData.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        /// <summary>
        /// Any failure returns None: a product that is not EX3, a missing parameter, display text
        /// absent from ComboboxItem, or a value that will not parse. Enum.TryParse also accepts
        /// numeric strings, so a stored value that prints as "1" becomes the member with value 1.
        /// It succeeds even when no member has that value.
        /// </summary>
        public PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode GetEthernet2OpMode()
        {
            if (DeviceOption.IsDvpEx3(((PelreLin.DranoVel.Product.DDF.DeviceDescription)resource.DeviceDescription).Product.ProdSeries, ((PelreLin.DranoVel.Product.DDF.DeviceDescription)resource.DeviceDescription).Product.ProdType))
            {
                var param = GetParameterByAddress(resource.OperatingModeAddress);
                // BufferValueText holds the displayed combobox key. The mapped object is the
                // stored value that is parsed into the enum.
                if (param != null && param.ComboboxItem.TryGetValue(param.BufferValueText, out object bufferValue))
                {
                    if (Enum.TryParse<PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode>(bufferValue.ToString(), out var opMode))
                    {
                        return opMode;
                    }
                }
            }
            return PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode.None;
        }

        /// <summary>
        /// Unlike the second port, this is not gated on the product series and is looked up for
        /// every device.
        /// </summary>
        public IParameterItem GetEthernet1IPAddressParameter()
        {
            return GetParameterByAddress(resource.IP1_ipAddress);
        }

        /// <summary>
        /// Only EX3 products have a second IP parameter here; every other product gets null, so
        /// callers must check for it.
        /// </summary>
        public IParameterItem GetEthernet2IPAddressParameter()
        {
            if (DeviceOption.IsDvpEx3(((PelreLin.DranoVel.Product.DDF.DeviceDescription)resource.DeviceDescription).Product.ProdSeries, ((PelreLin.DranoVel.Product.DDF.DeviceDescription)resource.DeviceDescription).Product.ProdType))
            {
                return GetParameterByAddress(resource.IP2_ipAddress);
            }
            return null;
        }

        /// <summary>
        /// Does the reverse of GetEthernet2OpMode. It finds the combobox key whose value prints the
        /// same as the enum's integer and stores that key as the buffer text. For example, a mode
        /// with integer value 2 matches an item whose value prints "2".
        /// </summary>
        public bool SetEIPOperatingMode(PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode operatingMode)
        {
            if (DeviceOption.IsDvpEx3(((PelreLin.DranoVel.Product.DDF.DeviceDescription)resource.DeviceDescription).Product.ProdSeries, ((PelreLin.DranoVel.Product.DDF.DeviceDescription)resource.DeviceDescription).Product.ProdType))
            {
                var param = GetParameterByAddress(resource.OperatingModeAddress);
                // When nothing matches, FirstOrDefault returns a default pair whose Key is null,
                // and the IsNullOrEmpty test below turns that into false.
                var key = param.ComboboxItem.FirstOrDefault(s => s.Value.ToString() == ((int)operatingMode).ToString()).Key;

                if (!string.IsNullOrEmpty(key))
                {
                    param.BufferValueText = key;
                    return true;
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Validates one port only when its mode parameter exists and its BufferValue is 0;
        /// otherwise it leaves errorMessage empty. The checks run in the order IP, mask, gateway
        /// and stop at the first failure. A helper can return false with an empty message, for
        /// example on unparsable text, and that also ends the checks without reporting an error.
        /// </summary>
        private void Validate_EthernetAddress(int address_IP1_Mode, int address_IP, int address_SubnetMask, int address_Gateway, out string errorMessage)
        {
            errorMessage = string.Empty;
            var param = ParametersUnitLib.GetParameterByAddress(address_IP1_Mode, TotalParameter) as PlcParameter;

            // A missing mode parameter is treated like a non-zero mode: nothing is validated.
            if (param == null || param.BufferValue != 0)
            {
                return;
            }

            if (!Validate_IP(address_IP, out errorMessage))
            {
                return;
            }

            if (!Validate_Mask(address_SubnetMask, out errorMessage))
            {
                return;
            }

            if (!Validate_IsSameSubnet(address_IP, address_SubnetMask, address_Gateway, out errorMessage))
            {
                return;
            }
        }

        /// <summary>
        /// Picks a branch from the two mode parameters. If both are 0, both ports and the shared
        /// gateway are checked. If only port 1 is 0, the single-port check runs. If only port 2 is
        /// 0, its IP and mask are checked. If neither is 0, errorMessage stays empty.
        /// </summary>
        private void Validate_TwoEthernetAddress(int address_IP1_Mode, int address_IP2_Mode, int address_IP1, int address_SubnetMask1, int address_Gateway, int address_IP2, int address_SubnetMask2, out string errorMessage)
        {
            errorMessage = string.Empty;
            var param1 = ParametersUnitLib.GetParameterByAddress(address_IP1_Mode, TotalParameter) as PlcParameter;
            var param2 = ParametersUnitLib.GetParameterByAddress(address_IP2_Mode, TotalParameter) as PlcParameter;

            if (param1 != null && param1.BufferValue == 0 && param2 != null && param2.BufferValue == 0)
            {
                // All four IP and mask checks run before any gateway check, so a bad address is
                // reported ahead of a gateway problem.
                if (!Validate_IP(address_IP1, out errorMessage))
                {
                    return;
                }

                if (!Validate_IP(address_IP2, out errorMessage))
                {
                    return;
                }

                if (!Validate_Mask(address_SubnetMask1, out errorMessage))
                {
                    return;
                }

                if (!Validate_Mask(address_SubnetMask2, out errorMessage))
                {
                    return;
                }

                // Both subnet checks always run. The second call overwrites errorMessage, so the
                // text left here is not used on its own.
                bool iEqualsSubnet1 = Validate_IsSameSubnet(address_IP1, address_SubnetMask1, address_Gateway, out errorMessage);

                bool iEqualsSubnet2 = Validate_IsSameSubnet(address_IP2, address_SubnetMask2, address_Gateway, out errorMessage);

                if (iEqualsSubnet1 && iEqualsSubnet2 || !iEqualsSubnet1 && !iEqualsSubnet2)
                {
                    var ip1 = ParametersUnitLib.GetParameterByAddress(address_IP1, TotalParameter) as PlcParameter;
                    var ip2 = ParametersUnitLib.GetParameterByAddress(address_IP2, TotalParameter) as PlcParameter;
                    var gw = ParametersUnitLib.GetParameterByAddress(address_Gateway, TotalParameter) as PlcParameter;
                    // This replaces any gateway message left by the two calls above with one
                    // message naming the gateway and both IP parameters.
                    errorMessage = gw.ParameterGroup.Name + "\\" + gw.Description + " : " +
                                  string.Format(UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_ERROR_TWO_IP_FOR_GATEWAY_CHECK"), "[" + gw.Description + "]", "[" + ip1.Description + "]", "[" + ip2.Description + "]");
                    return;
                }

                // Validate_NetSegmentCheck clears errorMessage before it runs. This discards the
                // expected COM_ERROR_GATEWAY text from the port that does not share the gateway's
                // subnet.
                if (!Validate_NetSegmentCheck(address_IP1, address_SubnetMask1, address_IP2, address_SubnetMask2, out errorMessage))
                {
                    return;
                }
                return;
            }

            if (param1 != null && param1.BufferValue == 0 && (param2 == null || param2.BufferValue != 0))
            {
                // Delegates to the single-port check, which reads the port 1 mode parameter again
                // and applies the same IP, mask and gateway order.
                Validate_EthernetAddress(address_IP1_Mode, address_IP1, address_SubnetMask1, address_Gateway, out errorMessage);
                return;
            }

            if (param2 != null && param2.BufferValue == 0 && (param1 == null || param1.BufferValue != 0))
            {
                // For port 2 alone, the gateway is not checked in this branch, only the IP and the
                // mask.
                if (!Validate_IP(address_IP2, out errorMessage))
                {
                    return;
                }

                // The return value is not needed because the method ends here; any mask error
                // reaches the caller through errorMessage.
                Validate_Mask(address_SubnetMask2, out errorMessage);

                return;
            }
        }

        /// <summary>
        /// Returns true only when the text parses and the IsIPValid extension accepts the address.
        /// Unparsable text returns false with an empty message, so callers see a failure but report
        /// nothing.
        /// </summary>
        private bool Validate_IP(int address_IP, out string errorMessage)
        {
            errorMessage = string.Empty;
            var param = ParametersUnitLib.GetParameterByAddress(address_IP, TotalParameter) as PlcParameter;

            if (IPAddress.TryParse(param.BufferValueText, out IPAddress iPAddresstmp))
            {
                if (!iPAddresstmp.IsIPValid())
                {
                    errorMessage = param.ParameterGroup.Name + "\\" + param.Description + " : " + UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_ERROR_IPADDRESS");
                    return (false);
                }

                return (true);
            }

            return false;
        }

        /// <summary>
        /// Works like Validate_IP but uses the IsNetmaskValid extension and the
        /// COM_ERROR_SUBNETMASK text. Unparsable text again returns false with no message.
        /// </summary>
        private bool Validate_Mask(int address_SubnetMask, out string errorMessage)
        {
            errorMessage = string.Empty;
            var param = ParametersUnitLib.GetParameterByAddress(address_SubnetMask, TotalParameter) as PlcParameter;

            if (IPAddress.TryParse(param.BufferValueText, out IPAddress iPAddresstmp))
            {
                if (!iPAddresstmp.IsNetmaskValid())
                {
                    errorMessage = param.ParameterGroup.Name + "\\" + param.Description + " : " + UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_ERROR_SUBNETMASK");
                    return (false);
                }

                return (true);
            }

            return false;
        }

        private bool Validate_IsSameSubnet(int address_IP, int address_SubnetMask, int address_Gateway, out string errorMessage)
        {
            errorMessage = string.Empty;
            var param1 = ParametersUnitLib.GetParameterByAddress(address_IP, TotalParameter) as PlcParameter;
            var param2 = ParametersUnitLib.GetParameterByAddress(address_SubnetMask, TotalParameter) as PlcParameter;
            var param3 = ParametersUnitLib.GetParameterByAddress(address_Gateway, TotalParameter) as PlcParameter;

            if (IPAddress.TryParse(param1.BufferValueText, out IPAddress iPAddress) &&
                IPAddress.TryParse(param2.BufferValueText, out IPAddress iPAddressMask) &&
                IPAddress.TryParse(param3.BufferValueText, out IPAddress iPAddressGateway))
            {
                if (iPAddressGateway.Equals(IPAddress.Any))
                {
                    return false;
                }

                if (!iPAddressGateway.IsSameSubnet(iPAddress, iPAddressMask))
                {
                    errorMessage = param3.ParameterGroup.Name + "\\" + param3.Description + " : " + UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_ERROR_GATEWAY");
                    return (false);
                }

                return (true);
            }

            return false;
        }

        /// <summary>
        /// Masks each port's IP with its own mask through the GetSubnet extension and compares the
        /// two results with ==. Equal results produce COM_ERROR_SUBNET naming both IP parameters.
        /// Unparsable text returns false with an empty message.
        /// </summary>
        private bool Validate_NetSegmentCheck(int address_IP1, int address_SubnetMask1, int address_IP2, int address_SubnetMask2, out string errorMessage)
        {
            errorMessage = string.Empty;
            var param1 = ParametersUnitLib.GetParameterByAddress(address_IP1, TotalParameter) as PlcParameter;
            var param2 = ParametersUnitLib.GetParameterByAddress(address_SubnetMask1, TotalParameter) as PlcParameter;
            var param3 = ParametersUnitLib.GetParameterByAddress(address_IP2, TotalParameter) as PlcParameter;
            var param4 = ParametersUnitLib.GetParameterByAddress(address_SubnetMask2, TotalParameter) as PlcParameter;
            if (IPAddress.TryParse(param1.BufferValueText, out IPAddress iPAddress1) &&
                IPAddress.TryParse(param2.BufferValueText, out IPAddress iPAddressMask1) &&
                IPAddress.TryParse(param3.BufferValueText, out IPAddress iPAddress2) &&
                IPAddress.TryParse(param4.BufferValueText, out IPAddress iPAddressMask2))
            {
                var subnet1 = iPAddress1.GetSubnet(iPAddressMask1);
                var subnet2 = iPAddress2.GetSubnet(iPAddressMask2);
                if (subnet1 == subnet2)
                {
                    errorMessage = param1.ParameterGroup.Name + "\\" + param1.Description + " : " +
                                   string.Format(UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_ERROR_SUBNET"), "[" + param1.Description + "]", "[" + param3.Description + "]");
                    return (false);
                }

                return (true);
            }

            return false;
        }

        /// <summary>
        /// Because the field is static, every PlcParameterSetting instance shares this one
        /// dictionary, keyed by a pair of strings.
        /// </summary>
        private static readonly Dictionary<ValueTuple<string, string>, List<IAssociationGroup>> _associationGroupDict = new Dictionary<ValueTuple<string, string>, List<IAssociationGroup>>();

        /// <summary>
        /// Checks that the module answers with the expected serial number, then writes every
        /// writable parameter named by the description's ParamRWItems. Consecutive word addresses
        /// are grouped into one WriteIOModuleData call. It throws InvalidDataException on a bad
        /// reply or a serial mismatch. It throws NotImplementedException for any command group
        /// other than function 0x4253 with area Pcode, after earlier groups may already have been
        /// written.
        /// </summary>
        private void WriteParametersToModule()
        {
            // Keeps typed, non-read-only parameters and keys each one by the number after the
            // first '-' in its Id, so "P-120" becomes 120. An Id without '-' gives IndexOf -1, and
            // the whole Id is parsed. Two parameters with the same number make ToDictionary throw.
            var readableParams = totalParameter.SelectMany(x => x.Value).OfType<PlcParameter>().Where(x => x.ParameterType != ParameterType.None && x.IsReadOnly == false).ToDictionary(x => int.Parse(x.Id.Substring(x.Id.IndexOf('-') + 1)));
            var device = Device as PLCModuleBase;
            int index = device.UIModuleInstane.Index;
            byte slaveId;
            int address;
            // The module index sets both the slave id and the probed address. Index 2 gives slave
            // 2 and address 0xC618 + 2 = 0xC61A. Index -1 gives slave 99 - (-1) = 100 and address
            // 0xC607 + 1 = 0xC608.
            if (index >= 0)
            {
                slaveId = (byte)(index);
                address = 0xc618 + index;
            }
            else
            {
                slaveId = (byte)(99-index);
                address = 0xc607 - index;
            }
            // The request is the configured station id, then 0x42, 0x02, 0x00, 0x06, the 32-bit
            // address high byte first, then 0x00, 0x01.
            var sendData = new byte[] { (byte)((IProcessManagerConfiguration)PlcResource.Communication).SlaveID, (byte)0x42, 0x02, 0x00, 0x06, (byte)(address >> 24), (byte)(address >> 16), (byte)(address >> 8), (byte)address, 0x00, 0x01 };
            // The first condition short-circuits the rest, so recvData is not indexed after a
            // failed exchange. The length test guards every index. A valid reply is 9 bytes long,
            // repeats request bytes 0 to 2, carries 0x00 0x04 in bytes 3 and 4, and repeats
            // request bytes 9 and 10 in bytes 5 and 6.
            if (((IProcessManagerConfiguration)PlcResource.Communication).ModbusSetup.ModbusComm.SendAndReceive(sendData, sendData.Length, out byte[] recvData) == 0
                || recvData.Length != 9
                || recvData[3] != 0x00
                || recvData[4] != 0x04
                || recvData[5] != sendData[9]
                || recvData[6] != sendData[10]
                || recvData[0] != sendData[0]
                || recvData[1] != sendData[1]
                || recvData[2] != sendData[2]
            )
            {
                throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }
            // Bytes 7 and 8 form a big-endian 16-bit value. For example, 0x12 and 0xAB give
            // "0x12AB", which must equal the description's SerialNumber exactly, including upper
            // case and four digits.
            int serialNo = recvData[7] << 8 | recvData[8];
            if (((PelreLin.DranoVel.Product.DDF.DeviceDescription)PlcResource.DeviceDescription).Product.SerialNumber != string.Format("0x{0:X4}", serialNo))
            {
                throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }
            // Only groups that list at least one parameter number are processed.
            foreach (var commandGroup in
                PlcResource
                .DeviceDescription
                .UserDefine
                .ParamRWItems.Where(x => x.ParamNos.Any()
                )
            )
            {
                // The Join keeps ParamNos order and silently drops numbers with no writable
                // parameter. That order decides which items form a contiguous run below.
                var param = commandGroup.ParamNos.Join(readableParams, y => y, y => y.Key, (y, z) => z.Value);
                switch (commandGroup.WriteFunc)
                {
                    // Only this function code with the Pcode area reaches the continue below. Any
                    // other combination falls through to the throw after the switch.
                    case 0x4253:
                        if (commandGroup.AreaCode == PlcAreaCode.Pcode)
                        {
                            var processManager = PlcResource.Communication.ProcessManager as ASCommProcessMgr;
                            // startAddress is the first word of the run being buffered, and
                            // currentAddress is the next word the buffer would cover.
                            int startAddress = 0, currentAddress = 0;
                            List<byte> list = new List<byte>();
                            foreach (var item in param)
                            {
                                if (item.FieldType == FieldType.GalaxyStyle)
                                {
                                    SetAllBitParamToParentParamData(item, this);
                                }
                                // A gap starts a new run. For example, a UInt16 at 10 followed by
                                // an Int32 at 11 gives one 6-byte run at 10, and a later item at
                                // 20 flushes it and starts a run at 20.
                                if (currentAddress != item.Address)
                                {
                                    if (list.Any())
                                    {
                                        processManager.WriteIOModuleData(1, slaveId, PlcAreaCode.Pcode, startAddress, list);
                                        list.Clear();
                                    }
                                    startAddress = currentAddress = item.Address;
                                }
                                switch (item.ParameterType)
                                {
                                    case ParameterType.String:
                                        // A one-word string is sent as high byte 0 and low byte
                                        // BufferValue. Even sizes are encoded, then padded with
                                        // zeros or cut to Size bytes, and advance Size / 2 words;
                                        // for example, Size 8 gives 4 words. Zero, negative or odd
                                        // sizes other than 1 throw FormatException.
                                        if (item.Size == 1)
                                        {
                                            list.Add(0x00);
                                            list.Add((byte)item.BufferValue);
                                            currentAddress++;
                                        }
                                        else if (item.Size > 0 && item.Size % 2 == 0)
                                        {
                                            byte[] bytearr;
                                            switch (item.FieldType)
                                            {
                                                case FieldType.FileName:
                                                    // Encoding.Unicode is UTF-16 little-endian, two
                                                    // bytes per character, before resizing to Size.
                                                    bytearr = Encoding.Unicode.GetBytes(item.BufferValueText);
                                                    break;
                                                case FieldType.NC:
                                                case FieldType.DColorPath:
                                                case FieldType.C_HtmlFile0:
                                                    // The text is sent as the ASCII bytes of its Base64
                                                    // form, so "AB" becomes "QUI=", four bytes. ASCII
                                                    // encoding turns non-ASCII characters into '?'
                                                    // first.
                                                    bytearr = Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(item.BufferValueText)));
                                                    break;
                                                default:
                                                    bytearr = Encoding.ASCII.GetBytes(item.BufferValueText);
                                                    break;
                                            }
                                            if (bytearr.Length != item.Size)
                                            {
                                                Array.Resize(ref bytearr, item.Size);
                                            }

                                            list.AddRange(bytearr);
                                            currentAddress += bytearr.Length >> 1;
                                        }
                                        else
                                        {
                                            throw new FormatException();
                                        }
                                        break;
                                    case ParameterType.Int16:
                                        {
                                            // A 16-bit value fills one word, high byte first.
                                            var value = (Int16)item.BufferValue;
                                            list.Add((byte)(value >> 8));
                                            list.Add((byte)(value));
                                            ++currentAddress;
                                        }
                                        break;
                                    case ParameterType.UInt16:
                                        {
                                            var value = (UInt16)item.BufferValue;
                                            list.Add((byte)(value >> 8));
                                            list.Add((byte)(value));
                                            ++currentAddress;
                                        }
                                        break;
                                    case ParameterType.Int32:
                                        {
                                            // A 32-bit value is sent low word first, each word
                                            // high byte first: 0x12345678 becomes 56 78 12 34.
                                            var value = (Int32)item.BufferValue;
                                            list.Add((byte)(value >> 8));
                                            list.Add((byte)(value));
                                            list.Add((byte)(value >> 24));
                                            list.Add((byte)(value >> 16));
                                            currentAddress += 2;
                                        }
                                        break;
                                    case ParameterType.UInt32:
                                        {
                                            var value = (UInt32)item.BufferValue;
                                            switch (item.FieldType)
                                            {
                                                // These address field types are sent fully high byte
                                                // first: 0xC0A8010A becomes C0 A8 01 0A, unlike the
                                                // default word order below.
                                                case FieldType.Ethernet4Bytes: //IP Address
                                                case FieldType.CH2_0_IpAddress:
                                                case FieldType.DPW_MachineIP:
                                                case FieldType.FormulaRequestIPaddr:
                                                case FieldType.FormulaResponseIPaddr:
                                                case FieldType.FormulaIPAddr:
                                                case FieldType.FormulaUdpIP:
                                                case FieldType.FormulaClientIP:
                                                    {
                                                        list.Add((byte)(value >> 24));
                                                        list.Add((byte)(value >> 16));
                                                        list.Add((byte)(value >> 8));
                                                        list.Add((byte)(value));
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        list.Add((byte)(value >> 8));
                                                        list.Add((byte)(value));
                                                        list.Add((byte)(value >> 24));
                                                        list.Add((byte)(value >> 16));
                                                        break;
                                                    }
                                            }
                                            currentAddress += 2;
                                        }
                                        break;
                                    case ParameterType.Float:
                                        {
                                            // The float's bits are read through an int pointer,
                                            // which needs unsafe compilation. They are sent in the
                                            // same low-word-first order as Int32.
                                            unsafe
                                            {
                                                var value = (float)item.BufferValue;
                                                var pValue = (int*)&value;
                                                list.Add((byte)(*pValue >> 8));
                                                list.Add((byte)(*pValue));
                                                list.Add((byte)(*pValue >> 24));
                                                list.Add((byte)(*pValue >> 16));
                                                currentAddress += 2;
                                            }
                                        }
                                        break;
                                    case ParameterType.Double:
                                        {
                                            unsafe
                                            {
                                                // BufferValue is taken without a cast and its 64
                                                // bits are read through a long pointer. The four
                                                // words go lowest first, each high byte first.
                                                var value = item.BufferValue;
                                                var pValue = (long*)&value;
                                                list.Add((byte)(*pValue >> 8));
                                                list.Add((byte)(*pValue));
                                                list.Add((byte)(*pValue >> 24));
                                                list.Add((byte)(*pValue >> 16));
                                                list.Add((byte)(*pValue >> 40));
                                                list.Add((byte)(*pValue >> 32));
                                                list.Add((byte)(*pValue >> 56));
                                                list.Add((byte)(*pValue >> 48));
                                                currentAddress += 4;
                                            }
                                        }
                                        break;
                                    default:
                                        throw new NotImplementedException();
                                }
                            }
                            // Flushes the final run, which the gap check above never writes.
                            if (list.Any())
                            {
                                processManager.WriteIOModuleData(1, slaveId, PlcAreaCode.Pcode, startAddress, list);
                            }
                            // Skips the throw after the switch, so only this path lets the loop
                            // move on to the next command group.
                            continue;
                        }
                        break;
                    case 0x640117:
                        throw new NotImplementedException();
                }
                throw new NotImplementedException();
            }
        }
    }
}
