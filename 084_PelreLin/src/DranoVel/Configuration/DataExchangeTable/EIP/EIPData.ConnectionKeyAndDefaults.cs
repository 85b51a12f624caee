/*
 * Converts between raw connection values (electronic key code, transport type byte, tag name
 * bytes, connection path, instance numbers) and the selection properties of an EIPData entry, and
 * fills a new entry with its default configuration. The setters turn numeric codes into indices of
 * the option lists and log a warning to the configuration error list when an option is missing or
 * a code is unknown. The getters rebuild bytes or strings from the current selections. Outside
 * general display mode, values come from the slave EDS file through ConnectionEds, keyed by the
 * connection key that ConnKeyDictionary pairs with the selected connection mode. SetDefaultConfig
 * runs the setup steps in a fixed order, and DeepClone copies the entry and re-points its
 * selections into the copy's own lists.
 */
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Xaml;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using IEditableObject = System.ComponentModel.IEditableObject;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData, ICommonData, IEditableObject, ICloneable, INetworkFileInfo
    {













        /// <summary>
        /// 更新電子Key的設定值
        /// </summary>
        /// <param name="value"></param>
        private void SetElectronicKey(ushort value)
        {
            // In general mode the stored code is ignored and the first keying option is always
            // selected; the switch below only applies in other display modes.
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                SelectedElectronicKeyingIndex = 0;
                return;
            }

            // Maps the keying code to the option's position in ElectronicKeyingList: 0 is disable
            // keying, 1 compatible keying and 2 exact match. A missing option leaves
            // SelectedElectronicKeyingIndex unchanged and only logs a warning.
            switch (value)
            {
                case 0:
                    int valueZeroIndex = ElectronicKeyingList.FindIndex(item => item.Value == ElectronicKeying.DISABLE_KEYING);
                    if (valueZeroIndex != -1)
                        SelectedElectronicKeyingIndex = valueZeroIndex;
                    else
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_DISABLE_KEYING_MODE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                    break;

                case 1:
                    int valueOneIndex = ElectronicKeyingList.FindIndex(item => item.Value == ElectronicKeying.COMPATIABLE_KEYING);
                    if (valueOneIndex != -1)
                        SelectedElectronicKeyingIndex = valueOneIndex;
                    else
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_COMPATIABLE_KEYING_MODE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                    break;

                case 2:
                    int valueTwoIndex = ElectronicKeyingList.FindIndex(item => item.Value == ElectronicKeying.EXACT_MATCH);
                    if (valueTwoIndex != -1)
                        SelectedElectronicKeyingIndex = valueTwoIndex;
                    else
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_EXACT_MATCH_MODE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                    break;

                default:
                    // Any other code, for example 3, changes no selection and only logs a warning.
                    ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_FAILED_TO_GET_ELECTRONIC_KEY"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                    break;
            }
        }

        /// <summary>
        /// 取得Tag name
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetTagName(out byte[] value)
        {
            // The result is false with a null array whenever the tag to encode is missing.
            bool success = false;
            value = null;

            try
            {
                // With a DDF device, only a null ProducedTag fails, so an empty string yields an
                // empty array and true. Otherwise SelectedProducedTag must be non-empty.
                if (EIPTableViewFactory.IsDisplayedWithDDFDevice == true)    // 如果是DDF裝置, 那就從隱藏的ProducedTag取得值
                {
                    if (ProducedTag != null)
                    {
                        value = Encoding.Default.GetBytes(ProducedTag);
                        success = true;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(SelectedProducedTag))
                    {
                        value = Encoding.Default.GetBytes(SelectedProducedTag);
                        success = true;
                    }
                }

            }
            catch
            {
                // Any exception while reading or encoding the tag is turned into a false result,
                // and no warning is logged.
                success = false;
            }

            return success;
        }

        /// <summary>
        /// 取得傳輸類型
        /// </summary>
        /// <returns></returns>
        private byte GetTransportType()
        {
            // In general mode, a transport type other than the three handled below leaves the
            // result at 0, the exclusive owner code.
            byte value = 0;
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                // SelectedTransportTypeIndex must be a valid index into TransportTypeList, or the
                // list indexer throws.
                switch (TransportTypeList[SelectedTransportTypeIndex].Value)
                {
                    case TransportType.EXCLUSIVE_OWNER:
                        value = 0x00;
                        break;
                    case TransportType.INPUT_ONLY:
                        value = 0x01;
                        break;
                    case TransportType.LISTEN_ONLY:
                        value = 0x02;
                        break;
                }
            }
            else
            {
                ConnectionEds connectionEds = new ConnectionEds();
                // Reverse lookup in ConnKeyDictionary: the first key whose value equals the
                // current mode name is used. With no match, connKey is null and is passed to
                // ConnectionEds as is.
                string connKey = ConnKeyDictionary.FirstOrDefault((conn) => conn.Value == SelectedConnectionMode.CurConnectionMode).Key;
                uint direction = connectionEds.GetDirection(SlaveEdsName, connKey);
                uint classes = connectionEds.GetClasses(SlaveEdsName, connKey);
                // Direction 1 is replaced by 128 (bit 7) before the class number is added. For
                // example, direction 1 with class 1 gives 0x81, and direction 0 with class 1 gives
                // 0x01.
                if (direction == 1)//ECP连线
                {
                    direction = 128;
                }
                // The cast is unchecked by default, so a sum above 255 wraps instead of throwing.
                value = (byte)(direction + classes);
            }
            return value;
        }

        /// <summary>
        /// 更新傳輸類型的設定值
        /// </summary>
        /// <param name="value"></param>
        private void SetTransportType(ushort value)
        {
            // Only general mode updates the selection; in other modes the value is dropped without
            // a warning, because there the transport type is read from the EDS.
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                switch (value)
                {
                    case 0x00:
                    // 0x81, which GetTransportType builds for direction 1 with class 1, is read
                    // back as exclusive owner, just like 0x00.
                    case 0x81:
                        int value0Index = TransportTypeList.FindIndex(item => item.Value == TransportType.EXCLUSIVE_OWNER);
                        if (value0Index != -1)
                            SelectedTransportTypeIndex = value0Index;
                        else
                            ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_EXCLUSIVE_OWNER_MODE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                        break;

                    case 0x01:
                        int value1Index = TransportTypeList.FindIndex(item => item.Value == TransportType.INPUT_ONLY);
                        if (value1Index != -1)
                            SelectedTransportTypeIndex = value1Index;
                        else
                            ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_INPUT_ONLY_MODE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                        break;

                    case 0x02:
                        int value2Index = TransportTypeList.FindIndex(item => item.Value == TransportType.LISTEN_ONLY);
                        if (value2Index != -1)
                            SelectedTransportTypeIndex = value2Index;
                        else
                            ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_LISTEN_ONLY_MODE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                        break;

                    default:
                        // Any other code, for example 0x82 or 0x03, changes nothing and only logs
                        // a warning.
                        ErrorListManager.AddItem(ErrorListType.Configuration, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_FAILED_TO_GET_TRANSPORT_TYPE"), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), string.Empty, string.Empty);
                        break;
                }
            }
        }

        /// <summary>
        /// 根據Connection Key和Input、Output與Configuration的Instance取得連線路徑(Connection Path)
        /// </summary>
        /// <param name="inputInst"></param>
        /// <param name="outputInst"></param>
        /// <param name="confInst"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool GetConnectionPath(ushort inputInst, ushort outputInst, ushort confInst, out string result)
        {
            // Always returns true; the empty string is the result whenever no path is built from
            // the EDS.
            result = string.Empty;

            // A null SelectedConnectionMode makes the ?. yield null, which counts as empty, so the
            // code below never sees a null mode. Tag mode also gets an empty path.
            if (String.IsNullOrEmpty(SelectedConnectionMode?.ConnectionPath) || (SelectedConnectionMode != null && SelectedConnectionMode.IsTagMode()))
            {
                return true;
            }

            var connectionEds = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
            string connKey = ConnKeyDictionary.FirstOrDefault((conn) => conn.Value == SelectedConnectionMode.CurConnectionMode).Key;
            // The three instance numbers are passed through to ConnectionEds, which builds the
            // path string for the connection key.
            result = connectionEds.GetConnectionPath(SlaveEdsName, connKey, inputInst, outputInst, confInst);

            return true;
        }

        /// <summary>
        /// 根據Input、Output與Configuration的Instance等數值來設定Connection Key和Connection Mode
        /// </summary>
        /// <param name="o2t_inst"></param>
        /// <param name="t2o_inst"></param>
        /// <param name="cfg_inst"></param>
        /// <returns></returns>
        private bool SetConnectionKey(ushort o2t_inst, ushort t2o_inst, ushort cfg_inst)
        {
            bool success = false;

            // General mode succeeds without any lookup. Otherwise success requires the EDS to
            // yield a connection key for the three instance numbers, and on failure the selection
            // is left unchanged.
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                success = true;
            }
            else
            {
                string connKey = string.Empty;
                ConnectionEds connectionEds = new ConnectionEds();

                if (connectionEds.GetConnectionKeyFromInst(SlaveEdsName, o2t_inst, t2o_inst, cfg_inst, ref connKey))
                {
                    string connName = connectionEds.GetConnectionName(SlaveEdsName, connKey);
                    // A name that is not in ConnectionModeList gets a new ConnectionMode with an
                    // empty second argument, so the selection still follows the EDS even when the
                    // list lacks that mode.
                    var matchedMode = ConnectionModeList.FirstOrDefault((conn) => conn.CurConnectionMode == connName);
                    if (matchedMode == null)
                        SelectedConnectionMode = new ConnectionMode(connName, "");
                    else
                        SelectedConnectionMode = matchedMode;

                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// [覆寫方法]
        /// 設定預設組態參數。
        /// 
        /// 因為不同主站傳送的數值會影響如何設定預設值，故採取函式覆寫的方式來因應不同主站的情況。
        /// </summary>
        public override bool SetDefaultConfig(MasterDevInfo masterDevInfo = default(MasterDevInfo))
        {
            // The steps below run in order: later ones read what earlier ones set, such as the
            // connection mode, display mode and data types.
            bool success = false;

            if (GeneralDevice.IsGeneralDevice(SlaveEdsName))
            {
                // A general device gets a fresh GeneralDevice object, which drops any settings
                // held by the previous one.
                GeneralDevice = new GeneralDevice();
            }

            //基本設定
            IsDataExEnable = true;

            success = SetConnectionMode();
            // A failed SetConnectionMode is the only early exit; in that case nothing after it has
            // been reset.
            if (!success)
                return success;

            SetIsRTUConnectionMode(); // 上面CIP端让设置好了连线模式， 方便这里设置

            //原始參數列表
            SetDisplayMode();
            IsTagEnable = false;
            SetTag();
            // The tag lists are replaced with new empty collections, so earlier entries are lost
            // and any views bound to the old instances no longer see these.
            ConsumedTagList = new ObservableCollection<string>();
            ConsumedTagByteLengthList = new Dictionary<string, int>();
            ProducedTagList = new ObservableCollection<string>();

            // 依據從站EDS檔內容設置IO參數;
            SetIOParameter(); // connection的配置   设置后 会与EDS配置产生联系
            // 依据从站EDS检内容设置连接路径;
            SetConnectionPathParameter();
            // 连线配置
            SetConnectionConfigure(masterDevInfo);

            //參數資料設定
            SetParameterData(RWAttribute.Read);
            // Both the read and the write direction are configured the same way.
            SetParameterData(RWAttribute.Write);

            //Slave Stations Infomation
            CheckAndSetMasterDeviceModbusAddress();
            // This result is overwritten below, so the method returns true whenever
            // SetConnectionMode succeeded.
            success = SetSlaveDeviceModbusAddress(this.DeviceDescription);

            SetReadWriteLength(RWAttribute.Read, 0);
            // Both lengths are set with 0 before the virtual rack's module lengths are added to
            // them.
            SetReadWriteLength(RWAttribute.Write, 0);

            //IO Allocation
            if (VirtualRack != null) // 如果是虛擬機架，補上賦值
            {
                // Adds the rack's non-RTU input and output register byte lengths to whatever
                // ReadLength and WriteLength hold after the calls above.
                ReadLength += (uint)VirtualRack?.RegisterInputLengthOfModuleList_NoRTU_InByte;
                WriteLength += (uint)VirtualRack?.RegisterOutputLengthOfModuleList_NoRTU_InByte;
            }
            //datatable不變
            SetReadRegDefaultConfig();
            // Registers are set only after data types and lengths, because the defaults depend on
            // the selected data type.
            SetWriteRegDefaultConfig();

            //加密
            SetTransferFormat();

            //启动监控  添加或删除界面对象或对象属性变化时产生
            SubscribePropertyChangedEvent(this);

            success = true;

            return success;
        }

        /// <summary>
        /// 依據資料Type及從站位址設定寫入暫存器
        /// </summary>
        public override void SetWriteRegDefaultConfig()
        {
            // A local write register already chosen is kept, and only an empty one gets
            // RegisterTables.WriteLocalFirstReg for the selected type. The remote register is
            // always recomputed. Without RegisterTables nothing changes.
            Type selectedWriteDataType = GetSelectedWriteDataType();
            // 执行真正的配置
            if (RegisterTables != null)
            {
                // 页面上没有进行配置的情况下， 判断speedy数据， 进行默认配置， 如果要修改，须给出结论。
                if (String.IsNullOrEmpty(WriteLocalReg))
                    WriteLocalReg = RegisterTables.WriteLocalFirstReg(selectedWriteDataType);
                WriteRemoteReg = GetRemoteRegister(RWAttribute.Write);
            }
        }

        /// <summary>
        /// 依據資料Type及從站位址設定讀取暫存器
        /// </summary>
        public override void SetReadRegDefaultConfig()
        {
            // Works like SetWriteRegDefaultConfig, but for the read direction: an existing
            // ReadLocalReg is kept and ReadRemoteReg is always recomputed.
            Type selectedReadDataType = GetSelectedReadDataType();

            if (RegisterTables != null)
            {
                if (String.IsNullOrEmpty(ReadLocalReg))
                    ReadLocalReg = RegisterTables.ReadLocalFirstReg(selectedReadDataType);
                ReadRemoteReg = GetRemoteRegister(RWAttribute.Read);
            }
        }

        /// <summary>
        /// Copies the entry with Clone, then restores the four register strings and re-selects the
        /// device and connection mode among the copy's own list items.
        /// </summary>
        internal EIPData DeepClone()
        {
            var localReg = this.ReadLocalReg;
            var writeLocalReg= this.WriteLocalReg;
            var readRemoteReg = this.ReadRemoteReg;
            var writeRemoteReg = this.WriteRemoteReg;
            // The registers are saved before Clone and written back afterwards, so the copy keeps
            // the source's values whatever Clone leaves in them.
            var result = Clone() as EIPData;
            result.ReadLocalReg = localReg;
            result.WriteLocalReg = writeLocalReg;
            result.ReadRemoteReg = readRemoteReg;
            result.WriteRemoteReg = writeRemoteReg;
            // The device is matched by DeviceID and the mode by name, so the selections point to
            // items of the copy's lists. With no match a selection becomes null. Both selections
            // must be non-null on the source, or the lambdas throw.
            var device = result.SlaveDeviceNameItemList.FirstOrDefault(item => item.DeviceID == SelectedSlaveDeviceName.DeviceID);
            result.SelectedSlaveDeviceName = device;

            var mode = result.ConnectionModeList.FirstOrDefault(item => item.CurConnectionMode == SelectedConnectionMode.CurConnectionMode);
            result.SelectedConnectionMode = mode;
            // SlaveEdsName is assigned last, after both selections have been set.
            result.SlaveEdsName = SlaveEdsName;
            return result;
        }
    }
}
