/*
 * Validates text typed into the data-exchange editor for one EIPData entry. Each check returns
 * true on success, or false with a localized range message passed back through the ref
 * errorContent. The instance checks also write the parsed number into InputInstance,
 * OutputInstance or ConfigureInstance, and the size check into TmpConfigureSize, so calling them
 * changes state. CheckAllTextFormat runs these checks and the register-table, link, port and
 * length checks in a fixed order and stops at the first failure. The file also turns online status
 * and hex error codes into monitor fields, offers name-matching predicates over Configure entries,
 * and drops its references in ClearData before calling the base.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData
    {
        #region Format Check Methods

        /// <summary>
        /// Empty text passes with no error. In general and third-party modes the text must be
        /// digits only and then fit the row's ByteNumber width of 1, 2, 4 or 8 bytes; every other
        /// display mode accepts anything. A null row, or any other ByteNumber, passes once the
        /// digit check succeeds. Example: "300" on a 1-byte row fails byte.TryParse, so the message
        /// shows the range 0 to 255.
        /// </summary>
        public bool CheckCfgValueTextFormat(string curValue, Configure curSelectedRowData, ref string errorContent)
        {
            var result = false;
            // Every assignment to errorContent below is followed at once by a return, so an
            // exception that lands in the catch returns false without setting errorContent.
            try
            {
                if (string.IsNullOrEmpty(curValue))//如果为空，当用户没有输入时不提示错误，保存的时候会有提示，并且恢复默认值
                {
                    errorContent = null;
                    return true;
                }
                else//对不为空的情况进行检查
                {
                    // The width checks apply only in these two modes; the else branch accepts
                    // everything.
                    if ((DisplayMode == DisplayModeEnum.GENERAL_MODE)
                        || (DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE))
                    {
                        // The digit test runs first, so signs, spaces and decimal points are
                        // rejected with the format message before any range message can appear.
                        if (false == RegexHelper.IsValidValuesOnlyForDigits(curValue))
                        {
                            errorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                            return result;
                        }
                        else
                        {
                            if (curSelectedRowData?.ByteNumber == 1)
                            {
                                // byte.TryParse returns false for values above 255, such as "256",
                                // which sends them to the range message built from byte.MaxValue.
                                if(byte.TryParse(curValue, out byte tmpByte) == false
                                    || tmpByte < 0
                                    || tmpByte > 255)
                                {
                                    // The range text is built from the type's own maximum, so the
                                    // message matches the width that was tested.
                                    ValueRange uintRange = new ValueRange("0", byte.MaxValue.ToString(), System.Globalization.NumberStyles.Integer);
                                    errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + uintRange.ShowValueRangeStyle1();
                                    return result;
                                }
                            }
                            else if (curSelectedRowData?.ByteNumber == 2)
                            {
                                if (ushort.TryParse(curValue, out ushort tmpUShort) == false
                                    || tmpUShort < 0
                                    || tmpUShort > 65535)
                                {
                                    ValueRange uintRange = new ValueRange("0", ushort.MaxValue.ToString(), System.Globalization.NumberStyles.Integer);
                                    errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + uintRange.ShowValueRangeStyle1();
                                    return result;
                                }
                            }
                            else if (curSelectedRowData?.ByteNumber == 4)
                            {
                                if (uint.TryParse(curValue, out uint tmpUint) == false
                                    || tmpUint < 0
                                    || tmpUint > uint.MaxValue)
                                {
                                    ValueRange uintRange = new ValueRange("0", uint.MaxValue.ToString(), System.Globalization.NumberStyles.Integer);
                                    errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + uintRange.ShowValueRangeStyle1();
                                    return result;
                                }
                            }
                            else if ((curSelectedRowData?.ByteNumber == 8))
                            {
                                // ulong.TryParse rejects values above 18446744073709551615, the
                                // largest value an 8-byte row can hold.
                                if (ulong.TryParse(curValue, out ulong tmpUlong) == false
                                        || tmpUlong < 0
                                        || tmpUlong > ulong.MaxValue)//范围从小到大进行检查
                                {
                                    ValueRange uintRange = new ValueRange("0", ulong.MaxValue.ToString(), System.Globalization.NumberStyles.Integer);
                                    errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + uintRange.ShowValueRangeStyle1();
                                    return result;
                                }
                            }
                        }
                    }
                    else//EDS文件模式，数据输入的Box只有一些简单的格式，不需要对以下的值进行检查
                    {
                        errorContent = null;
                        return true;
                    }

                }
            }
            catch (Exception)
            {
                return result;
            }

            // Reached when the digits fit the row's width, or when the row's ByteNumber matches
            // none of the four widths.
            errorContent = null;
            return true;
        }

        /// <summary>
        /// Outside general mode it returns true and leaves both errorContent and InputInstance
        /// untouched. In general mode it first stores the parsed number into InputInstance, then
        /// rejects empty text, integers outside InputInstanceValueRange, and text that is not an
        /// int, all with the same range message. Example: if the range were 1 to 100, "0" would be
        /// stored as 0 and then fail the lower-bound test.
        /// </summary>
        public bool CheckInputInstanceTextFormat(string curValue, ref string errorContent)
        {
            var result = false;
            if (DisplayMode != DisplayModeEnum.GENERAL_MODE)//只有在通用设备时进行输入的探测
            {
                return true;
            }
            else
            {
                // A failed parse still assigns 0 to InputInstance, and the store happens even for
                // input that is rejected below.
                int.TryParse(curValue, out var parsedInstance);
                InputInstance = parsedInstance;
            }
            // 检查步骤：
            // 1、检查用户输入
            if (string.IsNullOrEmpty(curValue))
            {
                // Empty text gets the range message rather than a separate "required" message.
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + InputInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            // The upper bound is compared as decimal. Text that does not parse skips this branch
            // and is caught by the next test.
            if (int.TryParse(curValue, out var tmpValue)
                && ((tmpValue < InputInstanceValueRange.LowerBound)
                || (tmpValue > (decimal)InputInstanceValueRange.UpperBound)))//对输入的值进行范围检查
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + InputInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            else if(!int.TryParse(curValue, out tmpValue))//无法对输入的值进行范围检查
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + InputInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }

            errorContent = null;
            return true;
        }

        /// <summary>
        /// Works like CheckInputInstanceTextFormat, but against OutputInstanceValueRange, and it
        /// writes the parsed value, or 0, into OutputInstance.
        /// </summary>
        public bool CheckOutputInstanceTextFormat(string curValue, ref string errorContent)
        {
            var result = false;
            if (DisplayMode != DisplayModeEnum.GENERAL_MODE)//只有在通用设备时进行输入的探测
            {
                return true;
            }
            else
            {
                int.TryParse(curValue, out var parsedInstance);
                OutputInstance = parsedInstance;
            }
            // 检查步骤：
            // 1、检查用户输入
            if (string.IsNullOrEmpty(curValue))
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + OutputInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            // Same two-step test as for the input instance: out-of-range integers fail here, and
            // unparsable text fails in the next branch.
            if (int.TryParse(curValue, out var tmpValue)
                && ((tmpValue < OutputInstanceValueRange.LowerBound)
                || (tmpValue > (decimal)OutputInstanceValueRange.UpperBound)))//对输入的值进行范围检查
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + OutputInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            else if (!int.TryParse(curValue, out tmpValue))//无法对输入的值进行范围检查
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + OutputInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            errorContent = null;
            return true;
        }

        /// <summary>
        /// Works like CheckInputInstanceTextFormat, but against ConfigureInstanceValueRange, and it
        /// writes the parsed value, or 0, into ConfigureInstance.
        /// </summary>
        public bool CheckConfigureInstanceTextFormat(string curValue, ref string errorContent)
        {
            var result = false;
            if (DisplayMode != DisplayModeEnum.GENERAL_MODE)//只有在通用设备时进行输入的探测
            {
                return true;
            }
            else
            {
                int.TryParse(curValue, out var parsedInstance);
                ConfigureInstance = parsedInstance;
            }
            // 检查步骤：
            // 1、检查用户输入
            if (string.IsNullOrEmpty(curValue))
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + ConfigureInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            // The bounds come from ConfigureInstanceValueRange, with the upper bound compared as
            // decimal.
            if (int.TryParse(curValue, out var tmpValue)
                && ((tmpValue < ConfigureInstanceValueRange.LowerBound)
                || (tmpValue > (decimal)ConfigureInstanceValueRange.UpperBound)))//对输入的值进行范围检查
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + ConfigureInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }
            else if (!int.TryParse(curValue, out tmpValue))//无法对输入的值进行范围检查
            {
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + ConfigureInstanceValueRange.ShowValueRangeStyle1();
                return result;
            }

            errorContent = null;
            return true;
        }

        /// <summary>
        /// Outside general mode it returns true and leaves errorContent untouched. In general mode
        /// it stores the number in TmpConfigureSize, sets the range message up front, and clears it
        /// only when the text parses as an int within the bounds.
        /// </summary>
        public bool CheckConfigureSizeTextFormat(string curValue, ref string errorContent)
        {
            var result = false;
            if (DisplayMode == DisplayModeEnum.GENERAL_MODE)//只有在通用设备时进行输入的探测;如果不在通用设备模式时，显示实体的值即可
            {

                var lowerBound = this.ConfigureSizeValueRange?.LowerBound ?? 0;
                var upperBound = this.ConfigureSizeValueRange?.UpperBound ?? 0;

                try
                {
                    // Convert.ToInt32 throws on text such as "abc" or on values beyond int range;
                    // the catch stores 0 instead.
                    TmpConfigureSize = Convert.ToInt32(curValue);
                }
                catch (Exception)
                {
                    TmpConfigureSize = 0;
                }

                // Setting the message before the tests lets each rejection return without
                // assigning it again.
                errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE") + ConfigureSizeValueRange.ShowValueRangeStyle1();
                // 检查步骤：
                // 1、检查用户输入
                if (string.IsNullOrEmpty(curValue))
                {
                    return result;
                }
                if (int.TryParse(curValue, out var tmpValue)
                    && ((tmpValue < lowerBound)
                        || (tmpValue > (decimal)upperBound)))//对输入的值进行范围检查;此处会自动将curValue的首字符0过滤掉进行检查
                {
                    return result;
                }
                else if (!int.TryParse(curValue, out tmpValue))//无法对输入的值进行范围检查
                {
                    return result;
                }

                // Only input that passed every test reaches this line and clears the message.
                errorContent = null;
            }

            return true;
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Checks the whole entry from its current property values, turned back into text, and
        /// returns false at the first failing check. In register mode it checks the read local and
        /// remote tables first. The write tables are checked in every mode, followed by the input,
        /// output and configure instances, link address, port number, configure size, and read and
        /// write lengths. tmpCheckErrorInfo gathers messages but is local, so callers get only the
        /// bool.
        /// </summary>
        public bool CheckAllTextFormat()
        {
            var retVal = false;
            var tmpCheckErrorInfo = string.Empty;

            #region 检测所有字符格式是否合法

            // Local and remote read content is checked only for read commands, and either failing
            // rejects the entry.
            if(this.OperationMode == OperationModeEnum.REGISTER_MODE)//读命令执行才会检查本地和远程实例
            {
                //检查本地内容
                var readLocalContent = this.ReadLocalContent.ToString();
                // ReadLocalContent is passed by ref through a local string copy, so any change the
                // check makes to that text does not reach the property.
                var retReadLocal = CheckMasterTextFormat(this.RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref readLocalContent, ref tmpCheckErrorInfo);
                //检查远程内容
                var readRemoteContent = this.ReadRemoteContent.ToString();
                var retReadRemote = CheckSlaveTextFormat(this.RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref readRemoteContent, ref tmpCheckErrorInfo);
                // Both read checks run before this test, so each one is evaluated even when the
                // first fails.
                if ((retReadLocal == false)
                        || (retReadRemote == false))
                {
                    return retVal;
                }
            }

            //检查写命令的本地内容
            var writeLocalContent = this.WriteLocalReg.ToString();
            // The write tables are checked whatever the OperationMode.
            var retWriteLocal = CheckMasterTextFormat(this.RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref writeLocalContent, ref tmpCheckErrorInfo);
            //检查写命令的远程内容
            var writeRemoteContent = this.WriteRemoteReg.ToString();
            var retWriteRemote = CheckSlaveTextFormat(this.RegisterTables.WriteRemoteRegTableList, RWAttribute.Write, ref writeRemoteContent, ref tmpCheckErrorInfo);

            // As with the read pair, both write checks have already run before either result is
            // tested.
            if ((retWriteLocal == false)
                    || (retWriteRemote == false))
            {
                return retVal;
            }

            // The stored ints are passed as text, so empty input cannot occur here. The instance
            // checks also reassign InputInstance and its siblings, which stores the same values
            // again.
            if (CheckInputInstanceTextFormat(this.InputInstance.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }
            if (CheckOutputInstanceTextFormat(this.OutputInstance.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }

            if (CheckConfigureInstanceTextFormat(this.ConfigureInstance.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }

            // The remaining checks follow the same pattern, each turning the current property back
            // into text.
            if (CheckLinkAddressTextFormat(LinkAddress.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }

            if (CheckPortNumberTextFormat(PortNumber.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }

            // In general mode this also overwrites TmpConfigureSize with the current
            // ConfigureSize.
            if (CheckConfigureSizeTextFormat(ConfigureSize.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }

            if (CheckReadLengthTextFormat(ReadLength.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }

            if (CheckWriteLengthTextFormat(WriteLength.ToString(), ref tmpCheckErrorInfo) == false)
            {
                return retVal = false;
            }
            retVal =true;
            #endregion


            return retVal;
        }
        
        /// <summary>
        /// Turns a status string and a hex error code into MonitorStatus, MonitorStatusText and
        /// MonitorErrorDescription. An empty status gives the NONE look. A status that parses as
        /// true is shown as FAIL, with an error description. Any other status, including "false" or
        /// text that does not parse, is shown as OK with no description.
        /// </summary>
        public override void UpdateMonitorData(string status, string errorCode)
        {
			#region 设备在线状态为false，则更新显示状态无需判定错误码

			// bool.TryParse ignores case and leaves onlineStatus false for text such as "1" or
			// "yes".
			bool.TryParse(status, out bool onlineStatus);

            // A null or empty status is handled before the online test, so it never reaches the OK
            // or FAIL branches.
            if (string.IsNullOrEmpty(status))
            {
                var statusConverter = OnlineStatus.NONE;
                OnlineStatusColorConverter.Converter(statusConverter, errorCode, out string statusMsg, out string statusColor);
                MonitorStatus = statusColor;
                MonitorStatusText = statusMsg;
                MonitorErrorDescription = string.Empty;
                return;
            }
            // Both early branches clear MonitorErrorDescription, so a description left by an
            // earlier FAIL update does not remain on screen.
            if (!onlineStatus)
            {
                var statusConverter = OnlineStatus.OK;
                OnlineStatusColorConverter.Converter(statusConverter, errorCode, out string statusMsg, out string statusColor);
                MonitorStatus = statusColor;
                MonitorStatusText = statusMsg;
                MonitorErrorDescription = string.Empty;
                return;
            }

            #endregion

            // The colour and text are set before the code is decoded, so they update even when
            // decoding fails below.
            const OnlineStatus statusConverter_Fail = OnlineStatus.FAIL;
            OnlineStatusColorConverter.Converter(statusConverter_Fail, errorCode, out string statusMsg_Fail, out string statusColor_Fail);
			
			MonitorStatus = statusColor_Fail;
			MonitorStatusText = statusMsg_Fail;
            var errorDescription=string.Empty;

            try
            {
                // errorCode is read as hex without a prefix; for example, "31C" gives 0x31C, which
                // is 796. A null, empty or non-hex code throws and is handled in the catch.
                var code = Int32.Parse(errorCode, System.Globalization.NumberStyles.HexNumber);

                ErrorCode.GetEIPOnlineErrorDescription(code, out errorDescription);
                // Code 0x31C gets a replacement message when SlaveProductType contains "SCM",
                // overriding the description looked up just above.
                if (code == 0x31C && SlaveProductType.Contains("SCM"))
                {
                    errorDescription = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCM_MISMATCH");
                }
            }
            catch (Exception)
            {
                // The raw code is shown with a "0x" prefix; a null code produces just "0x".
                errorDescription = "0x" + errorCode;
            }

            MonitorErrorDescription = errorDescription;

        }

        /// <summary>
        /// IPAddress takes a copy of newValue. string.Copy throws ArgumentNullException when
        /// newValue is null.
        /// </summary>
        public void UpdataIPAddress(string oldValue, string newValue)
        {
            IPAddress = string.Copy(newValue);
        }

		#endregion

		#region Find Temp Data Info Helper

		/// <summary>
		/// Matches a Configure whose CfgName contains "Device", "Input" and "Index" in any order
		/// and any case, such as "DeviceInputIndex" or "index_input_device". A null configure turns
		/// each comparison into null &gt;= 0, which is false, so it returns false; a null CfgName
		/// throws.
		/// </summary>
		public static bool IsFindDeviceInputIndexPredicate(Configure configure)
		{
            return configure?.CfgName.IndexOf("Device", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Input", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Index", StringComparison.OrdinalIgnoreCase) >= 0;
        }
		
		/// <summary>
		/// Same test as the input-index predicate, with "Output" in place of "Input".
		/// </summary>
		public static bool IsFindDeviceOutputIndexPredicate(Configure configure)
		{
            return configure?.CfgName.IndexOf("Device", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Output", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Index", StringComparison.OrdinalIgnoreCase) >= 0;
        }
		
		/// <summary>
		/// The quantity predicates use the same substring test, with "Quantity" as the third word.
		/// </summary>
		public static bool IsFindDeviceInputQuantityPredicate(Configure configure)
		{
            return configure?.CfgName.IndexOf("Device", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Input", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Quantity", StringComparison.OrdinalIgnoreCase) >= 0;
        }
		
		public static bool IsFindDeviceOutputQuantityPredicate(Configure configure)
		{
            return configure?.CfgName.IndexOf("Device", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Output", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Quantity", StringComparison.OrdinalIgnoreCase) >= 0;
        }

		/// <summary>
		/// The type predicates use the same substring test, with "Type" as the third word.
		/// </summary>
		public static bool IsFindDeviceInputTypePredicate(Configure configure)
		{
            return configure?.CfgName.IndexOf("Device", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Input", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Type", StringComparison.OrdinalIgnoreCase) >= 0;
        }
		
		public static bool IsFindDeviceOutputTypePredicate(Configure configure)
		{
            return configure?.CfgName.IndexOf("Device", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Output", StringComparison.OrdinalIgnoreCase) >= 0
                && configure?.CfgName.IndexOf("Type", StringComparison.OrdinalIgnoreCase) >= 0;
        }

		#endregion

        /// <summary>
        /// Clear data，reference NET
        /// </summary>
        public void ClearData()
        {
            // Each collection is emptied before its reference is dropped, so any other holder of
            // the same collection instance also sees it empty.
            UnsubscribePropertyChangedEvent( this);
            this.Backup = null;
            this.SlaveEdsName = null;

            this.ConnKeyDictionary?.Clear();
            this.ConnKeyDictionary = null;

            this.ConnKeyHasEditedDictionary?.Clear();
            this.ConnKeyHasEditedDictionary = null;

            this.ControllerModule = null;

            this.VirtualRack = null;

            this.ReadParaDataList?.Clear();
            this.ReadParaDataList = null;

            this.WriteParaDataList?.Clear();
            this.WriteParaDataList = null;

            this.ReadSelectParameter = null;

            this.WriteSelectParameter = null;

            this.TmpSelectedConnectionMode = null;

            this.GeneralDevice = null;

            this.PortNumberValueRange = null;

            this.LinkAddressValueRange = null;

            this.IPAddress = null;

            // ProducedTag is reset to an empty string rather than null.
            this.ProducedTag = "";

            this.EIPTableViewFactory = null;

            this.ConsumedTagList?.Clear();
            this.ConsumedTagList = null;

            this.ConsumedTagByteLengthList?.Clear();
            this.ConsumedTagByteLengthList = null;

            this.SelectedConsumedTag = null;

            this.ProducedTagList?.Clear();
            this.ProducedTagList = null;

            this.SelectedProducedTag = null;

            this.ConnectionModeList?.Clear();
            this.ConnectionModeList = null;

            this.SelectedConnectionMode = null;

            this.MulticastList?.Clear();
            this.MulticastList = null;

            this.TimeOutList?.Clear();
            this.TimeOutList = null;

            this.SelectedTimeOut = null;

            this.TriggerModeList?.Clear();
            this.TriggerModeList = null;

            this.ElectronicKeyingList?.Clear();
            this.ElectronicKeyingList = null;

            this.TransportTypeList?.Clear();
            this.TransportTypeList = null;

            this.RPITitle = null;

            this.InputInstanceTitle = null;

            this.OutputInstanceTitle = null;

            this.ConfigureInstanceTitle = null;

            // PortSegementEnableList is emptied, but its reference is kept.
            this.PortSegementEnableList?.Clear();

            this.PortNumberTitle = null;

            this.LinkAddressTitle = null;

            this.GeneralDevice?.CfgDataTypeItemList?.Clear();

            this.ConfigDataList?.Clear();
            this.ConfigDataList = null;

            this.InputTransferFormatList?.Clear();
            this.InputTransferFormatList = null;

            this.OutputTransferFormatList?.Clear();
            this.OutputTransferFormatList = null;

            // The base ClearData runs last, after this class's own fields are released.
            base.ClearData();
        }
    }
}
