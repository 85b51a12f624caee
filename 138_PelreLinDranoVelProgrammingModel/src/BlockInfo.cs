/*
 * Holds the description of one function block in the editor: its identity strings, its EN/ENO and
 * output flags, and two ordered lists of BlockParameter entries for its input and output pins. The
 * lists are filled either by count (S1..Sn) or from Variable declarations, and a return entry can
 * be put in front of the outputs. NormalizeEnEnoState turns a leading EN or ENO entry into boolean
 * flags. The two SynchronizeBlockValues overloads copy flags and pin values between instances by
 * list position and report how many items they took over. BLOCKINSERTINFO pairs a network with a
 * newly created BLOCK for insertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.Windows.Controls;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 功能塊資訊描述
    /// </summary>
    public class BlockInfo
    {
        /// <summary>
        /// 命名空間
        /// </summary>
        public string NameSpace = null;
        /// <summary>
        /// 功能塊名稱
        /// </summary>
        public string Name = null;
        /// <summary>
        /// 功能塊擁有者名稱
        /// 範例: Lib_Core.MyTimer
        /// 擁有者名稱為 "Lib_Core"
        /// </summary>
        public string OwnerName = null;
        /// <summary>
        /// 變數實例名稱
        /// 範例 : Counter1
        /// </summary>
        public string VarName = null;
        /// <summary>
        /// 功能塊數量
        /// </summary>
        public int Number = 0;
        /// <summary>
        /// 功能塊類型
        /// 範例:TON、RTO、CTU、MOVE、CMP、...等等
        /// </summary>
        public string Type;
        /// <summary>
        /// 是否為脈衝指令
        /// 範例:CNTU_P、INC_P
        /// </summary>
        public bool IsPulse;
        /// <summary>
        /// 功能塊註解
        /// </summary>
        public string Comment;
        /// <summary>
        /// 是否輸出Q
        /// </summary>
        public bool IsOutputQ;
        /// <summary>
        /// 功能塊回傳值
        /// 範例:CTU_P 指令需要回傳C1.Q
        /// </summary>
        public string Value = string.Empty;
        /// <summary>
        /// 判斷功能塊是否為方法
        /// </summary>
        public bool IsMethod { get; set; }
        /// <summary>
        /// 輸入參數列表
        /// S1~Sn
        /// </summary>
        public List<BlockParameter> InputVariableList = new List<BlockParameter>();
        /// <summary>
        /// 輸出參數列表
        /// N1~Nn
        /// </summary>
        public List<BlockParameter> OutputVariableList = new List<BlockParameter>();

        /// <summary>
        /// 是否為En/Eno功能 (public用)
        /// </summary>
        public bool IsEnEno { get; set; } = true;
        /// <summary>
        /// En功能（MC指令碼驅動用)
        /// 是否有En料件 + 料件配置值為True
        /// </summary>
        public bool EN { get; set; } = true;
        /// <summary>
        /// Eno功能（MC指令碼驅動用)
        /// 是否有Eno料件 + 料件配置值為True
        /// </summary>
        public bool ENO { get; set; } = true;
        /// <summary>
        /// 是否有實例宣告
        /// </summary>
        public bool IsInstanceDecalreExist { get; set; } = true;
        /// <summary>
        /// 功能塊是否隱藏EnEno
        /// </summary>
        public bool? IsHideEneno;
        /// <summary>
        /// 庫資訊
        /// </summary>
        public string LibraryInfo { get; set; }
        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="name">功能塊名稱</param>
        public BlockInfo(string name, bool En, bool Eno)
        {
            // IsEnEno keeps its default of true here even when En or Eno is false. Only
            // NormalizeEnEnoState or a synchronize call brings it in line with the two flags.
            Name = name;
            EN = En;
            ENO = Eno;
        }
        /// <summary>
        /// 建構式
        /// 建構時名稱配置為預設
        /// </summary>
        /// <param name="enEno">是否預設開啟EnEno功能</param>
        public BlockInfo(bool enEno, bool isOutputQ = false)
        {
            // EN and ENO stay at their default of true. With enEno false, the block therefore
            // reports IsEnEno false while both individual flags remain set.
            Name = GraphicProgCommon.FC_DEFAULT_STR;
            IsEnEno = enEno;
            IsOutputQ = isOutputQ;
        }
        /// <summary>
        /// 深層複製建構
        /// </summary>
        /// <param name="src"></param>
        public BlockInfo(BlockInfo src)
        {
            // Value, IsMethod, IsHideEneno and LibraryInfo are not copied here, so the copy
            // keeps their field defaults.
            NameSpace = src.NameSpace;
            OwnerName = src.OwnerName;
            IsOutputQ = src.IsOutputQ;
            EN = src.EN;
            ENO = src.ENO;
            Name = src.Name;
            VarName = src.VarName;
            Number = src.Number;
            Type = src.Type;
            IsPulse = src.IsPulse;
            Comment = src.Comment;
            IsEnEno = src.IsEnEno;
            // Each pin is rebuilt through the BlockParameter copy constructor, so adding, removing
            // or changing the value of pins on the copy leaves the source untouched. VarInst and
            // both accept lists are still the same objects in both blocks.
            foreach (BlockParameter para in src.InputVariableList)
            {
                BlockParameter newInVar = new BlockParameter(para);
                InputVariableList.Add(newInVar);
            }
            foreach (BlockParameter para in src.OutputVariableList)
            {
                BlockParameter newOutVar = new BlockParameter(para);
                OutputVariableList.Add(newOutVar);
            }
        }
        /// <summary>
        /// 正規化En/Eno狀態
        /// </summary>
        public void NormalizeEnEnoState()
        {
            // Only the first entry of each list is examined, so an EN or ENO entry anywhere else
            // stays as an ordinary pin. A return entry put in front by AppendReturnVariable hides
            // a following ENO entry from this check.
            if (InputVariableList.Count() > 0)
            {
                BlockParameter beginVar = InputVariableList[0];
                // The EN test is case-sensitive on the raw value, while the TRUE/FALSE test runs
                // on the upper-cased copy. For example, "EN:=True" upper-cases to "EN:=TRUE", so
                // EN is set to true and the entry is removed. A value with neither word leaves the
                // entry in place and EN unchanged.
                if (beginVar.Value.Contains("EN"))
                {
                    string value = beginVar.Value.ToUpper();
                    // TRUE is tested before FALSE, so a value containing both words counts as
                    // true.
                    if (value.Contains(true.ToString().ToUpper()))
                    {
                        EN = true;
                        InputVariableList.RemoveAt(0);
                    }
                    else if (value.Contains(false.ToString().ToUpper()))
                    {
                        EN = false;
                        InputVariableList.RemoveAt(0);
                    }
                }
            }
            if (OutputVariableList.Count() > 0)
            {
                BlockParameter beginVar = OutputVariableList[0];
                if (beginVar.Value.Contains("ENO"))
                {
                    string value = beginVar.Value.ToUpper();
                    if (value.Contains(true.ToString().ToUpper()))
                    {
                        ENO = true;
                        OutputVariableList.RemoveAt(0);
                    }
                    else if (value.Contains(false.ToString().ToUpper()))
                    {
                        ENO = false;
                        OutputVariableList.RemoveAt(0);
                    }
                }
            }
            // The combined flag is recomputed on every call, even when neither list had a marker
            // entry, so it always ends equal to EN && ENO.
            if (EN && ENO)
                IsEnEno = true;
            else
                IsEnEno = false;
        }

        //指令SmallStep, 以InputModelEdt, OutputModelEdt為主, 遞返更動資料結構生成.
        public int SynchronizeBlockValues(INSTRUCTION_TYPE instr, BlockInfo srcData, List<BlockParameter> InputVariableList, List<BlockParameter> OutputVariableList)
        {
            // Returns how many items were taken over. A scalar flag counts only when it differs,
            // but every pin position covered by both the old and the new list counts once even if
            // the value is equal. The InputVariableList and OutputVariableList parameters hide
            // this instance's fields of the same name, so the pin loops below work on the passed
            // lists and leave this block's own lists as they were.
            int sucessUpdateonWho = 0;
            if (VarName != srcData.VarName)
            {
                VarName = srcData.VarName;
                sucessUpdateonWho++;
            }

            if (this.IsEnEno != srcData.IsEnEno)
            {
                IsEnEno = srcData.IsEnEno;
                sucessUpdateonWho++;
            }
            if (this.EN != srcData.EN)
            {
                EN = srcData.EN;
                sucessUpdateonWho++;
            }
            if (this.ENO != srcData.ENO)
            {
                ENO = srcData.ENO;
                sucessUpdateonWho++;
            }
            // IsOutputQ is only synchronized for INSTR_COMMAND_BLOCK. For any other instruction
            // type it keeps its current value even when srcData differs.
            if ((instr == INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK) && (IsOutputQ != srcData.IsOutputQ))
            {
                IsOutputQ = srcData.IsOutputQ;
                sucessUpdateonWho++;
            }
            // IsHideEneno is always copied and never counted, so a change to it alone returns
            // zero.
            this.IsHideEneno = srcData.IsHideEneno;
            int i = 0;
            // The old list is copied before srcData is pointed at the new list, so its values can
            // still be read by index afterwards. Example: with old inputs [a, b] and a new list of
            // three pins, pins 1 and 2 get a and b, pin 3 keeps its own value, and the count grows
            // by 2.
            List<BlockParameter> old_InputList = srcData.InputVariableList.ToList<BlockParameter>();
            srcData.InputVariableList = InputVariableList;
            foreach (BlockParameter block in InputVariableList)
            {
                if (old_InputList.Count > 0 && i < old_InputList.Count)
                {
                    block.Value = old_InputList[i].Value;
                    sucessUpdateonWho++;
                }
                i++;
            }
            i = 0;
            List<BlockParameter> old_OutputList = srcData.OutputVariableList.ToList<BlockParameter>();
            srcData.OutputVariableList = OutputVariableList;
            foreach (BlockParameter block in OutputVariableList)
            {
                if (old_OutputList.Count > 0 && i < old_OutputList.Count)
                {
                    block.Value = old_OutputList[i].Value;
                    sucessUpdateonWho++;
                }
                i++;
            }
            return sucessUpdateonWho;
        }

        /// <summary>
        /// 設定輸入參數
        /// </summary>
        /// <param name="inputAmount">輸入參數個數</param>
        /// <param name="defaultValue">預設輸入參數值</param>
        public void SetInputVariables(int inputAmount, string defaultValue)
        {
            // Entries are appended to whatever the list already holds, and numbering starts at S1
            // on every call. An inputAmount of 3 adds S1, S2 and S3; a zero or negative amount
            // adds nothing.
            if (inputAmount == 0)
                return;
            for (int j = 0; j < inputAmount; j++)
            {
                BlockParameter inBlock = new BlockParameter();
                const string ioTitleName = "S";
                inBlock.Name = ioTitleName + (j + 1).ToString();
                inBlock.Value = defaultValue;
                InputVariableList.Add(inBlock);
            }
        }

        public void AppendReturnVariable(string returnName, BaseType type, string defaultValue)
        {
            BlockParameter returnVariable = new BlockParameter();
            returnVariable.Name = returnName;
            returnVariable.Value = defaultValue;
            returnVariable.DataType = type;
            // Inserting at index 0 puts the return entry ahead of all outputs, so it becomes the
            // first output and is the one NormalizeEnEnoState inspects.
            OutputVariableList.Insert(0, returnVariable);
        }
        /// <summary>
        /// 設定輸入參數
        /// </summary>
        /// <param name="vars">參數列表</param>
        /// <param name="defaultValue">預設輸入參數值</param>
        /// <param name="defaultInOutPointerValue">INOUT & POINTER 預設值</param>
        public void SetInputVariables(List<Variable> vars,
                                      string         defaultValue,
                                      string         defaultInOutPointerValue = "")
        {
            if (vars == null)
                return;
            foreach (Variable var in vars)
            {
                BlockParameter inputVar = new BlockParameter();
                inputVar.Name = var.Name;
                // When defaultInOutPointerValue is empty, every variable gets defaultValue
                // whatever its type.
                if (defaultInOutPointerValue == string.Empty)
                {
                    inputVar.Value = defaultValue;
                }
                else
                {
                    // Types are matched by their ToString text against four ElementaryDataType
                    // names. A null DataType yields an empty string, matches none of them, and
                    // falls back to defaultValue.
                    string strType = var.DataType != null ? var.DataType.ToString() : string.Empty;
                    if (strType.Equals(ElementaryDataType.POINTER.ToString()) ||
                        strType.Equals(ElementaryDataType.Reference.ToString()) ||
                        strType.Equals(ElementaryDataType.In_Out.ToString()) ||
                        strType.Equals(ElementaryDataType.POU_Instance.ToString())
                    )
                    {
                        inputVar.Value = defaultInOutPointerValue;
                    }
                    else
                    {
                        inputVar.Value = defaultValue;
                    }
                }
                inputVar.DataType = var.DataType;
                // Each pin accepts exactly its declared type, held in a one-element list that
                // contains null when DataType is null.
                inputVar.AcceptVarTypeList = new List<BaseType>() { var.DataType };
                InputVariableList.Add(inputVar);
            }
        }

        /// <summary>
        /// 設定輸出參數
        /// </summary>
        /// <param name="vars">參數列表</param>
        /// <param name="defaultValue">預設輸入參數值</param>
        public void SetOutputVariables(List<Variable> vars, string defaultValue)
        {
            // A null list adds nothing. Otherwise one output per variable is appended in list
            // order, all with the same defaultValue.
            if (vars == null)
                return;
            foreach (Variable var in vars)
            {
                BlockParameter outputVar = new BlockParameter();
                outputVar.Name = var.Name;
                outputVar.Value = defaultValue;
                outputVar.DataType = var.DataType;
                outputVar.AcceptVarTypeList = new List<BaseType>() { var.DataType };
                OutputVariableList.Add(outputVar);
            }
        }
        //僅繪圖同步: 功能塊的Name或Variable Value發生必要的的數值更動時遞返影響功能塊大小數值
        //修改時機(AsOne,Drag,Expand,Undo, Redo)
        public int SynchronizeBlockValues(INSTRUCTION_TYPE instr, BlockInfo srcData)
        {
            // Unlike the four-argument overload, this one updates this instance's own pins and
            // counts a pin only when its value actually differs, so a zero result means nothing
            // changed.
            int sucessUpdateonWho = 0;
            if (VarName != srcData.VarName)
            {
                VarName = srcData.VarName;
                sucessUpdateonWho++;
            }
            if (IsEnEno != srcData.IsEnEno)
            {
                IsEnEno = srcData.IsEnEno;
                sucessUpdateonWho++;
            }
            if (EN != srcData.EN)
            {
                EN = srcData.EN;
                sucessUpdateonWho++;
            }
            if (ENO != srcData.ENO)
            {
                ENO = srcData.ENO;
                sucessUpdateonWho++;
            }
            if ((instr == INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK) && (IsOutputQ != srcData.IsOutputQ))
            {
                IsOutputQ = srcData.IsOutputQ;
                sucessUpdateonWho++;
            }
            IsHideEneno = srcData.IsHideEneno;
            int i = 0;
            // Values are matched by position over the shorter length. With three local inputs and
            // two in srcData, only the first two are compared and the third is left as it is;
            // surplus source entries are ignored.
            foreach (BlockParameter block in InputVariableList)
            {
                if (srcData.InputVariableList.Count() > i)
                {
                    if (block.Value != srcData.InputVariableList[i].Value)
                    {
                        block.Value = srcData.InputVariableList[i].Value;
                        sucessUpdateonWho++;
                    }
                }
                i++;
            }
            i = 0;
            foreach (BlockParameter block in OutputVariableList)
            {
                if (srcData.OutputVariableList.Count() > i)
                {
                    if (block.Value != srcData.OutputVariableList[i].Value)
                    {
                        block.Value = srcData.OutputVariableList[i].Value;
                        sucessUpdateonWho++;
                    }
                }
                i++;
            }
            return sucessUpdateonWho;
        }

        public bool IsDefaultInOutString()
        {
            // Returns true only when every input value is empty, FC_DEFAULT_IN_STR or
            // FB_DEFAULT_IN_STR, and every output value is empty or one of the two output
            // defaults. A single edited pin makes it false, and empty lists give true.
            bool result = true;
            if (InputVariableList != null)
            {
                foreach (BlockParameter parm in InputVariableList)
                {
                    if (parm.Value != string.Empty && parm.Value != GraphicProgCommon.FC_DEFAULT_IN_STR && parm.Value != GraphicProgCommon.FB_DEFAULT_IN_STR)
                        result = false;
                }
            }
            if (OutputVariableList != null)
            {
                foreach (BlockParameter parm in OutputVariableList)
                {
                    if (parm.Value != string.Empty && parm.Value != GraphicProgCommon.FC_DEFAULT_OUT_STR && parm.Value != GraphicProgCommon.FB_DEFAULT_OUT_STR)
                        result = false;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// 功能塊輸出入參數描述類別
    /// </summary>
    public class BlockParameter
    {
        /// <summary>
        /// 變數參考
        /// </summary>
        public Variable VarInst;
        /// <summary>
        /// 變數名稱
        /// </summary>
        public string Name;
        /// <summary>
        /// 變數值
        /// </summary>
        public string Value;
        /// <summary>
        ///  接受的變數型別列表
        ///  用於參數顏色配置
        /// </summary>
        public List<BaseType> AcceptVarTypeList;
        /// <summary>
        /// 備用
        /// </summary>
        public List<string> AcceptAddressList;
        /// <summary>
        /// 註解
        /// 僅在與功能塊輔助上特定物件有意義
        /// </summary>
        public string Comment;
        /// <summary>
        /// 是否不可編輯
        /// </summary>
        public bool IsDecoration;
        /// <summary>
        /// 資料型別
        /// </summary>
        public BaseType DataType;
        /// <summary>
        /// 儲存狀態
        /// </summary>
        public VarScope VariableClass;
        /// <summary>
        /// 建構式
        /// </summary>
        public BlockParameter()
        {
        }
        /// <summary>
        /// 淺層複製建構式
        /// </summary>
        /// <param name="src"></param>
        public BlockParameter(BlockParameter src)
        {
            // VarInst, AcceptVarTypeList and AcceptAddressList are assigned by reference, so both
            // parameters point at the same variable and the same lists.
            VarInst = src.VarInst;
            DataType = src.DataType;
            VariableClass = src.VariableClass;
            Name = src.Name;
            Value = src.Value;
            AcceptVarTypeList = src.AcceptVarTypeList;
            AcceptAddressList = src.AcceptAddressList;
            Comment = src.Comment;
            IsDecoration = src.IsDecoration;
        }
        ~BlockParameter()
        {
            VarInst = null;
        }
    }

    public class BLOCKINSERTINFO
    {
        public Network host;              //指定的網路
        public BLOCK block;             //Assigned block for given block
        public int whichBringIn;         //which one got to insert',0,1 or 2(normal,highlight,alt)

        public BLOCKINSERTINFO()
        {
            // A new BLOCK is created up front, so block is non-null right after construction while
            // host stays null until it is set.
            block = new BLOCK();
        }
    }
}
