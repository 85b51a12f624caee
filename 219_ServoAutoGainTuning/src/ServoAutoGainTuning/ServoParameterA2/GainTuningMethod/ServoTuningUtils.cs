/*
 * Static helpers for the tuning code. They convert parameter values between hex strings and
 * display text, build a masked default for parameter P3-06 from the read parameters, and format
 * reply bytes for error messages. The AH command methods append GetCommunicatinErrorCode's text to
 * their error messages and debug log.
 */
using System;
using System.Collections.Generic;


using EdsParser;
using System.Windows.Forms;
using Utils;
using SolsaVel.Common.Utility.Extension;
using ServoAutoGainTuning.Properties;


namespace ServoAutoGainTuning.ServoParameterA2.GainTuningMethod
{
    public class ServoTuningUtils
    {
        /// <summary>
        /// 將參數值轉為輸入格式
        /// 依參數反轉成各種類型
        /// 並且依showFormat反轉成字串
        /// </summary>
        /// <param name="hexStr">參數值(hex)</param>
        /// <param name="type">型態(UInt16,UInt32,Int32)</param>
        /// <param name="showFormat">顯示格式(0,0.0,0.00)</param>
        /// <returns></returns>
        public static string HexToSpecifyTypeString(string hexStr, Type type, string showFormat)
        {
            string resultStr = string.Empty;
            string tmpHexStr = hexStr;
            if (tmpHexStr.IndexOf("0x") > -1)
            {
                tmpHexStr = tmpHexStr.Substring(2);
            }

            // The value is parsed by type: System.Int16 goes through the unsigned 16-bit
            // converter, while Int32 and UInt32 use their own converters, and the number is
            // formatted with showFormat. Any other type leaves the result empty before the culture
            // conversion.
            if (type.FullName == "System.Int16")
            {
                resultStr = ConvertExtension.ConvertHexStringToUInt16(hexStr).ToString(showFormat);
            }
            else if (type.FullName == "System.Int32")
            {
                resultStr = ConvertExtension.ConvertHexStringToInt32(hexStr).ToString(showFormat);
            }
            else if (type.FullName == "System.UInt32")
            {
                resultStr = ConvertExtension.ConvertHexStringToUInt32(hexStr).ToString(showFormat);
            }
            // 轉換回系統當地浮點數符號
            resultStr = TypeConverter.GetValueStrByCuture(resultStr);
            return resultStr;
        }

        /// <summary>
        /// 將顯示文字依據型態轉換成16進位字串
        /// </summary>
        /// <param name="userstr">顯示文字(0,0.0,0.00)</param>
        /// <param name="type">型態(UInt16,UInt32,Int32)</param>
        /// <returns></returns>
        public static string SpecifyTypeStringToHex(string userstr, Type type, string showFormat)
        {
            // For the one-decimal format, the value is scaled by ten by dropping the separator:
            // "12.5" or "12,5" become "125", and "12" becomes "120". Only the first separator is
            // removed, and only when it sits past the first character.
            if (showFormat == "0\\.0")
            {
                if (userstr.ToString().IndexOf(".") > 0)
                {
                    userstr = userstr.ToString().Remove(userstr.IndexOf("."), 1);
                }
                else if (userstr.ToString().IndexOf(",") > 0)
                {
                    userstr = userstr.ToString().Remove(userstr.IndexOf(","), 1);
                }
                else
                {
                    userstr = userstr + "0";
                }
            }

            string resultStr = string.Empty;

            // A failed parse leaves 0. X2 and X4 set minimum digit counts, so 125 gives "7D" for
            // Int16 and "007D" for the others, and an Int32 of -1 gives "FFFFFFFF".
            if (type.FullName == "System.Int16")
            {
                UInt16 value = 0;
                UInt16.TryParse(userstr, out value);
                resultStr = value.ToString("X2");
            }
            else if (type.FullName == "System.Int32")
            {
                int value = 0;
                Int32.TryParse(userstr, out value);
                resultStr = value.ToString("X4");
            }
            else if (type.FullName == "System.UInt32")
            {
                UInt32 value = 0;
                UInt32.TryParse(userstr, out value);
                resultStr = value.ToString("X4");
            }
            return resultStr;
        }

        /// <summary>
        /// P3-06位元值，檢查是否為多轉式，原點復歸，或是一轉式
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValueMatchServoDefine(UInt16 value)
        {
            UInt16 muticycleMode = 0x0021;
            UInt16 rightCycleMode = 0x0022;
            UInt16 toReturnToZeroMode = 0x0023;

            // A value matches when it holds every bit of at least one mask: 0x0021 and 0x0023
            // match, while 0x0020 and 0x0003 do not.
            if ((value & muticycleMode) == muticycleMode
                || (value & rightCycleMode) == rightCycleMode
                || (value & toReturnToZeroMode) == toReturnToZeroMode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 轉換成P3-06預設值
        /// </summary>
        /// <param name="p306Val"></param>
        /// <param name="readarametersList"></param>
        /// <returns></returns>
        public static UInt16 GetDefaultP306(UInt16 p306Val, List<ParameterExtend> readarametersList)
        {
            // Starting at Int32.MinValue sets bit 31, which the 16-bit p306Val never has, so only
            // the bits added below affect the result.
            Int32 cutBitVal = Int32.MinValue;
            int i = 0;

            // Bit i follows the i-th parameter: it stays clear when that parameter's value matches
            // IsValueMatchServoDefine and is set otherwise. Two more bits just above the list are
            // always set.
            foreach (var param in readarametersList)
            {
                //check value
                if (IsValueMatchServoDefine(ConvertExtension.ConvertHexStringToUInt16(param.CommValue)))
                {
                    //dont need cut
                    cutBitVal += 0 << i++;
                }
                else
                {
                    cutBitVal += 1 << i++;
                }
            }
            cutBitVal += 1 << i++;
            cutBitVal += 1 << i++;
            //
            p306Val = (UInt16)Convert.ChangeType((p306Val & cutBitVal), typeof(UInt16));
            //
            return p306Val;
        }

        #region private

        public static string GetCommunicatinErrorCode(byte[] sendData, byte[] recvData)
        {
            string commStr = string.Empty;

            // With the debug flag on, the result is a full hex dump of request and reply;
            // otherwise it holds only the reply's code bytes.
            if (Utils.Debugger.DebugFlag == true)
            {
                commStr = "\n[S]=\t\t" + TypeConverter.ByteArrayToHexString(sendData);
                commStr += "\n[R]=\t\t" + TypeConverter.ByteArrayToHexString(recvData);
            }
            else
            {
                if (recvData != null && recvData.Length >= 3)
                {
                    byte[] exceptionCode = new byte[2];
                    // Replies shorter than 3 bytes give no code; the sub-code is read only when
                    // the reply has at least 5 bytes.
                    Buffer.BlockCopy(recvData, 1, exceptionCode, 0, exceptionCode.Length);
                    
                    //
                    commStr = TypeConverter.ByteArrayToHexString(exceptionCode);

                    // Byte 1 equal to 0xC2 marks an exception reply. Its sub-code from bytes 3 and
                    // 4 is added after a space, and the whole text is wrapped in parentheses.
                    if (exceptionCode[0] == 0xC2 && recvData.Length >= 5)
                    {
                        byte[] exceptionSubCode = new byte[2];
                        Buffer.BlockCopy(recvData, 3, exceptionSubCode, 0, exceptionSubCode.Length);
                        commStr += " " + TypeConverter.ByteArrayToHexString(exceptionSubCode);
                        commStr = "(" + commStr + ")";
                    }
                }
            }
            return commStr;
        }
        #endregion
    }
}
