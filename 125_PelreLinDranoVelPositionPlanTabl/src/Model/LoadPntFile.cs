/*
 * Reads a legacy position-table text file, from disk or from lines already in memory, and parses
 * it line by line into six per-axis slots and up to 200 position items. The path constructor waits
 * for the file to appear, decodes its bytes with the default encoding, splits the text into lines
 * and hands them to Load. The list constructor calls Load directly. Load fills the public arrays
 * and fields. When a value is not a plain number, it asks IsDWORDType or IsWORDType to resolve a D
 * register through the address managers and stores that register's name as text. After parsing,
 * IsEnable is derived for each axis.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// 用於開啟舊版的.pnt, 
    /// 將定位表格內容轉入文字方式暫存
    /// </summary>
    public class LoadPntFile
    {
        /// <summary>
        /// Per-axis arrays with six slots each, filled by AxisN_ lines in Load, where the digit N
        /// from 1 to 6 selects slot N-1. Axes never named in the file keep 0, or null for the unit
        /// strings.
        /// </summary>
        public int[] UserInputValue = new int[6];
        public int[] PulseValue = new int[6];
        public string[] UserInputUnit = new string[6];
        public int[] Output = new int[6];

        /// <summary>
        /// Computed at the end of Load from UserInputValue and PulseValue, not read from the file.
        /// </summary>
        public bool[] IsEnable = new bool[6];

        /// <summary>
        /// Used only by IsDWORDType and IsWORDType to look up registers. All three stay null when
        /// the list constructor is used.
        /// </summary>
        private GlobalVarManager globalVarManager;
        private AddressManager addressManager;
        private VarAddressManager varAddressManager;

        /// <summary>
        /// Index of the item currently being filled in positionItem. After Load it is the number of
        /// items closed by an &lt;/Orientation_Item&gt; line.
        /// </summary>
        public int itemCount = 0;
        /// <summary>
        /// Stays 1 unless a line starting with Decimal_Number= supplies another integer.
        /// </summary>
        public int Decimal_Number = 1;

        /// <summary>
        /// The whole file is read through TransAnsiToUnicodeString before parsing. If the file
        /// never appears, that method returns an empty string, no lines are collected, and Load
        /// leaves every field at its default except IsEnable, which becomes true for every axis.
        /// </summary>
        public LoadPntFile(string fileName, GlobalVarManager globalVarManager, AddressManager addressManager,   VarAddressManager varAddressManager)
        {
            this.globalVarManager = globalVarManager;
            this.addressManager = addressManager;
            this.varAddressManager = varAddressManager;


            string line = string.Empty;
            var list = new List<string>();
            using (TextReader reader = new StringReader(TransAnsiToUnicodeString(fileName)))
            {
                // ReadLine returns null at the end of the text, and the null is not added. The
                // list therefore holds exactly the lines of the file, blank lines included as
                // empty strings.
                while (line != null)
                {
                    line = reader.ReadLine();
                    if (line != null)
                        list.Add(line);
                }
            }
            Load(list);  
        }

        /// <summary>
        /// Parses lines that are already loaded. The managers stay null here, so a value that is
        /// neither a number nor empty is not resolved as a register and is kept as written.
        /// </summary>
        public LoadPntFile(List<string> fileName)
        {
            Load(fileName);  
        }

        /// <summary>
        /// Stays empty unless a line starting with UploadPassword= is found; the text after the
        /// equals sign is kept as written.
        /// </summary>
        public string UploadPassword = "";
        /// <summary>
        /// Holds at most 200 items, and itemCount selects the slot that each field line writes to.
        /// </summary>
        public Isp_PositonItem[] positionItem = new Isp_PositonItem[200];

        
        /// <summary>
        /// Each line is examined on its own. Section tags are skipped, axis and header keys are
        /// tested first, and any other line is treated as a field of the current item. Within an
        /// item, AddressMode must come before ObjPosition, and AxisCtrlMod before AccDecTime,
        /// because those branches read the earlier values. itemCount is not reset, so a second call
        /// continues after the items already read.
        /// </summary>
        public void Load(List<string> loadList)
        {
            // A null list returns before the IsEnable pass, so every axis stays false. An empty
            // list instead reaches that pass and makes every axis true.
            if (loadList == null)
            {
                return;
            }
            for (int i = 0; i < loadList.Count; i++)
            {
                string item = loadList[i];
                // Lines starting with a Unit_Data tag, including the /<Unit_Data> form, are
                // dropped before any key test. IndexOf(...) != 0 only checks the very start, so a
                // tag later in a line does not drop it.
                if (item.IndexOf("<Unit_Data>") != 0 && item.IndexOf("</Unit_Data>") != 0 && item.IndexOf("/<Unit_Data>") != 0)
                {
                    // The axis keys are matched anywhere in the line and tested with separate ifs
                    // rather than else-if. The axis digit is read at index 4, and the value starts
                    // after a five-character prefix, the underscore and the key. For example,
                    // Axis3_UserInputValue=500 gives slot 2 and value 500.
                    if (item.IndexOf("_UserInputValue=") != -1)
                    {
                        // A digit outside 1 to 6 gives an index outside the six-slot arrays, and a
                        // non-digit at index 4 makes Convert.ToInt32 throw.
                        int id = Convert.ToInt32(item.Substring(4, 1)) - 1;
                        Trace.WriteLine(id.ToString());
                        UserInputValue[id] = Convert.ToInt32(item.Substring("AxisN_UserInputValue=".Length, item.Length - "AxisN_UserInputValue=".Length));
                    }
                    if (item.IndexOf("_UserInputUnit=") != -1)
                    {
                        int id = Convert.ToInt32(item.Substring(4, 1)) - 1;
                        UserInputUnit[id] = item.Substring("AxisN_UserInputUnit=".Length, item.Length - "AxisN_UserInputUnit=".Length);
                    }
                    if (item.IndexOf("_PulseValue=") != -1)
                    {
                        int id = Convert.ToInt32(item.Substring(4, 1)) - 1;
                        PulseValue[id] = Convert.ToInt32(item.Substring("AxisN_PulseValue=".Length, item.Length - "AxisN_PulseValue=".Length));
                    }
                    if (item.IndexOf("_PauseValue=") != -1)
                    {
                        int id = Convert.ToInt32(item.Substring(4, 1)) - 1;
                        PulseValue[id] = Convert.ToInt32(item.Substring("AxisN_PulseValue=".Length, item.Length - "AxisN_PulseValue=".Length));
                    }
                    if (item.IndexOf("_Output=") != -1)
                    {
                        int id = Convert.ToInt32(item.Substring(4, 1)) - 1;
                        string temp = item.Substring("AxisN_Output=".Length, item.Length - "AxisN_Output=".Length);
                        // An Output value that is blank or only spaces leaves the slot at its
                        // previous value, 0 by default. Any other text must parse as an integer.
                        if (temp.Trim() != string.Empty)
                        {
                            Output[id] = Convert.ToInt32(temp);
                        }
                    }
                    // Matched only at the start of the line, unlike the axis keys.
                    if (item.IndexOf("Decimal_Number=") == 0)
                    {
                        Decimal_Number = Convert.ToInt32(item.Substring("Decimal_Number=".Length, item.Length - "Decimal_Number=".Length));
                    }
                    // Password tag lines stop here; every other line goes on to the password and
                    // item tests.
                    if (item.IndexOf("<Password>") != 0 && item.IndexOf("</Password>") != 0)
                    {
                        if (item.IndexOf("UploadPassword=") == 0)
                        {
                            UploadPassword = item.Substring("UploadPassword=".Length, item.Length - "UploadPassword=".Length);
                        }
                        // Table tags and opening item tags carry no data and are skipped; the
                        // closing item tag is the only tag that has an effect.
                        if (item.IndexOf("<Orientation_Table>") != 0 && item.IndexOf("</Orientation_Table>") != 0 && item.IndexOf("<Orientation_Item>") != 0)
                        {
                            // Closing an item sends later field lines to the next slot. Fields
                            // before the first </Orientation_Item> go to positionItem[0], those
                            // after it go to positionItem[1], and so on.
                            if (item.IndexOf("</Orientation_Item>") == 0)
                            {
                                itemCount++;
                            }
                            else if (item.IndexOf("IsUsed=") == 0)
                            {
                                // Only the exact text 1 marks the item as used; 0, empty or any
                                // other text gives 0.
                                if (item.Substring("IsUsed=".Length, item.Length - "IsUsed=".Length) == "1")
                                {
                                    positionItem[itemCount].IsUsed = 1;
                                }
                                else
                                {
                                    positionItem[itemCount].IsUsed = 0;
                                }
                            }
                            else if (item.IndexOf("IDStr=") == 0)
                            {
                                //支援"T1"
                                string idstr = item.Substring("IDStr=".Length, item.Length - "IDStr=".Length);
                                // T12 and 12 both give id 12, and an empty value gives 0. Text
                                // that does not parse, such as Tx, leaves the id unchanged.
                                if (idstr != string.Empty)
                                {
                                    if (idstr[0] == 'T')
                                    {
                                        int intIDStr = 0;
                                        if (int.TryParse(idstr.Substring(1, idstr.Length - 1), out intIDStr))
                                        {
                                            positionItem[itemCount].IDStr = intIDStr;
                                        }
                                    }
                                    else
                                    {
                                        int intIDStr = 0;
                                        if (int.TryParse(idstr, out intIDStr))
                                        {
                                            positionItem[itemCount].IDStr = intIDStr;
                                        }
                                    }
                                }
                                else
                                {
                                    positionItem[itemCount].IDStr = 0;
                                }
                            }
                            else if (item.IndexOf("AxisCtrlMod=") == 0)
                            {
                                string tmpAxisCtrlMod = item.Substring("AxisCtrlMod=".Length, item.Length - "AxisCtrlMod=".Length);
                                int tmpInt = 0;
                                // Numeric fields in this chain use TryParse, so text that is not
                                // an integer keeps the field's previous value.
                                if (int.TryParse(tmpAxisCtrlMod, out tmpInt))
                                    positionItem[itemCount].AxisCtrlMod = tmpInt;

                            }
                            else if (item.IndexOf("AxisID=") == 0)
                            {
                                string tmpAxisID = item.Substring("AxisID=".Length, item.Length - "AxisID=".Length);
                                int tmpInt = 0;
                                // The file numbers axes from 1 while the item stores them from 0,
                                // so AxisID=2 becomes 1.
                                if (int.TryParse(tmpAxisID, out tmpInt))
                                    positionItem[itemCount].AxisID = tmpInt - 1;
                            }
                            else if (item.IndexOf("OutputMode=") == 0)
                            {
                                string tmpOutputMode = item.Substring("OutputMode=".Length, item.Length - "OutputMode=".Length);
                                int tmpInt = 0;
                                if (int.TryParse(tmpOutputMode, out tmpInt))
                                    positionItem[itemCount].OutputMode = tmpInt;
                            }
                            else if (item.IndexOf("AddressMode=") == 0)
                            {
                                string tmpAddressMode = item.Substring("AddressMode=".Length, item.Length - "AddressMode=".Length);
                                int tmpInt = 0;
                                if (int.TryParse(tmpAddressMode, out tmpInt))
                                    positionItem[itemCount].AddressMode = tmpInt;
                            }
                            else if (item.IndexOf("ObjPosition=") == 0)
                            {
                                string tmpObjPosition = item.Substring("ObjPosition=".Length, item.Length - "ObjPosition=".Length);

                                // How the text is read depends on the AddressMode already parsed
                                // for this item. Modes 0 to 7 accept a number, and any other mode
                                // leaves the position fields untouched.
                                if (positionItem[itemCount].AddressMode == 0 || positionItem[itemCount].AddressMode == 1 ||
                                                 positionItem[itemCount].AddressMode == 2)
                                {
                                    // The numeric position is reset to 0 first, so a text value
                                    // leaves 0 beside ObjPositionString. A value such as 12.5 is
                                    // kept as a double.
                                    positionItem[itemCount].ObjPosition = 0;
                                    double TmpObj = 0;
                                    if (double.TryParse(tmpObjPosition, out TmpObj))
                                    {
                                        positionItem[itemCount].ObjPosition = TmpObj;
                                    }
                                    else
                                    {
                                        // In mode 2, a DWORD or DINT D register is replaced by its
                                        // variable name. In modes 0 and 1 the text is stored
                                        // unchanged.
                                        if (positionItem[itemCount].AddressMode == 2)
                                        {
                                            string checkPara = tmpObjPosition;
                                            Variable register;
                                            if (IsDWORDType(checkPara, out register))
                                            {
                                                checkPara = register.Name;
                                            }
                                            positionItem[itemCount].ObjPositionString = checkPara;
                                        }
                                        else
                                        {
                                            positionItem[itemCount].ObjPositionString = tmpObjPosition;
                                        }
                                    }
                                }
                                else if (positionItem[itemCount].AddressMode == 3
                                                    || positionItem[itemCount].AddressMode == 4 || positionItem[itemCount].AddressMode == 5
                                                    || positionItem[itemCount].AddressMode == 6 || positionItem[itemCount].AddressMode == 7)
                                {
                                    positionItem[itemCount].ObjPosition = 0;
                                    double TmpObj = 0;
                                    if (double.TryParse(tmpObjPosition, out TmpObj))
                                    {
                                        positionItem[itemCount].ObjPosition = TmpObj;
                                    }
                                    else
                                    {
                                        // Modes 3 to 7 resolve the text the same way as mode 2.
                                        // When the lookup fails or the type differs, the text is
                                        // stored as written.
                                        if (positionItem[itemCount].AddressMode == 3 || positionItem[itemCount].AddressMode == 4 ||
                                                positionItem[itemCount].AddressMode == 5 || positionItem[itemCount].AddressMode == 6 ||
                                                positionItem[itemCount].AddressMode == 7)
                                        {
                                            string checkPara = tmpObjPosition;
                                            Variable register;
                                            if (IsDWORDType(checkPara, out register))
                                            {
                                                checkPara = register.Name;
                                            }
                                            positionItem[itemCount].ObjPositionString = checkPara;
                                        }
                                        else
                                        {
                                            positionItem[itemCount].ObjPositionString = tmpObjPosition;
                                        }
                                    }
                                }
                            }
                            else if (item.IndexOf("ObjVelocity=") == 0)
                            {
                                string tmpObjVelocity = item.Substring("ObjVelocity=".Length, item.Length - "ObjVelocity=".Length);
                                int TmpObj = 0;
                                // Velocity must be an integer. Anything else is stored as text,
                                // replaced by a register name when it resolves to a DWORD or DINT
                                // D register.
                                if (int.TryParse(tmpObjVelocity, out TmpObj))
                                {
                                    positionItem[itemCount].ObjVelocity = TmpObj;
                                }
                                else
                                {
                                    string checkPara = tmpObjVelocity;
                                    Variable register;
                                    if (IsDWORDType(checkPara, out register))
                                    {
                                        checkPara = register.Name;
                                    }
                                    positionItem[itemCount].ObjVelocityString = checkPara;
                                }
                            }
                            else if (item.IndexOf("IntervalAccDecTime=") == 0)
                            {
                                string tmpIntervalAccDecTime = item.Substring("IntervalAccDecTime=".Length,
                                                              item.Length - "IntervalAccDecTime=".Length);
                                int TmpObj = 0;
                                // Non-numeric interval times resolve through the WORD/INT check.
                                // They share AccelerationDecelerationTimeString with AccDecTime,
                                // so whichever of the two lines comes later in the item decides
                                // the text.
                                if (int.TryParse(tmpIntervalAccDecTime, out TmpObj))
                                {
                                    positionItem[itemCount].IntervalAccDecTime = TmpObj;
                                }
                                else
                                {
                                    string checkPara = tmpIntervalAccDecTime;
                                    Variable register;
                                    if (IsWORDType(checkPara, out register))
                                    {
                                        checkPara = register.Name;
                                    }
                                    positionItem[itemCount].AccelerationDecelerationTimeString = checkPara;
                                }
                            }
                            else if (item.IndexOf("IntervalVelocity=") == 0)
                            {
                                // The value in the file is not read; the field is always set to 0.
                                positionItem[itemCount].IntervalVelocity = Convert.ToInt32("0");
                            }
                            else if (item.IndexOf("StopVelocity=") == 0)
                            {
                                string tmpStopVelocity = item.Substring("StopVelocity=".Length, item.Length - "StopVelocity=".Length);
                                int TmpObj = 0;
                                // StopVelocity, CenterOffset, MovingDirection and FinishAct have
                                // no register form, so text that is not an integer is simply
                                // ignored.
                                if (int.TryParse(tmpStopVelocity, out TmpObj))
                                {
                                    positionItem[itemCount].StopVelocity = TmpObj;
                                }
                            }
                            else if (item.IndexOf("AccTime=") == 0)
                            {
                                string tmpAccTime = item.Substring("AccTime=".Length, item.Length - "AccTime=".Length);
                                int TmpObj = 0;
                                // Acceleration and deceleration times resolve non-numeric text
                                // through the WORD/INT check, each into its own text field.
                                if (int.TryParse(tmpAccTime, out TmpObj))
                                {
                                    positionItem[itemCount].AccTime = TmpObj;
                                }
                                else
                                {
                                    string checkPara = tmpAccTime;
                                    Variable register;
                                    if (IsWORDType(checkPara, out register))
                                    {
                                        checkPara = register.Name;
                                    }
                                    positionItem[itemCount].AccelerationTimeString = checkPara;
                                }
                            }
                            else if (item.IndexOf("DecTime=") == 0)
                            {
                                string tmpDecTime = item.Substring("DecTime=".Length, item.Length - "DecTime=".Length);
                                int TmpObj = 0;
                                if (int.TryParse(tmpDecTime, out TmpObj))
                                {
                                    positionItem[itemCount].DecTime = TmpObj;
                                }
                                else
                                {
                                    string checkPara = tmpDecTime;
                                    Variable register;
                                    if (IsWORDType(checkPara, out register))
                                    {
                                        checkPara = register.Name;
                                    }
                                    positionItem[itemCount].DecelerationTimeString = checkPara;
                                }
                            }
                            else if (positionItem[itemCount].AxisCtrlMod != 2 && item.IndexOf("AccDecTime=") == 0)
                            {
                                // Reached only when this item's AxisCtrlMod, read earlier, is not
                                // 2. With mode 2, an AccDecTime line matches no branch and is
                                // ignored.
                                string tmpAccDecTime = item.Substring("AccDecTime=".Length, item.Length - "AccDecTime=".Length);
                                int TmpObj = 0;
                                if (int.TryParse(tmpAccDecTime, out TmpObj))
                                {
                                    positionItem[itemCount].AccDecTime = TmpObj;
                                }
                                else
                                {
                                    string checkPara = tmpAccDecTime;
                                    Variable register;
                                    if (IsWORDType(checkPara, out register))
                                    {
                                        checkPara = register.Name;
                                    }
                                    positionItem[itemCount].AccelerationDecelerationTimeString = checkPara;
                                }
                            }
                            else if (item.IndexOf("CenterOffset=") == 0)
                            {
                                string tmpCenterOffset = item.Substring("CenterOffset=".Length, item.Length - "CenterOffset=".Length);
                                int TmpObj = 0;
                                if (int.TryParse(tmpCenterOffset, out TmpObj))
                                {
                                    positionItem[itemCount].CenterOffset = TmpObj;
                                }
                            }
                            else if (item.IndexOf("MovingDirection=") == 0)
                            {
                                string tmpMovingDirection = item.Substring("MovingDirection=".Length, item.Length - "MovingDirection=".Length);
                                int TmpObj = 0;
                                if (int.TryParse(tmpMovingDirection, out TmpObj))
                                {
                                    positionItem[itemCount].MovingDirection = TmpObj;
                                }
                            }
                            else if (item.IndexOf("FinishAct=") == 0)
                            {
                                string tmpFinishAct = item.Substring("FinishAct=".Length, item.Length - "FinishAct=".Length);
                                int TmpObj = 0;
                                if (int.TryParse(tmpFinishAct, out TmpObj))
                                {
                                    positionItem[itemCount].FinishAct = TmpObj;
                                }
                            }
                            else if (item.IndexOf("Device=") == 0)
                            {
                                string tmpDevice = item.Substring("Device=".Length, item.Length - "Device=".Length);
                                // Device and ConditionDevice are stored as raw text without any
                                // check.
                                positionItem[itemCount].Device = tmpDevice;

                            }
                            else if (item.IndexOf("NextID=") == 0)
                            {
                                string NextID = item.Substring("NextID=".Length, item.Length - "NextID=".Length);
                                // Both --- and an empty value become the text 0. Any other value
                                // is kept as text, not parsed.
                                if (NextID == "---") NextID = "0";

                                if (NextID == string.Empty) NextID = "0";
                                positionItem[itemCount].NextID = NextID;

                            }
                            else if (item.IndexOf("ConditionDevice=") == 0)
                            {
                                string tmpConditionDevice = item.Substring("ConditionDevice=".Length, item.Length - "ConditionDevice=".Length);

                                positionItem[itemCount].ConditionDevice = tmpConditionDevice;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < 6; i++)
            {
                // An axis is disabled only when both its user input value and its pulse value are
                // 1. For example, 1 and 1 gives false, 1 and 1000 gives true, and an axis never
                // named in the file (0 and 0) gives true.
                if (UserInputValue[i] == 1 && PulseValue[i] == 1)
                {
                    IsEnable[i] = false;
                }
                else
                {
                    IsEnable[i] = true;
                }
            }

        }

        /// <summary>
        /// 依據字串檢查是否為PC中的register但type為DWORD\DINT
        /// </summary>
        private bool IsDWORDType(string inputString, out Variable register)
        {
            // Without a VarAddressManager the lookup is skipped and false is returned with
            // register null. When the lookup succeeds, register stays set even if false is
            // returned, but callers use it only on true.
            register = null;
            if (varAddressManager != null && varAddressManager.TryGetVariableByAddress(globalVarManager, inputString, addressManager, out register))
            {
                //若為D暫存器，且宣告為DWORD\DINT
                if (register.Address != string.Empty)
                {
                    // Accepts only a whole D register, meaning an address starting with d or D and
                    // without a dot, whose declared type is DWORD or DINT. The empty-address check
                    // above keeps Substring(0, 1) from throwing.
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DWORD")
                    {
                        return true;
                    }
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "DINT")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 依據字串檢查是否為PC中的register但type為WORD\INT
        /// </summary>
        private bool IsWORDType(string inputString, out Variable register)
        {
            // Follows the same rules as IsDWORDType but accepts the declared types WORD and INT.
            register = null;
            if (varAddressManager != null && varAddressManager.TryGetVariableByAddress(globalVarManager, inputString, addressManager, out register))
            {
                //若為D暫存器，且宣告為WORD\INT
                if (register.Address != string.Empty)
                {
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "WORD")
                    {
                        return true;
                    }
                    if (register.Address.Substring(0, 1).ToLower() == "d" && register.Address.IndexOf(".") == -1 && register.DataType.ToString() == "INT")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the whole file as one string. If the file does not appear in time, it shows a
        /// message box and returns an empty string.
        /// </summary>
        public string TransAnsiToUnicodeString(string inputFileName)
        {
            //check file
            int i = 0;
            bool status = true;
            // Polls every 100 ms and gives up when i passes 200, which is after 201 waits or about
            // 20 seconds.
            while(!File.Exists(inputFileName))
            {
                System.Threading.Thread.Sleep(100);
                i++;
                if (i > 200)
                {
                    status = false;
                    break;
                }
            }

            if (status)
            {
                byte[] buffer = null;

                // Adds one more second after the file exists, before it is opened.
                System.Threading.Thread.Sleep(1000);

                // FileShare.ReadWrite lets this open succeed while another handle still has the
                // file open for reading or writing.
                using (FileStream fs = new FileStream(inputFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    BinaryReader br = new BinaryReader(fs);
                    long numBytes = fs.Length;
                    // Reads the full length in one call; the long length is cast to int for
                    // ReadBytes.
                    buffer = br.ReadBytes((int)numBytes);
                }

                // Encoding.Default takes its code page from the runtime and system, so non-ASCII
                // text decodes correctly only when the file was written in that same encoding.
                return Encoding.Default.GetString(buffer);
            }
            else
            {
                string TmpFileName = System.IO.Path.GetFileName(inputFileName);
                // Only the file name, not its folder, appears in the message.
                MessageBox.Show(string.Format("{0} error : Please check file path.", TmpFileName));
                return "";
            }
            

        }
    }
}
