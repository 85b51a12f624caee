/*
 * Builds the parameter list for a target module from an existing module's DDF parameter values,
 * and returns an empty list when the default device lookup fails. A default configuration fetched
 * by product code first supplies every target entry, except parameter 25. A fixed sequence of
 * local functions then reads source values by Param_N and overwrites the matching target entries,
 * either copying them with reformatting or repacking bits, bytes and mail records. All helpers
 * share the captured source list and the result list, and a lookup that finds nothing skips its
 * write, leaving the default. The list is sorted by Param_N before it is returned.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolsaVel.DescriptionFile.Manager;

using Param = SolsaVel.Common.Interface.ProjectConverter.Param;
using IDdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 定義AH系列節點的訊息結構。
    /// </summary>
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /// <summary>
        /// 依照AH500的參數來產生AH510的參數。
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        private List<Param> GetAh5x1ParamFrom5x0(ModuleBase moduleBase)
        {
            // Source values come from the module passed in, ordered by Param_N. The OrderBy is
            // deferred, so each FirstOrDefault below enumerates it again. When two entries share a
            // number, the one earlier in the original list is found.
            var ah5x0DdfParamList =
                moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N);

            //取得參數值。
            string GetValueByType(IDdfParameterValue paramValue)
            {
                // Normalises a parameter's hex text by its own Type and uppercases the digits: u8
                // goes through GetValue, u16 is left-padded to 4 digits, u32 to 8, and any other
                // type just gets the prefix back. Example: Value "0x1a" gives "0x001A" for u16 and
                // "0x0000001A" for u32. PadLeft never shortens, so a u16 value "0x12345" keeps
                // five digits.
                string value = paramValue.Value;
                string update = value.Replace("0x", string.Empty);

                if (paramValue.Type == "u8")
                {
                    // For u8 the prepared update text is not used; the result is whatever GetValue
                    // returns.
                    value = paramValue.GetValue();
                }
                else if (paramValue.Type == "u16")
                {
                    value = "0x" + update.PadLeft(4, '0').ToUpperInvariant();
                }
                else if (paramValue.Type == "u32")
                {
                    value = "0x" + update.PadLeft(8, '0').ToUpperInvariant();
                }
                else
                {
                    value = "0x" + update.ToUpperInvariant();
                }

                return value;
            }

            //取得郵件的資訊。
            AH5x0TriggerConfigurationInfo GetMailInfo(string byteArrayToHexString)
            {
                byte[] RMtoByteArr = byteArrayToHexString.ConvertHexStringToBytes();
                // A new record is created and unpacked on every call, so the eight mail
                // conversions never share decoded state.
                AH5x0TriggerConfigurationInfo mailInfo = new AH5x0TriggerConfigurationInfo();
                mailInfo.Unpack(RMtoByteArr);

                return mailInfo;
            }

            // Shared by all the local functions below. They only look up and overwrite entries and
            // never add any, so every entry they target must already exist from the
            // default-parameter loop further down, which runs before any of them is called.
            List<Param> result = new List<Param>();

            //根據AH5x0的參數值來設定AH5x1的參數值。
            void Add5x0To5x1ParameterValue(int ah5x0paramN, int ah5x1paramN)
            {
                // Copies one source value into one existing target entry by number, then applies
                // the per-target text adjustments below. The source lookup uses the module's list,
                // and the target lookup uses result.
                var ah5x0Param = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == ah5x0paramN);
                var ah5x1Param = result.FirstOrDefault(x => x.Param_N == ah5x1paramN);

                // A missing source entry, or a target absent from the defaults (such as parameter
                // 25, which the default loop skips), makes this call a no-op. The target then
                // keeps its default value.
                if (ah5x0Param == null || ah5x1Param == null)
                {
                    return;
                }

                // Formatting is chosen by the target entry's Type, not the source's, so a value is
                // padded to the target width. Source "0x5" copied into a u32 target becomes
                // "0x00000005", and into a u16 target "0x0005".
                string value = ah5x0Param.Value;
                string update = value.Replace("0x", string.Empty);

                //依照參數的表達方式來取得需要的參數值字串。
                if (ah5x1Param.Type == "u8")
                {
                    value = ah5x0Param.GetValue();
                }
                else if (ah5x1Param.Type == "u16")
                {
                    if (ah5x1paramN == 503)
                    {
                        update = update.ConvertHexStringToInt64().ToString("X");
                    }

                    value = "0x" + update.PadLeft(4, '0').ToUpperInvariant();
                }
                else if (ah5x1Param.Type == "u32")
                {
                    value = "0x" + update.PadLeft(8, '0').ToUpperInvariant();
                }
                else
                {
                    // Types other than u8, u16 and u32 are only re-prefixed and uppercased, with
                    // no padding.
                    value = "0x" + update.ToUpperInvariant();
                }

                //因為從AH500的DDF上看到的IP字串是以冒號來做分隔，而在AHLink裡面指的IP值是不能夠帶有符號。
                //所以這裡需要把IP的冒號拿掉。
                if (ah5x1paramN == 440 || ah5x1paramN == 443 || ah5x1paramN == 446 || ah5x1paramN == 449 ||
                    ah5x1paramN == 452 || ah5x1paramN == 455 || ah5x1paramN == 458 || ah5x1paramN == 461 ||
                    ah5x1paramN == 464 || ah5x1paramN == 467 || ah5x1paramN == 470 || ah5x1paramN == 473 ||
                    ah5x1paramN == 476 || ah5x1paramN == 479 || ah5x1paramN == 482 || ah5x1paramN == 485)
                {
                    // Runs after formatting, on the final text, so colons are removed from
                    // whatever the branch above produced; e.g. "0x0A:0B:0C:0D" ends as
                    // "0x0A0B0C0D". These sixteen targets are the ones the NTPC block fills from
                    // sources 434, 437, … 479.
                    value = value.Replace(":", string.Empty);
                }

                //如果是Unit ID的話，把∕2的值歸0。
                //因為從AH500讀出來的值是扣除∕2的後的值
                //但是AHLink App讀取AH500的時候，會把∕2的值+∕1。
                //導致會多出Unit ID的值。
                if (ah5x1paramN == 721 || ah5x1paramN == 731 || ah5x1paramN == 741 || ah5x1paramN == 751 ||
                    ah5x1paramN == 761 || ah5x1paramN == 771 || ah5x1paramN == 781 || ah5x1paramN == 791)
                {
                    // The match is exact text, case included, so it depends on the u32 formatting
                    // above having produced eight uppercase digits; text of any other width passes
                    // through unchanged. These eight targets are the ones the final block fills
                    // from sources 543 to 613 in steps of ten.
                    value = value.Replace("0x0000003C", "0x00000000");
                }

                //如果是IP位置的話，把∕2的值歸0。
                //因為AH500讀出來的IP是扣除∕2的值。
                //但是AHLink App向AH500讀取的時候，會把∕2的值+∕1
                //導致會多出IP位置的值。
                if (ah5x1paramN == 712 || ah5x1paramN == 722 || ah5x1paramN == 732 || ah5x1paramN == 742 ||
                    ah5x1paramN == 752 || ah5x1paramN == 762 || ah5x1paramN == 772 || ah5x1paramN == 782 ||
                    ah5x1paramN == 792 || ah5x1paramN == 802 || ah5x1paramN == 812 || ah5x1paramN == 822 ||
                    ah5x1paramN == 832 || ah5x1paramN == 842 || ah5x1paramN == 852 || ah5x1paramN == 862)
                {
                    // Same exact-text replacement for the sixteen targets 712 to 862 in steps of
                    // ten, which the final block fills from sources 536 to 686 in steps of ten.
                    // Any other value is left as copied.
                    value = value.Replace("0xC0A80101", "0x00000000");
                }

                if (ah5x1paramN == 873)
                {
                    value = value.Replace("0x0000", "0x0002");
                }

                // The entry object held in result is updated in place, so the change appears in
                // the returned list.
                ah5x1Param.Value = value;
            }

            //設定AH510的幾個flag的參數值。
            void AddFlagToParameterList()
            {
                //flag1[BIT 10]->DIP的Flag冗余設置。(AH510轉換器)
                var ah6paramN2 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 2);
                // Reads source parameter 2 once and splits it across targets 3, 5 and 11. All four
                // entries are checked first, so if any is missing none of the three targets is
                // written.
                if (ah6paramN2 == null)
                {
                    return;
                }

                var ah7paramN11 = result.FirstOrDefault(x => x.Param_N == 11);
                if (ah7paramN11 == null)
                {
                    return;
                }

                var ah7paramN3 = result.FirstOrDefault(x => x.Param_N == 3);
                if (ah7paramN3 == null)
                {
                    return;
                }

                var ah7paramN5 = result.FirstOrDefault(x => x.Param_N == 5);
                if (ah7paramN5 == null)
                {
                    return;
                }

                // Unlike the other helpers, this parses the raw Value directly instead of passing
                // it through GetValueByType.
                int ah6paramValue = ah6paramN2.Value.ConvertHexStringToInt32();
                int bit10 = ah6paramValue.GetBitState(10) ? 1 : 0;
                // Bit 10 alone becomes target 5 and bit 16 alone target 11, each as a 0 or 1 word.
                // For example, a source with bit 10 set makes target 5 "0x0001", otherwise
                // "0x0000".
                int bit16 = ah6paramValue.GetBitState(16) ? 1 : 0;

                // Target 3 is a 16-position word built by moving ten scattered source bits into
                // positions 0 to 9 in the order below. Positions 10 to 15 are set to false
                // explicitly. For instance, a source with only bit 15 set yields a word with only
                // position 0 set.
                BitArray regN3Value = new BitArray(16);
                regN3Value.Set(0, ah6paramValue.GetBitState(15));
                regN3Value.Set(1, ah6paramValue.GetBitState(12));
                regN3Value.Set(2, ah6paramValue.GetBitState(13));
                regN3Value.Set(3, ah6paramValue.GetBitState(7));
                regN3Value.Set(4, ah6paramValue.GetBitState(6));
                regN3Value.Set(5, ah6paramValue.GetBitState(11));
                regN3Value.Set(6, ah6paramValue.GetBitState(8));
                regN3Value.Set(7, ah6paramValue.GetBitState(5));
                regN3Value.Set(8, ah6paramValue.GetBitState(14));
                regN3Value.Set(9, ah6paramValue.GetBitState(9));
                regN3Value.Set(10, false);
                regN3Value.Set(11, false);
                regN3Value.Set(12, false);
                regN3Value.Set(13, false);
                regN3Value.Set(14, false);
                regN3Value.Set(15, false);

                // The two bytes of the BitArray are turned into hex text by the shared extension
                // helpers. No padding is applied on the next line, so the digit count is whatever
                // ByteArrayToHexString produces.
                var n3 = regN3Value.ToByteArray().ByteArrayToHexString();

                ah7paramN3.Value = "0x" + n3.ToUpperInvariant();
                ah7paramN5.Value = "0x" + bit10.ToString("X").PadLeft(4, '0').ToUpperInvariant();
                ah7paramN11.Value = "0x" + bit16.ToString("X").PadLeft(4, '0').ToUpperInvariant();
            }

            //取得IP Mode的值的架構:
            //[BIT0]:表示IP0的IP模式:0-->靜態IP,1-->DHCP
            //[BIT1]:表示IP1的IP模式:0-->靜態IP,1-->DHCP
            void SetIpModeValue()
            {
                // Packs source parameter 301 bits 9 and 10 into positions 0 and 1 of target 306,
                // matching the layout described above. The other fourteen positions stay clear.
                // Both entries must exist or nothing is written.
                var ah6paramN301 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 301);
                if (ah6paramN301 == null)
                {
                    return;
                }

                var ah7paramN306 = result.FirstOrDefault(x => x.Param_N == 306);
                if (ah7paramN306 == null)
                {
                    return;
                }

                // Unlike parameter 2 in AddFlagToParameterList, this value is normalised through
                // GetValueByType before parsing.
                int ah6paramValue = GetValueByType(ah6paramN301).ConvertHexStringToInt32();

                BitArray regN2Value = new BitArray(16);
                regN2Value.Set(0, ah6paramValue.GetBitState(9));
                regN2Value.Set(1, ah6paramValue.GetBitState(10));

                // Sixteen positions give two bytes, which the shared helpers render as hex before
                // the prefix is added.
                var n2 = regN2Value.ToByteArray().ByteArrayToHexString();

                ah7paramN306.Value = "0x" + n2.ToUpperInvariant();
            }

            //取得傳輸模式的值。
            void SetTransferModeValue()
            {
                //Modbus
                //傳輸模式
                //0:ASCII
                //1:RTU(Binary)
                var ah6paramN104 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 104);
                // Handles the two transfer-mode pairs in sequence: 104 to 104, then 204 to 204.
                // Each early return ends the whole function, so a missing 104 on either side also
                // leaves target 204 at its default.
                if (ah6paramN104 == null)
                {
                    return;
                }

                var ah7paramN104 = result.FirstOrDefault(x => x.Param_N == 104);
                if (ah7paramN104 == null)
                {
                    return;
                }

                var value = GetValueByType(ah6paramN104);
                var n = value.ConvertHexStringToInt32();
                // Only source bit 15 matters. A value with bit 15 set gives "0x0001" and any value
                // without it gives "0x0000", whatever its other bits are.
                var m = n.GetBitState(15) ? "0x0001" : "0x0000";

                ah7paramN104.Value = m;

                //RS232
                //傳輸模式
                //0:ASCII
                //1:RTU(Binary)
                var ah6paramN204 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 204);
                if (ah6paramN204 == null)
                {
                    return;
                }

                var ah7paramN204 = result.FirstOrDefault(x => x.Param_N == 204);
                if (ah7paramN204 == null)
                {
                    return;
                }

                var value2 = GetValueByType(ah6paramN204);
                var n2 = value2.ConvertHexStringToInt32();
                // Same single-bit rule as for 104, applied to the second pair.
                var m2 = n2.GetBitState(15) ? "0x0001" : "0x0000";

                ah7paramN204.Value = m2;
            }

            //取得設定功能的flag值。
            void SetConfigFunctionFlagValue()
            {
                // Splits source parameter 401 into six independent 0 or 1 targets. All seven
                // entries are checked first, so if any target is absent from the defaults none of
                // the six is written.
                var ah6paramN401 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 401);
                if (ah6paramN401 == null)
                {
                    return;
                }

                var ah4paramN872 = result.FirstOrDefault(x => x.Param_N == 872); //清除診斷歷史記錄
                if (ah4paramN872 == null)
                {
                    return;
                }

                var ah4paramN710 = result.FirstOrDefault(x => x.Param_N == 710); //為1:沒有實質意義,僅在AHLink顯示而已
                if (ah4paramN710 == null)
                {
                    return;
                }

                var ah4paramN499 = result.FirstOrDefault(x => x.Param_N == 499); //放入註解
                if (ah4paramN499 == null)
                {
                    return;
                }

                var ah4paramN486 = result.FirstOrDefault(x => x.Param_N == 486); //啟動檢查乙太網路線的連接
                if (ah4paramN486 == null)
                {
                    return;
                }

                var ah4paramN402 = result.FirstOrDefault(x => x.Param_N == 402); //檢查網路線
                if (ah4paramN402 == null)
                {
                    return;
                }

                var ah4paramN436 = result.FirstOrDefault(x => x.Param_N == 436); //諮詢者IP
                if (ah4paramN436 == null)
                {
                    return;
                }

                var ah6paramValue = ah6paramN401;
                // Normalised through GetValueByType first, so the digits are parsed as one number
                // before any bit test.
                int n = GetValueByType(ah6paramValue).ConvertHexStringToInt32();

                // Source bits 5, 6, 7, 8, 15 and 16 map in that order to targets 872, 710, 499,
                // 486, 402 and 436. For example, a source with only bits 5 and 16 set makes 872
                // and 436 "0x0001" and the other four "0x0000".
                var m2 = n.GetBitState(5) ? "0x0001" : "0x0000"; //清除診斷歷史記錄
                var m3 = n.GetBitState(6) ? "0x0001" : "0x0000"; //為1:沒有實質意義,僅在AHLink顯示而已
                var m4 = n.GetBitState(7) ? "0x0001" : "0x0000"; //放入註解
                var m5 = n.GetBitState(8) ? "0x0001" : "0x0000"; //啟動檢查乙太網路線的連接
                var m6 = n.GetBitState(15) ? "0x0001" : "0x0000"; //檢查網路線
                var m7 = n.GetBitState(16) ? "0x0001" : "0x0000"; //諮詢者IP

                ah4paramN872.Value = m2; //清除診斷歷史記錄
                ah4paramN710.Value = m3; //為1:沒有實質意義,僅在AHLink顯示而已
                ah4paramN499.Value = m4; //放入註解
                ah4paramN486.Value = m5; //啟動檢查乙太網路線的連接
                ah4paramN402.Value = m6; //檢查網路線
                ah4paramN436.Value = m7; //諮詢者IP
            }

            //取得時區的值。
            void SetTimeZoneValue()
            {
                // Converts five source parameters (485, 487, 488, 489 and 494) into eight target
                // entries in one chain. Each stage returns from the whole function when one of its
                // entries is missing, so a gap at an early stage leaves every later target at its
                // default. Without source 487, for example, the DST and flag targets are never
                // touched.
                var ah6paramN485 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 485);
                if (ah6paramN485 == null)
                {
                    return;
                }

                var ah4paramN497 = result.FirstOrDefault(x => x.Param_N == 497);
                if (ah4paramN497 == null)
                {
                    return;
                }

                var ah4paramN490 = result.FirstOrDefault(x => x.Param_N == 490);
                if (ah4paramN490 == null)
                {
                    return;
                }

                var value = GetValueByType(ah6paramN485);
                var n = value.ConvertHexStringToInt32();

                // Sets 0 and 1 of source 485, read through GetSetNValue, go to targets 497 and 490
                // as four-digit uppercase hex. A set value "1f" is parsed to 31 and written as
                // "0x001F".
                string valueN0 = string.Format("0x{0:X4}", GetValue(0).ConvertHexStringToInt32());
                ah4paramN497.Value = valueN0;

                string valueN1 = string.Format("0x{0:X4}", GetValue(1).ConvertHexStringToInt32());
                ah4paramN490.Value = valueN1;

                // C# lets a local function be called before its declaration, which is why the two
                // calls above compile.
                string GetValue(int setNumber)
                {
                    return ah6paramN485.GetSetNValue(setNumber);
                }

                var currentTimeZoneParam = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 487);
                if (currentTimeZoneParam == null)
                {
                    return;
                }

                var byteMin = result.FirstOrDefault(x => x.Param_N == 492);
                if (byteMin == null)
                {
                    return;
                }

                var byteHour = result.FirstOrDefault(x => x.Param_N == 491);
                if (byteHour == null)
                {
                    return;
                }

                // The time-zone word 487 is split into two bytes. Source bits 1 to 8 go to target
                // 492 and bits 9 to 16 to target 491, each written as a four-digit word whose
                // padding digits are zero.
                BitArray bitAHour = new BitArray(8);
                BitArray bitBMin = new BitArray(8);

                //取得時區參數。
                int rawValue = GetValueByType(currentTimeZoneParam).ConvertHexStringToInt32();

                for (int i = 0; i < 8; i++)
                {
                    bitAHour.Set(i, rawValue.GetBitState(i + 1));
                }

                string a = bitAHour.ToByteArray().ByteArrayToHexString();
                // If ByteArrayToHexString renders the byte as two characters, e.g. "1E", the
                // padding yields "0x001E".
                byteMin.Value = "0x" + a.PadLeft(4, '0').ToUpperInvariant();

                for (int i = 0; i < 8; i++)
                {
                    // The offset i + 1 + 8 selects source bits 9 to 16 for positions 0 to 7.
                    bitBMin.Set(i, rawValue.GetBitState(i + 1 + 8));
                }

                string b = bitBMin.ToByteArray().ByteArrayToHexString();
                byteHour.Value = "0x" + b.PadLeft(4, '0').ToUpperInvariant();

                //取得DST-ON 時間。
                //[BIT1:SET01BIT2:SET02BIT3:SET03BIT4:SET04BIT5:SET05BIT6:SET06BIT7:SET07BIT8:SET08BIT9:SET09]
                //[BIT1:SET11BIT2:SET12BIT3:SET13BIT4:SET14BIT5:SET15BIT6:SET16BIT7:SET17BIT8:SET18BIT9:SET19]
                var dstOnTime = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 488);
                if (dstOnTime == null)
                {
                    return;
                }

                var packetSecond = result.FirstOrDefault(x => x.Param_N == 493);
                if (packetSecond == null)
                {
                    return;
                }

                // DST-on keeps only the low 16 bits, with its two bytes swapped. The text loses
                // either case of prefix and is padded to eight digits, then characters 6–7 are
                // placed before characters 4–5. Example: "0x12345678" gives "0x7856"; "0xAB" pads
                // to "000000AB" and gives "0xAB00".
                string packet = GetValueByType(dstOnTime).Replace("0x", string.Empty).Replace("0X", string.Empty).PadLeft(8, '0');
                packetSecond.Value = "0x" + packet.Substring(6, 2) + packet.Substring(4, 2);

                //取得DST-OFF 時間。
                var dstOffTime = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 489);
                if (dstOffTime == null)
                {
                    return;
                }

                var regS06HI = result.FirstOrDefault(x => x.Param_N == 496); //[分] ex. 00-59.
                if (regS06HI == null)
                {
                    return;
                }

                var regS05LO = result.FirstOrDefault(x => x.Param_N == 495); //[時] ex. 00-23.
                if (regS05LO == null)
                {
                    return;
                }

                // DST-off follows the same byte split as the time-zone word: bits 1 to 8 go into
                // target 496 and bits 9 to 16 into target 495.
                BitArray byteBMin1 = new BitArray(8);
                BitArray byteAHour1 = new BitArray(8);

                var dstOffTimeRawValue = GetValueByType(dstOffTime).ConvertHexStringToInt32();
                for (int i = 0; i < 8; i++)
                {
                    byteBMin1.Set(i, dstOffTimeRawValue.GetBitState(i + 1));
                }

                var byteBMin1Value = byteBMin1.ToByteArray().ByteArrayToHexString();
                regS06HI.Value = "0x" + byteBMin1Value.PadLeft(4, '0').ToUpperInvariant();

                for (int j = 0; j < 8; j++)
                {
                    byteAHour1.Set(j, dstOffTimeRawValue.GetBitState(j + 1 + 8));
                }

                var byteAHour1Value = byteAHour1.ToByteArray().ByteArrayToHexString();
                regS05LO.Value = "0x" + byteAHour1Value.PadLeft(4, '0').ToUpperInvariant();

                //取得時區設定flag。
                var timeZoneFlag = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 494);
                if (timeZoneFlag == null)
                {
                    return;
                }

                var ah4paramN507 = result.FirstOrDefault(x => x.Param_N == 507);
                if (ah4paramN507 == null)
                {
                    return;
                }

                //BIT1:完全自動設定 0:停用 1：啟用
                //BIT2:設定時區 0:停用 1:啟用
                //BIT3:設定取消/觀察 0:停用 1:啟用
                //BIT4:設定時區選項 0:處置當地現時值 1:當地不活動值
                //BIT5:啟用觀察-停用 0:停用 1:啟用
                //BIT6:啟用觀察-啟用 0:停用 1:啟用
                //BIT7:時區-活動觀察 0:停用 1:啟用
                //BIT8:事件發生時，記錄一筆訊息 0:停用 1:啟用
                BitArray flagBits = new BitArray(8);
                // Only the upper source bits 9 to 16 feed the eight flag positions; bits 1 to 8 of
                // parameter 494 are not read. Example: a source with only bit 9 set sets position
                // 0 of target 507.
                var timeZoneFlagRawValue = GetValueByType(timeZoneFlag).ConvertHexStringToInt32();

                for (int i = 0; i < 8; i++)
                {
                    flagBits.Set(i, timeZoneFlagRawValue.GetBitState(i + 1 + 8));
                }

                var n1 = flagBits.ToByteArray().ByteArrayToHexString();
                ah4paramN507.Value = "0x" + n1.PadLeft(4, '0').ToUpperInvariant();
            }

            //取得Mail的值。
            void SetMail(int mailN)
            {
                // Selects the fixed parameter numbers for one of eight mail slots and passes them
                // to SetMailParamN; any other slot number does nothing. Source parameters advance
                // by 3 per slot (512, 515, … 533). Each slot's nineteen targets lie in a block
                // that advances by 24 (518–540, 542–564, … 686–708).
                switch (mailN)
                {
                    case 1:
                        // Arguments are matched by position to SetMailParamN's parameter list, so
                        // within a block the numbers do not ascend: for slot 1 the recipient goes
                        // to 520, the bit-trigger address to 523 and the bit state to 524. Source
                        // 518 in slot 3 and target 518 here are looked up in different lists, so
                        // they do not collide.
                        SetMailParamN(512, 518,
                            519, 521, 522, 524, 523, 527, 526, 528, 529, 531,
                            532, 533, 520, 534, 536, 537, 539, 540);
                        break;

                    case 2:
                        SetMailParamN(515, 542,
                            543, 545, 546, 548, 547, 551, 550, 552, 553, 555,
                            556, 557, 544, 558, 560, 561, 563, 564);
                        break;

                    case 3:
                        SetMailParamN(518, 566,
                            567, 569, 570, 572, 571, 575, 574, 576, 577, 579,
                            580, 581, 568, 582, 584, 585, 587, 588);
                        break;

                    case 4:
                        SetMailParamN(521, 590,
                            591, 593, 594, 596, 595, 599, 598, 600, 601, 603,
                            604, 605, 592, 606, 608, 609, 611, 612);
                        break;

                    case 5:
                        SetMailParamN(524, 614,
                            615, 617, 618, 620, 619, 623, 622, 624, 625, 627,
                            628, 629, 616, 630, 632, 633, 635, 636);
                        break;

                    case 6:
                        SetMailParamN(527, 638,
                            639, 641, 642, 644, 643, 647, 646, 648, 649, 651,
                            652, 653, 640, 654, 656, 657, 659, 660);
                        break;

                    case 7:
                        SetMailParamN(530, 662,
                            663, 665, 666, 668, 667, 671, 670, 672, 673, 675,
                            676, 677, 664, 678, 680, 681, 683, 684);
                        break;

                    case 8:
                        SetMailParamN(533, 686,
                            687, 689, 690, 692, 691, 695, 694, 696, 697, 699,
                            700, 701, 688, 702, 704, 705, 707, 708);
                        break;
                }
            }

            //依照參數編號來設定參數值。
            void SetParamValue(int paramN, string value)
            {
                // Overwrites the value of one existing result entry. If the number is not among
                // the defaults, the write is dropped without notice; every mail field is written
                // this way.
                var param = result.FirstOrDefault(x => x.Param_N == paramN);
                if (param == null)
                {
                    return;
                }

                param.Value = value;
            }

            //依照Mail參數的參數編號來設定參數值。
            void SetMailParamN(int paramN, int triggerNameParamN, int triggerMinCycleParamN,
                int triggerTriggerModeParamN, int cpuErrorParamN, int bitTriggerStateParamN,
                int bitTriggerAddressParamN, int regTriggerStateParamN, int regTriggerAddressParamN, int triggerValueParamN,
                int userMessageEnableParamN, int userMessageParamN, int errorLogEnableParamN, int attachmentModeParamN,
                int triggerRecipientParamN, int attachmentFileParamN, int attachmentData1AddressParamN, int attachmentData1LengthParamN,
                int attachmentData2AddressParamN, int attachmentData2LengthParamN)
            {
                // Decodes one packed mail record and spreads its fields over up to nineteen target
                // entries. Only the source entry is checked up front. Each target write goes
                // through SetParamValue, so a missing target skips just that one field.
                var param = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == paramN);
                if (param == null)
                {
                    return;
                }

                // The record is decoded from the text GetValueByType produces. Its byte layout is
                // defined by AH5x0TriggerConfigurationInfo.Unpack.
                var mailInfo = GetMailInfo(GetValueByType(param));
                // Name bytes are decoded with Encoding.Default, whose code page depends on the
                // runtime and machine, and trailing NUL padding is trimmed. A name field made only
                // of zero bytes therefore becomes empty.
                string name = System.Text.Encoding.Default.GetString(mailInfo.Name).TrimEnd('\0');

                if (string.IsNullOrEmpty(name))
                {
                    SetParamValue(triggerNameParamN, string.Empty);
                }
                else
                {
                    SetParamValue(triggerNameParamN, name);
                }

                // Trigger period, trigger value, recipient and attachment file are written as
                // four-digit uppercase words. For example, a TriggerTimer of 300 becomes "0x012C".
                string min = "0x" + mailInfo.TriggerTimer.ToString("X").PadLeft(4, '0').ToUpperInvariant();
                SetParamValue(triggerMinCycleParamN, min);

                // Written with lowercase digits, unlike most values here: a mode of 10 becomes
                // "0x000a".
                string mode = $"0x{mailInfo.Mode[0]:x4}";
                SetParamValue(triggerTriggerModeParamN, mode);

                // Only modes 1, 3 and 4 carry extra data. For any other mode, the CPU-error,
                // bit-trigger and word-trigger targets keep their defaults. Mode[1] serves as the
                // state for whichever of these kinds applies.
                switch (mailInfo.Mode[0])
                {
                    //CPU錯誤
                    case 1:
                        string cpuError = $"0x{mailInfo.Mode[1]:x4}";
                        SetParamValue(cpuErrorParamN, cpuError);
                        break;

                    //位元條件
                    case 3:
                        string bitState = $"0x{mailInfo.Mode[1]:x4}";
                        SetParamValue(bitTriggerStateParamN, bitState);

                        // Trigger addresses use eight digits, so 0x1234 becomes "0x00001234".
                        string bitAddress = $"0x{mailInfo.TriggerAddress:X8}";
                        SetParamValue(bitTriggerAddressParamN, bitAddress);
                        break;

                    //word條件
                    case 4:
                        string regeState = $"0x{mailInfo.Mode[1]:x4}";
                        SetParamValue(regTriggerStateParamN, regeState);

                        string regAddress = $"0x{mailInfo.TriggerAddress:X8}";
                        SetParamValue(regTriggerAddressParamN, regAddress);
                        break;
                }

                string triggerValue = "0x" + mailInfo.TriggerValue.ToString("X").PadLeft(4, '0').ToUpperInvariant();
                SetParamValue(triggerValueParamN, triggerValue);

                // Boolean record fields become "0x0001" or "0x0000".
                string userMessageUseState = mailInfo.UserMessageEnable ? "0x0001" : "0x0000";
                SetParamValue(userMessageEnableParamN, userMessageUseState);

                string userMessageString = System.Text.Encoding.Default.GetString(mailInfo.UserMessage).TrimEnd('\0');
                // The message is decoded, stripped of trailing NULs and re-encoded with the same
                // encoding before Base64; for example, the text "Hi" becomes "SGk=". An empty
                // message encodes to an empty string and takes the first branch below.
                string userMessage = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(userMessageString));

                if (string.IsNullOrEmpty(userMessage))
                {
                    SetParamValue(userMessageParamN, string.Empty);
                }
                else
                {
                    SetParamValue(userMessageParamN, userMessage);
                }
                   
                string errorLogEnable = mailInfo.ErrorLogEnable ? "0x0001" : "0x0000";
                SetParamValue(errorLogEnableParamN, errorLogEnable);

                #region 處理附件模式

                string attachMentMode = string.Empty;
                // Only three flag pairs are mapped: (0,0) to "0x0000", (0,1) to "0x0001" and (1,0)
                // to "0x0010". Any other pair leaves attachMentMode as an empty string, and that
                // empty string is what gets written to the target.
                if (mailInfo.Attachment_1 == 0 && mailInfo.Attachment_2 == 0)
                {
                    attachMentMode = "0x0000";
                }
                else if (mailInfo.Attachment_1 == 0 && mailInfo.Attachment_2 == 1)
                {
                    attachMentMode = "0x0001";
                }
                else if (mailInfo.Attachment_1 == 1 && mailInfo.Attachment_2 == 0)
                {
                    attachMentMode = "0x0010";
                }

                SetParamValue(attachmentModeParamN, attachMentMode);

                #endregion 處理附件模式

                string recipient = "0x" + mailInfo.SendAddress.ToString("X").PadLeft(4, '0').ToUpperInvariant();
                SetParamValue(triggerRecipientParamN, recipient);

                string attachmentFile = "0x" + mailInfo.AttachmentFile.ToString("X").PadLeft(4, '0').ToUpperInvariant();
                SetParamValue(attachmentFileParamN, attachmentFile);

                // The two attachment slots come from indexes 0 and 1 of AttachAddress and
                // AttachLength. Addresses are padded to eight digits and lengths to four.
                string attachment1Address = "0x" + mailInfo.AttachAddress[0].ToString("X").PadLeft(8, '0').ToUpperInvariant();
                SetParamValue(attachmentData1AddressParamN, attachment1Address);

                string attachment1Length = "0x" + mailInfo.AttachLength[0].ToString("X").PadLeft(4, '0').ToUpperInvariant();
                SetParamValue(attachmentData1LengthParamN, attachment1Length);

                string attachment2Address = "0x" + mailInfo.AttachAddress[1].ToString("X").PadLeft(8, '0').ToUpperInvariant();
                SetParamValue(attachmentData2AddressParamN, attachment2Address);

                string attachment2Length = "0x" + mailInfo.AttachLength[1].ToString("X").PadLeft(4, '0').ToUpperInvariant();
                SetParamValue(attachmentData2LengthParamN, attachment2Length);
            }

            //取得語言Flag的值
            void SetLanguageValue()
            {
                // Moves source parameter 482 bits 9 to 16 into positions 0 to 7 of a 16-position
                // word stored in target 873. It is called after every copy step and no other call
                // writes 873, so its result is the final value.
                var paramN482 = ah5x0DdfParamList.FirstOrDefault(x => x.Param_N == 482);
                if (paramN482 == null)
                {
                    return;
                }

                var paramN873 = result.FirstOrDefault(x => x.Param_N == 873);
                if (paramN873 == null)
                {
                    return;
                }

                int value = GetValueByType(paramN482).ConvertHexStringToInt32();

                #region 設定AH510語言參數  
                BitArray ahRegN501Value = new BitArray(16);
                ahRegN501Value.Set(0, value.GetBitState(9));
                ahRegN501Value.Set(1, value.GetBitState(10));
                ahRegN501Value.Set(2, value.GetBitState(11));
                ahRegN501Value.Set(3, value.GetBitState(12));
                ahRegN501Value.Set(4, value.GetBitState(13));
                ahRegN501Value.Set(5, value.GetBitState(14));
                ahRegN501Value.Set(6, value.GetBitState(15));
                ahRegN501Value.Set(7, value.GetBitState(16));

                var anRegN501Value = ahRegN501Value.ToByteArray().ByteArrayToHexString();

                // The word's hex text is stored with only the prefix added and no extra padding.
                paramN873.Value = "0x" + anRegN501Value.ToUpperInvariant();
                #endregion 設定AH510語言參數
            }

            // A default device definition is looked up by a fixed product code. If the lookup
            // fails, the method returns the still-empty result, so the caller gets no parameters
            // at all rather than a partial list.
            var response = DiaReader.GetDiaDeviceIdByProdCode("0x00000000E00D");

            if (!response.Result)
            {
                return result;
            }

            // The default parameter set comes from a new configuration built for that device id.
            // These entries, not the source module's, decide which Param_N numbers exist in the
            // result and what value each keeps when no mapping overwrites it.
            var ah5x0Parameters =
                ((HardwareConfiguration)new AhCpu531En(response.ReturnValue, true, true, RoughProductSeries.CoBra)).ParameterBehavior.DdfParameterValueList.OrderBy(x => x.Param_N);

            // Each default entry becomes a new Param in Param_N order. This loop has to finish
            // before any helper runs, because the helpers can only update entries already in
            // result.
            foreach (var parameter in ah5x0Parameters)
            {
                //時區參數不加入參數列表。
                if (parameter.Param_N == 25)
                {
                    // Parameter 25 is left out, so any write aimed at number 25 finds no entry and
                    // does nothing.
                    continue;
                }

                //依照參數的型態來取得參數值字串。
                string value = parameter.Value;
                string update = value.Replace("0x", string.Empty);

                // Same type-based formatting as GetValueByType but without uppercasing, so default
                // digits keep their case; for example, a u16 value "0x1a" stays "0x001a".
                if (parameter.Type == "u8")
                {
                    value = parameter.GetValue();
                }
                else if (parameter.Type == "u16")
                {
                    value = "0x" + update.PadLeft(4, '0');
                }
                else if (parameter.Type == "u32")
                {
                    value = "0x" + update.PadLeft(8, '0');
                }
                else
                {
                    value = "0x" + update;
                }

                //先以AH5x1的預設參數建立參數列表。
                Param para = new Param()
                {
                    Param_N = parameter.Param_N,
                    Value = value,
                    Type = parameter.Type,
                    Size = uint.Parse(parameter.Parameter.Size),
                    FieldType = parameter.FieldType,
                    DataType = parameter.FieldType == FieldType.BitPar ? "b" : "w",//b = Bit, w = Word
                    Monitor = "0",
                    Comments = new string[parameter.UserComments.Length]
                };

                // The Param above gets Size through uint.Parse, which throws on null or
                // non-numeric text, and its DataType is "b" only for BitPar fields. User comments
                // are copied element by element into a new array, so the Param does not share the
                // source array.
                for (int i = 0; i < para.Comments.Length; i++)
                {
                    para.Comments[i] = parameter.UserComments[i];
                }

                result.Add(para);
            }

            //設定AH510的幾個flag的參數值。
            Add5x0To5x1ParameterValue(0, 1);
            // Sources 0 and 1 shift up by one to targets 1 and 2. AddFlagToParameterList then
            // fills targets 3, 5 and 11 from source 2.
            Add5x0To5x1ParameterValue(1, 2);
            AddFlagToParameterList();

            //設定通訊端Service的值。
            Add5x0To5x1ParameterValue(102, 102); //檢查網路線
            // From here on, each call overwrites one target. If two calls wrote the same target,
            // the later one would win.
            Add5x0To5x1ParameterValue(103, 103); //服務識別碼

            //設定通訊端2個DIP設定。
            Add5x0To5x1ParameterValue(202, 202);
            // Both socket DIP settings keep their numbers.
            Add5x0To5x1ParameterValue(203, 203);

            //設定傳輸模式的值。
            SetTransferModeValue();

            //設定IP Mode的值。
            SetIpModeValue();

            //設定功能的flag值。
            SetConfigFunctionFlagValue();

            //設定時區的值。
            SetTimeZoneValue();

            // These run after SetTimeZoneValue and shift sources 502 and 503 to targets 508 and
            // 509. None of the time-zone targets (490–497 and 507) is among them, so nothing set
            // there is overwritten.
            Add5x0To5x1ParameterValue(502, 508);   //當地IP
            Add5x0To5x1ParameterValue(503, 509);   //Ethernet 通信埠 

            //設定Mail的值。
            for (int i = 1; i <= 8; i++)
            {
                // Slots 1 to 8 each unpack one mail record; SetMail holds the number blocks.
                SetMail(i);
            }

            //設定網路招募的參數值。
            Add5x0To5x1ParameterValue(6, 4);
            // Network parameters are not copied one-to-one. Source 6 goes to 4 and source 3 to 6,
            // sources 4 and 5 go to 12 and 13, sources 12 to 21 shift up by three to 15 to 24, and
            // sources 7 to 10 keep their numbers.
            Add5x0To5x1ParameterValue(3, 6);
            Add5x0To5x1ParameterValue(7, 7);
            Add5x0To5x1ParameterValue(8, 8);
            Add5x0To5x1ParameterValue(9, 9);
            Add5x0To5x1ParameterValue(10, 10);
            Add5x0To5x1ParameterValue(4, 12);
            Add5x0To5x1ParameterValue(5, 13);
            Add5x0To5x1ParameterValue(12, 15);
            Add5x0To5x1ParameterValue(13, 16);
            Add5x0To5x1ParameterValue(14, 17);
            Add5x0To5x1ParameterValue(15, 18);
            Add5x0To5x1ParameterValue(16, 19);
            Add5x0To5x1ParameterValue(17, 20);
            Add5x0To5x1ParameterValue(18, 21);
            Add5x0To5x1ParameterValue(19, 22);
            Add5x0To5x1ParameterValue(20, 23);
            Add5x0To5x1ParameterValue(21, 24);

            //設定Auto Report Service的值。
            Add5x0To5x1ParameterValue(105, 105); //錯誤日誌寫入
            // Auto-report entries 105–107, data-record entries 205–207 and variable-monitoring
            // entries 302–305 all keep their numbers.
            Add5x0To5x1ParameterValue(106, 106); //報告類型
            Add5x0To5x1ParameterValue(107, 107); //資料內容

            //設定資料紀錄
            Add5x0To5x1ParameterValue(205, 205);
            Add5x0To5x1ParameterValue(206, 206);
            Add5x0To5x1ParameterValue(207, 207);

            //設定Variable monitoring的5個參數值。
            Add5x0To5x1ParameterValue(302, 302);
            Add5x0To5x1ParameterValue(303, 303);
            Add5x0To5x1ParameterValue(304, 304);
            Add5x0To5x1ParameterValue(305, 305);

            //NTPC
            Add5x0To5x1ParameterValue(402, 404);
            // NTPC sources 402 to 433 shift up by two to 404 to 435. From 436 on, the pairs
            // interleave: sources 434, 437, … 479 go to 440, 443, … 485, where colons are
            // stripped, and sources 436, 439, … 481 go to 438, 441, … 483.
            Add5x0To5x1ParameterValue(403, 405);
            Add5x0To5x1ParameterValue(404, 406);
            Add5x0To5x1ParameterValue(405, 407);
            Add5x0To5x1ParameterValue(406, 408);
            Add5x0To5x1ParameterValue(407, 409);
            Add5x0To5x1ParameterValue(408, 410);
            Add5x0To5x1ParameterValue(409, 411);
            Add5x0To5x1ParameterValue(410, 412);
            Add5x0To5x1ParameterValue(411, 413);
            Add5x0To5x1ParameterValue(412, 414);
            Add5x0To5x1ParameterValue(413, 415);
            Add5x0To5x1ParameterValue(414, 416);
            Add5x0To5x1ParameterValue(415, 417);
            Add5x0To5x1ParameterValue(416, 418);
            Add5x0To5x1ParameterValue(417, 419);
            Add5x0To5x1ParameterValue(418, 420);
            Add5x0To5x1ParameterValue(419, 421);
            Add5x0To5x1ParameterValue(420, 422);
            Add5x0To5x1ParameterValue(421, 423);
            Add5x0To5x1ParameterValue(422, 424);
            Add5x0To5x1ParameterValue(423, 425);
            Add5x0To5x1ParameterValue(424, 426);
            Add5x0To5x1ParameterValue(425, 427);
            Add5x0To5x1ParameterValue(426, 428);
            Add5x0To5x1ParameterValue(427, 429);
            Add5x0To5x1ParameterValue(428, 430);
            Add5x0To5x1ParameterValue(429, 431);
            Add5x0To5x1ParameterValue(430, 432);
            Add5x0To5x1ParameterValue(431, 433);
            Add5x0To5x1ParameterValue(432, 434);
            Add5x0To5x1ParameterValue(433, 435);
            Add5x0To5x1ParameterValue(436, 438);
            Add5x0To5x1ParameterValue(434, 440);
            Add5x0To5x1ParameterValue(439, 441);
            Add5x0To5x1ParameterValue(437, 443);
            Add5x0To5x1ParameterValue(442, 444);
            Add5x0To5x1ParameterValue(440, 446);
            Add5x0To5x1ParameterValue(445, 447);
            Add5x0To5x1ParameterValue(443, 449);
            Add5x0To5x1ParameterValue(448, 450);
            Add5x0To5x1ParameterValue(446, 452);
            Add5x0To5x1ParameterValue(451, 453);
            Add5x0To5x1ParameterValue(449, 455);
            Add5x0To5x1ParameterValue(454, 456);
            Add5x0To5x1ParameterValue(452, 458);
            Add5x0To5x1ParameterValue(457, 459);
            Add5x0To5x1ParameterValue(455, 461);
            Add5x0To5x1ParameterValue(460, 462);
            Add5x0To5x1ParameterValue(458, 464);
            Add5x0To5x1ParameterValue(463, 465);
            Add5x0To5x1ParameterValue(461, 467);
            Add5x0To5x1ParameterValue(466, 468);
            Add5x0To5x1ParameterValue(464, 470);
            Add5x0To5x1ParameterValue(469, 471);
            Add5x0To5x1ParameterValue(467, 473);
            Add5x0To5x1ParameterValue(472, 474);
            Add5x0To5x1ParameterValue(470, 476);
            Add5x0To5x1ParameterValue(475, 477);
            Add5x0To5x1ParameterValue(473, 479);
            Add5x0To5x1ParameterValue(478, 480);
            Add5x0To5x1ParameterValue(476, 482);
            Add5x0To5x1ParameterValue(481, 483);
            Add5x0To5x1ParameterValue(479, 485);
            Add5x0To5x1ParameterValue(483, 488);
            Add5x0To5x1ParameterValue(484, 489);

            //Gateway
            Add5x0To5x1ParameterValue(491, 501);
            // Gateway sources 491 and 492 move to targets 501 and 502.
            Add5x0To5x1ParameterValue(492, 502);

            //安全系統
            Add5x0To5x1ParameterValue(500, 504);//啟用
            // Safety-system sources 500 and 501 go to 504 and 505, and sources 504 to 511 shift by
            // six to 510 to 517.
            Add5x0To5x1ParameterValue(501, 505);//模式
            Add5x0To5x1ParameterValue(504, 510);//站號（SRP）
            Add5x0To5x1ParameterValue(505, 511);//站號
            Add5x0To5x1ParameterValue(506, 512);//訊息
            Add5x0To5x1ParameterValue(507, 513);//啟用
            Add5x0To5x1ParameterValue(508, 514);//輪詢週期
            Add5x0To5x1ParameterValue(509, 515);//僅當異常狀況發生時更新輪詢數據
            Add5x0To5x1ParameterValue(510, 516);//站號
            Add5x0To5x1ParameterValue(511, 517);//錯誤發生時進入安全狀態
            // Runs after every plain copy, so target 873 ends with the language word.
            SetLanguageValue();                 //語言

            // Sixteen blocks follow. Block k (1 to 16) reads sources from 536+10(k−1) and writes
            // targets from 712+10(k−1). Source offsets 0–4 keep their offset, offset 5 goes to
            // target offset 6, offset 6 to 7, and in blocks 1–8 offset 7 goes to 9. Target offset
            // 0 of every block gets the address reset, and offset 9 of blocks 1–8 the Unit ID
            // reset, both inside Add5x0To5x1ParameterValue.
            Add5x0To5x1ParameterValue(539, 715);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(540, 716);//電子周圍啟用代碼1
            Add5x0To5x1ParameterValue(541, 718);//電子周圍啟用代碼 ID 1
            Add5x0To5x1ParameterValue(542, 719);//電子周圍啟用代碼 IP 1
            Add5x0To5x1ParameterValue(543, 721);//Unit ID 1
            Add5x0To5x1ParameterValue(536, 712);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(537, 713);//電子圍欄配置代碼1 ID
            Add5x0To5x1ParameterValue(538, 714);//電子周圍啟用代碼 IP 1

            Add5x0To5x1ParameterValue(549, 725);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(550, 726);//電子周圍啟用代碼2
            Add5x0To5x1ParameterValue(551, 728);//電子周圍啟用代碼 ID 2
            Add5x0To5x1ParameterValue(552, 729);//電子周圍啟用代碼 IP 2
            Add5x0To5x1ParameterValue(553, 731);//Unit ID 2
            Add5x0To5x1ParameterValue(546, 722);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(547, 723);//電子圍欄配置代碼2 ID
            Add5x0To5x1ParameterValue(548, 724);//電子周圍啟用代碼 IP 2

            Add5x0To5x1ParameterValue(559, 735);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(560, 736);//電子周圍啟用代碼3
            Add5x0To5x1ParameterValue(561, 738);//電子周圍啟用代碼 ID 3
            Add5x0To5x1ParameterValue(562, 739);//電子周圍啟用代碼 IP 3
            Add5x0To5x1ParameterValue(563, 741);//Unit ID 3
            Add5x0To5x1ParameterValue(556, 732);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(557, 733);//電子圍欄配置代碼3 ID
            Add5x0To5x1ParameterValue(558, 734);//電子周圍啟用代碼 IP 3

            Add5x0To5x1ParameterValue(569, 745);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(570, 746);//電子周圍啟用代碼4
            Add5x0To5x1ParameterValue(571, 748);//電子周圍啟用代碼 ID 4
            Add5x0To5x1ParameterValue(572, 749);//電子周圍啟用代碼 IP 4
            Add5x0To5x1ParameterValue(573, 751);//Unit ID 4
            Add5x0To5x1ParameterValue(566, 742);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(567, 743);//電子圍欄配置代碼4 ID
            Add5x0To5x1ParameterValue(568, 744);//電子周圍啟用代碼 IP 4

            Add5x0To5x1ParameterValue(579, 755);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(580, 756);//電子周圍啟用代碼5
            Add5x0To5x1ParameterValue(581, 758);//電子周圍啟用代碼 ID 5
            Add5x0To5x1ParameterValue(582, 759);//電子周圍啟用代碼 IP 5
            Add5x0To5x1ParameterValue(583, 761);//Unit ID 5
            Add5x0To5x1ParameterValue(576, 752);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(577, 753);//電子圍欄配置代碼5 ID
            Add5x0To5x1ParameterValue(578, 754);//電子周圍啟用代碼 IP 5

            Add5x0To5x1ParameterValue(589, 765);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(590, 766);//電子周圍啟用代碼6
            Add5x0To5x1ParameterValue(591, 768);//電子周圍啟用代碼 ID 6
            Add5x0To5x1ParameterValue(592, 769);//電子周圍啟用代碼 IP 6
            Add5x0To5x1ParameterValue(593, 771);//Unit ID 6
            Add5x0To5x1ParameterValue(586, 762);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(587, 763);//電子圍欄配置代碼6 ID
            Add5x0To5x1ParameterValue(588, 764);//電子周圍啟用代碼 IP 6

            Add5x0To5x1ParameterValue(599, 775);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(600, 776);//電子周圍啟用代碼7
            Add5x0To5x1ParameterValue(601, 778);//電子周圍啟用代碼 ID 7
            Add5x0To5x1ParameterValue(602, 779);//電子周圍啟用代碼 IP 7
            Add5x0To5x1ParameterValue(603, 781);//Unit ID 7
            Add5x0To5x1ParameterValue(596, 772);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(597, 773);//電子圍欄配置代碼7 ID
            Add5x0To5x1ParameterValue(598, 774);//電子周圍啟用代碼 IP 7

            Add5x0To5x1ParameterValue(609, 785);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(610, 786);//電子周圍啟用代碼8
            Add5x0To5x1ParameterValue(611, 788);//電子周圍啟用代碼 ID 8
            Add5x0To5x1ParameterValue(612, 789);//電子周圍啟用代碼 IP 8
            Add5x0To5x1ParameterValue(613, 791);//Unit ID 8
            Add5x0To5x1ParameterValue(606, 782);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(607, 783);//電子圍欄配置代碼8 ID
            Add5x0To5x1ParameterValue(608, 784);//電子周圍啟用代碼 IP 8

            Add5x0To5x1ParameterValue(619, 795);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(620, 796);//電子周圍啟用代碼9
            Add5x0To5x1ParameterValue(621, 798);//電子周圍啟用代碼 ID 9
            Add5x0To5x1ParameterValue(622, 799);//電子周圍啟用代碼 IP 9
            Add5x0To5x1ParameterValue(616, 792);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(617, 793);//電子圍欄配置代碼9 ID
            Add5x0To5x1ParameterValue(618, 794);//電子周圍啟用代碼 IP 9

            Add5x0To5x1ParameterValue(629, 805);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(630, 806);//電子周圍啟用代碼10
            Add5x0To5x1ParameterValue(631, 808);//電子周圍啟用代碼 ID 10
            Add5x0To5x1ParameterValue(632, 809);//電子周圍啟用代碼 IP 10
            Add5x0To5x1ParameterValue(626, 802);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(627, 803);//電子圍欄配置代碼10 ID
            Add5x0To5x1ParameterValue(628, 804);//電子周圍啟用代碼 IP 10

            Add5x0To5x1ParameterValue(639, 815);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(640, 816);//電子周圍啟用代碼11
            Add5x0To5x1ParameterValue(641, 818);//電子周圍啟用代碼 ID 11
            Add5x0To5x1ParameterValue(642, 819);//電子周圍啟用代碼 IP 11
            Add5x0To5x1ParameterValue(636, 812);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(637, 813);//電子圍欄配置代碼11 ID
            Add5x0To5x1ParameterValue(638, 814);//電子周圍啟用代碼 IP 11

            Add5x0To5x1ParameterValue(649, 825);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(650, 826);//電子周圍啟用代碼12
            Add5x0To5x1ParameterValue(651, 828);//電子周圍啟用代碼 ID 12
            Add5x0To5x1ParameterValue(652, 829);//電子周圍啟用代碼 IP 12
            Add5x0To5x1ParameterValue(646, 822);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(647, 823);//電子圍欄配置代碼12 ID
            Add5x0To5x1ParameterValue(648, 824);//電子周圍啟用代碼 IP 12

            Add5x0To5x1ParameterValue(659, 835);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(660, 836);//電子周圍啟用代碼13
            Add5x0To5x1ParameterValue(661, 838);//電子周圍啟用代碼 ID 13
            Add5x0To5x1ParameterValue(662, 839);//電子周圍啟用代碼 IP 13
            Add5x0To5x1ParameterValue(656, 832);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(657, 833);//電子圍欄配置代碼13 ID
            Add5x0To5x1ParameterValue(658, 834);//電子周圍啟用代碼 IP 13

            Add5x0To5x1ParameterValue(669, 845);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(670, 846);//電子週圍啟用代碼14
            Add5x0To5x1ParameterValue(671, 848);//電子週圍啟用代碼 ID 14
            Add5x0To5x1ParameterValue(672, 849);//電子週圍啟用代碼 IP 14
            Add5x0To5x1ParameterValue(666, 842);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(667, 843);//電子圍欄配置代碼14 ID
            Add5x0To5x1ParameterValue(668, 844);//電子周圍啟用代碼 IP 14

            Add5x0To5x1ParameterValue(679, 855);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(680, 856);//電子周圍啟用代碼15
            Add5x0To5x1ParameterValue(681, 858);//電子週圍啟用代碼 ID 15
            Add5x0To5x1ParameterValue(682, 859);//電子週圍啟用代碼 IP 15
            Add5x0To5x1ParameterValue(676, 852);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(677, 853);//電子圍欄配置代碼15 ID
            Add5x0To5x1ParameterValue(678, 854);//電子周圍啟用代碼 IP 15

            Add5x0To5x1ParameterValue(689, 865);//電子劃圈啟用代碼
            Add5x0To5x1ParameterValue(690, 866);//電子周圍啟用代碼16
            Add5x0To5x1ParameterValue(691, 868);//電子週圍啟用代碼 ID 16
            Add5x0To5x1ParameterValue(692, 869);//電子週圍啟用代碼 IP 16
            Add5x0To5x1ParameterValue(686, 862);//電子環繞啟用碼
            Add5x0To5x1ParameterValue(687, 863);//電子圍欄配置代碼16 ID
            Add5x0To5x1ParameterValue(688, 864);//電子周圍啟用代碼 IP 16

            // The helpers only changed values, so this reorders the same entries, already added in
            // Param_N order, into a new list.
            return result.OrderBy(x => x.Param_N).ToList();
        }
    }
}
