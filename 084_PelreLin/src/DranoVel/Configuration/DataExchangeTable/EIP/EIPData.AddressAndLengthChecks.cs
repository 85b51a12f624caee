/*
 * Fills the EtherNet/IP exchange entry's register tables, length ranges and transfer formats from
 * the slave's EDS connection data or device description, and checks text typed into the table.
 * Most methods first branch on DisplayMode: general mode takes lengths from GeneralDevice and
 * builds remote register lists, while other modes read connection sizes from the EDS. The
 * connection key comes from a reverse lookup of SelectedConnectionMode in ConnKeyDictionary and is
 * passed with SlaveEdsName to ConnectionEds. SetReadWriteLength has to run before the length
 * checks, because it sets the ranges, the read-only flags on EIPTableViewFactory and the selected
 * data types those checks use.
 */
using ExtFileProtocolType = PelreLin.DranoVel.Product.DescriptionFile.ExtFileProtocolType;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData
    {
        #region 重载父类中的方法

        /// <summary>
        /// Builds the remote read and write register lists for the current connection. The EDS
        /// gives the device names to look up, and the device description supplies the register
        /// definitions they are matched against. When no description is passed, one is created from
        /// the node's product code. For a non-standard device, registers are built from
        /// ConfigDataList instead. It returns false only on that non-standard path when
        /// ConfigDataList is empty. Every other path returns true, including failed EDS lookups and
        /// modes other than general, and in those cases the tables are left as they were.
        /// </summary>
        public bool SetSlaveDeviceModbusAddress(IDeviceDescription deviceDescription)
        {
            // A description of any other IDeviceDescription type becomes null here and takes the
            // same fallback as a missing one.
            var ddf = deviceDescription as DeviceDescription;

            bool res = false;
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE) //AS300项目配置文档暂不提供从站设备寄存器相关信息
            {
                // The connection key is found by its value. If no entry matches
                // SelectedConnectionMode.CurConnectionMode, FirstOrDefault yields a default pair
                // and connStr is null.
                ConnectionEds dataExTableManagement = new ConnectionEds();
                //反查连线模式
                string connStr = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == SelectedConnectionMode.CurConnectionMode).Key;
                Dictionary<ushort, string> readSourceDevice = null;
                Dictionary<ushort, string> writeSourceDevice = null;
                // true selects the read side and false the write side. Each call fills its
                // dictionary, and the dictionary values are later compared with register device
                // names.
                bool resRead = dataExTableManagement.GetConfigData_SlaveDevTypeAndValue(SlaveEdsName, connStr, true, ref readSourceDevice);
                bool resWrite = dataExTableManagement.GetConfigData_SlaveDevTypeAndValue(SlaveEdsName, connStr, false, ref writeSourceDevice);
                // Both lookups have already run by this test, and the register lists are rebuilt
                // only when both succeed.
                if (resRead & resWrite)
                {
                    // These lists collect the registers that end up in the remote tables. Both the
                    // non-standard path and the matching loops below fill them.
                    var readRegisterList = new List<RegisterUnit>();
                    var writeRegisterList = new List<RegisterUnit>();


                    //单品兼容,存在没有解析数据的情况
                    if (ddf == null)
                    {
                        // The node info is looked up by the EDS file name without its extension.
                        // Its ProdCode string must parse as a decimal integer, or int.Parse
                        // throws.
                        var ddfNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(
                                Path.GetFileNameWithoutExtension(SlaveEdsName));
                        int prodCode = int.Parse(ddfNodeInfo.ProdCode);

                        if (IsPrideTor())
                        {
                            // Three known product codes get a description built from a fixed class
                            // code and full product code, with an empty latest-version string.
                            // 3840 and 560 resolve to the same full product code, and 3841
                            // resolves to another.
                            if (prodCode==3840)  //3840 00-F000
                            {
                                string prodClassCode = "0001";
                                string prodCode1 = "0x000002000001";
                                string latestVer = string.Empty;
                                ddf = PelreLin.DranoVel.Product.DDF.DeviceDescription
                                .CreateDDFByFullProductCode(prodClassCode, prodCode1, latestVer)
                                as DeviceDescription;
                            }
                            else if (prodCode == 3841) //3841 10-F000
                            {
                                string prodClassCode = "0001";
                                string prodCode1 = "0x000002000011";
                                string latestVer = string.Empty;
                                ddf = PelreLin.DranoVel.Product.DDF.DeviceDescription
                                .CreateDDFByFullProductCode(prodClassCode, prodCode1, latestVer)
                                as DeviceDescription;
                            }
                            else if (prodCode==560) //560 02-240E
                            {
                                string prodClassCode = "0001";
                                string prodCode1 = "0x000002000001";
                                string latestVer = string.Empty;
                                ddf = PelreLin.DranoVel.Product.DDF.DeviceDescription
                                .CreateDDFByFullProductCode(prodClassCode, prodCode1, latestVer)
                                as DeviceDescription;
                            }
                            else
                            {
                                //for ddf not exit here
                                var fileType = (ExtFileProtocolType)Enum.Parse(typeof(ExtFileProtocolType), FieldbusType.EtherNetIP.ToString());
                                var isIns = false;
                                // Any other code looks the EDS name up in DdfManager as an
                                // EtherNet/IP file. The first matching device model, if there is
                                // one, supplies the codes for the description.
                                IReadOnlyList<PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel> deviceModels = DdfManager.GetDevices(fileType, Path.GetFileNameWithoutExtension(SlaveEdsName), out isIns, out var mode);
                                if (deviceModels.Count > 0)
                                {
                                    ddf = PelreLin.DranoVel.Product.DDF.DeviceDescription.CreateDDFByFullProductCode(deviceModels[0].ProdClassCode, deviceModels[0].ProdCode, deviceModels[0].LatestVer) as DeviceDescription;
                                }
                                // If neither route produced a description, registers are built
                                // from this exchange's own configuration entries. The method then
                                // returns here without running the matching loops.
                                if (ddf == null)
                                {
                                    //非标设备处理
                                    if (ConfigDataList.Count != 0)
                                    {
                                        // The device type entries list the register names to
                                        // offer. The device index entries give the upper bound
                                        // passed to each new register.
                                        Configure readType = FindDeviceTypeForPlc(RWAttribute.Read);
                                        Configure writeType = FindDeviceTypeForPlc(RWAttribute.Write);
                                        Configure readDeviceIndex = FindDeviceIndexForPlc(RWAttribute.Read);
                                        Configure writeDeviceIndex = FindDeviceIndexForPlc(RWAttribute.Write);

                                        foreach (string name in readType.CfgValueDictionary.Values)
                                        {
                                            // Each name becomes an INT register with hexadecimal
                                            // input. Its last argument is the index upper bound
                                            // plus one, so an upper bound of 99 passes 100.
                                            var registerName = RegisterUnit.NewRegisterUnit(name, Type.INT,
                                                  InputBase.HEXADECIMAL, false, 0, 0, (ulong)readDeviceIndex.CfgValueRange.UpperBound + 1);
                                            readRegisterList.Add(registerName);
                                        }

                                        foreach (string name in writeType.CfgValueDictionary.Values)
                                        {
                                            var registerName = RegisterUnit.NewRegisterUnit(name, Type.INT,
                                                InputBase.HEXADECIMAL, false, 0, 0, (ulong)writeDeviceIndex.CfgValueRange.UpperBound + 1);
                                            writeRegisterList.Add(registerName);
                                        }

                                        // The tables receive new list instances rather than the
                                        // local lists themselves.
                                        RegisterTables.ReadRemoteRegTableList = new List<RegisterUnit>(readRegisterList);
                                        RegisterTables.WriteRemoteRegTableList = new List<RegisterUnit>(writeRegisterList);
                                        res = true;
                                    }
                                    return res;
                                }
                            }


                        }
                    }




                    // Every fallback that leaves ddf null, including a non-Pridetor, reaches
                    // this call with a null description; only the non-standard path above returns
                    // before it.
                    var regTuple = DDFDeviceParser.GetSlaveRegisterTable(ddf);

                    // Each read device name is first matched exactly against WORD registers in the
                    // description's read table, Item1.
                    foreach (var data in readSourceDevice)
                    {
                        RegisterUnit regUnit =
                            regTuple.Item1.Find(reg => reg.DeviceName.Equals(data.Value)
                            && reg.Type == Type.WORD);
                        if (regUnit != null)
                        {
                            // The matched register object itself is retyped to INT. A second
                            // source entry with the same name then no longer finds it as WORD and
                            // falls through to the IEC lookup.
                            regUnit.Type = Type.INT;
                        }
                        else//增加IEC61131序列寄存器类型
                        {
                            // Without an exact WORD match, the IEC-format parsers split the name.
                            // The register must then match both the parsed name and the parsed
                            // data type, and it must support IEC 61131.
                            regUnit = regTuple.Item1.Find(reg => reg.isSupportIEC61131
                                      && reg.DeviceName == ParseRegisterNameFromIEC_Format(data.Value)
                                      && reg.Type == ParseDataTypeFromIEC_Format(data.Value));
                        }
                        // The Contains check stops a register from being added twice when several
                        // source entries resolve to it. Names that match nothing are dropped.
                        if (regUnit != null && !readRegisterList.Contains(regUnit))
                        {
                            readRegisterList.Add(regUnit);
                        }
                    }

                    // The write side repeats the same two-step match against the description's
                    // write table, Item2.
                    foreach (var data in writeSourceDevice)
                    {
                        RegisterUnit regUnit =
                                                   regTuple.Item2.Find(reg => reg.DeviceName.Equals(data.Value)
                                                   && reg.Type == Type.WORD);
                        if (regUnit != null)
                        {
                            regUnit.Type = Type.INT;
                        }
                        else//增加IEC61131序列寄存器类型
                        {
                            regUnit = regTuple.Item2.Find(reg => reg.isSupportIEC61131
                                      && reg.DeviceName == ParseRegisterNameFromIEC_Format(data.Value)
                                      && reg.Type == ParseDataTypeFromIEC_Format(data.Value));
                        }
                        if (regUnit != null && !writeRegisterList.Contains(regUnit))
                        {
                            writeRegisterList.Add(regUnit);
                        }

                    }

                    // Without a RegisterTables object, the built lists are discarded and the
                    // method still reports success.
                    if (RegisterTables == null) return true;

                    RegisterTables.ReadRemoteRegTableList = new List<RegisterUnit>(readRegisterList);
                    RegisterTables.WriteRemoteRegTableList = new List<RegisterUnit>(writeRegisterList);

                }

            }

            return true;

        }


        /// <summary>
        /// Sets the value range, current length, range title and read-only state of one direction's
        /// length field. It then limits that direction's data type list to ByteType. General mode
        /// takes all values from GeneralDevice. Other modes read the T2O size for Read and the O2T
        /// size for Write from the EDS connection.
        /// </summary>
        public override void SetReadWriteLength(RWAttribute rwAttribute, int length = 0)
        {
            ConnectionEds dataExTableManagement =
                    new ConnectionEds();
            //反查连线模式
            string connStr = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == SelectedConnectionMode.CurConnectionMode).Key;

            if (rwAttribute == RWAttribute.Read)
            {
                // The flag for the requested direction starts out editable, and later steps may
                // lock it again.
                EIPTableViewFactory.IsReadLengthReadOnly = false;
            }
            if (rwAttribute == RWAttribute.Write)
            {
                EIPTableViewFactory.IsWriteLengthReadOnly = false;
            }
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                if (rwAttribute == RWAttribute.Read)
                {
                    // GeneralDevice supplies the minimum, maximum and default length. In this mode
                    // the field stays editable whatever the range is.
                    ReadLengthValueRange = new ValueRange(GeneralDevice.ReadMinLength, GeneralDevice.ReadMaxLength);
                    ReadLength = GeneralDevice.ReadLength;
                    ReadLengthTitle = ReadLengthValueRange.ShowValueRangeStyle1();
                    EIPTableViewFactory.IsReadLengthReadOnly = false;

                }
                else
                {
                    WriteLengthValueRange = new ValueRange(GeneralDevice.WriteMinLength, GeneralDevice.WriteMaxLength);
                    WriteLength = GeneralDevice.WriteLength;
                    WriteLengthTitle = WriteLengthValueRange.ShowValueRangeStyle1();
                    EIPTableViewFactory.IsWriteLengthReadOnly = false;
                }



            }
            else
            {
                if (rwAttribute == RWAttribute.Read)
                {
                    ParamInfo paramInfo = null;
                    string minStr = string.Empty;
                    string maxStr = string.Empty;
                    // When the EDS gives parameter information for the size, its Min and Max
                    // strings bound the range, and a missing Min or Max becomes "0". Without that
                    // information the range collapses to the fixed size, so a size of 32 gives a
                    // range of 32 to 32.
                    ushort size = dataExTableManagement.GetT2O_Size(SlaveEdsName, connStr, out paramInfo);
                    minStr = paramInfo?.Min ?? "0";
                    maxStr = paramInfo?.Max ?? "0";
                    if (paramInfo == null)
                    {
                        minStr = maxStr = size.ToString();
                    }
                    ReadLengthValueRange = new ValueRange
                        (minStr, maxStr, NumberStyles.Integer);
                    ReadLengthTitle = ReadLengthValueRange.ShowValueRangeStyle1();
                    // Equal bound strings lock the field, and the fixed-size case always produces
                    // equal strings. The comparison is of the text, not of the numbers.
                    if (minStr.Equals(maxStr))
                    {
                        EIPTableViewFactory.IsReadLengthReadOnly = true;
                    }
                    else
                    {
                        EIPTableViewFactory.IsReadLengthReadOnly = false;
                    }
                    if (paramInfo != null)
                    {
                        // With parameter information, the length starts at the EDS default value
                        // DValue. Otherwise it is the fixed size reported for the connection.
                        ReadLength = (uint)(paramInfo?.DValue ?? 0); //从eds中读出的缺省值
                    }
                    else
                    {
                        ReadLength = size;
                    }
                }
                else
                {

                    ParamInfo paramInfo = null;
                    string minStr = string.Empty;
                    string maxStr = string.Empty;
                    // This branch mirrors the read branch, using the O2T size and the write-side
                    // properties.
                    ushort size = dataExTableManagement.GetO2T_Size(SlaveEdsName, connStr, out paramInfo);
                    minStr = paramInfo?.Min ?? "0";
                    maxStr = paramInfo?.Max ?? "0";
                    if (paramInfo == null)
                    {
                        minStr = maxStr = size.ToString();
                    }
                    WriteLengthValueRange = new ValueRange
                        (minStr, maxStr, NumberStyles.Integer);
                    WriteLengthTitle = WriteLengthValueRange.ShowValueRangeStyle1();
                    if (minStr.Equals(maxStr))
                    {
                        EIPTableViewFactory.IsWriteLengthReadOnly = true;
                    }
                    else
                    {
                        EIPTableViewFactory.IsWriteLengthReadOnly = false;
                    }
                    if (paramInfo != null)
                    {
                        WriteLength = (uint)(paramInfo?.DValue ?? 0); //从eds中读出的缺省值
                    }
                    else
                    {
                        WriteLength = size;
                    }

                }

                // For this module both directions are locked, whichever direction was requested.
                // This applies only outside general mode.
                if (IsAS00SCM_RTU_Module())
                {
                    EIPTableViewFactory.IsReadLengthReadOnly = true;
                    EIPTableViewFactory.IsWriteLengthReadOnly = true;
                }


            }
            // This runs after both mode branches, so an enabled tag always locks the read length,
            // even when the call is for Write.
            if (IsTagEnable)
            {

                EIPTableViewFactory.IsReadLengthReadOnly = true;

            }

            // The data type list holds only the name of ByteType, and that name is selected. This
            // is what lets CheckSlaveTextFormat later parse the selection back into a Type.
            if (rwAttribute == RWAttribute.Read)
            {
                ReadLengthList = new ObservableCollection<string> { Enum.GetName(typeof(Type), ByteType) };
                SelectedReadDataType = Enum.GetName(typeof(Type), ByteType);
            }
            else
            {
                WriteLengthList = new ObservableCollection<string> { Enum.GetName(typeof(Type), ByteType) };
                SelectedWriteDataType = Enum.GetName(typeof(Type), ByteType);
            }

        }

        /// <summary>
        /// In general mode, copies the edited length into the PLC's device quantity entry for that
        /// direction. In other modes it changes nothing.
        /// </summary>
        public void LengthChanged(RWAttribute rw)
        {
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                if (rw == RWAttribute.Read)
                {
                    // Nothing happens when no quantity entry exists for the read side.
                    Configure configDevice = FindDeviceQuantityForPlc(RWAttribute.Read);

                    if (configDevice != null)
                    {
                        // SlaveProductType is matched as a substring. For these products the
                        // quantity is half the length: a length of 10 becomes "5", while an odd
                        // length such as 7 leaves the entry unchanged.
                        if (this.SlaveProductType.Contains(PSDevice.AHCPU.ToString())) //长度可能是单位2
                        {
                            if (ReadLength % 2 == 0)
                            {
                                configDevice.CfgValue = (ReadLength / 2).ToString();
                            }
                        }
                        else
                        {
                            configDevice.CfgValue = ReadLength.ToString();
                        }
                    }
                }
                else
                {
                    Configure configDevice = FindDeviceQuantityForPlc(RWAttribute.Write);
                    if (configDevice != null)
                    {
                        // The write length follows the same halving rule.
                        if (this.SlaveProductType.Contains(PSDevice.AHCPU.ToString())) //长度可能是单位2
                        {
                            if (WriteLength % 2 == 0)
                            {
                                configDevice.CfgValue = (WriteLength / 2).ToString();
                            }
                        }
                        else
                        {
                            configDevice.CfgValue = WriteLength.ToString();
                        }

                    }
                }
            }
        }
        #endregion

        #region 设置传输格式相关

        /// <summary>
        /// In general mode, offers the same four transfer formats for input and output, with input
        /// defaulting to PURE_DATA and output to BIT_RUN_IDLE_HEADER. In other modes the transfer
        /// format display is turned off.
        /// </summary>
        private void SetTransferFormat()
        {
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                InputTransferFormatList = new ObservableCollection<EnumToMultiLanguage<TransferFormat>>
                {
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.PURE_DATA),
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.ZERO_DATA_LENGTH_IN_IDLE_MODE),
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.HEARTBEAT),
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.BIT_RUN_IDLE_HEADER),
                       };


                // The enum's numeric value is used as the list position, so the list order must
                // stay aligned with the TransferFormat values.
                SelectedInputTransferFormatIndex = (int)TransferFormat.PURE_DATA;

                OutputTransferFormatList = new ObservableCollection<EnumToMultiLanguage<TransferFormat>>
                {
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.PURE_DATA),
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.ZERO_DATA_LENGTH_IN_IDLE_MODE),
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.HEARTBEAT),
                        new EnumToMultiLanguage<TransferFormat>(TransferFormat.BIT_RUN_IDLE_HEADER),
                       };


                // The output index uses the same rule, so BIT_RUN_IDLE_HEADER must have the value
                // of its position in the list.
                SelectedOutputTransferFormatIndex = (int)TransferFormat.BIT_RUN_IDLE_HEADER;
                EIPTableViewFactory.IsDisplayTransferFormat = true;
            }
            else
            {
                EIPTableViewFactory.IsDisplayTransferFormat = false;
            }
        }
        #endregion
        /// <summary>
        /// Copies the result of IsAS00SCM_RTU_Module() into IsRTUConn.
        /// </summary>
        private void SetIsRTUConnectionMode()
        {
            if (IsAS00SCM_RTU_Module())
            {
                IsRTUConn = true;
            }
            else
            {
                IsRTUConn = false;
            }

        }

        #region 获取关联从站EDS文件

        /// <summary>
        /// 判断当前从站包含的eds文件是否存在
        /// </summary>
        internal bool IsEDSFileExist()
        {
            // The result depends only on SlaveEdsName being non-null and non-empty; no file is
            // opened or searched.
            bool res = false;
            if (!string.IsNullOrEmpty(SlaveEdsName))
            {
                res = true;
            }
            return res;
        }
        #endregion


        /// <summary>
        /// 设置主站的modbus地址
        /// </summary>
        private void CheckAndSetMasterDeviceModbusAddress()
        {
            // For the RTU module with a controller, each local table is set to one register of
            // ByteType at the controller's input or output start address, and editing of both
            // local register fields is turned off. In every other case editing is turned back on
            // and the local tables are left alone.
            if (IsAS00SCM_RTU_Module() && ControllerModule!=null)
            {
                string readStart = ControllerModule.RegInputType.ToString();
                ulong readStartValue = Convert.ToUInt64(ControllerModule.RegInputAddressStart);
                // Both address arguments receive the same configured start value.
                var readRegisterList = DDFDeviceParser.NewRegisterUnit(readStart, ByteType, InputBase.HEXADECIMAL, 
                    false, readStartValue, readStartValue, 1);  //RTU模式长度只有1
                RegisterTables.ReadLocalRegTableList = new List<RegisterUnit>() { readRegisterList };


                string writeStart = ControllerModule.RegOutputType.ToString();
                ulong writeStartValue = Convert.ToUInt64(ControllerModule.RegOutputAddressStart);
                var writeRegisterList = DDFDeviceParser.NewRegisterUnit(writeStart, ByteType, InputBase.HEXADECIMAL, 
                    false, writeStartValue, writeStartValue, 1);
                RegisterTables.WriteLocalRegTableList = new List<RegisterUnit>() { writeRegisterList };


                // The display text joins the register type name with the decimal start value, so a
                // type named D at start 100 shows as "D100".
                this.ReadLocalReg = readStart + readStartValue.ToString();
                this.WriteLocalReg = writeStart +writeStartValue.ToString();

                this.CanEditReadLocalReg = this.CanEditWriteLocalReg = false;
            }
            else
            {
                this.CanEditReadLocalReg = this.CanEditWriteLocalReg = true;
            }

        }

        /// <summary>
        /// Reports only whether the text parses as a non-dotted PLC address; the parsed type and
        /// start address are discarded.
        /// </summary>
        private bool IsCurrentMasterRegisterSupport(string register)
        {
            return RegexHelper.TryParseNonDotAddrForPLC(register, out string type, out string startAddr);
        }

        #region 地址、长度校验

        /// <summary>
        /// 检查读取数据长度格式
        /// </summary>
        public override bool CheckReadLengthTextFormat(string curValue, ref string errorContent)
        {
            // Checks the read length text. On failure it returns false with errorContent set, and
            // on success it returns true with errorContent cleared.
            bool result = false;

            if (EIPTableViewFactory.IsReadLengthReadOnly) //只读模式不进行长度校验
            {
                return true;
            }
            // For these products an odd parsed value is rejected with the odd-digit message before
            // any range check. Text that does not parse passes this step and fails later.
            if (SlaveProductType.Contains(PSDevice.AHCPU.ToString()))
            {
                if (uint.TryParse(curValue, out uint checkValue) && checkValue % 2 != 0)
                {
                    errorContent =
                           UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_ODD");
                    return false;
                }
            }

            // ReadLength takes any value that parses as uint before the range check. So 200
            // against a range of 2 to 100 is stored yet reported as out of range, while text such
            // as "-1" leaves ReadLength unchanged.
            if (uint.TryParse(curValue, out uint newLength))
            {
                ReadLength = newLength; //赋值新的长度
            }

            decimal lowValue = ReadLengthValueRange.LowerBound;
            decimal upperValue = ReadLengthValueRange.UpperBound;
            string str = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
            // The range message is prepared up front, so every failing branch below returns it.
            errorContent = str + "(" + lowValue + "-" + upperValue + ")";

            // Empty text fails, text that is not an int fails, and an int outside the range fails.
            // Both bounds are inclusive.
            if (string.IsNullOrEmpty(curValue))
            {
                return result;
            }
            else if (int.TryParse(curValue, out int curIntValue))
            {
                if (curIntValue < lowValue || curIntValue > upperValue)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            errorContent = null;
            return true;
        }//end method check data length



        /// <summary>
        /// Runs the same checks as the read length, applied to WriteLength, WriteLengthValueRange
        /// and the write read-only flag.
        /// </summary>
        public override bool CheckWriteLengthTextFormat(string curValue, ref string errorContent)
        {
            bool result = false;

            if (EIPTableViewFactory.IsWriteLengthReadOnly) //只读模式不进行长度校验
            {
                return true;
            }
            if (SlaveProductType.Contains(PSDevice.AHCPU.ToString()))
            {
                if (uint.TryParse(curValue, out uint checkValue) && checkValue % 2 != 0)
                {
                    errorContent =
                           UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_ODD");
                    return false;
                }
            }

            // As on the read side, WriteLength is updated before the range is checked.
            if (uint.TryParse(curValue, out uint newLength))
            {
                WriteLength = newLength; //赋值新的长度
            }

            decimal lowValue = WriteLengthValueRange.LowerBound;
            decimal upperValue = WriteLengthValueRange.UpperBound;
            string str = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
            errorContent = str + "(" + lowValue + "-" + upperValue + ")";

            if (string.IsNullOrEmpty(curValue))
            {
                return result;
            }
            else if (int.TryParse(curValue, out int curIntValue))
            {
                if (curIntValue < lowValue || curIntValue > upperValue)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            errorContent = null;
            return true;
        }//end method check data length

        public bool CheckIPAddressTextFormat(string curValue, ref string errorContent)
        {
            bool result = false;
            // The message is a fixed English text rather than a language-manager string. It is
            // cleared only when RegexHelper accepts the address.
            errorContent = "IP address is invalid";
            if (RegexHelper.IsValidIPAddress(curValue))
            {
                errorContent = null;
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Outside general mode, or when the direction's remote register is not editable, nothing
        /// is checked and true is returned. Otherwise the selected data type name is parsed into a
        /// Type and the check goes to CheckPLCDeviceTextFormat, which receives register and
        /// errContent by reference.
        /// </summary>
        public bool CheckSlaveTextFormat(object source, RWAttribute attribute, ref string register, ref string errContent)
        {
            bool result = true;
            // A source that is not a List<RegisterUnit> arrives here as null.
            var regList = source as List<RegisterUnit>;
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                if (attribute is RWAttribute.Read && CanEditReadRemoteReg)
                {
                    // Enum.Parse throws unless SelectedReadDataType is a Type name;
                    // SetReadWriteLength sets it to the ByteType name.
                    Type regDataType = (Type)Enum.Parse(typeof(Type), this.SelectedReadDataType);
                    result = CheckPLCDeviceTextFormat(regList, ref register, regDataType, ref errContent);
                }

                else if (attribute is RWAttribute.Write && CanEditWriteRemoteReg)
                {
                    Type regDataType = (Type)Enum.Parse(typeof(Type), this.SelectedWriteDataType);
                    result = CheckPLCDeviceTextFormat(regList, ref register, regDataType, ref errContent);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only in general mode, and only when the EDS reports a non-zero
        /// configuration size for the current connection.
        /// </summary>
        public bool IsCurConnectionSupportRemoteReg()
        {
            bool result = false;
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)//AS300项目配置文档暂不提供从站设备寄存器相关信息
            {
                // Uses the same reverse lookup of the connection key as
                // SetSlaveDeviceModbusAddress.
                ConnectionEds dataExTableManagement = new ConnectionEds();
                //反查连线模式
                string connStr = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == SelectedConnectionMode.CurConnectionMode).Key;
                if (dataExTableManagement.GetConfigSize(SlaveEdsName, connStr) != 0)
                {
                    result = true;
                }
            }

            return result;
        }

        #region 通用模式独有方法


        /// <summary>
        /// Checks port number text only in general mode; other modes accept anything.
        /// </summary>
        public bool CheckPortNumberTextFormat(string curValue, ref string errorContent)
        {
            bool result = false;
            if (DisplayMode != DisplayModeEnum.GENERAL_MODE)//非通用模式不需要校验
            {
                return true;
            }

            // PortNumber is assigned before the range check, so an out-of-range number is stored
            // while the method still returns false.
            if (int.TryParse(curValue, out int newPortNumber))
            {
                PortNumber = newPortNumber; //赋值新的端口号
            }

            decimal lowValue = PortNumberValueRange.LowerBound;
            decimal upperValue = PortNumberValueRange.UpperBound;
            string str = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
            // Unlike the length checks, the range is appended in the form that
            // ShowValueRangeStyle1 produces.
            errorContent = str + PortNumberValueRange.ShowValueRangeStyle1();

            if (string.IsNullOrEmpty(curValue))
            {
                return result;
            }
            else if (int.TryParse(curValue, out int curIntValue))
            {
                if (curIntValue < lowValue || curIntValue > upperValue)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            errorContent = null;
            return true;
        }

        /// <summary>
        /// Follows the same pattern as the port number check, applied to LinkAddress and
        /// LinkAddressValueRange.
        /// </summary>
        public bool CheckLinkAddressTextFormat(string curValue, ref string errorContent)
        {
            bool result = false;
            if (DisplayMode != DisplayModeEnum.GENERAL_MODE)//非通用模式不需要校验
            {
                return true;
            }

            if (int.TryParse(curValue, out int newLinkAddress))
            {
                // As with the port number, the value is assigned before the range check.
                LinkAddress = newLinkAddress; //赋值新的链接地址
            }

            decimal lowValue = LinkAddressValueRange.LowerBound;
            decimal upperValue = LinkAddressValueRange.UpperBound;
            string str = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
            errorContent = str + LinkAddressValueRange.ShowValueRangeStyle1();

            if (string.IsNullOrEmpty(curValue))
            {
                return result;
            }
            else if (int.TryParse(curValue, out int curIntValue))
            {
                if (curIntValue < lowValue || curIntValue > upperValue)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            errorContent = null;
            return true;
        }

        #endregion

        #endregion
    }

}
