/*
 * Holds the editing state of one EIP data exchange entry and converts it to and from the firmware
 * block DataExTableInfo.EIPInfo.ASData. SetDisplayMode picks a DisplayMode from the slave's EDS
 * data and the current connection mode. GetRemoteRegister reads that DisplayMode, so it must run
 * after SetDisplayMode. It returns the text shown for the remote register of one direction and
 * sets the remote edit flags and the EIPTableViewFactory view flags. SWStructToFWStruct fills the
 * firmware block field by field, and FWStructToSWStruct reads a block back into the properties.
 * Both conversions report failure as false and can leave their target partly written.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Net;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData, ICommonData, IEditableObject, ICloneable, INetworkFileInfo
    {
        #region Public Property
        public event Func<EIPData, bool> UpdateRegTableEvent;

        public event PropertyChangedEventHandler EIPDataChangedEvent;
        /// <summary>
        /// The two local edit flags are not set anywhere in this code. The two remote flags below
        /// are set only by GetRemoteRegister.
        /// </summary>
        public bool CanEditReadLocalReg
        {
            get { return GetProperty(() => CanEditReadLocalReg); }
            set { SetProperty(() => CanEditReadLocalReg, value); }
        }
        public bool CanEditWriteLocalReg
        {
            get { return GetProperty(() => CanEditWriteLocalReg); }
            set { SetProperty(() => CanEditWriteLocalReg, value); }
        }
        /// <summary>
        /// GetRemoteRegister sets this to true only in register mode when a first remote read
        /// register was found. Every other outcome of that method sets it to false.
        /// </summary>
        public bool CanEditReadRemoteReg
        {
            get { return GetProperty(() => CanEditReadRemoteReg); }
            set { SetProperty(() => CanEditReadRemoteReg, value); }
        }
        /// <summary>
        /// This follows the same rule as CanEditReadRemoteReg, but for the write direction.
        /// </summary>
        public bool CanEditWriteRemoteReg
        {
            get { return GetProperty(() => CanEditWriteRemoteReg); }
            set { SetProperty(() => CanEditWriteRemoteReg, value); }
        }

        public event Func<int, bool, bool> TagEvent;

        /// <summary>
        /// FWStructToSWStruct passes this list to SetRunIdle together with the read direction's
        /// run/idle value from the block.
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<TransferFormat>> InputTransferFormatList
        {
            get { return GetProperty(() => InputTransferFormatList); }
            set { SetProperty(() => InputTransferFormatList, value); }
        }

        public int SelectedInputTransferFormatIndex
        {
            get { return GetProperty(() => SelectedInputTransferFormatIndex); }
            set { SetProperty(() => SelectedInputTransferFormatIndex, value); }
        }

        /// <summary>
        /// FWStructToSWStruct passes this list to SetRunIdle together with the write direction's
        /// run/idle value from the block.
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<TransferFormat>> OutputTransferFormatList
        {
            get { return GetProperty(() => OutputTransferFormatList); }
            set { SetProperty(() => OutputTransferFormatList, value); }
        }

        public int SelectedOutputTransferFormatIndex
        {
            get { return GetProperty(() => SelectedOutputTransferFormatIndex); }
            set { SetProperty(() => SelectedOutputTransferFormatIndex, value); }
        }
        #endregion

        public event Action<uint> RpiSetToAllEvent;
        public event Action<string> TimeoutSetToAllEvent;

        /// <summary>
        /// When writing the block, the subscriber is asked with a tag name and
        /// VariableTableEnum.TagName. When reading a block, it is asked with an address and
        /// VariableTableEnum.Address. With no subscriber the call yields null, which makes
        /// SWStructToFWStruct fail in tag mode and makes FWStructToSWStruct skip the tag selection.
        /// </summary>
        public event Func<string, VariableTableEnum, Variable> GetCurVariableEvent;

        #region Public Function
        /// <summary>
        /// The IEditableObject members have empty bodies, so property changes take effect at once
        /// and CancelEdit restores nothing.
        /// </summary>
        public void BeginEdit()
        {
        }

        public void CancelEdit()
        {
        }

        public void EndEdit()
        {
        }

        /// <summary>
        /// The checks run in order and the first match wins: general devices, then devices
        /// IsPrideTor rejects, then products whose name starts with "AX" in any case. The rest
        /// use register mode or parameter mode. Any exception falls back to general mode.
        /// </summary>
        private void SetDisplayMode()
        {
            try
            {
                if (GeneralDevice.IsGeneralDevice(SlaveEdsName))
                {
                    DisplayMode = DisplayModeEnum.GENERAL_MODE;
                    return;
                }

                if (IsPrideTor() == false)
                {
                    DisplayMode = DisplayModeEnum.THIRD_PARTY_MODE;
                    return;
                }

                var connEds = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
                // The connection key is the dictionary key whose value equals the current
                // connection mode. If no entry matches, FirstOrDefault returns a default pair and
                // the key is null.
                string connkey = this.ConnKeyDictionary.Where(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).FirstOrDefault().Key;
                
                Dictionary<ushort, string> outConfigDic = null;
                Dictionary<ushort, string> inConfigDic = null;

                // The flag argument picks the direction, with true for output and false for input.
                // Each call reports whether configuration data exists for that direction under the
                // current key.
                bool isOut = connEds.GetConfigData_SlaveDevTypeAndValue(SlaveEdsName, connkey, true, ref outConfigDic);
                bool isIn = connEds.GetConfigData_SlaveDevTypeAndValue(SlaveEdsName, connkey, false, ref inConfigDic);
                string productName = connEds.GetProdName(SlaveEdsName);
                bool isListenOnly = connEds.GetConnIsListenOnly(SlaveEdsName, connkey);

                if (productName.ToUpper().StartsWith("AX"))
                {
                    DisplayMode = DisplayModeEnum.THIRD_PARTY_MODE;
                    return;
                }

                // Register mode needs configuration data in both directions, or a listen-only
                // connection, an RTU connection, or tag mode. For example, output data only, not
                // listen-only, no RTU and no tag leads to parameter mode.
                if ((isOut && isIn) || isListenOnly || IsRTUConn || IsTagEnable)
                {
                    DisplayMode = DisplayModeEnum.REGISTER_MODE;
                }
                else
                {
                    DisplayMode = DisplayModeEnum.PARAMETER_MODE;
                }
                
                // This check runs after the register/parameter choice, so a listen-only connection
                // to a device that IsVfd accepts ends in parameter mode even though listen-only
                // chose register mode above.
                if (isListenOnly && this.IsVfd(SlaveEdsName))
                {
                    DisplayMode = DisplayModeEnum.PARAMETER_MODE;
                }
            }
            catch
            {
                DisplayMode = DisplayModeEnum.GENERAL_MODE;
            }
        }

        /// <summary>
        /// Each branch returns the text for the requested direction and sets that direction's
        /// setting-view and table-view flags to opposite values. The table view is shown only when
        /// a real register or parameter name was found. Otherwise the result is the ShowInput or
        /// ShowOutput placeholder and the setting view is shown.
        /// </summary>
        private string GetRemoteRegister(RWAttribute rwAttribute)
        {
            string result = string.Empty;
            ConnectionEds connEds = new ConnectionEds();
            string connkey = this.ConnKeyDictionary.Where(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).FirstOrDefault().Key;

            if (DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                if (rwAttribute == RWAttribute.Read)
                {
                    Type readDataType = this.GetSelectedReadDataType();
                    // A configuration size of zero for this connection means no register lookup is
                    // made. The placeholder is used at once and editing is turned off.
                    if (connEds.GetConfigSize(this.SlaveEdsName, connkey) == 0)
                    {
                        result = ShowInput;
                        CanEditReadRemoteReg = false;
                        EIPTableViewFactory.IsDisplayReadRemoteSettingView = true;
                        EIPTableViewFactory.IsDisplayReadRemoteTableView = false;
                    }
                    else
                    {
                        ParamInfo paramInfo = null;
                        connEds.GetConfigDeviceIndex(this.SlaveEdsName, connkey, true, out paramInfo);
                        // If no device index parameter is found, deviceIndex is null and
                        // ReadRemoteFirstReg gets null. An empty or null result from it still
                        // falls back to the placeholder below.
                        string deviceIndex = paramInfo?.DValue.ToString();
                        result = RegisterTables.ReadRemoteFirstReg(readDataType, deviceIndex);

                        if (string.IsNullOrEmpty(result))
                        {
                            result = ShowInput;
                            CanEditReadRemoteReg = false;
                            EIPTableViewFactory.IsDisplayReadRemoteSettingView = true;
                            EIPTableViewFactory.IsDisplayReadRemoteTableView = false;
                        }
                        else
                        {
                            CanEditReadRemoteReg = true;
                            EIPTableViewFactory.IsDisplayReadRemoteSettingView = false;
                            EIPTableViewFactory.IsDisplayReadRemoteTableView = true;
                        }
                    }
                }
                else
                {
                    Type writeDataType = this.GetSelectedWriteDataType();
                    if (connEds.GetConfigSize(this.SlaveEdsName, connkey) == 0)
                    {
                        result = ShowOutput;
                        CanEditWriteRemoteReg = false;
                        EIPTableViewFactory.IsDisplayWriteRemoteSettingView = true;
                        EIPTableViewFactory.IsDisplayWriteRemoteTableView = false;
                    }
                    else
                    {
                        ParamInfo paramInfo = null;
                        // This mirrors the read branch but passes false to get the output-side
                        // device index. It then asks WriteRemoteFirstReg for the first write
                        // register.
                        connEds.GetConfigDeviceIndex(this.SlaveEdsName, connkey, false, out paramInfo);
                        string deviceIndex = paramInfo?.DValue.ToString();
                        result = RegisterTables.WriteRemoteFirstReg(writeDataType, deviceIndex);

                        if (string.IsNullOrEmpty(result))
                        {
                            result = ShowOutput;
                            CanEditWriteRemoteReg = false;
                            EIPTableViewFactory.IsDisplayWriteRemoteSettingView = true;
                            EIPTableViewFactory.IsDisplayWriteRemoteTableView = false;
                        }
                        else
                        {
                            CanEditWriteRemoteReg = true;
                            EIPTableViewFactory.IsDisplayWriteRemoteSettingView = false;
                            EIPTableViewFactory.IsDisplayWriteRemoteTableView = true;
                        }
                    }
                }
            }
            else if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE || this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
            {
                // In parameter and third-party modes, both remote flags are cleared whatever
                // direction was asked for. The text comes from the selected parameter's CfgName,
                // so a missing parameter gives the placeholder.
                CanEditReadRemoteReg = CanEditWriteRemoteReg = false;
                if (rwAttribute == RWAttribute.Read)
                {
                    result = this.ReadSelectParameter?.CfgName;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = ShowInput;
                        EIPTableViewFactory.IsDisplayReadRemoteSettingView = true;
                        EIPTableViewFactory.IsDisplayReadRemoteTableView = false;
                    }
                    else
                    {
                        EIPTableViewFactory.IsDisplayReadRemoteSettingView = false;
                        EIPTableViewFactory.IsDisplayReadRemoteTableView = true;
                    }
                }
                else
                {
                    result = this.WriteSelectParameter?.CfgName;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = ShowOutput;
                        EIPTableViewFactory.IsDisplayWriteRemoteSettingView = true;
                        EIPTableViewFactory.IsDisplayWriteRemoteTableView = false;
                    }
                    else
                    {
                        EIPTableViewFactory.IsDisplayWriteRemoteSettingView = false;
                        EIPTableViewFactory.IsDisplayWriteRemoteTableView = true;
                    }
                }
            }
            else
            {
                // This covers the remaining mode, general mode, where the result is always the
                // placeholder and the remote registers cannot be edited.
                CanEditReadRemoteReg = CanEditWriteRemoteReg = false;

                if (rwAttribute == RWAttribute.Read)
                {
                    result = ShowInput;
                    EIPTableViewFactory.IsDisplayReadRemoteSettingView = true;
                    EIPTableViewFactory.IsDisplayReadRemoteTableView = false;
                }
                else
                {
                    result = ShowOutput;
                    EIPTableViewFactory.IsDisplayWriteRemoteSettingView = true;
                    EIPTableViewFactory.IsDisplayWriteRemoteTableView = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Each item gets its zero-based position in its RowNumber member through dynamic binding,
        /// so an item type without a settable RowNumber fails at run time. A null list does
        /// nothing. IndexOf returns the first match, so an item that appears twice gets the index
        /// of its first place both times.
        /// </summary>
        public void RefreshRowNumber<T>(ObservableCollection<T> dataList)
        {
            if (dataList != null)
            {
                foreach (T s in dataList)
                {
                    int i = dataList.IndexOf(s);
                    ((dynamic)s).RowNumber = i;
                }
            }
        }

        /// <summary>
        /// The fields are filled in a fixed order, and the method returns false at the first check
        /// that fails. fwBlock is passed by ref, so on false it keeps whatever was already written.
        /// Any exception also returns false. It returns true only after the port index, the last
        /// field, is set.
        /// </summary>
        public bool SWStructToFWStruct(ref DataExTableInfo.EIPInfo.ASData fwBlock, string masterProductName)
        {
            bool result = false;
            try
            {
                var connEds = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
                string connkey = this.ConnKeyDictionary.Where(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).FirstOrDefault().Key;
                
                // The configuration data is written first. If it fails, the method returns before
                // Enable or any other field is touched.
                if (GetConfigData(ref fwBlock.CfgData) == false)
                {
                    return result;
                }
                fwBlock.Enable = Convert.ToUInt16(this.IsDataExEnable);

                IPAddress slaveIpAddress;
                // If the text does not parse, the address becomes zero, which gives four zero
                // bytes. A parsed IPv4 text also gives four bytes.
                if (System.Net.IPAddress.TryParse(this.IPAddress, out slaveIpAddress))
                {
                    fwBlock.IPAddress = slaveIpAddress.GetAddressBytes();
                }
                else
                {
                    slaveIpAddress = new IPAddress(0);
                    fwBlock.IPAddress = slaveIpAddress.GetAddressBytes();
                }

                string strError = string.Empty;
                // The write length text must pass its format check before any output-direction
                // field is written. The read length is checked the same way before the
                // input-direction fields.
                result = CheckWriteLengthTextFormat(WriteLength.ToString(), ref strError);
                if (!result)
                {
                    return result;
                }
                // Each conversion falls back to zero when it throws. For example, an instance of
                // 70000 is above the UInt16 maximum of 65535, so Convert throws OverflowException
                // and o2t_inst becomes 0.
                try
                {
                    fwBlock.o2t_inst = Convert.ToUInt16(OutputInstance);
                }
                catch
                {
                    fwBlock.o2t_inst = (ushort)0;
                }
                try
                {
                    fwBlock.o2t_size = Convert.ToUInt16(WriteLength);
                }
                catch
                {
                    fwBlock.o2t_size = (ushort)0;
                }
                try
                {
                    // SelectedRPI is multiplied by 1000 for the microsecond field, so 10 becomes
                    // 10000. The same value is used for both directions.
                    fwBlock.o2t_rpi_usec = Convert.ToUInt32(SelectedRPI * 1000);
                }
                catch
                {
                    fwBlock.o2t_rpi_usec = 0;
                }
                fwBlock.o2t_run_idle32_used = GetRunIdle(RWAttribute.Write);
                fwBlock.o2t_priority = GetPriority(RWAttribute.Write);
                fwBlock.o2t_owner = GetOwner();

                result = CheckReadLengthTextFormat(ReadLength.ToString(), ref strError);
                if (!result)
                {
                    return result;
                }
                try
                {
                    fwBlock.t2o_inst = Convert.ToUInt16(InputInstance);
                }
                catch
                {
                    fwBlock.t2o_inst = (ushort)0;
                }
                try
                {
                    fwBlock.t2o_size = Convert.ToUInt16(ReadLength);
                }
                catch
                {
                    fwBlock.t2o_size = (ushort)0;
                }
                try
                {
                    fwBlock.t2o_rpi_usec = Convert.ToUInt32(SelectedRPI * 1000);
                }
                catch
                {
                    fwBlock.t2o_rpi_usec = 0;
                }
                fwBlock.t2o_run_idle32_used = GetRunIdle(RWAttribute.Read);
                fwBlock.t2o_cnxn_type = GetMulticastMode();
                fwBlock.t2o_priority = GetPriority(RWAttribute.Read);
                // The input direction copies the owner already computed for the output direction,
                // so both directions always carry the same owner.
                fwBlock.t2o_owner = fwBlock.o2t_owner;


                // The vendor, device type and product code are read from the slave's EDS straight
                // into the block by ref.
                connEds.GetVendor(this.SlaveEdsName, ref fwBlock.Vendor);
                connEds.GetDevType(this.SlaveEdsName, ref fwBlock.Devtype);
                connEds.GetCode(this.SlaveEdsName, ref fwBlock.Code);

                fwBlock.Major = GetMajor();
                fwBlock.Minor = GetMinor();

                try
                {
                    fwBlock.cfg_inst = Convert.ToUInt16(ConfigureInstance);
                }
                catch
                {
                    fwBlock.cfg_inst = (ushort)0;
                }
                fwBlock.cfg_size = GetConfigSize();

                this.GetPortSetting(ref fwBlock.port_used, ref fwBlock.port_port, ref fwBlock.port_addr);

                // Only a failed RPI timeout read stops the method here. The port and trigger calls
                // around it report nothing.
                if (GetRPI_TimeOut(ref fwBlock.RPI_TimeOut) == false)
                {
                    result = false;
                    return result;
                }

                this.GetTriggerMode(ref fwBlock.TriggerMode);

                // FaultState is always written as 0.
                fwBlock.FaultState = 0;
                // The local read register fills the input-direction master fields, and the local
                // write register fills the output-direction ones. FWStructToSWStruct reverses this
                // mapping.
                result = GetMasterDevAndAddress<ushort>(ReadLocalReg, ref fwBlock.t2o_M_Dev, ref fwBlock.t2o_M_inst);
                if (!result)
                {
                    return result;
                }
                result = GetMasterDevAndAddress<ushort>(WriteLocalReg, ref fwBlock.o2t_M_Dev, ref fwBlock.o2t_M_inst);
                if (!result)
                {
                    return result;
                }


                // In tag mode, the consumed tag's variable address overwrites the input-direction
                // master fields written just above. Only the part of the address before the first
                // '.' is used. If there is no variable, the method fails. If the variable has an
                // empty address, a compiler error is added to the error list, the compiler layout
                // is shown, and the method fails.
                if (this.IsTagEnable)
                {
                    Variable variable = this.GetCurVariableEvent?.Invoke(SelectedConsumedTag, VariableTableEnum.TagName);
                    if (variable != null)
                    {
                        if (string.IsNullOrWhiteSpace(variable.Address))
                        {
                            string portName = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_ETHERNET_PORT");
                            string message = UIFrameworkManager.LanguageManager.GetString("NWC_EIP_DatatEx_NeedToCompileByAutoRegister");
                            string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Error, message, title, masterProductName,
                                "", null, null, null, null);
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                            result = false;
                            return result;
                        }
                        
                        string readAddr = variable.Address.Split('.')[0];
                        try
                        {
                            GetMasterDevAndAddress<ushort>(readAddr, ref fwBlock.t2o_M_Dev, ref fwBlock.t2o_M_inst);
                        }
                        catch
                        {
                            result = false;
                            return result;
                        }
                    }
                    else
                    {
                        result = false;
                        return result;
                    }
                }
                else
                {
                    // Outside tag mode, both local register texts are checked against their
                    // register tables. They are passed as copies, so the check cannot change
                    // ReadLocalReg or WriteLocalReg.
                    string errMsg = string.Empty;
                    string readLocalReg = ReadLocalReg;
                    string writeLocalReg = WriteLocalReg;
                    result = CheckMasterTextFormat(RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref readLocalReg, ref errMsg);
                    if (result == false)
                    {
                        return result;
                    }
                    result = CheckMasterTextFormat(RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref writeLocalReg, ref errMsg);
                    if (result == false)
                    {
                        return result;
                    }
                }

                // The label is made exactly 16 characters long. Shorter names are padded with
                // spaces on the right, and longer names keep their last 16 characters. For
                // example, "Drive1" gets 10 spaces added, and a 20-character name loses its first
                // 4.
                string tag = this.SelectedSlaveDeviceName.DisplayName;
                int length = tag.Length;
                if (length < 16)
                {
                    for (int i = 0; i < 16 - length; i++)
                    {
                        tag = tag + " ";
                    }
                }
                else
                {
                    tag = tag.Substring(length - 16);
                }

                fwBlock.LabelName = Encoding.Default.GetBytes(tag);

                fwBlock.RTU_index = this.GetRTU_Index();
                // ConnMode is 1 in tag mode and 0 otherwise. FWStructToSWStruct turns tag mode
                // back on only when it reads 1.
                fwBlock.ConnMode = this.IsTagEnable ? (byte)1 : (byte)0;
                fwBlock.ElectronicKey = (byte)GetElectronicKey();

                // The tag name bytes, or in the other mode the connection path bytes, are copied
                // into the fixed TagName array. Longer input is cut to the array's length, and
                // shorter input leaves the rest of the array as it was. A failed GetTagName stops
                // the method. A failed GetConnectionPath leaves TagName unchanged and conversion
                // continues.
                if (this.IsTagEnable)
                {
                    byte[] bTagNameArray;
                    result = GetTagName(out bTagNameArray);
                    if (result)
                    {
                        int tagNameArrayLen = bTagNameArray?.Length ?? 0;
                        if (tagNameArrayLen > fwBlock.TagName.Length)
                        {
                            System.Buffer.BlockCopy(bTagNameArray, 0, fwBlock.TagName, 0, fwBlock.TagName.Length);
                        }
                        else
                        {
                            System.Buffer.BlockCopy(bTagNameArray, 0, fwBlock.TagName, 0, bTagNameArray.Length);
                        }
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    string strConnPath;
                    if (this.GetConnectionPath(fwBlock.t2o_inst, fwBlock.o2t_inst, fwBlock.cfg_inst, out strConnPath))
                    {
                        byte[] bTagNameArray = System.Text.Encoding.Default.GetBytes(strConnPath);
                        int tagNameArrayLen = bTagNameArray?.Length ?? 0;
                        if (tagNameArrayLen > fwBlock.TagName.Length)
                        {
                            System.Buffer.BlockCopy(bTagNameArray, 0, fwBlock.TagName, 0, fwBlock.TagName.Length);
                        }
                        else
                        {
                            System.Buffer.BlockCopy(bTagNameArray, 0, fwBlock.TagName, 0, bTagNameArray.Length);
                        }
                    }
                }

                fwBlock.TransportType = this.GetTransportType();

                // RTU_Optimize_conn is 1 only for an RTU connection whose EDS vendor value is 799,
                // and 0 for everything else.
                if (IsRTUConn && fwBlock.Vendor == 799)
                {
                    fwBlock.RTU_Optimize_conn = 1;
                }
                else
                {
                    fwBlock.RTU_Optimize_conn = 0;
                }
                fwBlock.MasterSlavePortIndex = fwBlock.SetMasterAndSlaveIndex(0, (byte)this.PortNumber);
                result = true;
            }
            catch
            {
                // Any exception thrown in the steps above ends here with false, and the block
                // keeps the fields already written.
                result = false;
                return result;
            }
            return result;
           
        }

        /// <summary>
        /// The block's fields are copied into the properties in order. It returns false if the
        /// stored master registers are not supported, or if any exception occurs. On false,
        /// properties assigned before that point stay changed.
        /// </summary>
        public bool FWStructToSWStruct(DataExTableInfo.EIPInfo.ASData fwBlock, string masterProductName)
        {
            bool result = false;
            try
            {
                this.IsDataExEnable = Convert.ToBoolean(fwBlock.Enable);

                // The IPAddress constructor accepts only 4-byte or 16-byte arrays. Any other
                // length throws and ends in the catch with false.
                IPAddress entryAddr = new IPAddress(fwBlock.IPAddress);
                this.IPAddress = entryAddr.ToString();
                this.RTUIndex = fwBlock.RTU_index;
                this.SetConnectionKey(fwBlock.o2t_inst, fwBlock.t2o_inst, fwBlock.cfg_inst);
                this.ParserConfigData(fwBlock.CfgData);

                OutputInstance = Convert.ToInt32(fwBlock.o2t_inst);
                WriteLength = Convert.ToUInt32(fwBlock.o2t_size);
                // Integer division drops the sub-millisecond part, so 10500 microseconds becomes
                // an RPI of 10.
                SelectedRPI = Convert.ToUInt32(fwBlock.o2t_rpi_usec / 1000);
                InputInstance = Convert.ToInt32(fwBlock.t2o_inst);
                ReadLength = Convert.ToUInt32(fwBlock.t2o_size);

                // The write direction's run/idle value goes with the output format list, and the
                // read direction's goes with the input list. This matches GetRunIdle in the other
                // conversion.
                SetRunIdle(fwBlock.o2t_run_idle32_used, RWAttribute.Write, OutputTransferFormatList);
                SetRunIdle(fwBlock.t2o_run_idle32_used, RWAttribute.Read, InputTransferFormatList);
                SetMulticastMode(fwBlock.t2o_cnxn_type);
                ConfigureInstance = Convert.ToInt32(fwBlock.cfg_inst);

                SetPortSetting(fwBlock.port_used, fwBlock.port_port, fwBlock.port_addr);
                SetRPI_TimeOut(fwBlock.RPI_TimeOut);
                SetTriggerMode(fwBlock.TriggerMode, new IPAddress(fwBlock.IPAddress).ToString());
                string master = string.Empty;
                string slave = string.Empty;
                // The output-direction register is decoded into master, and the input-direction
                // register into slave. If either is not supported by the current master, a warning
                // is added to the error list and the method returns false. In that case
                // WriteLocalReg and ReadLocalReg are not updated.
                SetMasterDevAndAddress(ref master, fwBlock.o2t_M_Dev, fwBlock.o2t_M_inst);
                SetMasterDevAndAddress(ref slave, fwBlock.t2o_M_Dev, fwBlock.t2o_M_inst);
                if (!(IsCurrentMasterRegisterSupport(master) && IsCurrentMasterRegisterSupport(slave)))
                {
                    string message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_CONNECTION_NOT_SUPPORT_MASTER_REGISTER_TYPE"), SelectedSlaveDeviceName.DisplayName);
                    string commonTitleInfo = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string title = this.GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                    this.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Warning, message, commonTitleInfo, title, "");
                    return result;
                }
                else
                {
                    WriteLocalReg = master;
                    ReadLocalReg = slave;
                }

                // In tag mode, the variable at the decoded read address is looked up, and its name
                // is selected if ConsumedTagList contains it. If the list lacks the name,
                // SelectedConsumedTag becomes null. Tag mode is then turned on and the read length
                // is made read-only.
                if (fwBlock.ConnMode == 1)
                {
                    Variable variable = this.GetCurVariableEvent?.Invoke(slave, VariableTableEnum.Address);
                    if (variable != null)
                    {
                        string selectedtag = this.ConsumedTagList?.FirstOrDefault(item => item == variable.Name);
                        this.SelectedConsumedTag = selectedtag;
                    }

                    this.IsTagEnable = true;
                    this.EIPTableViewFactory.IsReadLengthReadOnly = true;
                }

                SetElectronicKey(fwBlock.ElectronicKey);

                this.SetTransportType(fwBlock.TransportType);
                result = true;
            }
            catch(Exception)
            {
                // An exception anywhere above lands here and returns false, leaving any properties
                // already assigned with their new values.
                return result;
            }
            return result;
        }
        #endregion
    }
}
