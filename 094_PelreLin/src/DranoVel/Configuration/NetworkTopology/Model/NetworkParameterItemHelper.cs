/*
 * Reads a device's network settings out of its parameter-setting unit and packs them into
 * DeviceParameterInfo objects or single parameter items for the network table.
 * GetCurrentParametersUnit finds that unit under a fixed function-node key, and most public
 * methods start from it or from a unit the caller passes in. GetNWNeedParameter branches on
 * product class, then on port id or VFD subseries. It hands function-card ports to
 * GetPLCFunctionCardPortInfo, GetSCMDeviceParameterInfo or the VFD card helper. GetModbusModeText
 * and GetSCMModbusModeText derive short mode strings from its result. A pair of converters maps
 * serial-field text between combobox keys and display pieces, and the class keeps no state between
 * calls beyond three readonly static fields.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using System.Collections.Generic;
using System.Linq;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// provide common method for network parameter item
    /// </summary>
    public static class NetworkParameterItemHelper
    {
        /// <summary>
        /// Key into device.FunctionNode that holds the parameter unit. GetCurrentParametersUnit
        /// uses it for both the ContainsKey check and the lookup, so the two must stay the same
        /// string.
        /// </summary>
        private static readonly string ITOOLNODE_PARASETTING = "ParameterSetting";
        /// <summary>
        /// Addresses that CheckNwAddressIsIPStation reports as an IP or station address. The PLC
        /// second-Ethernet address is not listed here because it is a per-device property, and that
        /// method checks it separately.
        /// </summary>
        private static readonly List<NwRelatedParasAddress> isIPStationAddressList = new List<NwRelatedParasAddress> { NwRelatedParasAddress.A2B2_STATIONID_ADDR, NwRelatedParasAddress.PLC_CAN_STATIONID, NwRelatedParasAddress.PLC_IP_ADDR, NwRelatedParasAddress.IpConfigIP, NwRelatedParasAddress.PLC_STATIONID1_ADDR, NwRelatedParasAddress.PLC_STATIONID2_ADDR,
            NwRelatedParasAddress.AS300_FC1_MODBUS_ADDR, NwRelatedParasAddress.AS300_FC2_MODBUS_ADDR, NwRelatedParasAddress.AS300_FEN02_IP_ADDR, NwRelatedParasAddress.CommunicationAddress, NwRelatedParasAddress.VFD_IP_ADDR,
            NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS1, NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS2, NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS3, NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS4, NwRelatedParasAddress.VFD_STATIONID_ADDR,
            NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS1, NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS2, NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS3, NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS4,
            NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS1, NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS2, NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS3, NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS4 };

        /// <summary>
        /// Separator used by GetSCMModbusModeText to cut the comm-mode text into words.
        /// </summary>
        private static readonly char SPACE = ' ';

        /// <summary>
        /// get Network parameter
        /// </summary>
        /// <param name="device">Motor Drive or PLC</param>
        /// <param name="portId">only for PLC's extened function card</param>
        /// <param name="devModel">device NetworkNodeInfo model</param>
        /// <param name="parametersSetting">function parametersSetting from caller</param>
        /// <returns></returns>
        public static DeviceParameterInfo GetNWNeedParameter(
            IDevice device,
            string portId = "0",
            NetworkNodeInfo devModel = null,
            IParametersUnit parametersSetting = null
            )
        {
            // Stays null when no parameter unit can be found, so callers can tell "no settings"
            // apart from "settings with empty fields".
            DeviceParameterInfo devParaInfo = null;

            IParametersUnit localParamSetUnit = null;
            // A unit supplied by the caller wins over the device's own unit. This lets
            // GetSCMModbusModeText work with a null device.
            if (parametersSetting == null)
            {
                localParamSetUnit = GetCurrentParametersUnit(device);
            }
            else
            {
                localParamSetUnit = parametersSetting;
            }
            // Each matched branch fills the fresh object created below. A product class that
            // matches no branch returns that object with every field null rather than returning
            // null.
            if (localParamSetUnit != null)
            {
                devParaInfo = new DeviceParameterInfo();
                // The product class comes from devModel when no device is given, for example when
                // GetSCMModbusModeText passes null as the device.
                ProductClassCode productClass = ProductClassCode.Unknown;
                if (device == null)
                {
                    productClass = devModel.DeviceDescription.Product.ProductClass;

                }
                else
                {
                    productClass = device.DeviceDescription.Product.ProductClass;

                }

                if (productClass == ProductClassCode.Plc)
                {
                    // A port id that names one of devModel's function cards takes precedence over
                    // the built-in ports. The match is string-wise on PortId.ToString(), so portId
                    // "3" matches a card whose PortId is 3.
                    if (devModel != null && devModel.NetworkFunctionCardInfoList.Any(fcInfo => fcInfo.PortId.ToString() == portId))
                    {
                        //from extended function (com card)
                        devParaInfo = GetPLCFunctionCardPortInfo(device, portId, devModel, localParamSetUnit);
                    }
                    else
                    {
                        // A DVPEN02SL controller module skips the port switch entirely and fills
                        // only StationIP, from a fixed address.
                        if (devModel?.ControllerModule?.IsDVPEN02SLModule == true)
                        {
                            devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress(4610);
                        }
                        else
                        {
                            // Enum.Parse accepts a member name or a numeric string. A numeric
                            // value with no member reaches the default case, while text that is
                            // neither a name nor a number throws ArgumentException.
                            switch ((Plc_PortId)Enum.Parse(typeof(Plc_PortId), portId))
                            {
                                case Plc_PortId.PLC_COM1:
                                    // COM1 and COM2 fill the same seven serial fields, each port
                                    // from its own address group.
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_ADDR);
                                    devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_BAUDRATE);
                                    devParaInfo.CustomBaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_CUSTOM_BAUDRATE);
                                    devParaInfo.DataBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_DATABIT);
                                    devParaInfo.ParityBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_PARITYBIT);
                                    devParaInfo.StopBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_STOPBIT);
                                    devParaInfo.CommMode = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_COMM_MODE);
                                    break;
                                case Plc_PortId.PLC_COM2:
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_ADDR);
                                    devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_BAUDRATE);
                                    devParaInfo.CustomBaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_CUSTOM_BAUDRATE);
                                    devParaInfo.DataBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_DATABIT);
                                    devParaInfo.ParityBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_PARITYBIT);
                                    devParaInfo.StopBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_STOPBIT);
                                    devParaInfo.CommMode = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_COMM_MODE);
                                    break;
                                case Plc_PortId.PLC_ETHERNET1:
                                    // The first Ethernet port carries only a station IP, so the
                                    // serial fields stay null. GetModbusModeText turns the null
                                    // CommMode into an empty string.
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_IP_ADDR);
                                    break;
                                case Plc_PortId.PLC_CANOPEN:
                                case Plc_PortId.PLC_DEVICENET:
                                    // CANopen and DeviceNet ports share a single set of CAN
                                    // parameters: work mode, station id and bit rate.
                                    devParaInfo.CANopenMode = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_FCOPM_CAN_WORKMODE);
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_CAN_STATIONID);
                                    devParaInfo.BitRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_CAN_BITRATE);
                                    break;
                                case Plc_PortId.PLC_ETHERNET2:
                                    // The second Ethernet address is a property of the device
                                    // instance, so the device must be a PLCDeviceBase here. The
                                    // cast throws otherwise.
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress(((PLCDeviceBase)device).IP2_ipAddress);
                                    break;
                                default:
                                    // An unrecognised but defined port falls back to the COM1
                                    // station address and fills no other field.
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_ADDR);
                                    break;
                            }
                        }
                    }
                }
                else if (productClass == ProductClassCode.Gmc)
                {
                    
                    // GMC ports are compared as literal strings and looked up by parameter id, not
                    // by address. Only "1" (serial) and "2" (IP) are recognised.
                    switch (portId)
                    {
                        case "1":
                            devParaInfo.StationIP = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_ADDR, false);
                            devParaInfo.BaudRate = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_BAUDRATE, false);
                            devParaInfo.CustomBaudRate = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_CUSTOM_BAUDRATE, false);
                            devParaInfo.DataBit = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_DATABIT, false);
                            devParaInfo.ParityBit = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_PARITYBIT, false);
                            devParaInfo.StopBit = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_STOPBIT, false);
                            devParaInfo.CommMode = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_RS485_COMM_MODE, false);
                            break;
                        case "2":
                            devParaInfo.StationIP = localParamSetUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_IP_ADDR, false);
                            break;
                        default:
                            // Any other GMC port returns null, unlike the PLC branch, which falls
                            // back to a default.
                            return null;
                    }
                }
                else if (productClass == ProductClassCode.Solradex)
                {
                    // Solradex ignores portId and reads the same four fields for any port.
                    // Protocol is what GetModbusModeText later slices for its mode character.
                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.A2B2_STATIONID_ADDR);
                    devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.A2B2_STATIONID_BAUDRATE);
                    devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.A2B2_STATIONID_PROTOCOL);
                    devParaInfo.MODBUSInterface = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.A2B2_SERIES_MODBUS_INTERFACE);
                }
                else if (productClass == ProductClassCode.Vfd)
                {
                    // The VFD subseries is matched against the description strings of
                    // VFDSeriesName members. The subseries is read from device, so this branch
                    // needs a non-null device.
                    string prodSubseries = device.DeviceDescription.Product.ProdSubseries;
                    if (prodSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_MPD))
                    {
                        if (devModel != null && devModel.NetworkFunctionCardInfoList.Any(fcInfo => fcInfo.PortId.ToString() == portId))
                        {
                            // MPD function-card ports delegate to the VFD card helper. That helper
                            // is not given localParamSetUnit, so a caller-supplied unit is not
                            // used on this path.
                            devParaInfo = VFDCommCardParameterItemHelper.GetVFDFunctionCardInfo(device, portId, devModel);
                        }
                        else
                        {
                            // MPD built-in port: the generic VFD station address combined with the
                            // MPD-specific Modbus2 baud rate and protocol.
                            devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_STATIONID_ADDR);
                            devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MPD_MODBUS2_BAUDRATE);
                            devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MPD_MODBUS2_PROTOCOL);
                        }
                    }
                    else if (prodSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_EB3000))
                    {
                        // EB3000 has no function-card path, so every portId reads the same three
                        // fields.
                        devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_STATIONID_ADDR);
                        devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MODBUS_BAUDRATE);
                        devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_EB_MODBUS_PROTOCOL);
                    }
                    else if (prodSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_VP3000))
                    {
                        //VP3000
                        if (devModel != null && devModel.NetworkFunctionCardInfoList.Any(fcInfo => fcInfo.PortId.ToString() == portId))
                        {
                            devParaInfo = VFDCommCardParameterItemHelper.GetVFDFunctionCardInfo(device, portId, devModel);
                        }
                        else
                        {
                            // VP3000 built-in port uses its own address group. Its Protocol text
                            // is later split by GetModbusModeText.
                            devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_VP3000_STATIONID_ADDR);
                            devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_VP3000_MODBUS_BAUDRATE);
                            devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_VP3000_MODBUS_PROTOCOL);
                        }
                    }
                    else if (prodSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_AFE3000))
                    {
                        //AFE3000
                        if (devModel != null && devModel.NetworkFunctionCardInfoList.Any(fcInfo => fcInfo.PortId.ToString() == portId))
                        {
                            devParaInfo = VFDCommCardParameterItemHelper.GetVFDFunctionCardInfo(device, portId, devModel);
                        }
                        else
                        {
                            // AFE3000 built-in port mirrors the VP3000 shape, using its own
                            // address group.
                            devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_AFE3000_STATIONID_ADDR);
                            devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_AFE3000_MODBUS_BAUDRATE);
                            devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_AFE3000_MODBUS_PROTOCOL);
                        }
                    }
                    else
                    {
                        if (devModel != null && devModel.NetworkFunctionCardInfoList.Any(fcInfo => fcInfo.PortId.ToString() == portId))
                        {
                            //from extended function (com card)
                            devParaInfo = VFDCommCardParameterItemHelper.GetVFDFunctionCardInfo(device, portId, devModel);
                        }
                        else
                        {
                            // Other VFD subseries: ports "1" and "2" and any unlisted id share the
                            // Modbus fields, and only "3" reads Ethernet settings.
                            switch (portId)
                            {
                                case "1"://RJ45
                                case "2"://RS485
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_STATIONID_ADDR);
                                    devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MODBUS_BAUDRATE);
                                    devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MODBUS_PROTOCOL);
                                    break;
                                case "3"://ETHERNET
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_IP_ADDR);
                                    // For port "3", the BitRate slot carries the ETH_IPConfig
                                    // item, so a caller reading BitRate here gets the IP-config
                                    // parameter.
                                    devParaInfo.BitRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.ETH_IPConfig);
                                    break;
                                default:
                                    devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_STATIONID_ADDR);
                                    devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MODBUS_BAUDRATE);
                                    devParaInfo.Protocol = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_MODBUS_PROTOCOL);
                                    break;
                            }
                        }
                    }
                }
                else if (productClass == ProductClassCode.ASDB)
                {
                    // ASDB supports only port "1". Any other id returns null, which
                    // GetModbusModeText turns into an empty string.
                    if (portId == "1")   //EX1
                    {
                        devParaInfo.StationIP = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.CommunicationAddress);
                        devParaInfo.BaudRate = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.Baud_Rate);
                        devParaInfo.DataBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.Data_Bit_Length);
                        devParaInfo.ParityBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.Parity_Bit);
                        devParaInfo.StopBit = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.Stop_Bit);
                        devParaInfo.CommMode = localParamSetUnit.GetParameterByAddress((int)NwRelatedParasAddress.Communication_Format);
                    }
                    else  //NOP:invalid port ID
                    {
                        return null;
                    }
                }

            }

            // Null only when no parameter unit was found. Otherwise this is the filled object, or
            // an object replaced wholesale by a function-card helper.
            return devParaInfo;
        }

        /// <summary>
        /// get Modbus Mode Text for net table info
        /// </summary>
        /// <param name="device"></param>
        /// <param name="portId"></param>
        /// <param name="devModel"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public static string GetModbusModeText(
            IDevice device,
            string portId = "0",
            NetworkNodeInfo devModel = null,
            InterfaceType? interfaceType = null
            )
        {
            // ASDA needs the series, and VFD the subseries, to choose how the mode text is parsed.
            // The ASDA and VFD branches dereference the returned parameters without a null check.
            ProductClassCode productClass = device.DeviceDescription.Product.ProductClass;
            // These three classes all report the comm-mode parameter's display text unchanged.
            if (productClass == ProductClassCode.Plc || productClass == ProductClassCode.Gmc || productClass == ProductClassCode.ASDB)
            {
                DeviceParameterInfo devParaInfo = GetNWNeedParameter(device, portId, devModel);
                // GetNWNeedParameter returns null for unsupported GMC/ASDB ports, and CommMode
                // stays null on ports that do not set it. Either case yields an empty string.
                return devParaInfo?.CommMode == null ? string.Empty : devParaInfo.CommMode.BufferValueText;
            }
            else if (productClass == ProductClassCode.Solradex)
            {
                // Solradex derives a single character from the Protocol text and parses it as an
                // ASDACommunication value.
                DeviceParameterInfo devParaInfo = GetNWNeedParameter(device, portId, devModel);
                string sub = string.Empty;
                if (device != null && device.DeviceDescription != null)
                {
                    // ASDA_S and ASDA_A take the last character. Other series take the
                    // second-to-last on RJ45 and the last otherwise, so for text "x12" RJ45 gives
                    // "1" and other interfaces give "2". The RJ45 case needs at least two
                    // characters.
                    if (device.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(EnumData.ASDASeriesName.ASDA_S) || device.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(EnumData.ASDASeriesName.ASDA_A))
                    {
                        sub = devParaInfo.Protocol.BufferValueText.Substring(devParaInfo.Protocol.BufferValueText.Length - 1, 1);
                    }
                    else
                    {
                        if (interfaceType == InterfaceType.RJ45)
                        {
                            sub = devParaInfo.Protocol.BufferValueText.Substring(devParaInfo.Protocol.BufferValueText.Length - 2, 1);
                        }
                        else
                        {
                            sub = devParaInfo.Protocol.BufferValueText.Substring(devParaInfo.Protocol.BufferValueText.Length - 1, 1);
                        }
                    }

                }

                // TryParse also accepts numeric text, so "1" maps to whichever member has value 1.
                // IsDefined rejects numbers with no member, and __NoValue is excluded. On failure,
                // control falls through to the empty string at the end.
                if (Enum.TryParse<EnumData.ASDACommunication>(sub, out EnumData.ASDACommunication asda_comm)
                    && Enum.IsDefined(typeof(EnumData.ASDACommunication), asda_comm) && asda_comm != EnumData.ASDACommunication.__NoValue)
                {
                    // The member name is cut at its first underscore, so a member named
                    // ASDACOMM_7E2 would give "ASDACOMM".
                    return asda_comm.ToString().Split('_')[0];
                }
            }
            else if (productClass == ProductClassCode.Vfd)
            {
                DeviceParameterInfo devParaInfo = GetNWNeedParameter(device, portId, devModel);
                if (device.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_EL))
                {
                    // EL parses the whole Protocol text, not one character, and applies the same
                    // underscore cut to the matched member name.
                    if (Enum.TryParse<EnumData.VFDELCommunication>(devParaInfo.Protocol.BufferValueText, out EnumData.VFDELCommunication vfdmode)
                        && Enum.IsDefined(typeof(EnumData.VFDELCommunication), vfdmode))
                    {
                        return vfdmode.ToString().Split('_')[0];
                    }
                }
                else if (device.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_VP3000))
                {
                    // VP3000 splits the Protocol text on commas and parentheses and returns the
                    // fourth piece. For "a(b,c)d", the pieces are a, b, c, d, so the result is
                    // "d". Text yielding fewer than four pieces throws IndexOutOfRangeException.
                    return devParaInfo.Protocol.BufferValueText.Split(new char[] {',', '(', ')'})[3];
                }
                else
                {
                    // Remaining VFD subseries parse the whole text as VFDCom1Communication,
                    // excluding __NoValue as the Solradex branch does.
                    if (Enum.TryParse<EnumData.VFDCom1Communication>(devParaInfo.Protocol.BufferValueText, out EnumData.VFDCom1Communication vfdmode)
                        && Enum.IsDefined(typeof(EnumData.VFDCom1Communication), vfdmode) && vfdmode != EnumData.VFDCom1Communication.__NoValue)
                    {
                        return vfdmode.ToString().Split('_')[0];
                    }
                }
            }
            // Reached by any other product class and by every parse that did not match.
            return string.Empty;
        }

        /// <summary>
        /// get PLC FunctionCard PortInfo
        /// </summary>
        /// <param name="device">PLC Device</param>
        /// <param name="portId"></param>
        /// <param name="devModel">device NetworkNodeInfo model</param>
        /// <returns></returns>
        private static DeviceParameterInfo GetPLCFunctionCardPortInfo(IDevice device, string portId, NetworkNodeInfo devModel, IParametersUnit parameterUnit)
        {
            // Returned as is, with all fields null, when no fieldbus type or slot below matches.
            DeviceParameterInfo devParaInfo = new DeviceParameterInfo();

            // portId must be numeric text here; Convert.ToInt32 throws FormatException otherwise.
            var networkInfoList = NetworkDataAPI.GetNetworkInfoList(devModel, Convert.ToInt32(portId));
            // Modules on either side of the main rack go to the SCM parameter set, keyed by the
            // slot of the card on this port. Single throws if more than one card shares the port
            // id.
            if (devModel.IsModelRightLeftSideOfMainRack && parameterUnit != null)
            {
                devParaInfo = GetSCMDeviceParameterInfo(networkInfoList, parameterUnit, devModel.NetworkFunctionCardInfoList.Single(fcInfo => fcInfo.PortId.ToString() == portId).SlotId);
            }
            else
            {
                // Fieldbus types are tested in the order CANopen, Ethernet, RS485, Profinet, and
                // the first present wins. These reads go through GetNetworkParameter(device, ...),
                // which looks up the unit from device again rather than using parameterUnit.
                if (networkInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.CANopen))
                {
                    devParaInfo.CANopenMode = GetNetworkParameter(device, NwRelatedParasAddress.PLC_FCOPM_CAN_WORKMODE);
                    devParaInfo.StationIP = GetNetworkParameter(device, NwRelatedParasAddress.PLC_CAN_STATIONID);
                    devParaInfo.BitRate = GetNetworkParameter(device, NwRelatedParasAddress.PLC_CAN_BITRATE);
                }
                else if (networkInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.Ethernet))
                {
                    // Ethernet and Profinet cards both read the station IP from the FEN02 IP
                    // address.
                    devParaInfo.StationIP = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FEN02_IP_ADDR);
                }
                else if (networkInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.RS485))
                {
                    //GMC 的 2Port
                    if (devModel.NetworkFunctionCardInfoList.Single(fcInfo => fcInfo.PortId.ToString() == portId).SlotId == 0)
                    {
                        // The card in slot 0 reads the FC1 Modbus group. The card in slot 1 reads
                        // FC2, and any other slot leaves every serial field null.
                        devParaInfo.StationIP = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC1_MODBUS_ADDR);
                        devParaInfo.BaudRate = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC1_MODBUS_BAUDRATE);
                        devParaInfo.DataBit = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC1_MODBUS_DATABIT);
                        devParaInfo.ParityBit = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC1_MODBUS_PARITYBIT);
                        devParaInfo.StopBit = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC1_MODBUS_STOPBIT);
                        devParaInfo.CommMode = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC1_MODBUS_COMM_MODE);
                    }
                    //GMC 的 3Port
                    else if (devModel.NetworkFunctionCardInfoList.Single(fcInfo => fcInfo.PortId.ToString() == portId).SlotId == 1)
                    {
                        // The FC2 group has the same six fields as FC1, so the two blocks must be
                        // changed together.
                        devParaInfo.StationIP = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC2_MODBUS_ADDR);
                        devParaInfo.BaudRate = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC2_MODBUS_BAUDRATE);
                        devParaInfo.DataBit = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC2_MODBUS_DATABIT);
                        devParaInfo.ParityBit = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC2_MODBUS_PARITYBIT);
                        devParaInfo.StopBit = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC2_MODBUS_STOPBIT);
                        devParaInfo.CommMode = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FC2_MODBUS_COMM_MODE);
                    }
                }
                else if (networkInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.Profinet))
                {
                    // Profinet shares the Ethernet address, so both branches return the same item.
                    devParaInfo.StationIP = GetNetworkParameter(device, NwRelatedParasAddress.AS300_FEN02_IP_ADDR);
                }
            }


            return devParaInfo;
        }

        /// <summary>
        /// Get Current NetwrokParameter from parameterSettingItem
        /// </summary>
        /// <param name="device"></param>
        /// <param name="nwRelatedParaAddress"></param>
        /// <returns></returns>
        public static IParameterItem GetNetworkParameter(IDevice device, NwRelatedParasAddress nwRelatedParaAddress)
        {
            // Resolves the device's own unit on every call. A null device, or one without the
            // parameter node, yields null through the overload below.
            return GetNetworkParameter(GetCurrentParametersUnit(device), nwRelatedParaAddress);
        }

        /// <summary>
        /// Get NetwrokParameter from parameterSetting
        /// </summary>
        /// <param name="parameterUnit"></param>
        /// <param name="nwRelatedParaAddress"></param>
        /// <returns></returns>
        public static IParameterItem GetNetworkParameter(IParametersUnit parameterUnit, NwRelatedParasAddress nwRelatedParaAddress)
        {
            IParameterItem devParaItem = null;
            // A missing unit gives a null item instead of throwing, so callers can chain this
            // without a separate check.
            if (parameterUnit != null)
            {
                devParaItem = parameterUnit.GetParameterByAddress((int)nwRelatedParaAddress);
            }
            return devParaItem;
        }

        /// <summary>
        /// Get CurrentParametersUnit from device
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static IParametersUnit GetCurrentParametersUnit(IDevice device)
        {
            // Both the key test and the `as` cast must succeed. An entry under that key that is
            // not an IParametersUnit also yields null.
            if (device != null && device.FunctionNode.ContainsKey(ITOOLNODE_PARASETTING))
            {
                return device?.FunctionNode[ITOOLNODE_PARASETTING] as IParametersUnit;
            }
            return null;
        }

        /// <summary>
        /// check if following nwRelatedParaAddress to IpOrStationAddress
        /// </summary>
        /// <param name="nwRelatedParaAddress"></param>
        /// <returns></returns>
        public static bool CheckNwAddressIsIPStation(NwRelatedParasAddress nwRelatedParaAddress, IDevice device, IParameterItem parameter)
        {
            // For PLC devices, a parameter at the device's second-Ethernet IP address counts as an
            // IP station whatever nwRelatedParaAddress is. A null parameter compares unequal and
            // falls through to the list check.
            if (device != null && device is PLCDeviceBase)
            {
                if (parameter?.Address == ((PLCDeviceBase)device).IP2_ipAddress)
                {
                    return true;
                }
            }
            // Plain membership test against the static list. Duplicates in the list would not
            // change the result.
            return isIPStationAddressList.Contains(nwRelatedParaAddress);
        }

        /// <summary>
        /// Get (PLC, GMC ) IPCONF's Parameter 
        /// </summary>
        /// <param name="device">if device is null, should use paraUnit</param>
        /// <param name="curPortIdStr"></param>
        /// <param name="rtuParaUnit">如果沒帶device的話, 有包含rtu的話, 就用parameterUnit來找DDF參數</param>
        /// <returns></returns>
        public static IParameterItem GetIPCONFParameter(IDevice device, NetworkNodeInfo devModel, string curPortIdStr, IParametersUnit rtuParaUnit)
        {
            // Remains null for product classes with no branch, or when neither unit is available.
            IParameterItem retParaItem = null;
            // The device's unit takes precedence, and rtuParaUnit is consulted only when the
            // device has none. GetPLCIPSettingParameter uses the opposite order.
            IParametersUnit paraSettingUnit = GetCurrentParametersUnit(device);
            if (paraSettingUnit != null)
            {
                if (devModel.ProductClass == ProductClassCode.Plc)
                {
                    // FirstOrDefault makes a missing card a normal case, handled by the fallback
                    // branch below, rather than an exception.
                    NetworkFunctionCardInfo fcInfo = devModel.NetworkFunctionCardInfoList.FirstOrDefault(card => card.PortId.ToString() == curPortIdStr);
                    if (fcInfo != null && devModel.NetworkInfoCollectionDict.ContainsKey(fcInfo.PortId))
                    {
                        // A card exposing an Ethernet interface uses the FEN02 IP-configuration
                        // parameter, whatever the port number.
                        if (devModel.NetworkInfoCollectionDict[fcInfo.PortId].Any(nwInfo => nwInfo.InterfaceType == InterfaceType.Ethernet))
                        {
                            retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.AS300_FEN02_IP_CONF);
                        }
                        else
                        {
                            // The port is compared with the numeric text of PLC_ETHERNET2, so
                            // curPortIdStr must be the number, not the member name.
                            if (curPortIdStr == ((int)Plc_PortId.PLC_ETHERNET2).ToString())
                            {
                                // The second-Ethernet configuration address comes from the device,
                                // which must be a PLCDeviceBase for this cast.
                                retParaItem = paraSettingUnit.GetParameterByAddress(((PLCDeviceBase)device).IP2_modeAddress);
                            }
                            else
                            {
                                retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_IP_CONF);
                            }
                        }
                    }
                    else
                    {
                        //didn't find NetworkFunctionCardInfo so use NetworkInfo
                        if (curPortIdStr == ((int)Plc_PortId.PLC_ETHERNET2).ToString())
                        {
                            // With no matching card, the choice is the same as for a non-Ethernet
                            // card: second Ethernet or the built-in IP configuration.
                            retParaItem = paraSettingUnit.GetParameterByAddress(((PLCDeviceBase)device).IP2_modeAddress);
                        }
                        else
                        {
                            retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_IP_CONF);
                        }
                    }
                }
                else if (devModel.ProductClass == ProductClassCode.Gmc)
                {
                    // GMC reads its IP configuration by id, not by address, matching
                    // GetNWNeedParameter's GMC branch.
                    retParaItem = paraSettingUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_IP_CONF, false);
                }
                else if (devModel.ProductClass == ProductClassCode.Vfd)
                {
                    // VP3000 and AFE3000 have their own card IP-configuration addresses, and every
                    // other VFD uses the generic comm-card one.
                    if (device.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_VP3000))
                    {
                        //VFD-VP3000
                        retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_VP3000_CARD_IP_CONF);
                    }
                    else if (device.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_AFE3000))
                    {
                        //VFD-AFE3000
                        retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_AFE3000_CARD_IP_CONF);
                    }
                    else
                    {
                        retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.VFD_COMM_CARD_IP_CONF);
                    }
                }
            }
            else if (rtuParaUnit != null)
            {
                //GetIPCONFParameter, not contained in custom ddf, find in common model
                if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(devModel))
                {
                    // Without a device unit, RTU nodes read the common-model IP configuration.
                    // DVPEN02SL modules read their own, and anything else stays null.
                    retParaItem = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.IpConfigModel);
                }
                else if (devModel.ControllerModule?.IsDVPEN02SLModule ?? false)
                {
                    retParaItem = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.DVP_EN02_IP_CONF);
                }
            }
            return retParaItem;
        }

        /// <summary>
        /// Get (PLC, GMC ) related StationIP, Mask, GateWay's Parameter 
        /// </summary>
        /// <param name="device">if device is null, should use paraUnit</param>
        /// <param name="devModel">if device is null, should use paraUnit</param>
        /// <param name="curPortIdStr"></param>
        /// <param name="rtuParaUnit">如果沒帶device的話, 有包含rtu的話, 就用parameterUnit來找DDF參數</param>
        /// <returns></returns>
        public static DeviceParameterInfo GetPLCIPSettingParameter(IDevice device, NetworkNodeInfo devModel, string curPortIdStr, IParametersUnit rtuParaUnit)
        {
            // Null unless one of the branches below builds an object. An rtuParaUnit for a node
            // that is neither RTU nor DVPEN02SL therefore returns null.
            DeviceParameterInfo devParaInfo = null;
            // A supplied rtuParaUnit wins here even when the device has its own unit.
            if (rtuParaUnit != null)
            {
                if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(devModel))
                {
                    devParaInfo = new DeviceParameterInfo();
                    // RTU nodes take IP, mask and gateway from the common IP-config group.
                    devParaInfo.StationIP = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.IpConfigIP);
                    devParaInfo.Mask = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.IpConfigMask);
                    devParaInfo.GateWay = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.IpConfigGateway);
                }
                else if (devModel.ControllerModule?.IsDVPEN02SLModule ?? false)
                {
                    devParaInfo = new DeviceParameterInfo();
                    // DVPEN02SL modules use their own IP, mask and gateway addresses.
                    devParaInfo.StationIP = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.DVP_EN02_IP_ADDR);
                    devParaInfo.Mask = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.DVP_EN02_IP_MASK);
                    devParaInfo.GateWay = rtuParaUnit.GetParameterByAddress((int)NwRelatedParasAddress.DVP_EN02_GATEWAY);
                }
            }
            else
            {
                IParametersUnit paraSettingUnit = GetCurrentParametersUnit(device);
                if (paraSettingUnit != null)
                {
                    // Built whenever the device has a unit, so the PLC branches below always
                    // return an object, possibly with null items.
                    devParaInfo = new DeviceParameterInfo();
                    NetworkFunctionCardInfo fcInfo = devModel.NetworkFunctionCardInfoList.FirstOrDefault(card => card.PortId.ToString() == curPortIdStr);
                    // An Ethernet-capable card on this port takes the FEN02 group. Otherwise the
                    // port number picks the second or the built-in Ethernet group.
                    if (fcInfo != null && devModel.NetworkInfoCollectionDict.ContainsKey(fcInfo.PortId)
                        && devModel.NetworkInfoCollectionDict[fcInfo.PortId].Any(nwInfo => nwInfo.InterfaceType == InterfaceType.Ethernet))
                    {
                        devParaInfo.StationIP = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.AS300_FEN02_IP_ADDR);
                        devParaInfo.Mask = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.AS300_FEN02_IP_MASK);
                        devParaInfo.GateWay = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.AS300_FEN02_IP_GATEWAY);
                    }
                    else if (curPortIdStr == ((int)Plc_PortId.PLC_ETHERNET2).ToString())
                    {
                        // IP and mask addresses come from the device instance, but the gateway
                        // comes from the fixed IP2_gws address.
                        devParaInfo.StationIP = paraSettingUnit.GetParameterByAddress(((PLCDeviceBase)device).IP2_ipAddress);
                        devParaInfo.Mask = paraSettingUnit.GetParameterByAddress(((PLCDeviceBase)device).IP2_maskAddress);
                        devParaInfo.GateWay = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.IP2_gws);
                    }
                    else
                    {
                        // Default group for the built-in Ethernet port and for any other port id.
                        devParaInfo.StationIP = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_IP_ADDR);
                        devParaInfo.Mask = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_IP_MASK);
                        devParaInfo.GateWay = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_GATEWAY);
                    }
                }
            }

            return devParaInfo;
        }

        /// <summary>
        /// Get GMC IPSetting's Parameter 
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static DeviceParameterInfo GetGMCIPSettingParameter(IDevice device)
        {
            // The device must have a parameter unit, because a null unit throws on the first
            // GetParameterById call below.
            IParametersUnit paraSettingUnit = GetCurrentParametersUnit(device);
            DeviceParameterInfo devParaInfo = new DeviceParameterInfo()
            {
                StationIP = paraSettingUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_IP_ADDR, false),
                Mask = paraSettingUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_IP_MASK, false),
                GateWay = paraSettingUnit.GetParameterById(NwRelatedParasId.QUAMEVIK_IP_GATEWAY, false)
            };
            return devParaInfo;
        }

        /// <summary>
        /// Get PLC CustomBaudRate No.83 & No.99 Parameter 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="curPortIdStr"></param>
        /// <returns></returns>
        public static IParameterItem GetPLCCustomBaudRateParameter(IDevice device, string curPortIdStr)
        {
            // Null unless the device has a unit and the port is "1" or "2".
            IParameterItem retParaItem = null;
            IParametersUnit paraSettingUnit = GetCurrentParametersUnit(device);
            if (paraSettingUnit != null)
            {
                // Port "1" maps to the COM1 custom baud rate and "2" to COM2, the same groups
                // GetNWNeedParameter uses for those PLC ports.
                if (curPortIdStr == "1")
                {
                    retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID1_CUSTOM_BAUDRATE);
                }
                else if (curPortIdStr == "2")
                {
                    retParaItem = paraSettingUnit.GetParameterByAddress((int)NwRelatedParasAddress.PLC_STATIONID2_CUSTOM_BAUDRATE);
                }
            }
            return retParaItem;
        }

        /// <summary>
        /// 將dtc or ddf切換控制器的參數轉換成switchING net table所需的 值
        /// </summary>
        /// <param name="paraItem"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertDtcDdfParameterTextToNetworkTableDisplayText(IParameterItem paraItem, NwRelatedParasAddress addr, string text)
        {
            // Any address not handled below, or a combobox value not matched, returns the input
            // text unchanged.
            string retText = text;
            switch (addr)
            {
                case NwRelatedParasAddress.CommunicationAddress:
                case NwRelatedParasAddress.Baud_Rate:
                    retText = text;
                    break;
                case NwRelatedParasAddress.Stop_Bit:
                    // The combobox value behind the text picks a description. Value "0" takes the
                    // fourth underscore piece of the ASDACOMM_7E2 language description, and "1"
                    // takes that of ASDACOMM_7O2.
                    if (paraItem.ComboboxItem[text].ToString() == "0")
                    {
                        retText = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_7E2).Split('_')[3];
                    }
                    else if (paraItem.ComboboxItem[text].ToString() == "1")
                    {
                        retText = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_7O2).Split('_')[3];
                    }
                    break;
                case NwRelatedParasAddress.Data_Bit_Length:
                    // Only the first character is kept, so empty text throws
                    // ArgumentOutOfRangeException.
                    retText = text.Substring(0, 1);
                    break;
                case NwRelatedParasAddress.Parity_Bit:
                    {
                        // Parity uses the third underscore piece, so values "0", "1" and "2" map
                        // to the 7E2, 7O2 and 8N1 descriptions.
                        // ConvertNetworkTableDisplayTextToDtcDdfParameterText reverses this
                        // mapping.
                        if (paraItem.ComboboxItem[text].ToString() == "0")
                        {
                            retText = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_7E2).Split('_')[2];
                        }
                        else if (paraItem.ComboboxItem[text].ToString() == "1")
                        {
                            retText = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_7O2).Split('_')[2];
                        }
                        else if (paraItem.ComboboxItem[text].ToString() == "2")
                        {
                            retText = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_8N1).Split('_')[2];
                        }
                        break;
                    }
            }
            return retText;
        }

        /// <summary>
        /// 將switchING net table的參數轉換成 dtc or ddf所需的 值
        /// </summary>
        /// <param name="paraItem"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertNetworkTableDisplayTextToDtcDdfParameterText(IParameterItem paraItem, NwRelatedParasAddress addr, string text)
        {
            // The inverse of ConvertDtcDdfParameterTextToNetworkTableDisplayText. It returns a
            // combobox key where one can be found, otherwise the text as given.
            switch (addr)
            {
                case NwRelatedParasAddress.CommunicationAddress:
                case NwRelatedParasAddress.Baud_Rate:
                    return text;
                case NwRelatedParasAddress.Data_Bit_Length:
                case NwRelatedParasAddress.Stop_Bit:
                    // Returns the first key that begins with the display text, so "8" picks the
                    // first key starting with "8". Empty text matches the first key. With no
                    // match, the default pair's null Key falls through to the final return.
                    var firstItem = paraItem.ComboboxItem.FirstOrDefault(x => x.Key.StartsWith(text));
                    if (firstItem.Key != null && firstItem.Key.Length > 0)
                    {
                        return firstItem.Key;
                    }
                    break;
                case NwRelatedParasAddress.Parity_Bit:
                    {
                        // Rebuilds the same description pieces as the forward conversion, so both
                        // directions stay in step with one language setting.
                        string key_7E2 = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_7E2).Split('_')[2];
                        string key_7O2 = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_7O2).Split('_')[2];
                        string key_8N1 = EnumHelper.GetLanguageDescription(EnumData.ASDACommunication.ASDACOMM_8N1).Split('_')[2];
                        string retText = text;
                        if (text == key_7E2)
                        {
                            // The piece from 7E2 maps back to the first key whose value is "0". If
                            // none exists, retText keeps the display text.
                            var firstton = paraItem.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == "0");
                            if (firstton.Key != null && firstton.Key.Length > 0)
                            {
                                retText = firstton.Key;
                            }
                        }
                        else if (text == key_7O2)
                        {
                            // The piece from 7O2 maps back to the key whose value is "1".
                            var firstton = paraItem.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == "1");
                            if (firstton.Key != null && firstton.Key.Length > 0)
                            {
                                retText = firstton.Key;
                            }
                        }
                        else if (text == key_8N1)
                        {
                            // The piece from 8N1 maps back to the key whose value is "2".
                            var firstton = paraItem.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == "2");
                            if (firstton.Key != null && firstton.Key.Length > 0)
                            {
                                retText = firstton.Key;
                            }
                        }
                        return retText;
                    }
                default:
                    return text;
            }
            // Reached only when the data-bit or stop-bit lookup finds no key.
            return text;
        }

        /// <summary>
        /// Return true if it's VFD-MPD
        /// </summary>
        /// <param name="devModel"></param>
        /// <returns></returns>
        public static bool IsVfdMpd(NetworkNodeInfo devModel)
        {
            // A null model returns false before IsMatchVfd reads its description.
            return null != devModel && IsMatchVfd(devModel.DeviceDescription, EnumData.VFDSeriesName.VFD_MPD);
        }

        /// <summary>
        /// True only for a VFD whose subseries is VP3000. A null model returns false.
        /// </summary>
        public static bool IsVfdVP3000(NetworkNodeInfo devModel)
        {
            return null != devModel && IsMatchVfd(devModel.DeviceDescription, EnumData.VFDSeriesName.VFD_VP3000);
        }

        /// <summary>
        /// The same test as the model overload, for callers holding a device instead of a network
        /// node.
        /// </summary>
        public static bool IsVfdVP3000(IDevice device)
        {
            return null != device && IsMatchVfd(device.DeviceDescription, EnumData.VFDSeriesName.VFD_VP3000);
        }

        /// <summary>
        /// True only for a VFD whose subseries is EB3000. A null model returns false.
        /// </summary>
        public static bool IsVfdEB3000(NetworkNodeInfo devModel)
        {
            return null != devModel && IsMatchVfd(devModel.DeviceDescription, EnumData.VFDSeriesName.VFD_EB3000);
        }

        /// <summary>
        /// Return true if it's VFD-AFE3000
        /// </summary>
        /// <param name="devModel"></param>
        /// <returns></returns>
        public static bool IsVfdAFE3000(NetworkNodeInfo devModel)
        {
            // A null model returns false before IsMatchVfd reads its description.
            return null != devModel && IsMatchVfd(devModel.DeviceDescription, EnumData.VFDSeriesName.VFD_AFE3000);
        }

        /// <summary>
        /// The same test as the model overload, for callers holding a device.
        /// </summary>
        public static bool IsVfdAFE3000(IDevice device)
        {
            return null != device && IsMatchVfd(device.DeviceDescription, EnumData.VFDSeriesName.VFD_AFE3000);
        }

        /// <summary>
        /// A null description is false, so the public overloads need only guard their own argument.
        /// </summary>
        private static bool IsMatchVfd(IDeviceDescription ddf, EnumData.VFDSeriesName vfdSeriesName)
        {
            if (ddf == null)
            {
                return false;
            }
            // Both the class code and the subseries description must match as exact,
            // case-sensitive strings.
            return string.Equals(ddf.Product.ProdClassCode, "0006")  //VFD
            && string.Equals(ddf.Product.ProdSubseries, EnumHelper.GetDescription(vfdSeriesName));
        }

        /// <summary>
        /// Parameter set for modules beside the main rack. A null unit, a fieldbus other than
        /// CANopen or RS485, or a slot other than 0 or 1 returns an object with null fields.
        /// </summary>
        private static DeviceParameterInfo GetSCMDeviceParameterInfo(IEnumerable<NetworkInfo> networkInfoList, IParametersUnit parameterUnit, int slotId)
        {
            DeviceParameterInfo devParaInfo = new DeviceParameterInfo();
            if (parameterUnit != null)
            {
                // CANopen is tested before RS485, so a list containing both is read as CANopen.
                if (networkInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.CANopen))
                {
                    devParaInfo.StationIP = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardCanStationaddress);
                    devParaInfo.BitRate = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardCanBaudrate);
                }
                else if (networkInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.RS485))
                {
                    //slot 0
                    if (slotId == 0)
                    {
                        // Slot 0 reads the first RS485 group. Protocol is filled here as well,
                        // unlike in the FC1/FC2 groups.
                        devParaInfo.StationIP = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485StationNumber1);
                        devParaInfo.BaudRate = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485BaudRate1);
                        devParaInfo.CommMode = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485Mode1);
                        devParaInfo.Protocol = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485Diseq1);
                    }
                    //slot 1
                    else if (slotId == 1)
                    {
                        // Slot 1 reads the second group, which has the same four fields as slot 0.
                        devParaInfo.StationIP = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485StationNumber2);
                        devParaInfo.BaudRate = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485BaudRate2);
                        devParaInfo.CommMode = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485Mode2);
                        devParaInfo.Protocol = parameterUnit.GetParameterByAddress((int)NwRelatedParasAddress.SCMCardRs485Diseq2);
                    }
                }
            }
            return devParaInfo;
        }

        public static string GetSCMModbusModeText(string portId, NetworkNodeInfo networkNodeInfo, IParametersUnit parameterUnit)
        {
            // Stays empty when any argument is missing, when no comm mode is found, or when the
            // text has a single word.
            string output = string.Empty;
            if (!string.IsNullOrEmpty(portId) && networkNodeInfo != null && parameterUnit != null)
            {
                // Passes a null device, so the product class comes from networkNodeInfo and the
                // supplied unit is used in place of a device lookup.
                DeviceParameterInfo devParaInfo = GetNWNeedParameter(null, portId, networkNodeInfo, parameterUnit);
                if (devParaInfo != null && devParaInfo.CommMode != null)
                {
                    // Returns the second space-separated word, so "A B C" gives "B". Consecutive
                    // spaces produce empty pieces, which shift the word that is picked.
                    string[] pieces = devParaInfo.CommMode.BufferValueText.Split(SPACE);
                    if (pieces != null && pieces.Length > 1)
                    {
                        output = pieces[1];
                    }
                }
            }
            return output;
        }
    }
}
