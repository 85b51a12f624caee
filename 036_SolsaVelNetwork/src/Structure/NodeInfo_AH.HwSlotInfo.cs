/*
 * Builds the HwSlotInfo record that describes one AH500 module's slot for the AH node, or returns
 * null for modules that need no slot details. The method first places the module with
 * GetModuleLocation and takes a numeric module id from its product code. It then reads settings by
 * parameter number from the module's DDF parameter value list, with a separate mapping for each
 * hardware configuration type (EMC, SCM, EN, DNET, COPM, or a default). Values in that list are
 * hex strings and are converted to decimal text, numbers or addresses. For the main module,
 * Ethernet settings from the DDF EthList are applied last, so they override anything a branch
 * wrote to the Ip, Mask and Dhcp fields.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// AH NodeInfo
    /// </summary>
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// Returns null, not an empty record, when the module is not an AH500 or has an Unknown
        /// detail type, so callers must check the result. Every other module gets a filled record.
        /// </summary>
        private HwSlotInfo GetHwSlotInfo(ModuleBase module)
        {
            // 除了CPU和EMC/SCM/EN/DNET/COPM之外的module不需要將詳細參數填入SLOT INFO,特殊處理:AHxxEMC
            if (module.FieldBus.HardwareConfiguration.ProductInfo.DeviceType != Define.Enum.DeviceType.AH500
                || module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == Define.Enum.DetailModuleType.Unknown)
            {
                // Returning here skips GetModuleLocation and every parameter lookup below.
                return null;
            }

            // 計算出佔用掉機器上幾顆的SLOT id以及占幾個插槽
            GetModuleLocation(module, out int roleStartIndex, out int roleUseCount);

            // BID holds the first slot index and SID the number of slots used, both taken from
            // GetModuleLocation and narrowed to ushort.
            HwSlotInfo tempHw = new HwSlotInfo()
            {
                BID = (ushort)roleStartIndex,
                SID = (ushort)roleUseCount
            };

            // 取出產品代號並進行處理
            string prodeCode = module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;

            // 去除前面部份後,取出末7碼,並轉成數字型態
            tempHw.ModuleId = int.Parse(prodeCode.Substring(prodeCode.Length - 7, 7), NumberStyles.HexNumber);
            // SyncId must have a value here, because reading Value on an empty nullable throws
            // InvalidOperationException.
            tempHw.SynchId = module.SyncId.Value;

            // Every branch below searches this one list by Param_N with FirstOrDefault, so only
            // the first entry with a given number is used. For the string fields, a missing entry
            // leaves the field null through the ?. chain.
            var ddfParameterValueList = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;

            // 轉換成AH EMC專用的參數
            if (module.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                // EMC keeps port 1 in parameters 103, 105, 106 and 107 and port 2 in 109, 111, 112
                // and 113. Parameter 10001 holds the device label as a hex-encoded string.
                tempHw.DeviceLabelModule = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 10001)?.Value?.ConvertHexStringToUnicodeString().ToString();
                // Station addresses are filled only for the main module of an EMC; other EMC
                // modules keep them null.
                if (module.IsMainModule)
                {
                    tempHw.StationAddress1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 105)?.Value?.ConvertHexStringToInt32().ToString();
                    tempHw.StationAddress2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 111)?.Value?.ConvertHexStringToInt32().ToString();
                }
                tempHw.Protocol1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 103)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Protocol2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 109)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.RetryTimes1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 106)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.RetryTimes2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 112)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Timeout1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 107)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Timeout2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 113)?.Value?.ConvertHexStringToInt32().ToString();
            }
            // 轉換AH SCM專用
            else if (module.FieldBus.HardwareConfiguration is AhXxScm)
            {
                // A decimal integer string contains no comma, and Split always returns at least
                // one element for a non-null string. So element 0 is the whole converted number
                // and the Any check passes whenever the parameter exists.
                string[] tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 0)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.StationAddress1 = tempArray[0];
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 10)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.StationAddress2 = tempArray[0];
                }

                // Parameters 2 and 3 (port 1) and 12 and 13 (port 2) hold the run type and
                // connection type. CalSCMProtocol combines them, and the Value reads below require
                // all four parameters to be present.
                int? runType1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToInt32();
                int? conType1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToInt32();
                tempHw.Protocol1 = CalSCMProtocol(runType1.Value, conType1.Value);
                int? runType2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 12)?.Value?.ConvertHexStringToInt32();
                int? conType2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 13)?.Value?.ConvertHexStringToInt32();
                tempHw.Protocol2 = CalSCMProtocol(runType2.Value, conType2.Value);

                // SCM has no IP settings in its branch, so all six address fields are zeroed. The
                // main-module Ethernet block further down can still overwrite them.
                tempHw.Dhcp1 = "0";
                tempHw.Ip1 = "0";
                tempHw.Mask1 = "0";

                tempHw.Dhcp2 = "0";
                tempHw.Ip2 = "0";
                tempHw.Mask2 = "0";

                // Both the SCM and EN branches derive CurrentFwVersion from the current DDF
                // version string and always report LatestFwVersion as 0.
                tempHw.CurrentFwVersion = (int)DataConvert.GetDdfVersionFromString(module.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                tempHw.LatestFwVersion = 0;
            }
            // 轉換AH EN專用
            else if (module.FieldBus.HardwareConfiguration is AhXxEn)
            {
                // For EN, parameter 0 is the mode, 1 and 5 are the DHCP flags, 2, 3, 6 and 7 are
                // the addresses and masks of ports 1 and 2.
                string[] tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 0)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.MODE = tempArray[0];
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 1)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.Dhcp1 = tempArray[0];
                }

                tempHw.Ip1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToIpAddress();

                tempHw.Mask1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToIpAddress();

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 5)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.Dhcp2 = tempArray[0];
                }

                tempHw.Ip2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 6)?.Value?.ConvertHexStringToIpAddress();

                tempHw.Mask2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 7)?.Value?.ConvertHexStringToIpAddress();

                // EN modules have no station address, so both are fixed to "0".
                tempHw.StationAddress1 = "0";
                tempHw.StationAddress2 = "0";

                // FwVersion is built by removing the dots, trimming leading zeros and dropping the
                // last digit. For example, "1.02.3" becomes "1023" and then 102, while "0.0.1"
                // becomes "1", then empty, then "0".
                string ddfVersion = module.FieldBus.HardwareConfiguration.CurrentDdfVersion.Replace(".", string.Empty).TrimStart('0');
                if (string.IsNullOrEmpty(ddfVersion))
                {
                    ddfVersion = "0";
                }
                else
                {
                    ddfVersion = ddfVersion.Substring(0, ddfVersion.Length - 1);
                    if (string.IsNullOrEmpty(ddfVersion))
                    {
                        ddfVersion = "0";
                    }
                }

                // int.Parse throws if the trimmed version still contains anything other than
                // digits.
                tempHw.FwVersion = int.Parse(ddfVersion);

                tempHw.CurrentFwVersion = (int)DataConvert.GetDdfVersionFromString(module.FieldBus.HardwareConfiguration.CurrentDdfVersion);
                tempHw.LatestFwVersion = 0;
            }
            // 轉換AH DNET專用
            else if (module.FieldBus.HardwareConfiguration is AhDnet)
            {
                // DNET reads input address, input count, output address and output count from
                // parameters 0 to 3. COPM below reads the same four fields from parameters 1 to 4.
                string[] tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 0)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    // The text is the decimal form of an int, so int.Parse gives back the
                    // converted value unchanged.
                    tempHw.InputAddr = int.Parse(tempArray[0]);
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 1)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.InputCount = int.Parse(tempArray[0]);
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.OutputAddr = int.Parse(tempArray[0]);
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.OutputCount = int.Parse(tempArray[0]);
                }
            }
            // 轉換AH COPM專用
            else if (module.FieldBus.HardwareConfiguration is AhCopm)
            {
                string[] tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 1)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.InputAddr = int.Parse(tempArray[0]);
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 2)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.InputCount = int.Parse(tempArray[0]);
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 3)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.OutputAddr = int.Parse(tempArray[0]);
                }

                tempArray = (ddfParameterValueList.FirstOrDefault(x => x.Param_N == 4)?.Value?.ConvertHexStringToInt32().ToString().Trim()).Split(',');
                if (tempArray.Any())
                {
                    tempHw.OutputCount = int.Parse(tempArray[0]);
                }
            }
            else
            {
                // Every remaining module (for example the CPU types checked further down) uses 1xx
                // parameters for port 1 and 2xx parameters for port 2: 103/203 protocol, 105/205
                // station address, 106/206 retries, 107/207 timeout.
                tempHw.StationAddress1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 105)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.StationAddress2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 205)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Protocol1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 103)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Protocol2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 203)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.RetryTimes1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 106)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.RetryTimes2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 206)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Timeout1 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 107)?.Value?.ConvertHexStringToInt32().ToString();
                tempHw.Timeout2 = ddfParameterValueList.FirstOrDefault(x => x.Param_N == 207)?.Value?.ConvertHexStringToInt32().ToString();
            }

            // EMC/SCM/EN/DNET/COPM在ddf中沒有定義IP相關的參數,而是去抓IList<IEth>的相關定義
            if (module.IsMainModule)
            {
                // The first EthList entry fills the port 1 fields. Every later entry writes the
                // port 2 fields, so with more than two entries the last one wins.
                List<IEth> ethList = module.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamComm.EthList.ToList();
                int tempCount = 0;

                // 預設值
                foreach (IEth eth in ethList)
                {
                    // tempCount counts the entries already handled, so zero means this entry is
                    // treated as port 1.
                    if (tempCount == 0)
                    {
                        if (string.IsNullOrWhiteSpace(eth.IP))
                        {
                            // With no IP parameter id, port 1 falls back to fixed defaults. The
                            // continue skips the tempCount increment at the loop end, so the next
                            // entry is also handled as port 1.
                            tempHw.Ip1 = "192.168.1.1";
                            tempHw.Mask1 = "255.255.255.0";
                            tempHw.Dhcp1 = "0";
                            continue;
                        }
                        else
                        {
                            // 這邊存的是參數的ID
                            int ipParamN = int.Parse(eth.IP);
                            // eth.IP holds a decimal parameter number, and that parameter's value
                            // is a hex string parsed as an unsigned 32-bit address. For example,
                            // "C0A80101" parses to 3232235777 before ToIpAddressString formats it.
                            // The referenced parameter must exist and the Mask and Mode ids must
                            // be numeric, otherwise this block throws.
                            uint ip = uint.Parse(ddfParameterValueList.FirstOrDefault(x => x.Param_N == ipParamN).Value, NumberStyles.HexNumber);

                            int maskParamN = int.Parse(eth.Mask);
                            uint mask = uint.Parse(ddfParameterValueList.FirstOrDefault(x => x.Param_N == maskParamN).Value, NumberStyles.HexNumber);

                            int modeParamN = int.Parse(eth.Mode);
                            // The DHCP flag is 1 only for a matching mode. For a 5x0 CPU, set
                            // value 1 of the mode parameter must equal 1; for a 5x1 CPU, the raw
                            // value must be 1; for an EMC, the value must be 2. Any other
                            // configuration type yields 0.
                            int dhcpValue = module.FieldBus.HardwareConfiguration switch
                            {
                                AhCpu5x0Base => Convert.ToUInt16(ddfParameterValueList.FirstOrDefault(x => x.Param_N == modeParamN)?.GetSetNValue(1)) == 1 ? 1 : 0,
                                AhCpu5x1Base => Convert.ToUInt16(ddfParameterValueList.FirstOrDefault(x => x.Param_N == modeParamN)?.Value) == 1 ? 1 : 0,
                                AhXxEmc => Convert.ToUInt16(ddfParameterValueList.FirstOrDefault(x => x.Param_N == modeParamN)?.Value) == 2 ? 1 : 0,
                                _ => 0
                            };

                            // Ip1 and Mask1 replace any values an earlier branch wrote, such as
                            // the zeros set for SCM or the addresses read for EN.
                            tempHw.Dhcp1 = dhcpValue.ToString();
                            tempHw.Ip1 = ip.ToIpAddressString();
                            tempHw.Mask1 = mask.ToIpAddressString();
                        }
                    }
                    else
                    {
                        // Port 2 with no IP parameter id is zeroed instead of getting defaults,
                        // and the loop goes on to the count increment.
                        if (string.IsNullOrWhiteSpace(eth.IP))
                        {
                            tempHw.Ip2 = "0";
                            tempHw.Mask2 = "0";
                            tempHw.Dhcp2 = "0";
                        }
                        else
                        {
                            // 這邊存的是參數的ID
                            int ipParamN = int.Parse(eth.IP);
                            uint ip = uint.Parse(ddfParameterValueList.FirstOrDefault(x => x.Param_N == ipParamN).Value, NumberStyles.HexNumber);

                            int maskParamN = int.Parse(eth.Mask);
                            uint mask = uint.Parse(ddfParameterValueList.FirstOrDefault(x => x.Param_N == maskParamN).Value, NumberStyles.HexNumber);

                            int modeParamN = int.Parse(eth.Mode);
                            // Same mode-to-DHCP mapping as for port 1, applied to this entry's own
                            // Mode parameter.
                            int dhcpValue = module.FieldBus.HardwareConfiguration switch
                            {
                                AhCpu5x0Base => Convert.ToUInt16(ddfParameterValueList.FirstOrDefault(x => x.Param_N == modeParamN)?.GetSetNValue(1)) == 1 ? 1 : 0,
                                AhCpu5x1Base => Convert.ToUInt16(ddfParameterValueList.FirstOrDefault(x => x.Param_N == modeParamN)?.Value) == 1 ? 1 : 0,
                                AhXxEmc => Convert.ToUInt16(ddfParameterValueList.FirstOrDefault(x => x.Param_N == modeParamN)?.Value) == 2 ? 1 : 0,
                                _ => 0
                            };

                            tempHw.Dhcp2 = dhcpValue.ToString();
                            tempHw.Ip2 = ip.ToIpAddressString();
                            tempHw.Mask2 = mask.ToIpAddressString();
                        }
                    }
                    // Only entries that reach this line advance the counter; the defaulted port 1
                    // case above does not.
                    tempCount++;
                }
            }


            // The reply delay is fixed to "0" for every module that passes the early null check.
            tempHw.DelayTimeToReplay1 = "0";
            tempHw.DelayTimeToReplay1 = "0";

            tempHw.SynchId = module.SyncId.Value;

            // Fields that no branch wrote keep their HwSlotInfo defaults.
            return tempHw;
        }
    }
}
