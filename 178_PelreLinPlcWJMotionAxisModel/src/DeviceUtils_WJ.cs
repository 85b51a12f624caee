/*
 * Validates PLC device names and converts between IEC-style names such as %MW10.3 and linear L
 * addresses. The I, Q and M areas lie back to back from 0x380300: 128 bytes of I, 128 bytes of Q,
 * then M. A name's number counts units of its head letter: X and B are one byte, W two, D four and
 * L eight. DevNumToByteVal and ByteValToDevNum convert between those units and byte offsets. Both
 * converters call IsDeviceValid_IEC first and return an empty string when it fails.
 */
using System;
using System.Text.RegularExpressions;

namespace PelreLin.Plc.WJ.Motion.Axis.Model {
    public sealed class DeviceUtils_WJ {
        #region Addr Constant
        private const uint I_StartAddr = 0x380300;
        private const uint Q_StartAddr = 0x380380;
        private const uint M_StartAddr = 0x380400;
        private const uint W_StartAddr = 0x3A0400;
        /// <summary>
        /// Upper bound for the number in an L system address accepted by IsDeviceValid_IEC.
        /// </summary>
        private const uint W_EndAddr = 0xDA03FF;

        #endregion

        #region IEC Regular Expression

        // ex. %Byte.Bit / %X10.3
        private const string REG_IEC_STANDARD_SYSTEM_ADDR = @"^L(?<devNum>\d{7,8})(?:[.](?<devBit>[0-7]))?$";

        // lite version %Prefix.HeadNum.Bit / %I0.0、%QB0、%MD0、%IL0、%QW0、%X0.0
        //                                   %QW0.0
        private const string REG_IEC_STANDARD =
            @"^%(?<devPrefix>[IQM])(?:(?<devHead>[LDWB])(?<devNum>[1-9][0-9]*|[0])(?:[.](?<devBit>[0-9]|[1-5][0-9]|[6][0-3]))?|(?<devHead_X>[X])(?<devNum_X>[1-9][0-9]*|[0])[.](?<devBit_X>[0-9]|[1-5][0-9]|[6][0-3]))$";

        #endregion

        #region Public Method

        /// <summary>
        /// Accepts an L address of 7 or 8 digits, with an optional bit 0 to 7, whose number is not
        /// above W_EndAddr. Also accepts a % name whose byte offset fits its area. In % names the
        /// bit may be 0 to 63, and whole bytes in it are added to the offset: %MW10.17 gives 10 * 2
        /// + 17 / 8 = 22. A null name returns false.
        /// </summary>
        public static bool IsDeviceValid_IEC(string devName) {
            // 檢查IEC簡易版[ %I Q M LWDBX ]位置正確性
            string devPrefix,
                devHead;
            uint devNum = 0,
                devBit = 0,
                byteVal = 0,
                bitVal = 0;

            // 檢查系統位置
            if (devName?[0] == 'L') {
                Match sysLinkMatch = Regex.Match(devName, REG_IEC_STANDARD_SYSTEM_ADDR);
                if (sysLinkMatch.Success && (uint.TryParse(sysLinkMatch.Groups["devNum"]?.Value, out devNum)) &&
                    (devNum <= W_EndAddr)) {
                    return true;
                }
            }
                // 檢查IEC795標準位置
            else if (devName?[0] == '%') {
                Match iecMatch = Regex.Match(devName, REG_IEC_STANDARD);
                if (iecMatch.Success) {
                    devPrefix = iecMatch.Groups["devPrefix"].Value;
                    // The X branch of the pattern has its own groups, so the head and number come
                    // from whichever branch matched.
                    devHead = iecMatch.Groups["devHead"].Success
                        ? iecMatch.Groups["devHead"].Value
                        : // 一般狀況%LBW
                        iecMatch.Groups["devHead_X"].Value; // X只出現在IQM區域，不用做轉換，無須計算。由下面規則約束。

                    // A group that did not match has an empty value, which fails TryParse, so the
                    // second parse picks up the X branch. A missing bit leaves bitVal at 0.
                    if ((uint.TryParse(iecMatch.Groups["devNum"]?.Value, out devNum)) ||
                        (uint.TryParse(iecMatch.Groups["devNum_X"]?.Value, out devNum))) {
                        if ((uint.TryParse(iecMatch.Groups["devBit"]?.Value, out devBit)) ||
                            (uint.TryParse(iecMatch.Groups["devBit_X"]?.Value, out devBit))) {
                            bitVal = (devBit > 0) ? devBit / 8 : 0;
                        }

                        byteVal = (uint)(DevNumToByteVal(devHead, devNum) + bitVal);

                        switch (devPrefix.ToUpper()) {
                            case "I":
                            case "Q":
                                // 限制範圍
                                if (byteVal > 127) {
                                    return false;
                                }

                                break;

                            case "M":
                                // 限制範圍
                                if (byteVal > 131071) /* (W256/8)*1024-1*/ {
                                    return false;
                                }

                                break;

                            default:
                                return false;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public static string LAddrToIQMDevice(string addrL, string devHead
        ) //IEC_DDD_802 - P55 - 表12.1 :: %MX0.0=%M0.0=%L3800=%M3801=%L3802=%MW51=%M3870.0
        {
            string devName = string.Empty;
            string addr = "L" + addrL;
            // This local bound hides the class constant. 3802111 is M_StartAddr + 131071, the last
            // M byte that IsDeviceValid_IEC allows.
            const uint W_EndAddr = 3802111;

            if (devHead.Length > 0 && IsDeviceValid_IEC(addr)) {
                devHead = devHead.ToUpper();
                string[] outputs = addrL.ToString().Split('.');
                uint devNum = 0;
                int devBit = -1;

                if (outputs.Length > 0) {
                    // An unparsable number becomes 0 and then fails the range check; a missing or
                    // unparsable bit becomes -1.
                    devNum = (uint)((uint.TryParse(outputs[0], out devNum)) ? (int)devNum : 0);
                    devBit = ((outputs.Length == 2) && (int.TryParse(outputs[1], out devBit))) ? devBit : -1;
                }

                if (devNum >= I_StartAddr && devNum <= W_EndAddr) {
                    string devPrefix;
                    uint baseDevNum = devNum - I_StartAddr;
                    // Offsets 0 to 127 from I_StartAddr are I, 128 to 255 are Q rebased to
                    // Q_StartAddr, and everything above is M rebased to M_StartAddr.
                    if (baseDevNum >= 0 && baseDevNum <= 127) {
                        devPrefix = "I";
                    }
                    else if (baseDevNum >= 128 && baseDevNum <= 255) {
                        baseDevNum = devNum - Q_StartAddr;
                        devPrefix = "Q";
                    }
                    else {
                        baseDevNum = devNum - M_StartAddr;
                        devPrefix = "M";
                    }

                    // The byte offset is rounded down to a whole unit of the head.
                    uint temp = ByteValToDevNum(devHead, baseDevNum);
                    devName = "%" + devPrefix + devHead + temp.ToString();

                    if (devBit >= 0) {
                        // Bytes left over from rounding move into the bit. Example: M_StartAddr +
                        // 5 with head W and bit 3 gives unit 2, one spare byte, bit 3 + 8 = 11, so
                        // %MW2.11.
                        devBit += (int)(baseDevNum - DevNumToByteVal(devHead, temp)) * 8;
                        devName = devName + "." + devBit.ToString();
                    }
                    else if (devHead.Equals("X")) {
                        // X names always carry a bit, so .0 is added when none was given.
                        devName += ".0";
                    }
                }
            }

            return devName;
        }

        /// <summary>
        /// Inverse of LAddrToIQMDevice. Expects %, a prefix letter, one head letter, a number and
        /// an optional .bit. Example: %MW2.11 gives M_StartAddr + 4, plus 11 / 8 = 1 more byte and
        /// bit 11 % 8 = 3, so 3671045.3.
        /// </summary>
        public static string IQMDeviceToLAddr(string devName) {
            string returnAddr = string.Empty;
            if (devName.Length > 0 && IsDeviceValid_IEC(devName)) {
                int idxOfBit = devName.IndexOf(".");
                uint devNum = GetStartAddr(devName.Substring(1, 1));
                string devHead = devName.Substring(2, 1);
                uint byteVal = (idxOfBit == -1)
                    ? Convert.ToUInt32(devName.Substring(3))
                    : Convert.ToUInt32(devName.Substring(3, idxOfBit - 3));
                int devBit = (idxOfBit == -1) ? -1 : Convert.ToInt32(devName.Substring(idxOfBit + 1));

                uint addrL = devNum + DevNumToByteVal(devHead, byteVal);
                // A bit of 0 also takes the else branch, so %IX0.0 returns the address without a
                // .0 suffix.
                if (devBit > 0) {
                    uint temp = (uint)devBit / 8;
                    addrL += temp;

                    devBit = devBit % 8;

                    returnAddr = addrL.ToString() + "." + devBit.ToString();
                }
                else {
                    returnAddr = addrL.ToString();
                }
            }

            return returnAddr;
        }

        /// <summary>
        /// Returns the lowest and highest valid number for a prefix and head, case-insensitively,
        /// or null for any other pair. The bounds are the byte limits of IsDeviceValid_IEC divided
        /// by the unit size: M's 131072 bytes give 65535 as the last word and 16383 as the last L
        /// unit.
        /// </summary>
        public static string[] GetDeviceRange(string devNameWithoutNum) {
            switch (devNameWithoutNum.ToUpper()) {
                case "%IX":
                case "%QX":
                    return new string[] { "0.0", "127.7" };
                case "%MX":
                    return new string[] { "0.0", "131071.7" };
                case "%IB":
                case "%QB":
                    return new string[] { "0", "127" };
                case "%MB":
                    return new string[] { "0", "131071" };
                case "%IW":
                case "%QW":
                    return new string[] { "0", "63" };
                case "%MW":
                    return new string[] { "0", "65535" };
                case "%ID":
                case "%QD":
                    return new string[] { "0", "31" };
                case "%MD":
                    return new string[] { "0", "32767" };
                case "%IL":
                case "%QL":
                    return new string[] { "0", "15" };
                case "%ML":
                    return new string[] { "0", "16383" };
                default:
                    return null;
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Returns 0 for an unknown prefix.
        /// </summary>
        private static uint GetStartAddr(string devPrefix) {
            switch (devPrefix.ToUpper()) {
                case "I":
                    return I_StartAddr;
                case "Q":
                    return Q_StartAddr;
                case "M":
                    return M_StartAddr;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Unknown heads give 0 in both this method and ByteValToDevNum.
        /// </summary>
        private static uint DevNumToByteVal(string devHead, uint devNum) {
            switch (devHead.ToUpper()) {
                case "X":
                case "B":
                    return devNum;
                case "W":
                    return devNum * 2;
                case "D":
                    return devNum * 4;
                case "L":
                    return devNum * 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Integer division drops any remainder; LAddrToIQMDevice moves that remainder into the bit
        /// number.
        /// </summary>
        private static uint ByteValToDevNum(string devHead, uint byteVal) {
            switch (devHead.ToUpper()) {
                case "X":
                case "B":
                    return byteVal;
                case "W":
                    return byteVal / 2;
                case "D":
                    return byteVal / 4;
                case "L":
                    return byteVal / 8;
                default:
                    return 0;
            }
        }

        #endregion
    }
}
