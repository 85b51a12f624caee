/*
 * Maps PLC variables and textual addresses onto register widths, elementary types and numeric
 * addresses for the oscilloscope. DeviceBuffer holds per-width sample lists with a timestamp list,
 * an enable flag, a target sequence, a register type and an address. getRegDataType and
 * typeStrToBaseType both translate data-type names such as BOOL, INT, DINT, REAL, LWORD and LREAL,
 * together with their aliases. getRegDataType returns a register width, and typeStrToBaseType
 * returns an ElementaryType. AddressConversion parses addresses such as D100 or B2_5.7 into a
 * 32-bit value: it picks a base from the prefix and adds the numeric parts to it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using System.Timers;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.SignalIO.Sequence;
using System.Windows;
using System.Windows.Threading;
using PelreLin.DranoVel.Tag.Type;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Plc.Product;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// A plain holder with one public list per value width plus a timestamp list. It has no
    /// methods, so keeping these lists consistent with Type and with each other is up to whoever
    /// fills them.
    /// </summary>
    public class DeviceBuffer
    {
        public List<DateTime> timeBuffer = new List<DateTime>();

        public List<bool> bitBuffer = new List<bool>();

        public List<Int16> wordBuffer = new List<Int16>();

        public List<Int32> dwordBuffer = new List<Int32>();

        public List<Int64> lwordBuffer = new List<Int64>();

        public List<float> realBuffer = new List<float>();

        public List<double> lrealBuffer = new List<double>();

        public bool IsEnable;

        public XySequence<TimeSpan, double> MonSequence;

        public RegisterDataTypes Type;

        public uint Addr;
    }
    public class PlcOscilloscope : PlcNodeBase
    {
        public const string CHANNELGROUPS_XML_NODE_NAME = "ChannelGroups";
        /// <summary>
        /// Adds no state of its own; the resource is passed straight to PlcNodeBase.
        /// </summary>
        public PlcOscilloscope(PelreLin.DranoVel.Plc.Product.IPlcResource deviceResource) : base(deviceResource)
        {
        }

        /// <summary>
        /// Any compare-value type not listed in the switch falls back to Type_Word.
        /// </summary>
        public RegisterDataTypes getCompareValueType(PelreLin.DranoVel.ProjectFile.Latest.OscilloscopeCompareValueType type)
        {
            RegisterDataTypes regType;
            switch (type)
            {
                case PelreLin.DranoVel.ProjectFile.Latest.OscilloscopeCompareValueType.BOOL:
                    regType = RegisterDataTypes.Type_Word;
                    break;
                case PelreLin.DranoVel.ProjectFile.Latest.OscilloscopeCompareValueType.INT:
                    regType = RegisterDataTypes.Type_DWord;
                    break;
                case PelreLin.DranoVel.ProjectFile.Latest.OscilloscopeCompareValueType.DINT:
                    regType = RegisterDataTypes.Type_Real;
                    break;
                default:
                    regType = RegisterDataTypes.Type_Word;
                    break;
            }
            return regType;
        }

        /// <summary>
        /// Chooses a register width in one of two ways. GVL items are classified by SizeUnit and
        /// then by the matching word-type field, and every other item is classified by its
        /// DataTypeText. Any unrecognised unit or type falls back to Type_Word, so the method never
        /// fails.
        /// </summary>
        public RegisterDataTypes getRegDataType(VariableItem item)
        {
            RegisterDataTypes regType = RegisterDataTypes.Type_Word;
            if (item.MainWorkSheetType == PelreLin.DranoVel.ProjectFile.Latest.MainWorkSheetType.GVL)
            {
                switch (item.SizeUnit)
                {
                    // X is always a single bit; W, XW and XD defer to WordType, BitWordType and
                    // BitDwordType respectively.
                    case "X":
                        {
                            regType = RegisterDataTypes.Type_Bit;
                            break;
                        }

                    case "W":
                        {
                            switch (item.WordType)
                            {
                                case WordType.WORD:
                                    regType = RegisterDataTypes.Type_Word;
                                    break;
                                case WordType.DWORD:
                                    regType = RegisterDataTypes.Type_DWord;
                                    break;
                                case WordType.REAL:
                                    regType = RegisterDataTypes.Type_Real;
                                    break;
                                default:
                                    regType = RegisterDataTypes.Type_Word;
                                    break;
                            }
                            break;
                        }

                    case "XW":
                        {
                            switch (item.BitWordType)
                            {
                                case BitWordType.BOOL:
                                    regType = RegisterDataTypes.Type_Bit;
                                    break;
                                case BitWordType.WORD:
                                    regType = RegisterDataTypes.Type_Word;
                                    break;
                                default:
                                    regType = RegisterDataTypes.Type_Word;
                                    break;
                            }
                            break;
                        }

                    case "XD":
                        {
                            switch (item.BitDwordType)
                            {
                                case BitDwordType.BOOL:
                                    regType = RegisterDataTypes.Type_Bit;
                                    break;
                                case BitDwordType.DWORD:
                                    regType = RegisterDataTypes.Type_DWord;
                                    break;
                                // An unknown bit-dword type defaults to DWord here, unlike the
                                // other branches, which default to Word.
                                default:
                                    regType = RegisterDataTypes.Type_DWord;
                                    break;
                            }
                            break;
                        }

                    default:
                        {
                            regType = RegisterDataTypes.Type_Word;
                            break;
                        }
                }
            }
            else
            {
                // Matching is exact and case-sensitive. TIMER and COUNTER share INT's word width,
                // and a name such as "dint" in lower case falls to the default Type_Word.
                switch (item.DataTypeText)
                {
                    case "BOOL":
                        regType = RegisterDataTypes.Type_Bit;
                        break;
                    case "INT":
                    case "TIMER":
                    case "COUNTER":
                    case "WORD":
                        regType = RegisterDataTypes.Type_Word;
                        break;
                    case "DINT":
                    case "DWORD":
                        regType = RegisterDataTypes.Type_DWord;
                        break;
                    case "REAL":
                        regType = RegisterDataTypes.Type_Real;
                        break;
                    case "LWORD":
                        regType = RegisterDataTypes.Type_LWord;
                        break;
                    case "LREAL":
                        regType = RegisterDataTypes.Type_LReal;
                        break;
                    default:
                        regType = RegisterDataTypes.Type_Word;
                        break;
                }
            }
            return regType;
        }

        /// <summary>
        /// Uses the same name table as the non-GVL branch of getRegDataType but returns an
        /// ElementaryType. LWORD maps to LINT, and unknown names return null, so callers must check
        /// the result.
        /// </summary>
        public ElementaryType typeStrToBaseType(string typeStr)
        {
            ElementaryType baseType = null;
            switch (typeStr)
            {
                case "BOOL":
                    baseType = new ElementaryType(ElementaryDataType.BOOL);
                    break;

                case "INT":
                case "TIMER":
                case "COUNTER":
                case "WORD":
                    baseType = new ElementaryType(ElementaryDataType.INT);
                    break;

                case "DINT":
                case "DWORD":
                    baseType = new ElementaryType(ElementaryDataType.DINT);
                    break;

                case "REAL":
                    baseType = new ElementaryType(ElementaryDataType.REAL);
                    break;

                case "LWORD":
                    baseType = new ElementaryType(ElementaryDataType.LINT);
                    break;

                case "LREAL":
                    baseType = new ElementaryType(ElementaryDataType.LREAL);
                    break;

                default:
                    baseType = null;
                    break;
            }

            return baseType;
        }

        /// <summary>
        /// The five patterns below cannot overlap, so at most one of them fills type and the
        /// numbers. The result is false with value 0 when no pattern matches or the prefix is
        /// unknown. A part that is empty after a trailing dot, as in D10. or B2_5., or digits too
        /// large for UInt32 make Convert.ToUInt32 throw instead.
        /// </summary>
        public bool AddressConversion(string address, out UInt32 result)
        {
            bool status = true;
            string type = "";
            string unitStr = "";
            string bitStr = "";
            UInt32 addrValue = 0;//數字部分
            UInt32 unitValue = 0;
            UInt32 bitValue = 0;
            // Matches one letter, a number, underscores, a unit, a dot and a bit. For B2_5.7 this
            // gives type B, addrValue 2, unitStr 5 and bitStr 7.
            if (Regex.IsMatch(address, @"^[a-zA-Z][0-9]+_+[0-9]+\.[0-9]*$"))
            {
                type = Regex.Replace(address, @"[^a-zA-Z]", "");
                // The inner Replace strips the trailing _unit.bit and the outer Replace strips the
                // leading letter, leaving only the main number.
                addrValue = Convert.ToUInt32(Regex.Replace(Regex.Replace(address, @"_+[0-9]+\.[0-9]*$", ""), @"^[a-zA-Z]", ""));
                unitStr = Regex.Replace(address, @"^[a-zA-Z][0-9]+_", "");
                unitStr = Regex.Replace(unitStr, @"\.[0-9]*$", "");
                unitValue = Convert.ToUInt32(unitStr);
                bitStr = Regex.Replace(address, @"^[a-zA-Z][0-9]+_+[0-9]+\.", "");
                bitValue = Convert.ToUInt32(bitStr);
            }

            // Matches the same form without a bit, such as W3_4, so bitStr stays empty.
            if (Regex.IsMatch(address, @"^[a-zA-Z][0-9]+_+[0-9]+$"))
            {
                type = Regex.Replace(address, @"[^a-zA-Z]", "");
                addrValue = Convert.ToUInt32(Regex.Replace(Regex.Replace(address, @"_+[0-9]+$", ""), @"^[a-zA-Z]", ""));
                unitStr = Regex.Replace(address, @"^[a-zA-Z][0-9]+_", "");
                unitValue = Convert.ToUInt32(unitStr);
            }

            // Matches a one- or two-letter prefix whose digits after the dot become the unit. For
            // D100.3, keeping only digits and dots gives 100.3, dropping .3 gives addrValue 100,
            // and unitStr is 3.
            if (Regex.IsMatch(address, @"^[a-zA-Z]{1,2}[0-9]+\.[0-9]*$"))
            {
                type = Regex.Replace(address, @"[^a-zA-Z]", "");
                addrValue = Convert.ToUInt32(Regex.Replace(Regex.Replace(address, @"[^0-9\.]", ""), @"\.[0-9]*$", ""));
                unitStr = Regex.Replace(address, @"^[a-zA-Z]{1,2}[0-9]+\.", "");
                unitValue = Convert.ToUInt32(unitStr);
            }

            // Plain prefix and number, such as D100 or SM12, with no unit.
            if (Regex.IsMatch(address, @"^[a-zA-Z]{1,2}[0-9]+$"))
            {
                type = Regex.Replace(address, @"[^a-zA-Z]", "");
                addrValue = Convert.ToUInt32(Regex.Replace(address, @"[^0-9\.]", ""));
            }
            // Bare digits carry no prefix; the NULL case returns them unchanged.
            if (Regex.IsMatch(address, @"^[0-9]+$"))
            {
                type = "NULL";
                addrValue = Convert.ToUInt32(Regex.Replace(address, @"[^0-9\.]", ""));
            }

            // Prefixes are compared case-sensitively, so sm12 yields type sm, falls to default and
            // returns false.
            switch (type)
            {
                case "NULL":
                    result = addrValue;
                    break;
                case "X":
                    // With a unit, the main number is shifted by 0x10 and the unit is added: X1.2
                    // gives 0x6000 + 0x10 + 2 = 0x6012.
                    if (String.IsNullOrEmpty(unitStr))
                        result = 0x8000 + addrValue;
                    else
                        result = 0x6000 + (addrValue * 0x10) + unitValue;
                    break;
                case "Y":
                    if (String.IsNullOrEmpty(unitStr))
                        result = 0xA000 + addrValue;
                    else
                        result = 0xA000 + (addrValue * 0x10) + unitValue;
                    break;
                case "M":
                    result = addrValue;
                    break;
                case "SM":
                    result = 0x4000 + addrValue;
                    break;
                case "SR":
                    result = 0xC000 + addrValue;
                    break;
                case "D":           
                    // D100 stays 100, while D100.3 gives 0x10000000 + 100 * 0x10 + 3 = 0x10000643.
                    if (String.IsNullOrEmpty(unitStr))
                        result = addrValue;
                    else
                        result = 0x10000000 + (addrValue * 0x10) + unitValue;
                    break;
                case "ED":
                    // This equals 0x20000000 + addrValue; for example, ED32768 gives 0x20008000.
                    result = 0x20008000 + addrValue - 0x8000;
                    break;
                case "B":           
                    // Without a bit, B2_5 gives 0x40000000 + 2 * 0x10000 + 5 = 0x40020005. With a
                    // bit, B2_5.7 gives 0x30000000 + 0x20000 + 5 * 0x10 + 7 = 0x30020057.
                    if (String.IsNullOrEmpty(bitStr))
                        result = 0x40000000 + (addrValue * 0x10000) + unitValue;
                    else
                        result = 0x30000000 + (addrValue * 0x10000) + (unitValue * 0x10) + bitValue;
                    break;
                case "W":
                    if (String.IsNullOrEmpty(unitStr))
                        result = 0x60000000 + addrValue;
                    else
                        result = 0x50000000 + (addrValue * 0x10) + unitValue;
                    break;
                case "U":
                    if (String.IsNullOrEmpty(unitStr))
                        result = 0x80000000 + addrValue;
                    else
                        result = 0x70000000 + (addrValue * 0x10) + unitValue;
                    break;
                case "V":
                    if (String.IsNullOrEmpty(unitStr))
                        result = 0x61000000 + addrValue;
                    else
                        result = 0x51000000 + (addrValue * 0x10) + unitValue;
                    break;
                case "L":
                    if (String.IsNullOrEmpty(unitStr))
                        result = 0x62000000 + addrValue;
                    else
                        result = 0x52000000 + (addrValue * 0x10) + unitValue;
                    break;
                case "S":
                    result = 0x5000 + addrValue;
                    break;
                case "T":
                    result = 0xE000 + addrValue;
                    break;
                case "C":
                    result = 0xF000 + addrValue;
                    break;
                case "HC":
                    result = 0xFC00 + addrValue;
                    break;
                case "E":
                    result = 0xFE00 + addrValue;
                    break;
                case "TK":
                    result = 0xFE00 + addrValue;
                    break;
                // Reached for unknown prefixes and for strings that matched no pattern, where type
                // is still empty.
                default:
                    result = 0x00;
                    status = false;
                    break;
            }
            return status;
        }
    }
}
