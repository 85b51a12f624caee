/*
 * Produces the files and download payload that describe an AS-series node's hardware setup.
 * SaveIniFile reads the main module, the connector settings and every AS300 module on every rack
 * into one IspSoftIniInfo, then passes it to HwConfigConverter.SaveIspSoftIni. SaveHwFile and
 * SaveParaFile report success without writing anything. AsPacketHWCONFIGDownload fills an
 * AsSeriesInfo from the same rack and module data in a fixed order: the rack list comes before the
 * checksum, and the IO table code is computed last because it reads the filled object.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using System.Collections;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Common.Logger;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Network.ProjectConverter.HWCONFIG;


namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// AS series 擴充的node type
    /// </summary>
    public partial class NodeInfo_AS : NodeInfoBase
    {
        /// <summary>
        /// Three outcomes besides writing. An As00ScmFEN02 main module returns success with no file
        /// written. A non-AS300 series returns a WrongCpuValue failure. Any exception while
        /// collecting data is returned as a failure carrying the exception text.
        /// </summary>
        public override MyResult<Boolean> SaveIniFile(string path)
        {

            // These lookups run outside the try block, so an exception here reaches the caller
            // instead of becoming a Failure result.
            ModuleBase m = GetMainModuleBase();
            // This check comes before the series check, so this hardware type returns success even
            // though it would not pass the AS300 test below.
            if(m.FieldBus.HardwareConfiguration is As00ScmFEN02)
            {
                return MyResult<Boolean>.OK(true);
            }
            // The series is taken from the DDF product information and mapped to a coarse
            // DeviceType; only AS300 may continue.
            if (RoughProductSeriesToDeviceTypeConverter(m.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries) != DeviceType.AS300)
            {
                return MyResult<bool>.Failure(Message.WrongCpuValue);
            }

            var IspInfo = new IspSoftIniInfo();

            try
            {
                // The current UI culture name, such as en-US, is converted into the three-letter
                // Windows language code stored in the ini data.
                IspInfo.Language = LanguageNameConverter.CultureNameToWindowsThreeLetter(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
                IspInfo.CPU = m.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode;
                IspInfo.DeviceLabel = m.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
                // These four fields always get fixed defaults, whatever the node's configuration.
                IspInfo.SyncId = string.Empty;
                IspInfo.PriPath = string.Empty;
                IspInfo.MonitorRadix = 0;
                IspInfo.DeviceType = 1;

                // Connection fields are filled only for a COMMGR connector source. For other
                // sources they keep the IspSoftIniInfo defaults and a warning is logged.
                if (ConnectorSetting.DataSource is CommgrConnectorSource connectorSource)
                {
                    // Non-positive driver IDs are clamped to 0, so -1 is written as 0. The COM
                    // number and interface lines below use the same rule.
                    IspInfo.DriverId = connectorSource.DriverId > 0 ? connectorSource.DriverId : 0;
                    IspInfo.DriverName = connectorSource.DriverName;
                    IspInfo.LocalIp = string.Empty;
                    IspInfo.TargetIp = connectorSource.TargetIpAddressInfo.IpAddress;
                    IspInfo.TargetPort = connectorSource.TargetIpAddressInfo.Port;
                    IspInfo.TargetStation = connectorSource.SlaveID;
                    IspInfo.IsNnu = connectorSource.IsNnu ? 1 : 0;
                    IspInfo.ComNumber = connectorSource.ComNumber > 0 ? connectorSource.ComNumber : 0;
                    IspInfo.ConnectInterface = connectorSource.ConInterface > 0 ? connectorSource.ConInterface : 0;
                    // The first-station value is stored in its string form.
                    IspInfo.FirstStationSyncId = connectorSource.FirstStation.ToString();
                    IspInfo.EthCardName = connectorSource.EthCardName;
                    IspInfo.EthCardMacAddress = connectorSource.EthCardMacAddress;
                }
                else
                {
                    Log.Write(Level.Warning, "One of the nodes does not communicate via COMMGR, some features or external softwares may be unavailable");
                }

                // Skipped for CPUs derived from As524cVariantCpuBase. Only the other CPUs add the
                // main rack entry "1" and the start addresses taken from the end values of rack
                // index 0.
                if (!(m.FieldBus.HardwareConfiguration is As524cVariantCpuBase))
                {
                    //2810-2875  此項為CPU 自身的EIP-Rtu 主站的I/O Mpping參數
                    uint StartAddressX = GetDeviceRangeEndValueOfRackIndex(0, DataType.X);
                    uint StartAddressY = GetDeviceRangeEndValueOfRackIndex(0, DataType.Y);
                    uint StartAddressD = GetDeviceRangeEndValueOfRackIndex(0, DataType.D);
                    IspInfo.RackIdList.Add(1.ToString()); // add MainRack
                    IspInfo.EipRtuStartAddressX = StartAddressX.ToString();
                    IspInfo.EipRtuStartAddressY = StartAddressY.ToString();
                    IspInfo.EipRtuStartAddressD = StartAddressD.ToString();
                }
                // Walks every module of every rack. Only modules whose product DeviceType is AS300
                // produce a slot entry and possibly hardware device entries.
                foreach (var rackId in GetAllRackId())
                {
                    foreach (var module in GetAllModulebaseByRackId(rackId))
                    {
                        if (module.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AS300)
                        {
                            // The board and slot IDs come back as ints and are narrowed to ushort
                            // for the slot record.
                            GetModuleLocation(module, out int bid, out int sid);

                            var hwslotInfo = new HwSlotInfo
                            {
                                BID = (ushort)bid,
                                SID = (ushort)sid
                            };
                            var modId = module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
                            // The module ID is the last seven characters of the product code, read
                            // as hexadecimal. A code ending in 0001F2A gives 0x1F2A = 7978. A code
                            // shorter than seven characters throws, and the catch turns that into
                            // a failure.
                            hwslotInfo.ModuleId = int.Parse(modId.Substring(modId.Length - 7, 7), System.Globalization.NumberStyles.HexNumber);
                            // Starts from the module's sync ID. The unrecognised-module branch
                            // below overwrites it with 0.
                            hwslotInfo.SynchId = module.SyncId.Value;
                            // Parameters are looked up by Param_N with FirstOrDefault. If a number
                            // is absent, reading .Value throws, and the whole save returns a
                            // failure.
                            var paramValues = module.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
                            if (module.IsMainModule)
                            {
                                // 25 CPU
                                if (module.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                                {
                                    hwslotInfo.StationAddress1 = null;
                                    hwslotInfo.StationAddress2 = null;
                                    // The IP parameter is stored as a hex string. It is parsed
                                    // into a uint and formatted as a dotted address. The second
                                    // port's IP and mask are always written as "0".
                                    var ip1Value = uint.Parse(paramValues.FirstOrDefault(x => x.Param_N == 47).Value, System.Globalization.NumberStyles.HexNumber);
                                    hwslotInfo.Ip1 = ip1Value.ToIpAddressString();
                                    hwslotInfo.Ip2 = "0";
                                    var mask1 = uint.Parse(paramValues.FirstOrDefault(x => x.Param_N == 49).Value, System.Globalization.NumberStyles.HexNumber);
                                    hwslotInfo.Mask1 = mask1.ToIpAddressString();
                                    hwslotInfo.Mask2 = "0";
                                    hwslotInfo.Dhcp1 = null;
                                    hwslotInfo.Dhcp2 = null;
                                    hwslotInfo.Protocol1 = null;
                                    hwslotInfo.Protocol2 = null;
                                    hwslotInfo.RetryTimes1 = null;
                                    hwslotInfo.RetryTimes2 = null;
                                    hwslotInfo.DelayTimeToReplay1 = null;
                                    hwslotInfo.DelayTimeToReplay2 = null;
                                    hwslotInfo.Timeout1 = null;
                                    hwslotInfo.Timeout2 = null;
                                    hwslotInfo.AsFCopmStation = null;
                                    hwslotInfo.AsFCopmRate = null;
                                    // Read from parameters 4, 7 and 3. Each is converted from hex
                                    // and written as decimal text.
                                    hwslotInfo.CanopenBaudRate = paramValues.FirstOrDefault(x => x.Param_N == 4).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.MotionBaudRate = paramValues.FirstOrDefault(x => x.Param_N == 7).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.CanopenStation = paramValues.FirstOrDefault(x => x.Param_N == 3).Value.ConvertHexStringToInt32().ToString();
                                }
                                else
                                {
                                    // Non-As524c CPUs take their station, IP, mask, DHCP, timing
                                    // and AS-FCOPM values from their own parameter numbers. Each
                                    // hex value is written as decimal text.
                                    hwslotInfo.StationAddress1 = paramValues.FirstOrDefault(x => x.Param_N == 80).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.StationAddress2 = paramValues.FirstOrDefault(x => x.Param_N == 95).Value.ConvertHexStringToInt32().ToString();
                                    var ip1Value = uint.Parse(paramValues.FirstOrDefault(x => x.Param_N == 106).Value, System.Globalization.NumberStyles.HexNumber);
                                    hwslotInfo.Ip1 = ip1Value.ToIpAddressString();
                                    hwslotInfo.Ip2 = "0";
                                    var mask1 = uint.Parse(paramValues.FirstOrDefault(x => x.Param_N == 107).Value, System.Globalization.NumberStyles.HexNumber);
                                    hwslotInfo.Mask1 = mask1.ToIpAddressString();
                                    hwslotInfo.Mask2 = "0";
                                    // Unlike the hex conversions around it, Convert.ToUInt16
                                    // parses this value as decimal. A value of "2" gives Dhcp1
                                    // "1"; any other number, such as "0" or "1", gives "0".
                                    hwslotInfo.Dhcp1 = Convert.ToUInt16(paramValues.FirstOrDefault(x => x.Param_N == 110).Value) == 2 ? "1" : "0";
                                    hwslotInfo.Dhcp2 = "0";
                                    hwslotInfo.Protocol1 = "0";
                                    hwslotInfo.Protocol2 = "0";
                                    hwslotInfo.RetryTimes1 = "0";
                                    hwslotInfo.RetryTimes2 = "0";
                                    hwslotInfo.DelayTimeToReplay1 = paramValues.FirstOrDefault(x => x.Param_N == 88).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.DelayTimeToReplay2 = paramValues.FirstOrDefault(x => x.Param_N == 103).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.Timeout1 = paramValues.FirstOrDefault(x => x.Param_N == 89).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.Timeout2 = paramValues.FirstOrDefault(x => x.Param_N == 104).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.AsFCopmStation = paramValues.FirstOrDefault(x => x.Param_N == 616).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.AsFCopmRate = paramValues.FirstOrDefault(x => x.Param_N == 623).Value.ConvertHexStringToInt32().ToString();
                                    hwslotInfo.CanopenBaudRate = null;
                                    hwslotInfo.MotionBaudRate = null;
                                    hwslotInfo.CanopenStation = null;
                                }

                            }
                            //12SCM  
                            else if (module.FieldBus.HardwareConfiguration is As00Scm && (!module.IsGroupMaster))
                            {
                                hwslotInfo.CardType1 = paramValues.FirstOrDefault(x => x.Param_N == 0).Value.ConvertHexStringToInt32();
                                // The protocol value is stored one lower than the parameter. A
                                // parameter of "3" is written as "2"; "0" would be written as
                                // "-1".
                                hwslotInfo.Protocol1 = (paramValues.FirstOrDefault(x => x.Param_N == 1).Value.ConvertHexStringToInt32() - 1).ToString();
                                hwslotInfo.StationAddress1 = paramValues.FirstOrDefault(x => x.Param_N == 4).Value.ConvertHexStringToInt32().ToString();
                                hwslotInfo.BaudRate1 = paramValues.FirstOrDefault(x => x.Param_N == 5).Value.ConvertHexStringToInt32();
                                hwslotInfo.Format1 = paramValues.FirstOrDefault(x => x.Param_N == 6).Value.ConvertHexStringToInt32();
                                hwslotInfo.CardType2 = paramValues.FirstOrDefault(x => x.Param_N == 20).Value.ConvertHexStringToInt32();
                                hwslotInfo.Protocol2 = (paramValues.FirstOrDefault(x => x.Param_N == 21).Value.ConvertHexStringToInt32() - 1).ToString();
                                hwslotInfo.StationAddress2 = paramValues.FirstOrDefault(x => x.Param_N == 24).Value.ConvertHexStringToInt32().ToString();
                                hwslotInfo.BaudRate2 = paramValues.FirstOrDefault(x => x.Param_N == 25).Value.ConvertHexStringToInt32();
                                hwslotInfo.Format2 = paramValues.FirstOrDefault(x => x.Param_N == 26).Value.ConvertHexStringToInt32();
                                hwslotInfo.Dhcp1 = "0";
                                hwslotInfo.Ip1 = "0";
                                hwslotInfo.Mask1 = "0";
                                hwslotInfo.Dhcp2 = "0";
                                hwslotInfo.Ip2 = "0";
                                hwslotInfo.Mask2 = "0";
                                // The firmware version comes from the module's current DDF version
                                // string. The latest version is always written as 0.
                                hwslotInfo.CurrentFwVersion = (int)(DataConvert.GetDdfVersionFromString(module.FieldBus.HardwareConfiguration.CurrentDdfVersion));
                                hwslotInfo.LatestFwVersion = 0;

                                // The hardware is cast to IFunctionCardBehavior with "as". If it
                                // does not implement that interface, the member access throws and
                                // the save fails.
                                if ((module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.Type != FunctionCardBoxType.None)
                                {
                                    hwslotInfo.IsSupportFunctionCard = true;

                                    // Finds the card in the slot whose physical port matches
                                    // FunctionCardSlot1's port ID. An empty slot writes 0 for both
                                    // the input and output start addresses.
                                    var card1 = ((module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardSlot1)));
                                    if (card1 == null)
                                    {
                                        hwslotInfo.ExtInputAddress1 = 0;
                                        hwslotInfo.ExtOutputAddress1 = 0;
                                    }
                                    else
                                    {
                                        hwslotInfo.ExtInputAddress1 = (int)card1.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                        hwslotInfo.ExtOutputAddress1 = (int)card1.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                                    }


                                    // Same lookup for the DownSlot position, filling the second
                                    // pair of extension addresses.
                                    var card2 = ((module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == (module.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.DownSlot)));
                                    if (card2 == null)
                                    {
                                        hwslotInfo.ExtInputAddress2 = 0;
                                        hwslotInfo.ExtOutputAddress2 = 0;
                                    }
                                    else
                                    {
                                        hwslotInfo.ExtInputAddress2 = (int)card2.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue;
                                        hwslotInfo.ExtOutputAddress2 = (int)card2.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue;
                                    }
                                }
                                else
                                {
                                    // Without a function card box, the extension address fields
                                    // are not assigned here.
                                    hwslotInfo.IsSupportFunctionCard = false;
                                }
                            }
                            else
                            {
                                // Apart from the CPU and SCM branches, only As01DeviceNet and
                                // As04Sil supply I/O addresses. Both use their own start values
                                // with the fixed lengths from FunctionCardDeviceRange.
                                var hardware = module.FieldBus.HardwareConfiguration as As01DeviceNet;
                                if (hardware != null)
                                {
                                    hwslotInfo.InputAddr = (int)hardware.DataExchange.InputStartValue;
                                    hwslotInfo.InputCount = (int)FunctionCardDeviceRange.INPUT_LENGTH;
                                    hwslotInfo.OutputAddr = (int)hardware.DataExchange.OutputStartValue;
                                    hwslotInfo.OutputCount = (int)FunctionCardDeviceRange.OUTPUT_LENGTH;
                                }
                                else
                                {
                                    var hardware1 = module.FieldBus.HardwareConfiguration as As04Sil;
                                    if (hardware1 != null)
                                    {
                                        hwslotInfo.InputAddr = (int)hardware1.ProcessDataDeviceRange.InputStartValue;
                                        hwslotInfo.InputCount = (int)FunctionCardDeviceRange.INPUT_LENGTH;
                                        hwslotInfo.OutputAddr = (int)hardware1.ProcessDataDeviceRange.OutputStartValue;
                                        hwslotInfo.OutputCount = (int)FunctionCardDeviceRange.OUTPUT_LENGTH;
                                    }
                                    else
                                    {
                                        // Any other module has its sync ID cleared to 0, but its
                                        // slot entry is still added below.
                                        hwslotInfo.SynchId = 0;
                                    }

                                }

                            }
                            // Added after whichever branch ran, so every AS300 module visited gets
                            // exactly one slot entry.
                            IspInfo.SlotInfoList.Add(hwslotInfo);
                            //添加外部设备
                            if (module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType != DataType.NONE || module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType != DataType.NONE)
                            {
                                var newL = string.Empty;
                                // Builds the location text. BID 1 with SID 0 gives "0,0". BID 1
                                // with SID 3 gives "1,2", because the slot is shifted down by one.
                                // BID 2 with SID 3 gives "2,3".
                                if (hwslotInfo.BID == 1 && hwslotInfo.SID == 0)
                                {
                                    newL += "0,0";
                                }
                                else if (hwslotInfo.BID == 1 && hwslotInfo.SID > 0)
                                {
                                    newL += "1,"+(hwslotInfo.SID-1);
                                }
                                else
                                {
                                    newL += hwslotInfo.BID + ","+ hwslotInfo.SID;
                                }

                                //定义变量： 
                                var input = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input;
                                var wcFillSize_Input = input.WordCountFillSize;
                                var inHardwareDevice = new HardwareDeviceItem
                                {
                                    Value = input.DataType.GetDisplayName()
                                };
                                // The item text is the data type display name, start value, "#"
                                // and fill size, then the location and product name. A type
                                // displayed as D, start 100, fill 8 at location "1,2" gives
                                // "D100#8 ,[HWCONFIG], L[1,2], <name>, I/O".
                                inHardwareDevice.Value += input.StartValue.ToString();
                                inHardwareDevice.Value += "#";
                                inHardwareDevice.Value += wcFillSize_Input.ToString();
                                inHardwareDevice.Value += " ,[HWCONFIG], L[";
                                inHardwareDevice.Value += newL;
                                inHardwareDevice.Value += "], ";
                                inHardwareDevice.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                inHardwareDevice.Value += ", I/O";
                                //添加
                                IspInfo.HardwareDevice.ItemList.Add(inHardwareDevice);

                                //定义变量： 
                                var output = module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output;
                                var wcFillSize_Output = output.WordCountFillSize;
                                var outHardwareDevice = new HardwareDeviceItem
                                {
                                    Value = output.DataType.GetDisplayName()
                                };
                                // The output item uses the same layout as the input item, built
                                // from the output range's type, start value and fill size.
                                outHardwareDevice.Value += output.StartValue.ToString();
                                outHardwareDevice.Value += "#";
                                outHardwareDevice.Value += wcFillSize_Output.ToString();
                                outHardwareDevice.Value += " ,[HWCONFIG], L[";
                                outHardwareDevice.Value += newL;
                                outHardwareDevice.Value += "], ";
                                outHardwareDevice.Value += module.FieldBus.HardwareConfiguration.ProductInfo.Name;
                                outHardwareDevice.Value += ", I/O";
                                //添加
                                IspInfo.HardwareDevice.ItemList.Add(outHardwareDevice);
                                // Count is kept by hand rather than read from ItemList, so it must
                                // rise by exactly the number of items added above.
                                IspInfo.HardwareDevice.Count += 2;//添加两个
                            }

                        }
                    }

                }


            }
            catch (Exception ex)
            {
                // On failure the full exception text, stack included, is returned, and no ini file
                // is written.
                return MyResult<Boolean>.Failure(ex.ToString());
            }
            // Reached only after every module has been processed. The success or failure of the
            // write itself comes from the converter.
            return HwConfigConverter.SaveIspSoftIni(IspInfo, path);

        }
        public override MyResult<Boolean> SaveHwFile(string path)
        {
            // Nothing is written for this file type; success is returned whatever the path.
            return MyResult<Boolean>.OK(true);
        }

        public override MyResult<Boolean> SaveParaFile(string path)
        {
            // Same as SaveHwFile: returns success without using the path.
            return MyResult<Boolean>.OK(true);
        }

        /// <summary>
        /// 建立AS機種的HWCONFIG payload
        /// </summary>
        /// <returns></returns>
        public AsSeriesInfo AsPacketHWCONFIGDownload()
        {
            var inf = new AsSeriesInfo();

            // The first rack in this sequence is treated as the main rack. If there are no racks,
            // First throws, and this method does not catch it.
            IEnumerable<Guid> rackList = GetAllRackId();
            List<Guid> AllMoudles = GetAllModuleIdByRackId(rackList.First());
            // Counts modules on the first rack whose detail type is AsCp. This count is subtracted
            // from both module totals below.
            var aS02CPChecksCounts = AllMoudles.Count(x => GetModuleBase(rackList.First(), x).FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AsCp);
            // set LabelName
            inf.LabelName = GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName();
            // set MpuModuleAmount
            inf.MpuModuleAmount = Convert.ToByte(AllMoudles.Count() - 1 - aS02CPChecksCounts);
            //根据扩展RACK + 卡片的数量获取总的长度 byte
            inf.RemoteModuleAmount = CreateRemoteModuleAmount(rackList);

            // set IOConfigQuantity 當前node設定所有模組(扩展RACK + 卡片)的數量總和
            inf.IOConfigQuantity = (ushort)(GetAllModuleId().Count - 1 - aS02CPChecksCounts);

            // set RackInfoList
            inf.RackInfoList = CreateRackInfoList(rackList);

            // set IOConfigChecksum
            inf.IOConfigChecksum = CalculateAllModuleCheckSum(inf.RackInfoList);

            // set CpuSlotInfo
            inf.CpuSlotInfo = CreateAsSeriesSlotInfo(GetMainModuleBase());
            // set ModuleEnable
            inf.ModuleEnable = GetModuleConfigurationEnable(GetMainModuleBase(), rackList);

            // get IOTableCode
            inf.IOTableCode = (uint)this.CalculateIOTableCode(inf);

            // get AllRecentNodeRawData
            inf.TagRawData.TotalTagRawData = GetAllNodeRecentTagRawData();
            inf.TagRawData.IsAllTagEmpty = IsAllNodeTagEmpty();
            // Every payload built here asks the receiver to compare label names.
            inf.IsNeedToCompareLabelName = true;
            return inf;
        }
    }
}
