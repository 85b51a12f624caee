/*
 * Validates the rows of a position plan table and collects localized error messages for each bad
 * field. TryDataValid walks the four row lists of a PositionItemManager. It passes each
 * single-axis row, or each consecutive pair of two-axis rows, to the matching mode checker. Each
 * checker runs numeric range predicates and device predicates that resolve symbol strings through
 * GlobalVarManager or, failing that, through AddressManager. Every failed predicate adds an
 * ErrorMessage tagged with row, column, group index and a localized label; a checker with no
 * failures returns true and a null list. The class has no fields, so its methods can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Programming.Address;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// PositionPlan 編輯檢查
    /// </summary>
    public class PositionPlanTableChecker
    {
        /// <summary>
        /// 是否超出輸出範圍
        /// </summary>
        /// <param name="outputMode">Observable</param>
        /// <returns></returns>
        public static Boolean IsOutputIllegal(OutputMode outputMode)
        {
            //如果是NoneOutput 則回傳Error
            if (outputMode == OutputMode.NoneOutput)
            {
                // NoneOutput is the only OutputMode this reports. The pair checkers call it once
                // for the X axis and once for the Y axis of a two-axis row and add an error for
                // whichever returns true.
                return true;
            }

            // Every other output mode passes, so a newly added OutputMode value is accepted here
            // without any change.
            return false;
        }

        /// <summary>
        /// 是否超出物件速度範圍
        /// </summary>
        /// <param name="position">位置資訊</param>
        /// <returns></returns>
        public static Boolean IsPositionIllegal(int axis, string position, ref string newValue, PositionPlanTableManager positionPlanTableManager)
        {
           
            // Round-trips a user-unit position string through the manager: first to a pulse
            // string, then back to user units. pulse starts empty and is filled by the first
            // conversion through its ref argument.
            string pulse = string.Empty;
            // userValue starts as the caller's newValue, so if the second conversion leaves its
            // ref argument untouched, newValue comes back unchanged.
            string userValue = newValue;
            //roundup use user unit table float
            positionPlanTableManager.GetPulseValueTransferFormUserUnit(axis, position, ref pulse);
            // Converts the pulse text back to user units through the same axis unit table, so the
            // result reflects what that axis can actually express in pulses.
            positionPlanTableManager.GetUserUnitTranferFormPulseValue(axis, pulse, ref userValue);

            // newValue is overwritten with the round-tripped text whatever the outcome, so the
            // caller gets the converted value even when the method returns false and can show it
            // in place of the typed one.
            newValue = userValue;

            //與原始值不相同，因為轉換過程有換算精度會被無條件進位
            if (position != userValue)
            {
                // Returns false when the round trip changed the text. This is a plain string
                // comparison, so any formatting difference in the converted text, and not only a
                // numeric change, produces false.
                return false;
            }
            else
            {
                // Returns true when the converted text matches position character for character,
                // meaning the input survives conversion to pulses and back.
                return true;
            }
        }

        /// <summary>
        /// 是否超出是否為MC1.48
        /// </summary>
        /// <param name="position">位置資訊</param>
        /// <returns></returns>
        public static Boolean IsAxisIniStatus(int axis, PositionPlanTableManager positionPlanTableManager)
        {

            // Reads the axis entry by index, so axis must be a valid index into AxisDefineList. A
            // disabled axis counts as being in its initial state at once, before its pulse and
            // user-value settings are looked at.
            if (positionPlanTableManager.AxisUnitItem.AxisDefineList[axis].IsEnable == false)    //BeforceUpdate
                return true;
            else
            {
                // For an enabled axis, the initial state needs both settings equal to 1:
                // PLCActPulseNum here and UserInputVal on the next test.
                if (positionPlanTableManager.AxisUnitItem.AxisDefineList[axis].PLCActPulseNum == 1)
                {
                    // Example: PLCActPulseNum 1 with UserInputVal 1 returns true. PLCActPulseNum 1
                    // with UserInputVal 10, or PLCActPulseNum 2 with anything, falls through to
                    // false.
                    if (positionPlanTableManager.AxisUnitItem.AxisDefineList[axis].UserInputVal == 1)
                        return true;
                }
            }

            // Reached by an enabled axis whose pulse count or user input value is not 1.
            return false;
        }
        /// <summary>
        /// 是否有實際的變數
        /// </summary>
        /// <param name="symbol">Variable</param>
        /// <param name="GLobalVarManager">GlobalVarManager</param>
        /// <param name="AddressManager">AddressManager</param>
        /// <returns></returns>
        public static Boolean IsObjectSymbolDeviceIllegal(string symbol, GlobalVarManager GlobalVarManager, AddressManager AddressManager)
        {
            // A null symbol is accepted; false means no error to callers. Only this overload
            // guards against null. The overload with the out Variable, which the mode checkers
            // use, dereferences symbol at once.
            if (symbol == null)
                return false;

            // Placeholder only. TryGetVariableByName assigns register through its out parameter
            // before any check reads it, so this object is never the one examined below.
            Variable register = new Variable(string.Empty, null, VarScope.Bridge);

            // Case-insensitive prefix test on three two-letter forms: "dx100" and "DX100" both
            // match. ToUpper is evaluated separately for each of the three tests and uses the
            // current culture.
            if (symbol.ToUpper().StartsWith("DX") || symbol.ToUpper().StartsWith("DY") || symbol.ToUpper().StartsWith("ST"))
            {
                // Drops only the first character: "DX100" becomes "X100", "DY5" becomes "Y5" and
                // "ST3" becomes "T3". The shortened text is used for both the variable lookup and
                // the raw address test.
                symbol = symbol.Substring(1);
            }

            //利用找變數(先存找到的值)
            if (GlobalVarManager.TryGetVariableByName(symbol, out register))
            {
                //是否有Address
                if (register.Address != string.Empty)
                {
                    // A found variable passes when its address starts with d or D, contains no
                    // dot, and its data type text is exactly "DWORD". Example: address "D100"
                    // typed DWORD returns false, while "D100.1", or a WORD type, falls through to
                    // true. DataType is compared through ToString, so the match depends on that
                    // text exactly.
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DWORD")
                    {
                        // false means accepted. The mode checkers add an error only when this
                        // method returns true.
                        return false; //顯示錯誤
                    }
                    else if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DINT")
                    {
                        // DINT is the second accepted data type for a plain D address. A variable
                        // with an empty address, or with any other type, drops to the final return
                        // true.
                        return false; //顯示錯誤
                    }
                }
            }
            else//找不到變數用Address再找一次
            {
                // No variable has that name, so the shortened symbol is tried as a raw device
                // address instead.
                if (AddressManager.IsValidAddress(symbol))
                {
                    // A valid raw address passes only as a D device without a dot: "D200" is
                    // accepted, while "M10" or "D200.3" returns true. No data type is checked on
                    // this path, because there is no variable whose type could be read.
                    if (symbol.Substring(0, 1).ToLower() == "d" && symbol.IndexOf(".") == -1)
                    {
                        // Accepted raw D address.
                        return false;
                    }
                }

            }
            // true is the error result. Unknown names, invalid addresses, found variables with an
            // empty address, non-D devices, dotted D addresses and D variables of other types all
            // end here.
            return true;
        }

        /// <summary>
        /// 是否有實際的變數
        /// </summary>
        /// <param name="symbol">Variable</param>
        /// <param name="GLobalVarManager">GlobalVarManager</param>
        /// <param name="AddressManager">AddressManager</param>
        /// <returns></returns>
        public static Boolean IsObjectSymbolDeviceIllegal(string symbol, GlobalVarManager GlobalVarManager, AddressManager AddressManager, out Variable register)
        {
            // Same rule as the three-argument overload, except the looked-up variable is handed
            // back so the caller can choose its message. This default object is replaced by the
            // out argument of TryGetVariableByName whenever execution gets past the prefix test.
            register = new Variable(string.Empty, null, VarScope.Bridge);
            // symbol must not be null, because it is dereferenced here before any lookup. The mode
            // checkers pass GoalPositionString, GoalVelocityString or TangentialVelocityString
            // straight in.
            if (symbol.ToUpper().StartsWith("DX") || symbol.ToUpper().StartsWith("DY") || symbol.ToUpper().StartsWith("ST"))
            {
                // Example: "ST12" is looked up as "T12", and "DY3" as "Y3".
                symbol = symbol.Substring(1);
            }

            //利用找變數(先存找到的值)
            if (GlobalVarManager.TryGetVariableByName(symbol, out register))
            {
                //是否有Address
                if (register.Address != string.Empty)
                {
                    // When the name resolves, register holds that variable, so a caller that gets
                    // true sees a non-null DataType and shows the data-type message instead of the
                    // unknown-variable one.
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DWORD")
                    {
                        // Accepted: a plain D address typed DWORD.
                        return false; //顯示錯誤
                    }
                    else if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DINT")
                    {
                        // Accepted: a plain D address typed DINT. These are the two double-word
                        // types of IEC 61131-3; the time-field check below accepts the single-word
                        // WORD and INT instead.
                        return false; //顯示錯誤
                    }
                }
            }
            else//找不到變數用Address再找一次
            {
                // On this path register keeps whatever TryGetVariableByName wrote on failure. The
                // callers test it, and its DataType, for null before using it.
                if (AddressManager.IsValidAddress(symbol))
                {
                    // Same raw address rule as the other overload: first character d or D and no
                    // dot anywhere.
                    if (symbol.Substring(0, 1).ToLower() == "d" && symbol.IndexOf(".") == -1)
                    {
                        // Accepted raw D address.
                        return false;
                    }
                }
            }
            // Error result with register still set, so a found variable of the wrong type leads
            // the caller to the data-type message.
            return true;
        }

        /// <summary>
        /// 是否有實際的變數
        /// </summary>
        /// <param name="symbol">Variable</param>
        /// <param name="GLobalVarManager">GlobalVarManager</param>
        /// <param name="AddressManager">AddressManager</param>
        /// <returns></returns>
        public static Boolean IsAccDecTimeDeviceIllegal(string symbol, GlobalVarManager GlobalVarManager, AddressManager AddressManager)
        {
            // Placeholder that the out argument of TryGetVariableByName replaces. This method
            // follows the same steps as IsObjectSymbolDeviceIllegal, but the accepted data types
            // are WORD and INT.
            Variable register = new Variable(string.Empty, null, VarScope.Bridge);

            // This overload has no null test, so symbol must be non-null. The same three prefixes
            // are recognised as in the position and speed device checks.
            if (symbol.ToUpper().StartsWith("DX") || symbol.ToUpper().StartsWith("DY") || symbol.ToUpper().StartsWith("ST"))
            {
                // Example: "DX7" is looked up as "X7".
                symbol = symbol.Substring(1);
            }

            //利用找變數(先存找到的值)
            if (GlobalVarManager.TryGetVariableByName(symbol, out register))
            {
                //是否有Address
                if (register.Address != string.Empty)
                {
                    // A found variable passes when it sits on a D address without a dot and its
                    // type text is "WORD". For example, "D300" typed WORD returns false.
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "WORD")
                    {
                        // false is the accepted result.
                        return false; //顯示錯誤
                    }
                    else if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "INT")
                    {
                        // INT is the other accepted type. A DWORD or DINT variable on a D address
                        // falls through to true.
                        return false; //顯示錯誤
                    }
                }
            }
            else//找不到變數用Address再找一次
            {
                // The name was not found, so the shortened symbol is treated as an address.
                if (AddressManager.IsValidAddress(symbol))
                {
                    // A raw D address without a dot is accepted with no type check, since there is
                    // no variable whose type could be read.
                    if (symbol.Substring(0, 1).ToLower() == "d" && symbol.IndexOf(".") == -1)
                    {
                        // Accepted raw address.
                        return false;
                    }
                }
            }
            // Error result for everything else, including found variables with an empty address.
            return true;
        }

        /// <summary>
        /// 是否有實際的變數
        /// </summary>
        /// <param name="symbol">Variable</param>
        /// <param name="GLobalVarManager">GlobalVarManager</param>
        /// <param name="AddressManager">AddressManager</param>
        /// <returns></returns>
        public static Boolean IsAccDecTimeDeviceIllegal(string symbol, GlobalVarManager GlobalVarManager, AddressManager AddressManager, out Variable register)
        {
            // Version used by the mode checkers. It returns the looked-up variable so the caller
            // can tell an unknown name from a known variable of the wrong type.
            register = new Variable(string.Empty, null, VarScope.Bridge);
            // symbol must be non-null here too. AccelerationTimeString, DecelerationTimeString and
            // AccelerationDecelerationTimeString are passed straight in.
            if (symbol.ToUpper().StartsWith("DX") || symbol.ToUpper().StartsWith("DY") || symbol.ToUpper().StartsWith("ST"))
            {
                // Removes the first character, as in the other device checks: "DY10" becomes
                // "Y10".
                symbol = symbol.Substring(1);
            }

            //利用找變數(先存找到的值)
            if (GlobalVarManager.TryGetVariableByName(symbol, out register))
            {
                //是否有Address
                if (register.Address != string.Empty)
                {
                    // WORD on a plain D address is accepted. Example: "D40" typed WORD gives
                    // false.
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "WORD")
                    {
                        // Accepted.
                        return false; //顯示錯誤
                    }
                    else if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "INT")
                    {
                        // Accepted: INT on a plain D address.
                        return false; //顯示錯誤
                    }
                }
            }
            else//找不到變數用Address再找一次
            {
                // Unknown name, so the shortened symbol must itself be a valid address.
                if (AddressManager.IsValidAddress(symbol))
                {
                    // Same D-without-dot rule as the other raw address paths.
                    if (symbol.Substring(0, 1).ToLower() == "d" && symbol.IndexOf(".") == -1)
                    {
                        // Accepted raw address.
                        return false;
                    }
                }
            }
            // Error result. register may hold a found variable of the wrong type, or whatever a
            // failed lookup left in it.
            return true;
        }

        /// <summary>
        /// 軸使用號碼是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsAxisSetIllegal(int value)
        {
            //超出Range
            if (value > 65535)
            {
                // Only the upper bound is tested. 65536 is reported and 65535 passes, and zero or
                // negative values pass as well.
                return true;
            }
            // Within the checked bound.
            return false;
        }

        /// <summary>
        /// 目標速度是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsObjVelIllegal(int value)
        {
            //不能大於4,000,000 或小於0
            if (value > 4000000 || value < 0)
            {
                // Inclusive bounds: 0 and 4,000,000 pass, while -1 and 4,000,001 are reported. The
                // mode checkers use this for target speed and, in arc rows, for tangential speed.
                return true;
            }
            // In range.
            return false;
        }

        /// <summary>
        /// 偏壓速度是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsStopVelIllegal(int value)
        {
            //不能大於30000 或小於0
            if (value > 30000 || value < 0)
            {
                // Bias speed range is 0 to 30000 inclusive. In this class it is applied to
                // InitialVelocity of single-axis point rows.
                return true;
            }
            // In range.
            return false;
        }

        /// <summary>
        /// 加速時間是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsAccTimeIllegal(int value)
        {
            //不能大於30000 或小於0
            if (value > 30000 || value < 0)
            {
                // Acceleration time range is 0 to 30000 inclusive, so 30000 passes and 30001 is
                // reported. This checks only the numeric field; the device string for the same
                // column is checked separately by IsAccDecTimeDeviceIllegal.
                return true;
            }
            // In range.
            return false;
        }

        /// <summary>
        /// 減速時間是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsDecTimeIllegal(int value)
        {
            //不能大於30000 或小於0
            if (value > 30000 || value < 0)
            {
                // Same 0 to 30000 bound, applied to the deceleration time of single-axis point
                // rows.
                return true;
            }
            // In range.
            return false;
        }

        /// <summary>
        /// 加 減速時間是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsAccDecTimeIllegal(int value)
        {
            //不能大於30000 或小於0
            if (value > 30000 || value < 0)
            {
                // Combined acceleration/deceleration time, 0 to 30000 inclusive. It is used by the
                // multi-section and two-axis linear checkers.
                return true;
            }
            // In range.
            return false;
        }

        /// <summary>
        /// 插入濾波時間是否超出Range
        /// </summary>
        /// <param name="tStr"></param>
        /// <returns></returns>
        public static Boolean IsExeCondiIllegal(string tStr, AddressManager AddressManager)
        {
            // An empty signal means none is set and is accepted. A null string is not equal to ""
            // and goes on to the address test.
            if (tStr != "")
            {
                //判斷有無Device
                if (AddressManager.IsValidAddress(tStr))
                {
                    //小於I15
                    if (tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 15 && Convert.ToInt32(tStr.Remove(0, 1)) >= 0 || tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 115 && Convert.ToInt32(tStr.Remove(0, 1)) >= 100 ||
                        tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 203 && Convert.ToInt32(tStr.Remove(0, 1)) >= 200 || tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 213 && Convert.ToInt32(tStr.Remove(0, 1)) >= 210 ||
                        tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 223 && Convert.ToInt32(tStr.Remove(0, 1)) >= 220 || tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 233 && Convert.ToInt32(tStr.Remove(0, 1)) >= 230 ||
                        tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 243 && Convert.ToInt32(tStr.Remove(0, 1)) >= 240 || tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 253 && Convert.ToInt32(tStr.Remove(0, 1)) >= 250 ||
                        tStr.Substring(0, 1).ToLower() == "m")
                    //MC M0~M65535
                    {
                        return false;
                    }
                    //超出Ｉ０到I１５範圍
                    else
                    {
                        // A valid address outside those blocks is reported, for example "I16",
                        // "I116" or "X0".
                        return true;
                    }
                }
                else
                {
                    // Text the address manager does not accept as an address is reported.
                    return true;
                }
            }
            // Empty signal: nothing to check.
            return false;
        }

        /// <summary>
        /// 中心偏移量是否超出Range
        /// </summary>
        /// <param name="tStr"></param>
        /// <returns></returns>
        public static Boolean IsCenterOffsetIllegal(int tStr)
        {
            return false;
        }

        /// <summary>
        /// 下一個步驟是否超出Range
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean IsNextNoIllegal(string tStr)
        {
            //轉換成給判斷的數字
            int value = Convert.ToInt32(tStr);

            // The next step must lie in 1 to 200 inclusive: "0" and "201" are reported, "1" and
            // "200" pass. It is parsed with Convert.ToInt32 just above, which throws on
            // non-numeric text and returns 0 for null. The callers pass NextStep.ToString().
            if (value < 1 || value > 200)
            {
                // Outside 1 to 200.
                return true;
            }
            // Valid step number.
            return false;
        }

        /// <summary>
        /// 完成標誌是否超出Range
        /// </summary>
        /// <param name="tStr"></param>
        /// <returns></returns>
        public static Boolean IsFinishFlagIllegal(string tStr, AddressManager AddressManager)
        {
            // An empty completion flag is accepted; any other text must be a valid address.
            if (tStr != "")
            {
                // Only text the address manager accepts goes on to the device-range test.
                if (AddressManager.IsValidAddress(tStr))
                {

                    //小於I15
                    if (tStr.Substring(0, 1).ToLower() == "i" && Convert.ToInt32(tStr.Remove(0, 1)) <= 519 && Convert.ToInt32(tStr.Remove(0, 1)) >= 510)
                    {
                        return false;
                    }
                    //MC M0~M65535
                    else if (tStr.Substring(0, 1).ToLower() == "m")
                    {
                        // Any M device that passed the address test is accepted.
                        return false;
                    }
                    return true;
                }
                else
                {
                    // Not a valid address.
                    return true;
                }
            }
            // Empty flag: nothing to check.
            return false;
        }

        /// <summary>
        /// 單軸點位運轉模式
        /// </summary>
        /// <param name="firstItem"></param>
        /// <param name="xGlobalVarManager"></param>
        /// <param name="xAddressManager"></param>
        /// <param name="positionPlanTableManager"></param>
        /// <param name="wxCurrentRowIndex"></param>
        /// <param name="singleErrorMsgList"></param>
        /// <returns></returns>
        public static Boolean SinglePeer_Mode_Checker(SingleAxis firstItem, GlobalVarManager globalVarManager, AddressManager addressManager, PositionPlanTableManager positionPlanTableManager, out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> singleErrorMsgList)
        {
            // Errors are collected instead of returned at the first failure, so one call reports
            // every bad field of the row. isError records whether any message was added.
            Boolean isError = false;
            // Working list. It is handed out only when isError is set; otherwise the out parameter
            // is set to null.
            List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> singleErrorMsgListTemp = new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>();

            //軸使用號碼( 1~30 )
            if (Enum.TryParse<Axis>(firstItem.AxisNum.ToString(), out Axis xResult) && Int32.Parse(positionPlanTableManager.ProductAxisNum) - 1 < (int)xResult)
            {
                // Axis check: AxisNum is converted to the Axis enum through its text, and the row
                // fails when that value is above ProductAxisNum - 1. Example: ProductAxisNum "4"
                // accepts Axis values up to 3 and reports 4. Enum.TryParse also succeeds for
                // numeric text with no named member. A failed parse skips the check, and
                // ProductAxisNum must parse as an integer or Int32.Parse throws.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                // Single-axis rows use the item's own ItemNumber as the row. The pair checkers use
                // the list index that TryDataValid supplies.
                errorMsg.Row = firstItem.ItemNumber;
                // The localized text is used as a format string, and its {0} placeholder receives
                // the item number.
                string errorResult = string.Format(UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_NUM_OUT_OF_RANGE"), firstItem.ItemNumber);
                errorMsg.Description = errorResult;
                // Every message built in this class is marked with the UI source type.
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                // No error code is assigned; the text is carried by Description.
                errorMsg.ErrorCode = "";
                // Column stores the errorColumn member as its integer value.
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                // GroupIndex is 0 for a SingleAxis; GetAxisModeIndex maps each row type to its
                // number.
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                // Position starts with the column label from getErrorMessageLocation.
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                // Added to the working list, and the checks below keep running.
                singleErrorMsgListTemp.Add(errorMsg);
            }

            //位置模式
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The target position string is checked only in the six position modes listed
                // above. The rule is a D device, or a variable on a D address without a dot typed
                // DWORD or DINT. The out variable decides which message is shown.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalPositionString, globalVarManager, addressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    // Default text for a name that resolves neither as a variable nor as an
                    // acceptable address.
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    // A resolved variable with a data type means the name exists but has the wrong
                    // kind, so the default text is replaced by the data-type message.
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        // "NO.({1}) : " is prepended to the localized template. string.Format
                        // fills {0} with the localized field name and {1} with the item number, so
                        // item 5 gives text that starts with "NO.(5) : ".
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJPOS);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    // Position appends the raw entered string after the label, giving "<label>,
                    // <entered text>".
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJPOS) + ", " + firstItem.GoalPositionString;
                    isError = true;
                    singleErrorMsgListTemp.Add(errorMsg);
                }
            }

            //目標速度  不等於0 且 目標速度 < 初速
            if (IsObjVelIllegal(firstItem.GoalVelocity))
            {
                // The numeric target speed is range-checked in every address mode, separately from
                // the device check that follows.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL);
                isError = true;
                singleErrorMsgListTemp.Add(errorMsg);
            }
            // The speed device string is checked only in the four _Speed and
            // _Velocity_ACC_DEC_Time modes; the two plain position modes skip it.
            if ((firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
            {
                // Same D-device rule with DWORD or DINT as for the target position.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalVelocityString, globalVarManager, addressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        // Same message pattern, with the target-speed field name in {0}.
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetSpeed"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    // The raw speed string is appended after the target-speed label.
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL) + ", " + firstItem.GoalVelocityString;
                    isError = true;
                    singleErrorMsgListTemp.Add(errorMsg);
                }
            }
            
            if (IsStopVelIllegal(firstItem.InitialVelocity))
            {
                // InitialVelocity must lie in 0 to 30000. The error goes on the bias speed column.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_STOPVEL_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_STOPVEL);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_STOPVEL);
                isError = true;
                singleErrorMsgListTemp.Add(errorMsg);
            }
            if (IsAccTimeIllegal(firstItem.AccelerationTime))
            {
                // Numeric acceleration time, 0 to 30000, checked in every mode.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_ACCTIME_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_ACCTIME);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_ACCTIME);
                isError = true;
                singleErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The acceleration time string is device-checked only in the two
                // _Velocity_ACC_DEC_Time modes, with the single-word rule (WORD or INT).
                if (IsAccDecTimeDeviceIllegal(firstItem.AccelerationTimeString, globalVarManager, addressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        // The _1 variant of the data-type template is used for the word-sized time
                        // fields, while the speed and position fields use the plain one.
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccelerationTime"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_ACCTIME);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_ACCTIME) + ", " + firstItem.AccelerationTimeString;
                    isError = true;
                    singleErrorMsgListTemp.Add(errorMsg);
                }
            }

            if (IsDecTimeIllegal(firstItem.DecelerationTime))
            {
                // Numeric deceleration time, 0 to 30000, checked in every mode.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DECTIME_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_DECTIME);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_DECTIME);
                isError = true;
                singleErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The deceleration time string is checked in the same two modes with the same
                // WORD/INT rule.
                if (IsAccDecTimeDeviceIllegal(firstItem.DecelerationTimeString, globalVarManager, addressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_DecelerationTime"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_DECTIME);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_DECTIME) + ", " + firstItem.DecelerationTimeString;
                    isError = true;
                    singleErrorMsgListTemp.Add(errorMsg);
                }
            }

            //目標速度  小於 初速
            if (!(firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time) &&
                Convert.ToInt32(firstItem.GoalVelocity) < Convert.ToInt32(firstItem.InitialVelocity))
            {
                // Reported on the bias speed column when the target speed is below the initial
                // speed: target 100 with initial 200 fails, and equal values pass. The comparison
                // is skipped in the four modes whose speed is also checked as a device string
                // above.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_STOPVEL_IS_OVER_OBJVEL");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_STOPVEL);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_STOPVEL);
                isError = true;
                singleErrorMsgListTemp.Add(errorMsg);
            }

            //執行後設定  1:繼續  0:不繼續
            if (firstItem.AfterAction == ActionEnd.Continue)
            {
                // Continue rows need a next step from 1 to 200. NonContinue rows instead need a
                // valid completion flag, and any other AfterAction value gets neither check.
                if (IsNextNoIllegal(firstItem.NextStep.ToString()))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_NEXTNO_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_NEXTNO);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_NEXTNO);
                    isError = true;
                    singleErrorMsgListTemp.Add(errorMsg);
                }
            }
            else if (firstItem.AfterAction == ActionEnd.NonContinue)
            {
                // The completion flag must be empty, I510–I519, or an M device.
                if (IsFinishFlagIllegal(firstItem.CompleteFlag, addressManager))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_EXEFLAG_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_EXEFLAG);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_EXEFLAG);
                    isError = true;
                    singleErrorMsgListTemp.Add(errorMsg);
                }
            }

            // The list is returned only when at least one message was added.
            if (isError)
            {
                singleErrorMsgList = singleErrorMsgListTemp;
                // false signals a failed row; TryDataValid then merges these messages.
                return false;
            }
            else
            {
                // With no errors, the out list is null rather than empty, so callers need a null
                // check, as the ?. in TryDataValid provides.
                singleErrorMsgList = null;
                // Row passed every check.
                return true;
            }
        }

        /// <summary>
        /// 單軸多段輸出運轉模式
        /// </summary>
        /// <param name="firstItem"></param>
        /// <param name="xGlobalVarManager"></param>
        /// <param name="xAddressManager"></param>
        /// <param name="positionPlanTableManager"></param>
        /// <param name="wxCurrentRowIndex"></param>
        /// <param name="singleMutiErrorMsgList"></param>
        /// <returns></returns>
        public static Boolean SingleMutiSectionOutput_Mode_Checker(SingleAxisMutiProcess firstItem, GlobalVarManager GlobalVarManager,
                                                                    AddressManager AddressManager, PositionPlanTableManager positionPlanTableManager, out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> singleMutiErrorMsgList)
        {
            // Same collect-all pattern as the single-axis checker, for SingleAxisMutiProcess rows.
            // Compared with that checker, this one has a single combined acceleration/deceleration
            // time and an interrupt signal check. It has no bias speed or speed-order check.
            Boolean isError = false;
            // Working list, returned only when isError is set.
            List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> singleMutiErrorMsgListTemp = new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>();

            // Axis number is checked against ProductAxisNum exactly as for single-axis rows; a
            // parse failure skips the check.
            if (Enum.TryParse<Axis>(firstItem.AxisNum.ToString(), out Axis xResult) && Int32.Parse(positionPlanTableManager.ProductAxisNum) - 1 < (int)xResult)
            {
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = string.Format(UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_NUM_OUT_OF_RANGE"), firstItem.ItemNumber);
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                // GroupIndex is 1 for multi-section rows.
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                singleMutiErrorMsgListTemp.Add(errorMsg);
            }

            //位置模式
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress || 
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // Target position string, checked in the six position modes with the DWORD/DINT
                // rule.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalPositionString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJPOS);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJPOS) + ", " + firstItem.GoalPositionString;
                    isError = true;
                    singleMutiErrorMsgListTemp.Add(errorMsg);
                }
            }

            //目標速度   不等於0 且 目標速度 < 初速
            if (IsObjVelIllegal(firstItem.GoalVelocity))
            {
                // Target speed range, 0 to 4,000,000, checked in every mode.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL);
                isError = true;
                singleMutiErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // Target speed device string, checked only in the four speed modes.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalVelocityString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetSpeed"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL) + ", " + firstItem.GoalVelocityString;
                    isError = true;
                    singleMutiErrorMsgListTemp.Add(errorMsg);
                }
            }
            // The combined acceleration/deceleration time range error goes on the
            // COL_INTERVALACCDECTIME column. The device-string error below goes on COL_ACCDECTIME.
            if (IsAccDecTimeIllegal(firstItem.AccelerationDecelerationTime))
            {
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_ACCDECTIME_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_INTERVALACCDECTIME);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                // getErrorMessageLocation has no localized label for this column, so Position
                // shows the enum member name.
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_INTERVALACCDECTIME);
                isError = true;
                singleMutiErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The combined time string must follow the WORD/INT rule, and only in the two
                // _Velocity_ACC_DEC_Time modes.
                if (IsAccDecTimeDeviceIllegal(firstItem.AccelerationDecelerationTimeString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccDecTime"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_ACCDECTIME);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    // COL_ACCDECTIME also has no localized label, so Position starts with its enum
                    // name followed by the entered string.
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_ACCDECTIME) + ", " + firstItem.AccelerationDecelerationTimeString;
                    isError = true;
                    singleMutiErrorMsgListTemp.Add(errorMsg);
                }
            }
            if (IsExeCondiIllegal(firstItem.InterruptSignal, AddressManager))
            {
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = firstItem.ItemNumber;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_EXECONDI_IS_ILLEGAL");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_EXECONDI);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                // COL_EXECONDI also falls back to its enum name as the label.
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_EXECONDI);
                isError = true;
                singleMutiErrorMsgListTemp.Add(errorMsg);
            }
            // Continue and NonContinue are handled as in single-axis rows.
            if (firstItem.AfterAction == ActionEnd.Continue)
            {
                if (IsNextNoIllegal(firstItem.NextStep.ToString()))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_NEXTNO_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_NEXTNO);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_NEXTNO);
                    isError = true;
                    singleMutiErrorMsgListTemp.Add(errorMsg);
                }
            }
            else if (firstItem.AfterAction == ActionEnd.NonContinue)
            {
                // Completion flag check for NonContinue rows.
                if (IsFinishFlagIllegal(firstItem.CompleteFlag, AddressManager))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = firstItem.ItemNumber;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_EXEFLAG_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_EXEFLAG);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_EXEFLAG);
                    isError = true;
                    singleMutiErrorMsgListTemp.Add(errorMsg);
                }
            }

            // Same exit rule: messages are handed out only on failure.
            if (isError)
            {
                singleMutiErrorMsgList = singleMutiErrorMsgListTemp;
                return false;
            }
            else
            {
                singleMutiErrorMsgList = null;
                // No errors: null list, true.
                return true;
            }
        }

        /// <summary>
        /// 雙軸直線差補
        /// </summary>
        /// <param name="firstItem"></param>
        /// <param name="secondItem"></param>
        /// <param name="xGlobalVarManager"></param>
        /// <param name="xAddressManager"></param>
        /// <param name="wxCurrentRowIndex"></param>
        /// <param name="positionPlanTableManager"></param>
        /// <param name="pairLinearInterpolationErrorMsgList"></param>
        /// <returns></returns>
        public static Boolean PairLinearInterpolation_Mode_Checker(DoubleAxis firstItem, DoubleAxis secondItem, GlobalVarManager GlobalVarManager,
                                                                    AddressManager AddressManager, int RowIndex, PositionPlanTableManager positionPlanTableManager, out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> pairLinearInterpolationErrorMsgList)
        {
            // Checks one two-axis linear row made of two DoubleAxis entries. Most settings are
            // read from firstItem; secondItem supplies only its axis number, output mode and
            // target position string.
            Boolean isError = false;
            // Working list for this pair.
            List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> pairLinearInterpolationErrorMsgListTemp = new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>();

            //軸使用號碼( 1~30 )
            if (Enum.TryParse<Axis>(firstItem.AxisNum.ToString(), out Axis xResult) && Int32.Parse(positionPlanTableManager.ProductAxisNum) - 1 < (int)xResult)
            {
                // Only the first axis number is compared with ProductAxisNum. The second axis
                // number is compared only with the first, in the next check.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                // Row is firstItem's index in DoubleAxisList, passed in by TryDataValid, so errors
                // are placed by list position. The message text still uses ItemNumber.
                errorMsg.Row = RowIndex;
                string errorResult = string.Format(UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_NUM_OUT_OF_RANGE"), firstItem.ItemNumber);
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
            }

            //Checker是否使用到相同軸(雙軸)
            if (firstItem.AxisNum == secondItem.AxisNum)
            {
                // Both entries naming the same axis is an error, for example AxisNum 2 with 2.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_PAIR_AXIS_USE_THE_SAME_AXIS");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                // GroupIndex is taken from firstItem and is 2 for DoubleAxis.
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
            }

            //判斷x、y輸出是否正確設定 1:單方向輸出  2:雙方向輸出
            if (IsOutputIllegal(firstItem.OutPutMode))
            {
                // The X axis, firstItem, must have an output mode other than NoneOutput.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
            }
            if (IsOutputIllegal(secondItem.OutPutMode))
            {
                // Y axis output mode. The error is still placed on RowIndex and on the axis-number
                // column.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_OUTPUT_MODE_SETTING_Y_INCORRECT");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
            }

            //位移量
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The first axis target position string is checked in the six position modes.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalPositionString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        // Here {1} is filled with RowIndex; the other messages in this method use
                        // firstItem.ItemNumber.
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition"), RowIndex);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJPOS);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJPOS) + ", " + firstItem.GoalPositionString;
                    isError = true;
                    pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            //物件速度
            if (IsObjVelIllegal(firstItem.GoalVelocity))
            {
                // Target speed range, 0 to 4,000,000, checked in every mode.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL);
                isError = true;
                pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // Speed device string in the four speed modes, with the DWORD/DINT rule.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalVelocityString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    // Position appends the raw speed string after the target-speed label.
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL) + ", " + firstItem.GoalVelocityString;
                    isError = true;
                    pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            //加減速時間 AccDecTime
            if (IsAccDecTimeIllegal(firstItem.AccelerationDecelerationTime))
            {
                // Combined acceleration/deceleration time range, 0 to 30000. The error goes on
                // COL_ACCDECTIME.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_ACCDECTIME_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_ACCDECTIME);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_ACCDECTIME);
                isError = true;
                pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The combined time string must follow the WORD/INT rule, only in the two
                // _Velocity_ACC_DEC_Time modes.
                if (IsAccDecTimeDeviceIllegal(firstItem.AccelerationDecelerationTimeString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccDecTime"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_ACCDECTIME);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_ACCDECTIME) + ", " + firstItem.AccelerationDecelerationTimeString;
                    isError = true;
                    pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            //物件 1  XY  直線差補
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // Second axis target position. Whether it is checked depends on firstItem's
                // address mode, so both entries of the pair follow one mode.
                if (IsObjectSymbolDeviceIllegal(secondItem.GoalPositionString, GlobalVarManager, AddressManager , out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    // RowIndex + 1 points at secondItem's position in DoubleAxisList.
                    errorMsg.Row = RowIndex + 1;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJPOS);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJPOS);
                    isError = true;
                    pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            // Next step and completion flag are read from firstItem only.
            if (firstItem.AfterAction == ActionEnd.Continue)
            {
                if (IsNextNoIllegal(firstItem.NextStep.ToString()))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_NEXTNO_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_NEXTNO);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_NEXTNO);
                    isError = true;
                    pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }
            else if (firstItem.AfterAction == ActionEnd.NonContinue)
            {
                // Completion flag check for NonContinue pairs.
                if (IsFinishFlagIllegal(firstItem.CompleteFlag, AddressManager))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_EXEFLAG_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_EXEFLAG);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_EXEFLAG);
                    isError = true;
                    pairLinearInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            // Messages are handed out only on failure; otherwise the out list is null.
            if (isError)
            {
                pairLinearInterpolationErrorMsgList = pairLinearInterpolationErrorMsgListTemp;
                return false;
            }
            else
            {
                pairLinearInterpolationErrorMsgList = null;
                return true;
            }
        }

        /// <summary>
        /// 雙軸圓弧差補
        /// </summary>
        /// <param name="firstItem"></param>
        /// <param name="secondItem"></param>
        /// <param name="xGlobalVarManager"></param>
        /// <param name="xAddressManager"></param>
        /// <param name="wxCurrentRowIndex"></param>
        /// <param name="positionPlanTableManager"></param>
        /// <param name="pairArcInterpolationErrorMsgList"></param>
        /// <returns></returns>
        public static Boolean PairArcInterpolation_Mode_Checker(DoubleAxisCircle firstItem, DoubleAxisCircle secondItem, GlobalVarManager GlobalVarManager,
                                                                AddressManager AddressManager, int RowIndex, PositionPlanTableManager positionPlanTableManager, out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> pairArcInterpolationErrorMsgList)
        {
            // Checks one arc row built from two DoubleAxisCircle entries. Compared with the linear
            // checker, it checks tangential speed and center offset and has no
            // acceleration/deceleration time check.
            Boolean isError = false;
            List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> pairArcInterpolationErrorMsgListTemp = new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>();

            // Axis check on the first axis only, against ProductAxisNum - 1.
            if (Enum.TryParse<Axis>(firstItem.AxisNum.ToString(), out Axis xResult) && Int32.Parse(positionPlanTableManager.ProductAxisNum) - 1 < (int)xResult)
            {
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = string.Format(UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_NUM_OUT_OF_RANGE"), firstItem.ItemNumber);
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                // GroupIndex is 3 here, because DoubleAxisCircle falls to the last branch of
                // GetAxisModeIndex.
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
            }

            //Checker是否使用到相同軸(雙軸)
            if (firstItem.AxisNum == secondItem.AxisNum)
            {
                // Same-axis check for the pair.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_PAIR_AXIS_USE_THE_SAME_AXIS");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
            }
            
            //判斷x、y輸出是否正確設定 1:單方向輸出  2:雙方向輸出
            if (IsOutputIllegal(firstItem.OutPutMode))
            {
                // The X axis output mode must not be NoneOutput.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
            }
            if (IsOutputIllegal(secondItem.OutPutMode))
            {
                // Y axis output mode. The error is placed on RowIndex and on the axis-number
                // column.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_AXIS_OUTPUT_MODE_SETTING_Y_INCORRECT");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_AXISNO);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_AXISNO);
                isError = true;
                pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
            }

            //位移量
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // First axis target position string, checked in the six position modes.
                if (IsObjectSymbolDeviceIllegal(firstItem.GoalPositionString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJPOS);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJPOS) + ", " + firstItem.GoalPositionString;
                    isError = true;
                    pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            //切線速度
            if (IsObjVelIllegal(firstItem.TangentialVelocity))
            {
                // Tangential speed uses the same 0 to 4,000,000 range as target speed, and its
                // range error goes on the target speed column.
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJVEL);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJVEL);
                isError = true;
                pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
            }
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {
                // The tangential speed string is device-checked in the four speed modes. Its error
                // goes on COL_TANSPEED, which has a localized label.
                if (IsObjectSymbolDeviceIllegal(firstItem.TangentialVelocityString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"), 
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TangentialSpeed"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_TANSPEED);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_TANSPEED) + ", " + firstItem.TangentialVelocityString;
                    isError = true;
                    pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            //圓心中心位移量
            if (IsCenterOffsetIllegal(firstItem.CircleOffset))
            {
                PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                errorMsg.Row = RowIndex;
                string errorResult = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_CENTEROFFSET_RANGE");
                errorMsg.Description = errorResult;
                errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                errorMsg.ErrorCode = "";
                errorMsg.Column = Convert.ToInt32(errorColumn.COL_CENTEROFFSET);
                errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                errorMsg.Position = getErrorMessageLocation(errorColumn.COL_CENTEROFFSET);
                isError = true;
                pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
            }

            //目標位置
            if (firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                firstItem.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                firstItem.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
            {

                // Second axis target position, again gated by firstItem's address mode.
                if (IsObjectSymbolDeviceIllegal(secondItem.GoalPositionString, GlobalVarManager, AddressManager, out Variable xTempVarRegister))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    // RowIndex + 1 addresses secondItem in DoubleAxisCircleList.
                    errorMsg.Row = RowIndex + 1;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PRG_E_CHK_UNKNOWN_VARIABLE");
                    if (xTempVarRegister != null && xTempVarRegister.DataType != null)
                    {
                        errorResult = string.Format("NO.({1}) : " + UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"), 
                            UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition"), firstItem.ItemNumber);
                    }
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_OBJPOS);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_OBJPOS) + ", " + firstItem.GoalPositionString;
                    isError = true;
                    pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            // Next step and completion flag come from firstItem only.
            if (firstItem.AfterAction == ActionEnd.Continue)
            {
                if (IsNextNoIllegal(firstItem.NextStep.ToString()))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_NEXTNO_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_NEXTNO);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_NEXTNO);
                    isError = true;
                    pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }
            else if (firstItem.AfterAction == ActionEnd.NonContinue)
            {
                // Completion flag check for NonContinue arc rows.
                if (IsFinishFlagIllegal(firstItem.CompleteFlag, AddressManager))
                {
                    PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage errorMsg = new PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage();
                    errorMsg.Row = RowIndex;
                    string errorResult = UIFrameworkManager.LanguageManager.GetString("PT_ERROR_EXEFLAG_IS_ILLEGAL");
                    errorMsg.Description = errorResult;
                    errorMsg.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.UI;
                    errorMsg.ErrorCode = "";
                    errorMsg.Column = Convert.ToInt32(errorColumn.COL_EXEFLAG);
                    errorMsg.GroupIndex = GetAxisModeIndex(firstItem);
                    errorMsg.Position = getErrorMessageLocation(errorColumn.COL_EXEFLAG);
                    isError = true;
                    pairArcInterpolationErrorMsgListTemp.Add(errorMsg);
                }
            }

            // Messages are handed out only on failure.
            if (isError)
            {
                pairArcInterpolationErrorMsgList = pairArcInterpolationErrorMsgListTemp;
                return false;
            }
            else
            {
                pairArcInterpolationErrorMsgList = null;
                return true;
            }
        }

        /// <summary>
        /// Instance entry point that validates every row of a PositionItemManager and merges all
        /// messages into one list. The checks run in a fixed order: single-axis, then
        /// multi-section, then linear pairs, then arc pairs, so messages come out grouped in that
        /// order. Returns false with the merged list if any check failed, otherwise true with a
        /// null list.
        /// </summary>
        public bool TryDataValid(PositionItemManager positionItem, GlobalVarManager globalVarManager, AddressManager addressManager, PositionPlanTableManager positionPlanTableManager, out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> positionTableErrorMessageList)
        {
            // Set when any checker reports a failure.
            Boolean isError = false;
            // Collects the messages from all four row lists.
            List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> positionTableErrorMsgList = new List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage>();

            //單軸點位運轉模式
            foreach (SingleAxis singleaxisItem in positionItem.AxisList)
            {
                // Each SingleAxis row is checked on its own.
                if (SinglePeer_Mode_Checker(singleaxisItem,
                                        globalVarManager,
                                        addressManager,
                                        positionPlanTableManager,
                                        out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> singleErrorMsgList) == false)
                {
                    // ?. guards against the null list a checker returns on success. This line runs
                    // only after a failure, where the list has been set.
                    singleErrorMsgList?.ForEach(e =>
                    {
                        positionTableErrorMsgList.Add(e);
                    });
                    // One failed row marks the whole table as invalid, and checking continues.
                    isError = true;
                }
            }

            //單軸多段輸出運轉模式
            foreach (SingleAxisMutiProcess singleaxisItem in positionItem.AxisListMuti)
            {
                // Each multi-section row is checked on its own.
                if (SingleMutiSectionOutput_Mode_Checker(singleaxisItem,
                                        globalVarManager,
                                        addressManager,
                                        positionPlanTableManager,
                                        out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> singleMutiErrorMsgList) == false)
                {
                    // Merges this row's messages in checker order.
                    singleMutiErrorMsgList?.ForEach(e =>
                    {
                        positionTableErrorMsgList.Add(e);
                    });
                    isError = true;
                }
            }

            //雙軸直線差補運轉模式
            for (int i = 0; i < positionItem.DoubleAxisList.Count; i += 2)
            {
                // DoubleAxisList is read as consecutive pairs (i, i + 1), so it must hold an even
                // number of entries. i is the first entry's index and becomes the error row.
                if (PairLinearInterpolation_Mode_Checker(positionItem.DoubleAxisList[i],
                                                        positionItem.DoubleAxisList[i + 1],
                                                        globalVarManager,
                                                        addressManager,
                                                        i,
                                                        positionPlanTableManager,
                                                        out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> pairLinearInterpolationErrorMsgList) == false)
                {
                    // Merges the pair's messages.
                    pairLinearInterpolationErrorMsgList?.ForEach(e =>
                    {
                        positionTableErrorMsgList.Add(e);
                    });
                    isError = true;
                }
            }

            //雙軸圓弧差補運轉模式 只有兩軸
            for (int i = 0; i < positionItem.DoubleAxisCircleList.Count; i += 2)
            {
                // DoubleAxisCircleList is read in pairs the same way and must also hold an even
                // number of entries.
                if (PairArcInterpolation_Mode_Checker(positionItem.DoubleAxisCircleList[i],
                                                        positionItem.DoubleAxisCircleList[i + 1],
                                                        globalVarManager,
                                                        addressManager,
                                                        i,
                                                        positionPlanTableManager,
                                                        out List<PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage> pairArcInterpolationErrorMsgList) == false)
                {
                    // Merges the arc pair's messages.
                    pairArcInterpolationErrorMsgList?.ForEach(e =>
                    {
                        positionTableErrorMsgList.Add(e);
                    });
                    isError = true;
                }
            }

            // The merged list is returned only when some row failed.
            if (isError)
            {
                positionTableErrorMessageList = positionTableErrorMsgList;
                return false;
            }
            else
            {
                positionTableErrorMessageList = null;
                // No errors in any list.
                return true;
            }
        }

        /// <summary>
        /// 取得各類型的首字代號
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        private static int GetAxisModeIndex(object axis)
        {
            // Maps the row type to a group number: SingleAxis 0, SingleAxisMutiProcess 1,
            // DoubleAxis 2. Anything else, including DoubleAxisCircle and null, gives 3.
            if (axis is SingleAxis)
                return 0;
            else if (axis is SingleAxisMutiProcess)
                return 1;
            else if (axis is DoubleAxis)
                return 2;
            else
                return 3;           
        }

        /// <summary>
        /// 取得錯誤訊息欄位
        /// </summary>
        /// <param name="enumItem"></param>
        /// <returns></returns>
        private static string getErrorMessageLocation(errorColumn enumItem)
        {
            // The default label is the enum member name. It is kept for columns without a
            // localized entry below; in this class those are COL_EXECONDI, COL_INTERVALACCDECTIME,
            // COL_ACCDECTIME and COL_CENTEROFFSET.
            string LocationMessage = enumItem.ToString();

            if (enumItem == errorColumn.COL_EXEFLAG)
            {
                // Completion flag column.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_CompletionFlag");
            }

            else if (enumItem == errorColumn.COL_OBJPOS)
            {
                // Target position column. The same text is used as the field name inside the
                // data-type messages.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetPosition");
            }

            else if (enumItem == errorColumn.COL_OBJVEL)
            {
                // Target speed column. Tangential speed range errors also land here.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetSpeed");
            }

            else if (enumItem == errorColumn.COL_STOPVEL)
            {
                // The stop-velocity column is labelled as bias speed.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_BiasSpeed");
            }

            else if (enumItem == errorColumn.COL_ACCTIME)
            {
                // Acceleration time column.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccelerationTime");
            }

            else if (enumItem == errorColumn.COL_DECTIME)
            {
                // Deceleration time column.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_DecelerationTime");
            }

            else if (enumItem == errorColumn.COL_NEXTNO)
            {
                // Next step column.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_NextStep");
            }

            else if (enumItem == errorColumn.COL_AXISNO)
            {
                // Axis number column. It also carries same-axis and output-mode errors.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AxisNumber");
            }

            else if (enumItem == errorColumn.COL_TANSPEED)
            {
                // Tangential speed column, used for the arc speed device check.
                LocationMessage = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TangentialSpeed");
            }

            // Localized text, or the enum name when no branch matched.
            return LocationMessage;
        }
    }
}
