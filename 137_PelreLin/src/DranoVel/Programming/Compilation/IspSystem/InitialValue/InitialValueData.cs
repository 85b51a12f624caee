/*
 * Builds a byte image of variables' initial values: a 32-byte header followed by a non-retain
 * table and then a retain table. GenerateInitialValueCodeDataBuf runs one pass per variable list.
 * Each pass sorts the variables that have an initial value into BOOL, 16-bit and 32-bit groups,
 * parses every value into a RegisterDataInfo named by its address, and has CommProcessManager pack
 * the coil entries and the register entries into two byte formats. The running offset startPt
 * grows by each format's length plus an 8-byte length prefix per table, and its final value
 * becomes the buffer length. The tables are copied in first and the header is written last,
 * because its CRC-32 covers the tables and its CRC-16 covers the header's first 30 bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DIAStudio.Programming.Compilation.IspSystem.InitialValue;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem.InitialValue
{
    /// <summary>
    /// An instance carries state from one step to the next: the group lists, the two formats and
    /// startPt are overwritten or advanced by each step. The private methods therefore only work in
    /// the order GenerateInitialValueCodeDataBuf calls them.
    /// </summary>
    public class InitialValueData
    {
        /// <summary>
        /// Native CRC routines in CrcLib.dll, called with the cdecl convention; each takes a byte
        /// array and the number of bytes to cover. The 16-bit result is stored in header bytes
        /// 30-31.
        /// </summary>
        [DllImport("CrcLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt16 Gen_crc_16(byte[] input_str, int num_bytes);

        /// <summary>
        /// The 32-bit result covers both tables and is stored in header bytes 12-15.
        /// </summary>
        [DllImport("CrcLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 Gen_crc_32(byte[] input_str, int num_bytes);

        /// <summary>
        /// Output image; its CodeData array is allocated in AllocateTableByte and returned by the
        /// CodeData property.
        /// </summary>
        private InitialValueBuf codeDataBuf = new InitialValueBuf();

        /// <summary>
        /// Supplies the version, header size and reserve bytes for the header, and receives the
        /// table sizes and checksums as they are written.
        /// </summary>
        private InitialValueFormat initialValueFormat = new InitialValueFormat();

        /// <summary>
        /// Type sizes in bytes from this sizer decide whether a non-BOOL value is packed in the
        /// 16-bit group or the 32-bit group.
        /// </summary>
        private ITagTypeSizer ispVarTypeSizer;

        /// <summary>
        /// Resolves array element addresses; element i of its result is paired with initial value
        /// i.
        /// </summary>
        private VarAddressManager varAddressManager;

        /// <summary>
        /// Packs the coil entry list and the register entry list into the byte formats that make up
        /// each table.
        /// </summary>
        private CommProcessManager communicationProcessMgr;

        //此List用來儲存著非保持暫存器位標變數
        private List<Variable> varNonRetainList = new List<Variable>();

        //此List用來儲存著保持暫存器位標變數
        private List<Variable> varRetainList = new List<Variable>();

        //起始指標，指到INIT Table所放置的地方
        private int startPt = 32;

        //儲存 RegisterSymbolFormat 的 buffer
        private byte[] registerSymbolFormat;

        //儲存 CoilSymbolFormat 的 buffer
        private byte[] coilSymbolFormat;

        //儲存非保持暫存器資料的 buffer
        private byte[] nonRetainTableByte;

        //儲存保持暫存器資料的 buffer
        private byte[] retainTableByte;

        //此List用來儲存著bool變數
        private List<Variable> variableBoolList = new List<Variable>();

        //此List用來儲存著16bits的變數
        private List<Variable> variable16BitsList = new List<Variable>();

        //此List用來儲存著32bits的變數
        private List<Variable> variable32BitsList = new List<Variable>();

        //此List用來儲存著coil的RegisterDataInfo
        private List<RegisterDataInfo> coilSymbolRegInfoList = new List<RegisterDataInfo>();

        //此List用來儲存著register的RegisterDataInfo
        private List<RegisterDataInfo> registerSymbolRegInfoList = new List<RegisterDataInfo>();

        /// <summary>
        /// Scratch holder for the 4-byte coil format length, most significant byte first; both
        /// table builders reuse it.
        /// </summary>
        private byte[] coilSymbolSize;

        /// <summary>
        /// Scratch holder for the 4-byte register format length, in the same byte order, reused the
        /// same way.
        /// </summary>
        private byte[] registerSymbolSize;

        /// <summary>
        /// Only stores the collaborators; nothing is built until GenerateInitialValueCodeDataBuf
        /// runs.
        /// </summary>
        public InitialValueData(ITagTypeSizer ispVarTypeSizer, VarAddressManager varAddressManager, CommProcessManager communicationProcessMgr)
        {
            this.ispVarTypeSizer = ispVarTypeSizer;
            this.varAddressManager = varAddressManager;
            this.communicationProcessMgr = communicationProcessMgr;
        }

        /// <summary>
        /// 此Method可以運用變數列表將其填入至codeDataBuf的位置
        /// </summary>
        /// <param name="varRetainList"></param>
        /// <param name="varNonRetainList"></param>
        public void GenerateInitialValueCodeDataBuf(List<Variable> varNonRetainList, List<Variable> varRetainList)
        {
            // Each Create step must directly follow its Calculate step. Calculate leaves its
            // results in coilSymbolFormat and registerSymbolFormat and advances startPt, and the
            // next Calculate overwrites them. Example: non-retain coil and register formats of 10
            // and 20 bytes take startPt from 32 to 62, and CreateNonRetainTableByte adds 8, giving
            // 70 and a 38-byte table.
            CalculateTableByte(varNonRetainList);
            CreateNonRetainTableByte();
            // Retain pass of the same example: with no coil entries and a 12-byte register format,
            // startPt goes from 70 to 82, then to 90. The retain table is 90 - 32 - 38 = 20 bytes.
            CalculateTableByte(varRetainList);
            CreateRetainTableByte();
            // The tables are copied before the header is written, because the CRC-32 step reads
            // them back out of CodeData.
            AllocateTableByte();
            AllocateHeader();
        }

        /// <summary>
        /// One pass over a single list: classify its variables, then build both formats. This runs
        /// once for each table.
        /// </summary>
        private void CalculateTableByte(List<Variable> varList)
        {
            // Both passes share the group lists, so they are emptied first; otherwise the retain
            // pass would also pack the non-retain entries.
            coilSymbolRegInfoList.Clear();
            registerSymbolRegInfoList.Clear();
            variableBoolList.Clear();
            variable16BitsList.Clear();
            variable32BitsList.Clear();

            ClassifyCoilSymbolAndRegisterSymbol(varList);
            CalculateCoilSymbolFormat(coilSymbolRegInfoList);
            CalculateRegisterSymbolFormat(registerSymbolRegInfoList);
        }

        /// <summary>
        /// 此Method用來將COIL及Register分開並存入各自的List中
        /// </summary>
        /// <param name="varList">變數列表</param>
        private void ClassifyCoilSymbolAndRegisterSymbol(List<Variable> varList)
        {
            // Each variable enters at most one group list. Derived types, and types that are
            // neither elementary nor array, never reach a list.
            foreach (Variable variable in varList)
            {
                //沒有初始值的變數不須加入計算
                if (variable.DataType is DerivedType ||
                    string.IsNullOrEmpty(variable.InitialValue.ToString()))
                {
                    continue;
                }

                if (variable.DataType is ElementaryType)
                {
                    AddElementaryTypeToList(variable);
                }
                else if (variable.DataType is ArrayType)
                {
                    AddArrayTypeToList(variable);
                }
            }

            // Entries are built only after every variable has been sorted, coils first and
            // registers second.
            AddCoilSymbolRegInfoList();
            AddRegisterSymbolRegInfoList();
        }

        /// <summary>
        /// Turns each BOOL variable, or each element of a BOOL array, into a coil entry named by
        /// its address, with a value of 0 or 1. Entries whose address is empty are dropped.
        /// </summary>
        private void AddCoilSymbolRegInfoList()
        {
            foreach (Variable item in variableBoolList)
            {
                //如果是陣列需要用address生成RegisterDataInfo
                if (item.DataType is ArrayType)
                {
                    // The loop runs over the initial values, so the address list from
                    // varAddressManager needs at least as many members as there are values;
                    // ElementAt throws past its end.
                    ArrayValue tempArrayValue = item.InitialValue as ArrayValue;
                    var varMembers = varAddressManager.GetAllArrayVarMemberAddress(item);
                    for (int i = 0; i < tempArrayValue.ArrayValueList.Count; i++)
                    {
                        // An element with no address gets no entry, so the coil list can hold
                        // fewer entries than the array has elements.
                        if (!string.IsNullOrEmpty(varMembers.ElementAt(i)))
                        {
                            RegisterDataInfo boolSymbol = new RegisterDataInfo();
                            boolSymbol.RegisterName = varMembers.ElementAt(i);
                            Int16 registerValue;
                            // The 0 or 1 from ConvertBooleanToInt is turned into text and parsed
                            // back as Int16; for example "TRUE" yields 1 and "false" yields 0.
                            if (Int16.TryParse(ConvertBooleanToInt(tempArrayValue.ArrayValueList[i]).ToString(), out registerValue))
                            {
                                boolSymbol.setRegisterValueInt(registerValue);
                            }
                            else
                            {
                                boolSymbol.setRegisterValueInt(0);
                            }
                            coilSymbolRegInfoList.Add(boolSymbol);
                        }
                    }
                }
                //非陣列的變數直接使用address
                else
                {
                    // A scalar BOOL with no address produces no entry.
                    if (!string.IsNullOrEmpty(item.Address))
                    {
                        RegisterDataInfo boolSymbol = new RegisterDataInfo();
                        boolSymbol.RegisterName = item.Address;
                        Int16 registerValue;
                        if (Int16.TryParse(ConvertBooleanToInt(item.InitialValue).ToString(), out registerValue))
                        {
                            boolSymbol.setRegisterValueInt(registerValue);
                        }
                        else
                        {
                            boolSymbol.setRegisterValueInt(0);
                        }
                        coilSymbolRegInfoList.Add(boolSymbol);
                    }
                }
            }
        }

        /// <summary>
        /// 檢查單位16bits的initialValue，並轉為dicimal code
        /// </summary>
        /// <param name="initialValue">記錄的initialValue</param>
        /// <param name="isWordOrUint">是否找尋此變數是否在word or uint的list中</param>
        /// <returns></returns>
        private string CheckFor16bitsInitialValueString(string initialValue, bool isWordOrUint)
        {
            string inputString;
            string outputValue;
            // Prefixes are matched case-sensitively at the very start, and the prefix is removed
            // before conversion: "16#FF" hands "FF" to the hex converter with Bit16. Text without
            // a prefix is returned unchanged and is parsed as decimal by the caller.
            if (initialValue.StartsWith("2#"))
            {
                inputString = initialValue.Substring(2, initialValue.Length - 2);
                // WORD and UINT values use the unsigned converters and other 16-bit types use the
                // signed ones. The returned string is whatever the converter wrote to outputValue;
                // its bool result is not used.
                if (isWordOrUint)
                {
                    Conversion.TryBinaryToUnsignedDecimal(inputString, BitSize.Bit16, out outputValue);
                }
                else
                {
                    Conversion.TryBinaryToDecimal(inputString, BitSize.Bit16, out outputValue);
                }
                
            }
            else if (initialValue.StartsWith("8#"))
            {
                inputString = initialValue.Substring(2, initialValue.Length - 2);
                if (isWordOrUint)
                {
                    Conversion.TryOctalToUnsignedDecimal(inputString, BitSize.Bit16, out outputValue);
                }
                else
                {
                    Conversion.TryOctalToDecimal(inputString, BitSize.Bit16, out outputValue);
                }
                
            }
            else if (initialValue.StartsWith("16#"))
            {
                inputString = initialValue.Substring(3, initialValue.Length - 3);
                if (isWordOrUint)
                {
                    Conversion.TryHexToUnsignedDecimal(inputString, BitSize.Bit16, out outputValue);
                }
                else
                {
                    Conversion.TryHexToDecimal(inputString, BitSize.Bit16, out outputValue);
                }
                
            }
            else
            {
                outputValue = initialValue;
            }
            return outputValue;
        }

        /// <summary>
        /// 檢查單位32bits的initialValue，並轉為dicimal code
        /// </summary>
        /// <param name="initialValue">記錄的initialValue</param>
        /// <returns></returns>
        private string CheckFor32bitsInitialValueString(string initialValue)
        {
            string outputValue;
            // Uses the same prefix handling as the 16-bit version, but with Bit32, and every
            // 32-bit type uses the signed converters, including DWORD and UDINT.
            if (initialValue.StartsWith("2#"))
            {
                Conversion.TryBinaryToDecimal(initialValue.Substring(2, initialValue.Length - 2), BitSize.Bit32, out outputValue);
            }
            else if (initialValue.StartsWith("8#"))
            {
                Conversion.TryOctalToDecimal(initialValue.Substring(2, initialValue.Length - 2), BitSize.Bit32, out outputValue);
            }
            else if (initialValue.StartsWith("16#"))
            {
                Conversion.TryHexToDecimal(initialValue.Substring(3, initialValue.Length - 3), BitSize.Bit32, out outputValue);
            }
            else
            {
                outputValue = initialValue;
            }
            return outputValue;
        }

        /// <summary>
        /// 新增RegisterDataInfo至registerSymbolRegInfoList
        /// 且運算式成為可以被stringToAsciiString所運作之字串
        /// </summary>
        private void AddRegisterSymbolRegInfoList()
        {
            // For 16-bit values, WORD and UINT text is tried as UInt16 first. Any value not set
            // that way is tried as Int16, and text that fits neither becomes 0.
            foreach (Variable item in variable16BitsList)
            {
                // Records whether the unsigned setter ran, so that the signed fallback only runs
                // when it did not.
                var isUnsignedSet = false;

                // 此行目的在WORD、UINT後尋找對應的變數，並參入正負號的比對
                if (item.DataType is ArrayType)
                {
                    // AddArrayTypeToList only admits arrays whose base type is an ElementaryType,
                    // so this cast always succeeds for arrays in this list.
                    BaseType dataType = ((item.DataType as ArrayType).BaseType) as ElementaryType;
                    var isWordOrUint = (((dataType as ElementaryType)?.DataType == ElementaryDataType.WORD) ||
                        ((dataType as ElementaryType)?.DataType == ElementaryDataType.UINT));

                    ArrayValue tempArrayValue = item.InitialValue as ArrayValue;
                    var varMembers = varAddressManager.GetAllArrayVarMemberAddress(item);

                    for (int i = 0; i < tempArrayValue.ArrayValueList.Count; i++)
                    {
                        // Reset for each element, so that one element's unsigned result does not
                        // skip the signed parse of the next.
                        isUnsignedSet = false;
                        if (!string.IsNullOrEmpty(varMembers.ElementAt(i)))
                        {
                            RegisterDataInfo arrayRegisterSymbol = new RegisterDataInfo();
                            arrayRegisterSymbol.RegisterName = varMembers.ElementAt(i);
                            //此string可能是 2#、8#、16#之字串
                            string arrayValue = tempArrayValue.ArrayValueList[i].ToString();
                            //以下檢查是否為2#、8#、16#
                            //isWordOrUint true為WORD、UINT false為Int
                            //最後inputdata會轉為單色16bits的值（但IDEA的2#、8#、16#各別有不同 Word最多16bits 所以outputValue也會有長度限制）
                            string inputData = CheckFor16bitsInitialValueString(arrayValue, isWordOrUint);
                            UInt16 uRegisterValue;
                            // Example: WORD "65535" parses as UInt16 and is stored unsigned. WORD
                            // "-1" fails that, falls back to Int16 and is stored as -1. INT
                            // "65535" fails Int16 and is stored as 0.
                            if (isWordOrUint && UInt16.TryParse(inputData, out uRegisterValue))
                            {
                                arrayRegisterSymbol.setRegisterValueUInt(uRegisterValue);
                                isUnsignedSet = true;
                            }
                            if (!isUnsignedSet)
                            {
                                Int16 registerValue;

                                if (Int16.TryParse(inputData, out registerValue))
                                {
                                    arrayRegisterSymbol.setRegisterValueInt(registerValue);
                                }
                                else
                                {
                                    arrayRegisterSymbol.setRegisterValueInt(0);
                                }
                            }

                            registerSymbolRegInfoList.Add(arrayRegisterSymbol);
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(item.Address))
                    {
                        // Signedness follows the same rule as for arrays, but is taken from the
                        // variable's own type.
                        var isWordOrUint = (((item.DataType as ElementaryType)?.DataType == ElementaryDataType.WORD) ||
                        ((item.DataType as ElementaryType)?.DataType == ElementaryDataType.UINT));

                        RegisterDataInfo registerSymbol = new RegisterDataInfo();
                        registerSymbol.RegisterName = item.Address;
                        
                        //此string可能是 2#、8#、16#之字串
                        string inputData = item.InitialValue.ToString();
                        //以下檢查是否為2#、8#、16#
                        //isWordOrUint true為WORD、UINT false為Int
                        //最後inputdata會轉為單色16bits的值（但IDEA的2#、8#、16#各別有不同 Word最多16bits 所以outputValue也會有長度限制）
                        inputData = CheckFor16bitsInitialValueString(inputData, isWordOrUint);
                        UInt16 uRegisterValue;
                        if (isWordOrUint && UInt16.TryParse(inputData, out uRegisterValue))
                        {
                            registerSymbol.setRegisterValueUInt(uRegisterValue);
                            isUnsignedSet = true;
                        }
                        if (!isUnsignedSet)
                        {
                            Int16 registerValue;

                            if (Int16.TryParse(inputData, out registerValue))
                            {
                                registerSymbol.setRegisterValueInt(registerValue);
                            }
                            else
                            {
                                registerSymbol.setRegisterValueInt(0);
                            }
                        }

                        registerSymbolRegInfoList.Add(registerSymbol);
                    }
                }
            }

            // The 32-bit group holds REAL, string and the remaining types; DWORD and UDINT are
            // tried as UInt32 before the Int32 fallback.
            foreach (Variable item in variable32BitsList)
            {
                // Set when the UInt32 setter runs, so that the Int32 fallback is skipped for that
                // value.
                var isWordOrUint = false;
                //若為陣列 須拆成32Bit的陣列型態
                if (item.DataType is ArrayType)
                {
                    ArrayValue tempArrayValue = item.InitialValue as ArrayValue;
                    var varMembers = varAddressManager.GetAllArrayVarMemberAddress(item);
                    // For arrays the base type decides how every element is handled.
                    ElementaryType dataType = ((item.DataType as ArrayType).BaseType) as ElementaryType;
                    bool isDWordUdint = dataType is ElementaryType && (dataType as ElementaryType).DataType == ElementaryDataType.DWORD ||
                        dataType is ElementaryType && (dataType as ElementaryType).DataType == ElementaryDataType.UDINT;

                    for (int i = 0; i < tempArrayValue.ArrayValueList.Count; i++)
                    {
                        isWordOrUint = false;
                        if (!string.IsNullOrEmpty(varMembers.ElementAt(i)))
                        {
                            RegisterDataInfo arrayRegisterSymbol = new RegisterDataInfo();
                            arrayRegisterSymbol.RegisterName = varMembers.ElementAt(i);
                            //此string可能是 2#、8#、16#之字串
                            string arrayValue = tempArrayValue.ArrayValueList[i].ToString();
                            // For a string element, the surrounding double quotes are removed and
                            // escape sequences are converted. If the conversion fails, the element
                            // keeps its original text.
                            if (dataType is StringType && tempArrayValue.ArrayValueList[i] is SimpleValue)
                            {
                                string tempStr = (tempArrayValue.ArrayValueList[i] as SimpleValue).Value;
                                // Quotes are removed only when both ends have one and the text is
                                // longer than one character, so a lone quote character is kept as
                                // it is.
                                if (tempStr.Length > 1 && tempStr.StartsWith("\"") && tempStr.EndsWith("\""))
                                {
                                    tempStr = tempStr.Remove(tempStr.Length - 1, 1);
                                    tempStr = tempStr.Remove(0, 1);
                                }
                                if (tempStr.TryConverterNonEscapeCharacter(out string convertStr))
                                {
                                    arrayValue = convertStr;
                                }
                            }
                            //以下檢查是否為2#、8#、16#
                            //最後inputdata會轉為單色16bits的值（但2#、8#、16#各別有不同 32bits也會有8#位數最高的限制）
                            string inputData = CheckFor32bitsInitialValueString(arrayValue);

                            //Real
                            if (dataType.DataType == ElementaryDataType.REAL)
                            {
                                float fRegisterValue;
                                // Parsed with the invariant culture, so '.' is the decimal point
                                // and ',' is accepted as a thousands separator: "1,234.5" becomes
                                // 1234.5. Text that does not parse is stored as 0.
                                if (float.TryParse(inputData, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fRegisterValue))
                                {
                                    arrayRegisterSymbol.setRegisterValueReal(fRegisterValue);
                                }
                                else
                                {
                                    arrayRegisterSymbol.setRegisterValueReal(0);
                                }
                            }
                            //string
                            else if (dataType is StringType)
                            {
                                // The bytes come from Encoding.Default, whose code page depends on
                                // the runtime and the system the code runs on.
                                byte[] data = Encoding.Default.GetBytes(inputData);
                                arrayRegisterSymbol.setRegisterStringValue(data);
                            }
                            //uint
                            else
                            {
                                UInt32 uRegisterValue;
                                // Example: DWORD "4294967295" fits UInt32 and is stored unsigned.
                                // DINT "4294967295" fails Int32 and is stored as 0. DWORD "-5"
                                // fails UInt32, falls back to Int32 and is stored as -5.
                                if (isDWordUdint && UInt32.TryParse(inputData, out uRegisterValue))
                                {
                                    arrayRegisterSymbol.setRegisterValueUDInt(uRegisterValue);
                                    isWordOrUint = true;
                                }
                                if (!isWordOrUint)
                                {
                                    Int32 registerValue;

                                    if (Int32.TryParse(inputData, out registerValue))
                                    {
                                        arrayRegisterSymbol.setRegisterValueDInt(registerValue);
                                    }
                                    else
                                    {
                                        arrayRegisterSymbol.setRegisterValueDInt(0);
                                    }
                                }
                            }

                            registerSymbolRegInfoList.Add(arrayRegisterSymbol);
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(item.Address))
                    {
                        RegisterDataInfo registerSymbol = new RegisterDataInfo();
                        registerSymbol.RegisterName = item.Address;

                        // A scalar only enters this list through AddElementaryTypeToList, which is
                        // reached only for an ElementaryType, so tempType is set here.
                        var tempType = item.DataType as ElementaryType;

                        //以下檢查是否為2#、8#、16#
                        //最後inputdata會轉為單色16bits的值（但2#、8#、16#各別有不同 32bits也會有8#位數最高的限制）
                        string inputData = CheckFor32bitsInitialValueString(item.InitialValue.ToString());

                        bool isDwordUdint = (tempType?.DataType == ElementaryDataType.DWORD ||
                            tempType?.DataType == ElementaryDataType.UDINT);

                        //Real
                        if (tempType.DataType == ElementaryDataType.REAL)
                        {
                            float fRegisterValue;
                            if (float.TryParse(inputData, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fRegisterValue))
                            {
                                registerSymbol.setRegisterValueReal(fRegisterValue);
                            }
                            else
                            {
                                registerSymbol.setRegisterValueReal(0);
                            }

                        }
                        //string
                        else if (tempType is StringType)
                        {
                            // For a scalar string the prefix check has already run, and the quotes
                            // are removed afterwards, which is the reverse of the order used for
                            // array elements.
                            if (inputData.Length > 1 && inputData.StartsWith("\"") && inputData.EndsWith("\""))
                            {
                                inputData = inputData.Remove(inputData.Length-1,1);
                                inputData = inputData.Remove(0, 1);
                            }
                            // If escape conversion fails, no string value is set, but the entry is
                            // still added below with only its name.
                            if (inputData.TryConverterNonEscapeCharacter(out string convertStr))
                            {
                                byte[] data = Encoding.Default.GetBytes(convertStr);
                                registerSymbol.setRegisterStringValue(data);
                            }
                            
                        }
                        //uint
                        else
                        {
                            UInt32 uRegisterValue;
                            if (isDwordUdint && UInt32.TryParse(inputData, out uRegisterValue))
                            {
                                registerSymbol.setRegisterValueUDInt(uRegisterValue);
                                isWordOrUint = true;
                            }
                            if (!isWordOrUint)
                            {
                                Int32 registerValue;

                                if (Int32.TryParse(inputData, out registerValue))
                                {
                                    registerSymbol.setRegisterValueDInt(registerValue);
                                }
                                else
                                {
                                    registerSymbol.setRegisterValueDInt(0);
                                }
                            }
                        }

                        registerSymbolRegInfoList.Add(registerSymbol);
                    }
                }
            }
        }

        /// <summary>
        /// 轉換boolean為int
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int ConvertBooleanToInt(BaseInitialValue value)
        {
            // Only "FALSE" and "0", in any letter case, give 0; every other text, including
            // "TRUE", "1" and anything unrecognised, gives 1.
            return value.ToString().ToUpper().Equals("FALSE") || value.ToString().ToUpper().Equals("0") ? 0 : 1;
        }

        /// <summary>
        /// 將ElementaryType加入至相對的List
        /// </summary>
        /// <param name="variable"></param>
        private void AddElementaryTypeToList(Variable variable)
        {
            // BOOL goes to the coil list. Strings and any other elementary type of 4 bytes or
            // less that is not exactly 2 bytes go to the 32-bit list; larger types are not written.
            if ((variable.DataType as ElementaryType).DataType == ElementaryDataType.BOOL)
            {
                variableBoolList.Add(variable);
                return;
            }
            else
            {
                // The sizer decides the group, so a type that reports 1 byte is also handled by
                // the 32-bit path.
                if (ispVarTypeSizer.GetTypeSizeInBytes(variable.DataType) == 2)
                {
                    variable16BitsList.Add(variable);
                    return;
                }
                else if (ispVarTypeSizer.GetTypeSizeInBytes(variable.DataType) <= 4 || variable.DataType is StringType)
                {
                    variable32BitsList.Add(variable);
                    return;
                }
            }
        }

        /// <summary>
        /// 將ArrayType加入至相對的List
        /// </summary>
        /// <param name="variable"></param>
        private void AddArrayTypeToList(Variable variable)
        {
            // Array variables are grouped as a whole; they are split into element entries later,
            // when the entry lists are built.
            ArrayType array = (variable.DataType as ArrayType);

            // An array is grouped by its base type; arrays of other base types are not written.
            if (!(array.BaseType is ElementaryType))
            {
                return;
            }
            if ((array.BaseType as ElementaryType).DataType == ElementaryDataType.BOOL)
            {
                variableBoolList.Add(variable);
                return;
            }
            else
            {
                if (ispVarTypeSizer.GetTypeSizeInBytes(array.BaseType) == 2)
                {
                    variable16BitsList.Add(variable);
                    return;
                }
                else
                {
                    // Every non-BOOL base type that is not 2 bytes ends up here, including types
                    // larger than 4 bytes, which the scalar path leaves out.
                    variable32BitsList.Add(variable);
                    return;
                }
            }
        }

        /// <summary>
        /// 此Method用來計算出Coil INIT Table
        /// </summary>
        /// <param name="coilSymbolRegInfoList">1筆含有Coil及值的 RegisterDataInfo List</param>
        private void CalculateCoilSymbolFormat(List<RegisterDataInfo> coilSymbolRegInfoList)
        {
            //若沒有此種型態的變數要STREAM過去
            coilSymbolFormat = null;
            //此if用來檢查是否有此類型initialValue
            if (coilSymbolRegInfoList.Count() > 0)
            {
                //有的話便會先生成出他的byte[]返回給我
                coilSymbolFormat = communicationProcessMgr.CalculateCoilSymbolFormat(coilSymbolRegInfoList);
                //並且將此類型byteFormat的長度加到startPt中
                startPt = startPt + coilSymbolFormat.Length;
            }
        }

        /// <summary>
        /// 此Method用來計算出Register INIT Table
        /// </summary>
        /// <param name="registerSymbolRegInfoList">1筆含有Register及值的 RegisterDataInfo List</param>
        private void CalculateRegisterSymbolFormat(List<RegisterDataInfo> registerSymbolRegInfoList)
        {
            // Reset so that an empty register group leaves null instead of the previous pass's
            // format; the Create methods test for null.
            registerSymbolFormat = null;
            if (registerSymbolRegInfoList.Count() > 0)
            {
                registerSymbolFormat = communicationProcessMgr.CalculateRegisterSymbolFormat(registerSymbolRegInfoList);
                // The format's length is added to startPt, which later sizes this table and the
                // whole buffer.
                startPt = startPt + registerSymbolFormat.Length;
            }
        }

        /// <summary>
        /// 此Method用來將所有實際有數值內容的Table分配空間並填入值
        /// </summary>
        private void CreateNonRetainTableByte()
        {
            // The 8 bytes are this table's two 4-byte length fields, and subtracting the 32-byte
            // header gives the table size. With 10- and 20-byte formats, startPt becomes 32 + 10 +
            // 20 + 8 = 70, so the table is 38 bytes.
            startPt = startPt + 8;
            nonRetainTableByte = new byte[(startPt - 32)];

            // When there is no coil format, bytes 0-3 keep the zeros the new array starts with, so
            // the coil length reads as 0.
            if (coilSymbolFormat != null)
            {
                // The length is stored most significant byte first; a little-endian host reverses
                // BitConverter's output, so 10 is written as 00 00 00 0A.
                coilSymbolSize = BitConverter.GetBytes(coilSymbolFormat.Length);

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(coilSymbolSize);
                    Array.Copy(coilSymbolSize, 0, nonRetainTableByte, 0, 4);
                }
                else
                    Array.Copy(coilSymbolSize, 0, nonRetainTableByte, 0, 4);
            }

            // The register format's length goes into bytes 4-7 under the same byte-order rule.
            if (registerSymbolFormat != null)
            {
                registerSymbolSize = BitConverter.GetBytes(registerSymbolFormat.Length);

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(registerSymbolSize);
                    Array.Copy(registerSymbolSize, 0, nonRetainTableByte, 4, 4);
                }
                else
                    Array.Copy(registerSymbolSize, 0, nonRetainTableByte, 4, 4);
            }

            // The formats follow the 8-byte prefix: coil format first and register format right
            // after it, or the register format alone at offset 8 when there are no coils.
            if (coilSymbolFormat != null)
            {
                Array.Copy(coilSymbolFormat, 0, nonRetainTableByte, 8, coilSymbolFormat.Length);

                if (registerSymbolFormat != null)
                {
                    Array.Copy(registerSymbolFormat, 0, nonRetainTableByte, 8 + coilSymbolFormat.Length, registerSymbolFormat.Length);
                }
            }
            else
            {
                if (registerSymbolFormat != null)
                {
                    Array.Copy(registerSymbolFormat, 0, nonRetainTableByte, 8, registerSymbolFormat.Length);
                }
            }
        }

        //此Method用來將所有實際有數值內容的Table分配空間並填入值
        private void CreateRetainTableByte()
        {
            // startPt already includes the header, the non-retain table and the retain formats, so
            // subtracting the header and the non-retain table leaves this table's size: 90 - 32 -
            // 38 = 20 in the running example.
            startPt = startPt + 8;
            retainTableByte = new byte[(startPt - 32 - nonRetainTableByte.Length)];

            // The layout matches the non-retain table, filled from the formats left by the retain
            // pass.
            if (coilSymbolFormat != null)
            {
                coilSymbolSize = BitConverter.GetBytes(coilSymbolFormat.Length);

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(coilSymbolSize);
                    Array.Copy(coilSymbolSize, 0, retainTableByte, 0, 4);
                }
                else
                    Array.Copy(coilSymbolSize, 0, retainTableByte, 0, 4);
            }

            if (registerSymbolFormat != null)
            {
                registerSymbolSize = BitConverter.GetBytes(registerSymbolFormat.Length);

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(registerSymbolSize);
                    Array.Copy(registerSymbolSize, 0, retainTableByte, 4, 4);
                }
                else
                    Array.Copy(registerSymbolSize, 0, retainTableByte, 4, 4);
            }

            if (coilSymbolFormat != null)
            {
                Array.Copy(coilSymbolFormat, 0, retainTableByte, 8, coilSymbolFormat.Length);

                if (registerSymbolFormat != null)
                {
                    Array.Copy(registerSymbolFormat, 0, retainTableByte, 8 + coilSymbolFormat.Length, registerSymbolFormat.Length);
                }
            }
            else
            {
                if (registerSymbolFormat != null)
                {
                    Array.Copy(registerSymbolFormat, 0, retainTableByte, 8, registerSymbolFormat.Length);
                }
            }
        }

        /// <summary>
        /// 此Method用來將Table填入codeDataBuf
        /// </summary>
        private void AllocateTableByte()
        {
            // startPt now equals the full image length: 32 header bytes plus both tables. The
            // header area stays zero until AllocateHeader fills it.
            codeDataBuf.CodeLen = startPt;
            codeDataBuf.CodeData = new byte[codeDataBuf.CodeLen];
            // The non-retain table starts at offset 32 and the retain table follows it directly,
            // at offset 70 in the example.
            Array.Copy(nonRetainTableByte, 0, codeDataBuf.CodeData, 32, nonRetainTableByte.Length);
            Array.Copy(retainTableByte, 0, codeDataBuf.CodeData, 32 + nonRetainTableByte.Length, retainTableByte.Length);
        }

        /// <summary>
        /// 此Method用來將Header填入codeDataBuf
        /// </summary>
        private void AllocateHeader()
        {
            // Header layout: version at 0, header size at 2, non-retain size at 4, retain size at
            // 8, CRC-32 at 12, reserve from 16 and CRC-16 at 30. The CRC-16 step has to come last
            // because it covers bytes 0-29.
            AllocateVersion();
            AllocateHeaderSize();
            AllocateNonRetainTableSize();
            AllocateRetainTableSize();
            // Reads the tables that AllocateTableByte has already copied into CodeData.
            AllocateCrc32Checksum();
            AllocateReserve();
            AllocateCrc16Checksum();
        }
        private void AllocateVersion()
        {
            //先以array之方式將其先塞入version
            byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(initialValueFormat.Version));
            if (BitConverter.IsLittleEndian)
            {
                //反轉後其最後的2bytes即為需要的，之後將他複製過去 
                Array.Reverse(bytes);
                //複製2個bytes過去
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 0, bytes.Length);
            }
            else
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 0, bytes.Length);
        }
        private void AllocateHeaderSize()
        {
            // Convert.ToUInt16 narrows the header size to two bytes, which are written at offsets
            // 2-3 most significant byte first.
            byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(initialValueFormat.HeaderSize));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 2, bytes.Length);
            }
            else
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 2, bytes.Length);
        }
        private void AllocateNonRetainTableSize()
        {
            // The table sizes are 4-byte ints written at offsets 4-7 and 8-11; a size of 38 is
            // written as 00 00 00 26.
            initialValueFormat.NonRetainTableSize = nonRetainTableByte.Length;
            byte[] bytes = BitConverter.GetBytes(initialValueFormat.NonRetainTableSize);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 4, bytes.Length);
            }
            else
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 4, bytes.Length);
        }
        private void AllocateRetainTableSize()
        {
            initialValueFormat.RetainTableSize = retainTableByte.Length;
            byte[] bytes = BitConverter.GetBytes(initialValueFormat.RetainTableSize);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 8, bytes.Length);
            }
            else
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 8, bytes.Length);
        }
        private void AllocateCrc32Checksum()
        {
            // The checksum covers exactly the two tables, from offset 32 to the end of the buffer.
            byte[] tempByte = new byte[nonRetainTableByte.Length + retainTableByte.Length];
            Array.Copy(codeDataBuf.CodeData, 32, tempByte, 0, nonRetainTableByte.Length + retainTableByte.Length);
            initialValueFormat.Crc32Checksum = Gen_crc_32(tempByte, tempByte.Length);
            byte[] bytes = BitConverter.GetBytes(initialValueFormat.Crc32Checksum);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 12, bytes.Length);
            }
            else
                Array.Copy(bytes, 0, codeDataBuf.CodeData, 12, bytes.Length);
        }
        private void AllocateReserve()
        {
            // On a little-endian host the reserve array is reversed in place before it is copied
            // to offset 16, and the array's own length sets how many bytes are copied.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(initialValueFormat.Reserve);
                Array.Copy(initialValueFormat.Reserve, 0, codeDataBuf.CodeData, 16, initialValueFormat.Reserve.Length);
            }
            else
                Array.Copy(initialValueFormat.Reserve, 0, codeDataBuf.CodeData, 16, initialValueFormat.Reserve.Length);
        }
        private void AllocateCrc16Checksum()
        {
            // The CRC-16 covers header bytes 0-29, which is every header field except itself, so
            // all earlier fields, including the reserve, must already be written.
            byte[] bytes = new byte[30];
            Array.Copy(codeDataBuf.CodeData, 0, bytes, 0, 30);
            initialValueFormat.Crc16Checksum = Gen_crc_16(bytes, bytes.Length);
            byte[] bytes1 = BitConverter.GetBytes(initialValueFormat.Crc16Checksum);
            if (System.BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes1);
                Array.Copy(bytes1, 0, codeDataBuf.CodeData, 30, bytes1.Length);
            }
            else
                Array.Copy(bytes1, 0, codeDataBuf.CodeData, 30, bytes1.Length);
        }

        /// <summary>
        /// Holds the generated image only after GenerateInitialValueCodeDataBuf has run.
        /// </summary>
        public byte[] CodeData
        {
            get
            {
                return codeDataBuf.CodeData;
            }
        }
    }
}
