/*
 * Builds the parameter blocks ("ModuleBlock") that describe an AH500-family module's
 * configuration. GetModuleBlockForDlhw and GetModuleBlockForHw follow the same path. They pick the
 * DDF read/write entries whose write function matches the module's role and expand their
 * parameter-number lists. For each number that has a DDF parameter value, they create a Param: its
 * value and default are reformatted according to the main CPU's type, and parameters mapped to a
 * device range other than D are dropped. The list is then sorted, and the block is stamped with
 * the read-side parameter count and the DDF version. CalSCMProtocol separately packs a rate index
 * and a protocol code into one byte and returns it as a decimal string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Interface.ProjectFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        #region Local Method
        /// <summary>
        /// 計算SCM模組的Protocol參數值
        /// </summary>
        /// <param name="tmpRate">rateIndex</param>
        /// <param name="tmpProtocol">protocol</param>
        /// <returns></returns>
        private string CalSCMProtocol(int tmpRate, int tmpProtocol)
        {
            // Packs the rate index into the upper four bits and the protocol code into the lower
            // four (bit3, bits 1-2, bit0, from most to least significant). The result is returned
            // as a decimal string.
            string _ansString = string.Empty;
            string _rateStr = string.Empty;
            string _bit0 = string.Empty;
            string _bit1andbit2 = string.Empty;
            string _bit3 = string.Empty;
            double result = 0.0;

            // Assuming each IntToBinString call yields exactly the requested number of binary
            // digits, the rate takes four characters; a rate above 15 would not fit that width.
            _rateStr = tmpRate.IntToBinString(4);
            // The table follows a fixed pattern. bit0 is 0 for codes 0-5 and 1 for codes 6-11. The
            // bits 1-2 field runs 2,2,1,1,0,0 in each half. bit3 is the code's parity. Example:
            // protocol 7 gives bit0=1, bits1-2=2 ("10"), bit3=1.
            switch (tmpProtocol)
            {
                case 0:
                    _bit0 = 0.IntToBinString(1);
                    _bit1andbit2 = 2.IntToBinString(2);
                    _bit3 = 0.IntToBinString(1);
                    break;
                case 1:
                    _bit0 = 0.IntToBinString(1);
                    _bit1andbit2 = 2.IntToBinString(2);
                    _bit3 = 1.IntToBinString(1);
                    break;
                case 2:
                    _bit0 = 0.IntToBinString(1);
                    _bit1andbit2 = 1.IntToBinString(2);
                    _bit3 = 0.IntToBinString(1);
                    break;
                case 3:
                    _bit0 = 0.IntToBinString(1);
                    _bit1andbit2 = 1.IntToBinString(2);
                    _bit3 = 1.IntToBinString(1);
                    break;
                case 4:
                    _bit0 = 0.IntToBinString(1);
                    _bit1andbit2 = 0.IntToBinString(2);
                    _bit3 = 0.IntToBinString(1);
                    break;
                case 5:
                    _bit0 = 0.IntToBinString(1);
                    _bit1andbit2 = 0.IntToBinString(2);
                    _bit3 = 1.IntToBinString(1);
                    break;
                case 6:
                    _bit0 = 1.IntToBinString(1);
                    _bit1andbit2 = 2.IntToBinString(2);
                    _bit3 = 0.IntToBinString(1);
                    break;
                case 7:
                    _bit0 = 1.IntToBinString(1);
                    _bit1andbit2 = 2.IntToBinString(2);
                    _bit3 = 1.IntToBinString(1);
                    break;
                case 8:
                    _bit0 = 1.IntToBinString(1);
                    _bit1andbit2 = 1.IntToBinString(2);
                    _bit3 = 0.IntToBinString(1);
                    break;
                case 9:
                    _bit0 = 1.IntToBinString(1);
                    _bit1andbit2 = 1.IntToBinString(2);
                    _bit3 = 1.IntToBinString(1);
                    break;
                case 10:
                    _bit0 = 1.IntToBinString(1);
                    _bit1andbit2 = 0.IntToBinString(2);
                    _bit3 = 0.IntToBinString(1);
                    break;
                case 11:
                    _bit0 = 1.IntToBinString(1);
                    _bit1andbit2 = 0.IntToBinString(2);
                    _bit3 = 1.IntToBinString(1);
                    break;
                // A code outside 0-11 leaves all three bit strings empty, so _ansString holds only
                // the four rate characters and Substring(7, 1) below throws
                // ArgumentOutOfRangeException.
                default:
                    break;
            }

            // Order is rate, bit3, bits 1-2, bit0, so index 0 of the string is the most
            // significant bit. Example: rate 3 with protocol 7 gives "0011" + "1" + "10" + "1" =
            // "00111101".
            _ansString = _rateStr + _bit3 + _bit1andbit2 + _bit0;

            // Weights each character by its power of two, reading index 7 as 2^0 and index 0 as
            // 2^7. For "00111101" this sums 1+4+8+16+32 = 61.
            result = Math.Pow(2, 0) * double.Parse(_ansString.Substring(7, 1)) +
                      Math.Pow(2, 1) * double.Parse(_ansString.Substring(6, 1)) +
                      Math.Pow(2, 2) * double.Parse(_ansString.Substring(5, 1)) +
                      Math.Pow(2, 3) * double.Parse(_ansString.Substring(4, 1)) +
                      Math.Pow(2, 4) * double.Parse(_ansString.Substring(3, 1)) +
                      Math.Pow(2, 5) * double.Parse(_ansString.Substring(2, 1)) +
                      Math.Pow(2, 6) * double.Parse(_ansString.Substring(1, 1)) +
                      Math.Pow(2, 7) * double.Parse(_ansString.Substring(0, 1));

            // The sum of whole powers of two is integral, so double.ToString gives a plain integer
            // such as "61".
            return result.ToString();
        }
        /// <summary>
        /// Returns null for any device that is not AH500 and for modules whose DetailModuleType is
        /// DLHW. Otherwise it returns a block whose BlockNumber comes from GetBlockNumber and whose
        /// Version fields are always set.
        /// </summary>
        private ModuleBlock GetModuleBlockForDlhw(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType != DeviceType.AH500)
                return null;

            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.DLHW)
                return null;

            ModuleBlock moduleBlock = new ModuleBlock
            {
                BlockNumber = GetBlockNumber(moduleBase),
            };

            // A main module whose own configuration is an AH 5x0 CPU takes its parameter list
            // entirely from GetAh5x1ParamFrom5x0. That branch skips the loop below and leaves
            // MaxParmInst untouched.
            if (moduleBase.IsMainModule && moduleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base)
            {
                moduleBlock.ParamList = GetAh5x1ParamFrom5x0(moduleBase);
            }
            else
            {
                // The main module's CPU type, not this module's, decides the value formats used
                // for every parameter below.
                ModuleBase mainModuleBase = GetMainModuleBase();

                bool IsAh5x0Main = mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base;
                bool IsAh5x1Main = mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x1Base;
                bool IsAhXxEmcMain = mainModuleBase.FieldBus.HardwareConfiguration is AhXxEmc;

                // Used only for slave modules under a non-EMC main. It numbers the parameters 1,
                // 2, 3 in ParamRW order rather than keeping their DDF numbers.
                uint index = 1; //start from 1

                string writeFunc = moduleBase.IsMainModule ? "0x4222" : "0x4257"; // Machine cycle(0x4222)是ah50 主機專用, System operating status(0x4257)是其他從機專用.
                // Only ParamRW entries whose WriteFunc matches exactly take part; several matching
                // entries have their number lists concatenated in list order.
                var paramList = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.WriteFunc.Equals(writeFunc));

                List<uint> tmpParaNoList = new List<uint>();
                foreach (var item in paramList)
                {
                    // SplitParamNoToList expands each entry's ParamNo text into individual
                    // parameter numbers. Duplicates across entries are kept and produce duplicate
                    // Params.
                    tmpParaNoList.AddRange(item.ParamNo.SplitParamNoToList());
                }

                foreach (var paraNo in tmpParaNoList) // 把192,193,194,195等等加入參數列表.  
                {
                    // Numbers with no matching DDF parameter value are skipped silently and do not
                    // consume an index.
                    IDdfParameterValue tmpddfParam = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paraNo);
                    if (tmpddfParam != null)
                    {
                        Param param = new Param();
                        // Main modules and modules under an EMC main keep the DDF parameter
                        // number, so Param_N can be sparse. Other slaves get the running index.
                        if (moduleBase.IsMainModule)
                        {
                            param.Param_N = tmpddfParam.Param_N;
                        }
                        else if (IsAhXxEmcMain)
                        {
                            param.Param_N = tmpddfParam.Param_N;
                        }
                        else
                        {
                            param.Param_N = index;
                            // The index advances before the mapping check further down. A
                            // parameter later dropped for a non-D mapping still uses its number,
                            // leaving a gap in the sequence.
                            index += 1;
                        }
                        var curValue = tmpddfParam.Value;
                        // Strips the hex prefix so the remaining digits can be padded or parsed.
                        // The result is only used when the type is not u8 or a string field needs
                        // decoding.
                        var hexString = curValue.Replace("0x", string.Empty);
                        hexString = hexString.Replace("0x", string.Empty);
                        if (tmpddfParam.Type == "u8")
                        {
                            if (IsAh5x1Main || IsAhXxEmcMain)
                            {
                                // For text fields under a 5x1 or EMC main, the stored hex bytes
                                // are decoded with the system default code page. NUL characters
                                // are trimmed from both ends, and the text is re-encoded and
                                // stored as Base64.
                                if (tmpddfParam.FieldType == FieldType.TextEdit_String || tmpddfParam.FieldType == FieldType.STATION_NAME)
                                {
                                    var hexValue = Encoding.Default.GetString(hexString.ConvertHexStringToBytes()).Trim('\0');
                                    var ba = Encoding.Default.GetBytes(hexValue.ToString());
                                    var base64 =  Convert.ToBase64String(ba);
                                    curValue = base64;
                                }
                                else
                                    curValue = tmpddfParam.GetValue();
                            }
                            else
                                curValue = tmpddfParam.GetValue();
                        }
                        else if ((IsAh5x0Main || IsAh5x1Main) && moduleBase.IsMainModule == false)
                        {
                            // 若CPU模組是AH5x0 or AH5x1，並且設定從站else主機
                            // 1. 資料類型為 ul32 時，轉換出的16進位資料長度為 8 個字元
                            // 2. 其他類型，轉換後的16進位資料不以 0 補齊
                            if (tmpddfParam.Type == "u32" && tmpddfParam.FieldType == FieldType.TextEdit_Ip)
                            {
                                // IP fields keep all eight hex digits, so a value whose hex is
                                // "1A" becomes "0000001A" with no "0x" prefix.
                                curValue = hexString.ConvertHexStringToUInt32().ToString("X8");
                            }
                            else
                            {
                                // Other types lose leading zeros and the prefix, so "0x00FF"
                                // becomes "FF". The hex is parsed as UInt32 even for s32, so the
                                // digits are re-emitted rather than range-checked here.
                                curValue = hexString.ConvertHexStringToUInt32().ToString("X");
                            }
                        }
                        else if (tmpddfParam.Type == "u16")
                        {
                            // Outside the 5x0/5x1 slave case, u16 values keep a "0x" prefix padded
                            // to four digits, so "FF" becomes "0x00FF".
                            curValue = "0x" + hexString.PadLeft(4, '0');
                        }
                        else if (tmpddfParam.Type == "u32")
                        {
                            // u32 values are padded to eight digits, so "1234" becomes
                            // "0x00001234".
                            curValue = "0x" + hexString.PadLeft(8, '0');
                        }
                        else
                        {
                            // Any other type keeps its digits unchanged behind a "0x" prefix.
                            curValue = "0x" + hexString;
                        }

                        param.Value = curValue;


                        // 統一使用 tmpddf.Parameter 的 default 值, 
                        // 先前 Ah50Host（Scanner slave）使用 mappingTable 的 Default, 目前使用的mappingTable Default都為null.
                        // 20210524
                        curValue = tmpddfParam.Parameter.Default;
                        // The default value goes through the same formatting rules as the current
                        // value. The one difference is u8: its default keeps the raw
                        // Parameter.Default text, with no Base64 or GetValue conversion.
                        hexString = curValue.Replace("0x", string.Empty);
                        hexString = hexString.Replace("0x", string.Empty);
                        if (tmpddfParam.Type == "u8")
                        {
                        }
                        else if ((IsAh5x0Main || IsAh5x1Main) && moduleBase.IsMainModule == false)
                        {
                            // 若CPU模組是AH5x0 or AH5x1，並且設定從站else主機
                            // 1. 資料類型為 ul32 時，轉換出的16進位資料長度為 8 個字元
                            // 2. 其他類型，轉換後的16進位資料不以 0 補齊
                            if (tmpddfParam.Type == "u32" && tmpddfParam.FieldType == FieldType.TextEdit_Ip)
                            {
                                curValue = hexString.ConvertHexStringToUInt32().ToString("X8");
                            }
                            else
                            {
                                curValue = hexString.ConvertHexStringToUInt32().ToString("X");
                            }
                        }
                        else if (tmpddfParam.Type == "u16")
                        {
                            curValue = "0x" + hexString.PadLeft(4, '0');
                        }
                        else if (tmpddfParam.Type == "u32")
                        {
                            curValue = "0x" + hexString.PadLeft(8, '0');
                        }
                        else
                        {
                            curValue = "0x" + hexString;
                        }
                        // By this point curValue holds the formatted default, and the Param_N
                        // switch below reads it.
                        param.DefaultValue = curValue;

                        //先分type, 後面再做不同的mapping轉換
                        if ((IsAh5x0Main || IsAh5x1Main) && moduleBase.IsMainModule == false)
                        {
                            if (tmpddfParam.Type == "u32")
                            {
                                // Only for slaves under a 5x0 or 5x1 main are the 32-bit types
                                // renamed: u32 to ul32 and s32 to sl32. Every other type name is
                                // copied as is.
                                param.Type = "ul32";
                            }
                            else if (tmpddfParam.Type == "s32")
                            {
                                param.Type = "sl32";
                            }
                            else
                                param.Type = tmpddfParam.Type;
                        }
                        else
                        {
                            param.Type = tmpddfParam.Type;
                        }
                        // uint.Parse throws if the DDF size text is missing or not a plain
                        // non-negative integer.
                        param.Size = uint.Parse(tmpddfParam.Parameter.Size);
                        //mds修改block value之後，不轉換FieldType.
                        param.FieldType = tmpddfParam.FieldType;
                        if ((IsAh5x0Main || IsAh5x1Main) && moduleBase.IsMainModule == false)
                        {
                            // Mds原本是把proj中的field type mapping後生成SCIView XML, 20210422增加轉換回MdsFieldType(PTF中的FieldType).. 由於mapping時有遺失資訊, 故
                            param.MdsFieldType = DdfMappingTable.GetMdsFieldType(tmpddfParam.FieldType);
                        }

                        if (tmpddfParam.MappingInformation != null)
                        {
                            // A parameter mapped to any device range other than D is left out of
                            // the block entirely.
                            if (((IDeviceRangeInformation)tmpddfParam.MappingInformation).DataType != DataType.D)
                            {
                                continue;
                            }
                            // The address is the decimal start of the mapped D range. Unmapped
                            // parameters get an empty address but stay in the block.
                            param.Address = ((IDeviceRangeInformation)tmpddfParam.MappingInformation).StartValue.ToString();
                        }
                        else
                        {
                            param.Address = string.Empty;
                        }
                        // Bit parameters are marked "b"; every other field type is treated as a
                        // word "w".
                        param.DataType = param.FieldType == FieldType.BitPar ? "b" : "w";
                        param.Monitor = "0";
                        // Copies the user comments into a new array of the same length, so the
                        // Param does not share the DDF parameter's array.
                        param.Comments = new string[tmpddfParam.UserComments.Length];
                        for (int i = 0; i < param.Comments.Length; i++)
                        {
                            param.Comments[i] = tmpddfParam.UserComments[i];
                        }
                        // For these parameter numbers, Value is overwritten with curValue, which
                        // now holds the formatted default, with every ':' removed.
                        switch (param.Param_N)
                        {
                            case 440:
                            case 443:
                            case 446:
                            case 449:
                            case 452:
                            case 455:
                            case 458:
                            case 461:
                            case 464:
                            case 467:
                            case 470:
                            case 473:
                            case 476:
                            case 479:
                            case 482:
                            case 485:
                                // 192~195& 196~199 ... 416~419 以HEX格式保留
                                param.Value = curValue.Replace(":", string.Empty);
                                break;
                        }

                        moduleBlock.ParamList.Add(param);
                    }
                }

                // Sorts ascending by Param_N. With the running index this keeps ParamRW order;
                // with DDF numbers it orders by parameter number.
                moduleBlock.ParamList.Sort(new Comparison<Param>((x, y) => { return x.Param_N.CompareTo(y.Param_N); }));

                int maxparmInst = 0;
                // MaxParmInst counts all parameter numbers in the read-side entries for the
                // module's role, whether or not a DDF value exists for each. The match uses
                // Contains, so a ReadFunc listing several function codes still counts.
                foreach (var paraRW in moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList)
                {
                    if (moduleBase.IsMainModule && paraRW.ReadFunc.Contains("0x4221")) // Machine status(0x4221)是ah50 主機專用
                    {
                        List<uint> tmpParaWNoList = paraRW.ParamNo.SplitParamNoToList();
                        maxparmInst += (int)tmpParaWNoList.Count;
                    }
                    else if (moduleBase.IsMainModule == false && paraRW.ReadFunc.Contains("0x4258")) // System operating status(0x4258)是從機專用
                    {
                        List<uint> tmpParaWNoList = paraRW.ParamNo.SplitParamNoToList();
                        maxparmInst += (int)tmpParaWNoList.Count;
                    }

                }
                // Stays 0 when no ParamRW entry has a matching read function.
                moduleBlock.MaxParmInst = maxparmInst;

            }

            // Version holds the numeric form produced by DataConvert, and VersionString keeps the
            // raw DDF version text alongside it.
            moduleBlock.Version = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion); //mds使用二進制寫法, 20211011
            moduleBlock.VersionString = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
                    


            return moduleBlock;
        }
        /// <summary>
        /// Produces the block for AH500 modules, returning null for IFD and DLHW detail types.
        /// Unlike the Dlhw variant, it always numbers parameters sequentially and always reformats
        /// values in the slave style.
        /// </summary>
        private ModuleBlock GetModuleBlockForHw(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType != DeviceType.AH500)
                return null;

            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.IFD)
                return null;

            if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.DLHW)
                return null;

            ModuleBlock tmpModuleBlock = new ModuleBlock
            {
                BlockNumber = GetBlockNumber(moduleBase),
            };

            // Only the 5x1 and EMC flags are taken from the main module; a 5x0 main follows the
            // same formatting path as any non-5x1, non-EMC main.
            ModuleBase mainModuleBase = GetMainModuleBase();
            var tmpcollection = mainModuleBase.FieldBus.HardwareConfiguration;
            bool IsAh5x1Main = tmpcollection is AhCpu5x1Base;
            bool IsAhXxEmcMain = tmpcollection is AhXxEmc;

            // Every parameter here gets a running number from 1, whether the module is the main
            // one or not. The index again advances before a parameter can be dropped for a non-D
            // mapping.
            uint index = 1; //start from 1

            string writeFunc = moduleBase.IsMainModule ? "0x4222" : "0x4257"; // Machine cycle(0x4222)是ah50 主機專用, System operating status(0x4257)是其他從機專用.
            // The write function still follows the module's role, so a main module draws its
            // parameters from different entries than a slave.
            var paramList = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList.Where(x => x.WriteFunc.Equals(writeFunc));

            List<uint> tmpParaNoList = new List<uint>();
            foreach (var item in paramList)
            {
                tmpParaNoList.AddRange(item.ParamNo.SplitParamNoToList());
            }

            foreach (var paraNo in tmpParaNoList) // 把192,193,194,195等等加入參數列表.  
            {
                // Parameter numbers without a DDF parameter value are skipped without using an
                // index.
                IDdfParameterValue tmpddfParam = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paraNo);
                if (tmpddfParam != null)
                {
                    Param param = new Param();
                    // Param_N never carries the DDF number here, so matching the DDF parameter
                    // later relies on list order.
                    param.Param_N = index;
                    index += 1;
                    var curValue = tmpddfParam.Value;
                    var hexString = curValue.Replace("0x", string.Empty);
                    hexString = hexString.Replace("0x", string.Empty);
                    if (tmpddfParam.Type == "u8")
                    {
                        // As in the Dlhw path, text and station-name u8 fields become Base64 only
                        // under a 5x1 or EMC main; otherwise GetValue supplies the value.
                        if (IsAh5x1Main || IsAhXxEmcMain)
                        {
                            if (tmpddfParam.FieldType == FieldType.TextEdit_String || tmpddfParam.FieldType == FieldType.STATION_NAME)
                            {
                                var hexValue = Encoding.Default.GetString(hexString.ConvertHexStringToBytes()).Trim('\0');
                                var ba = Encoding.Default.GetBytes(hexValue.ToString());
                                var base64 = Convert.ToBase64String(ba);
                                curValue = base64;
                            }
                            else
                                curValue = tmpddfParam.GetValue();
                        }
                        else
                            curValue = tmpddfParam.GetValue();
                    }
                    else if (tmpddfParam.Type == "u32" && tmpddfParam.FieldType == FieldType.TextEdit_Ip)
                    {
                        // IP-typed u32 values keep eight hex digits without a prefix; every other
                        // non-u8 type is parsed as UInt32 and printed without padding.
                        curValue = hexString.ConvertHexStringToUInt32().ToString("X8");
                    }
                    else
                    {
                        // There is no "0x"-prefixed branch here, so u16 and u32 values come out as
                        // bare hex such as "FF".
                        curValue = hexString.ConvertHexStringToUInt32().ToString("X");
                    }

                    param.Value = curValue;

                    // 統一使用 tmpddf.Parameter 的 default 值, 
                    // 先前 Ah50Host（Scanner slave）使用 mappingTable 的 Default, 目前使用的mappingTable Default都為null.
                    // 20210524
                    curValue = tmpddfParam.Parameter.Default;
                    // Defaults are formatted the same way; a u8 default keeps its raw text.
                    hexString = curValue.Replace("0x", string.Empty);
                    hexString = hexString.Replace("0x", string.Empty);
                    if (tmpddfParam.Type == "u8")
                    {
                    }
                    else if (tmpddfParam.Type == "u32" && tmpddfParam.FieldType == FieldType.TextEdit_Ip)
                    {
                        curValue = hexString.ConvertHexStringToUInt32().ToString("X8");
                    }
                    else
                    {
                        curValue = hexString.ConvertHexStringToUInt32().ToString("X");
                    }
                    // curValue now holds this formatted default, which the Param_N switch below
                    // reads.
                    param.DefaultValue = curValue;

                    //先分type, 後面再做不同的mapping轉換
                    if (tmpddfParam.Type == "u32")
                    {
                        // The 32-bit type renaming applies to every module in this path, main or
                        // slave.
                        param.Type = "ul32";
                    }
                    else if (tmpddfParam.Type == "s32")
                    {
                        param.Type = "sl32";
                    }
                    else
                        param.Type = tmpddfParam.Type;
                    // uint.Parse throws if the DDF size text is not a plain non-negative integer.
                    param.Size = uint.Parse(tmpddfParam.Parameter.Size);
                    //mds修改block value之後，不轉換FieldType.
                    param.FieldType = tmpddfParam.FieldType;
                    // MdsFieldType is always filled here. IsUseMdsFieldType is false only under an
                    // EMC main and true for all other CPUs.
                    param.MdsFieldType = DdfMappingTable.GetMdsFieldType(tmpddfParam.FieldType);
                    param.IsUseMdsFieldType = (IsAhXxEmcMain == true) ? false : true;

                    if (tmpddfParam.MappingInformation != null)
                    {
                        // Parameters mapped outside the D range are dropped after their index was
                        // assigned.
                        if (((IDeviceRangeInformation)tmpddfParam.MappingInformation).DataType != DataType.D)
                        {
                            continue;
                        }
                        param.Address = ((IDeviceRangeInformation)tmpddfParam.MappingInformation).StartValue.ToString();
                    }
                    else
                    {
                        param.Address = string.Empty;
                    }
                    // "b" marks bit parameters; everything else is a word.
                    param.DataType = param.FieldType == FieldType.BitPar ? "b" : "w";
                    param.Monitor = "0";
                    // Gives the Param its own copy of the comment array, element by element.
                    param.Comments = new string[tmpddfParam.UserComments.Length];
                    for (int i = 0; i < param.Comments.Length; i++)
                    {
                        param.Comments[i] = tmpddfParam.UserComments[i];
                    }
                    // Since Param_N is a running index here, these cases apply only once enough
                    // parameters have been numbered. The replacement then uses the formatted
                    // default with ':' removed.
                    switch (param.Param_N)
                    {
                        case 440:
                        case 443:
                        case 446:
                        case 449:
                        case 452:
                        case 455:
                        case 458:
                        case 461:
                        case 464:
                        case 467:
                        case 470:
                        case 473:
                        case 476:
                        case 479:
                        case 482:
                        case 485:
                            // 192~195& 196~199 ... 416~419 以HEX格式保留
                            param.Value = curValue.Replace(":", string.Empty);
                            break;
                    }

                    tmpModuleBlock.ParamList.Add(param);
                }
            }

            // Keeps ParamRW order, because the sequential numbers already follow it.
            tmpModuleBlock.ParamList.Sort(new Comparison<Param>((x, y) => { return x.Param_N.CompareTo(y.Param_N); }));

            int maxparmInst = 0;
            // Counts every parameter number listed under the role's read function, independent of
            // how many Params were actually added.
            foreach (var paraRW in moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList)
            {
                if (moduleBase.IsMainModule && paraRW.ReadFunc.Contains("0x4221")) // Machine status(0x4221)是ah50 主機專用
                {
                    List<uint> tmpParaWNoList = paraRW.ParamNo.SplitParamNoToList();
                    maxparmInst += (int)tmpParaWNoList.Count;
                }
                else if (moduleBase.IsMainModule == false && paraRW.ReadFunc.Contains("0x4258")) // System operating status(0x4258)是從機專用
                {
                    List<uint> tmpParaWNoList = paraRW.ParamNo.SplitParamNoToList();
                    maxparmInst += (int)tmpParaWNoList.Count;
                }

            }
            // Unlike the Dlhw path, MaxParmInst is set for every block this method returns.
            tmpModuleBlock.MaxParmInst = maxparmInst;
            // Version and VersionString are derived from the same CurrentDdfVersion text, one as a
            // number and one verbatim.
            tmpModuleBlock.Version = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion); //mds使用二進制寫法, 20211011
            tmpModuleBlock.VersionString = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;

            return tmpModuleBlock;
        }


        #endregion
    }
}
