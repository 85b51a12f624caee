/*
 * Builds BlockInfo descriptions for logic, FC/FB and inline blocks from instruction names,
 * declared variables and parsed operand strings, while InstructionPattern lists the mnemonic
 * strings and aliases for ladder contacts, coils and triggers. InstructionUtil is one lazily
 * created shared object; its optional OnIsMonitorableAddressEvent handler is asked, for each
 * parsed operand, whether the upper-cased text is a monitorable address, and if so the operand is
 * stored upper-cased. Operands are read from index 1 of the parsed array onward, and missing ones
 * get placeholder text from GraphicProgCommon. DetachProject drops the handler.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    ///  指令 Util，部分属性需要在外部实现
    /// </summary>
    public class InstructionUtil : IDetachProject
    {
        /// <summary>
        /// When no handler is attached, operands keep the exact case they were parsed with.
        /// </summary>
        public event IsMonitorableAddressHandler OnIsMonitorableAddressEvent;

        /// <summary>
        /// Counts subscribers; with several attached, only the last handler's bool result reaches
        /// the callers below, as for any multicast delegate.
        /// </summary>
        public int IsMonitorableAddressEventCount
        {
            get
            {
                if (OnIsMonitorableAddressEvent == null)
                    return 0;
                return OnIsMonitorableAddressEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Private, so Instance() is the only way to obtain an object.
        /// </summary>
        private InstructionUtil()
        {
        }

        private static object lockHelper = new object();

        private static volatile InstructionUtil instance;

        /// <summary>
        /// Double-checked locking: the lock is taken only while the instance is still null, and the
        /// inner check stops two threads from both creating it.
        /// </summary>
        public static InstructionUtil Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new InstructionUtil();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Clears all subscribers at once, so operands parsed afterwards are no longer upper-cased
        /// until a handler is attached again.
        /// </summary>
        public void DetachProject()
        {
            OnIsMonitorableAddressEvent = null;
        }

        /// <summary>
        /// 逻辑块 BaseInfo
        /// </summary>
        public BlockInfo GetLogicBlockInfo(string InstructionName, int inputAmount, List<BaseType> types, string[] parseStrings = null)
        {
            // Every input receives the same accepted-type list, so types must hold at least one
            // entry. Example: inputAmount 2 with parseStrings ["n","x1"] gives input 0 "x1" ("X1"
            // if the handler accepts it) and input 1 "???", because a length of 2 is not greater
            // than index 2.
            BlockInfo blockInfo = new BlockInfo(false, true);
            blockInfo.Name = InstructionName;
            blockInfo.SetInputVariables(inputAmount, GraphicProgCommon.FC_DEFAULT_IN_STR);

            // Element 0 of parseStrings is never read here; index moves one step per consumed
            // operand.
            int index = 1;

            for (int i = 0; i < inputAmount; i++)
            {
                if (parseStrings != null && parseStrings.Length > index)
                {
                    string curStr = parseStrings[index];
                    blockInfo.InputVariableList[i].Value = parseStrings[index];
                    index++;

                    ///可能为系统变量，不是点击时，为 false
                    if (null != OnIsMonitorableAddressEvent)
                    {
                        // The handler is asked about the upper-cased text; on true, that form
                        // replaces the raw value stored just above.
                        if (OnIsMonitorableAddressEvent(curStr.ToUpper()))
                            blockInfo.InputVariableList[i].Value = curStr.ToUpper();
                    }
                }
                else
                {
                    blockInfo.InputVariableList[i].Value = GraphicProgCommon.UNKNOWN_STR;
                }
                blockInfo.InputVariableList[i].AcceptVarTypeList = types;
                // The first accepted type becomes the initial data type of the input.
                blockInfo.InputVariableList[i].DataType = blockInfo.InputVariableList[i].AcceptVarTypeList[0];
            }

            return blockInfo;
        }

        /// <summary>
        /// Same as the overload above except that input i takes its accepted types from types[i],
        /// so types needs at least inputAmount non-empty lists.
        /// </summary>
        public BlockInfo GetLogicBlockInfo(string InstructionName, int inputAmount, List<List<BaseType>> types, string[] parseStrings = null)
        {
            BlockInfo blockInfo = new BlockInfo(false, true);
            blockInfo.Name = InstructionName;
            blockInfo.SetInputVariables(inputAmount, GraphicProgCommon.FC_DEFAULT_IN_STR);
            int index = 1;

            for (int i = 0; i < inputAmount; i++)
            {
                if (parseStrings != null && parseStrings.Length > index)
                {
                    string curStr = parseStrings[index];
                    blockInfo.InputVariableList[i].Value = parseStrings[index];
                    index++;

                    ///可能为系统变量，不是点击时，为 false
                    if (null != OnIsMonitorableAddressEvent)
                    {
                        if (OnIsMonitorableAddressEvent(curStr.ToUpper()))
                            blockInfo.InputVariableList[i].Value = curStr.ToUpper();
                    }
                }
                else
                {
                    blockInfo.InputVariableList[i].Value = GraphicProgCommon.UNKNOWN_STR;
                }

                blockInfo.InputVariableList[i].AcceptVarTypeList = types[i];
                blockInfo.InputVariableList[i].DataType = blockInfo.InputVariableList[i].AcceptVarTypeList[0];
            }
            return blockInfo;
        }

        /// <summary>
        /// 获取 FB 端口信息
        /// </summary>
        public bool GetFBBlockParameters(string FBname, List<Variable> inVars, List<Variable> outVars, 
            ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, string nameSpace = "")
        {
            // Parameters are appended to the caller's lists, which are never replaced; a null list
            // skips that side. The method returns true in every case.
            if (inputs != null)
            {
                foreach(var v in inVars)
                {
                    ///输入
                    BlockParameter parameter = new BlockParameter();
                    parameter.VarInst = v;
                    parameter.Name = v.Name;
                    parameter.Comment = v.Comment;
                    // Derived types are qualified with the namespace: namespace "Lib" and type
                    // name "T1" give a new DerivedType named "Lib.T1"; other types are shared as
                    // they are.
                    if (string.IsNullOrWhiteSpace(nameSpace) == false && v.DataType is DerivedType)
                    {
                        parameter.DataType = new DerivedType(nameSpace + "." + (v.DataType as DerivedType).Name);
                    }
                    else
                        parameter.DataType = v.DataType;
                    parameter.VariableClass = v.VariableClass;
                    inputs.Add(parameter);
                }
            }

            if (outputs != null)
            {
                foreach (var v in outVars)
                {
                    ///输出
                    BlockParameter parameter = new BlockParameter();
                    parameter.VarInst = v;
                    parameter.Name = v.Name;
                    parameter.Comment = v.Comment;
                    if (string.IsNullOrWhiteSpace(nameSpace) == false && v.DataType is DerivedType)
                    {
                        parameter.DataType = new DerivedType(nameSpace + "." + (v.DataType as DerivedType).Name);
                    }
                    else
                        parameter.DataType = v.DataType;
                    parameter.VariableClass = v.VariableClass;
                    outputs.Add(parameter);
                }
            }
            return true;
        }

        /// <summary>
        /// FB 块 BaseInfo
        /// </summary>
        public BlockInfo GetFBBlockInfo(string nameSpace, string FBname, List<Variable> inputs, List<Variable> outputs, string[] parseStrings, string VarName = "")
        {
            // GetBlockInfo supplies the name, ports and EN/ENO settings; this method then fills
            // the port values.
            BlockInfo blockinfo = GetBlockInfo(nameSpace, FBname, inputs, outputs);

            blockinfo.IsEnEno = true;

            blockinfo.IsOutputQ = false;

            //parse parseStrings  [0] 可能会替代 FBNAME
            int index = 1;

            // Inputs and then outputs draw on one running index, so operands must be ordered
            // inputs first. Example: two inputs, one output and parseStrings ["n","a","b","c"]
            // give a, b and c; with ["n","a"] the second input and the output get "...".
            // parseStrings is read without a null check, so callers pass an array.
            for (int i = 0; i < inputs.Count; i++)
            {
                if (parseStrings.Length > index)
                {
                    string curStr = parseStrings[index++];
                    blockinfo.InputVariableList[i].Value = curStr;

                    if (null != OnIsMonitorableAddressEvent)
                    {
                        if (OnIsMonitorableAddressEvent(curStr?.ToUpper()))
                            blockinfo.InputVariableList[i].Value = curStr.ToUpper();
                    }
                }
                else
                {
                    blockinfo.InputVariableList[i].Value = GraphicProgCommon.FB_DEFAULT_STR;
                }
            }
            for (int i = 0; i < outputs.Count; i++)
            {
                if (parseStrings.Length > index)
                {
                    string curStr = parseStrings[index++];
                    blockinfo.OutputVariableList[i].Value = curStr;

                    if (null != OnIsMonitorableAddressEvent)
                    {
                        if (OnIsMonitorableAddressEvent(curStr?.ToUpper()))
                            blockinfo.OutputVariableList[i].Value = curStr.ToUpper();
                    }
                }
                else
                {
                    blockinfo.OutputVariableList[i].Value = GraphicProgCommon.FB_DEFAULT_STR;
                }
            }

            return blockinfo;
        }

        /// <summary>
        /// FC|FB BaseInfo
        /// </summary>
        public BlockInfo GetBlockInfo(string nameSpace, string pouName, List<Variable> inputs, List<Variable> outputs)
        {
            BlockInfo blockinfo = new BlockInfo(false, false);

            // An empty namespace or one starting with the dummy prefix leaves the bare POU name
            // and NameSpace unset; any other namespace is stored and prefixed, e.g. "Lib" and
            // "Motor" give "Lib.Motor".
            if (string.IsNullOrEmpty(nameSpace))
            {
                blockinfo.Name = pouName;
            }
            else if (nameSpace.StartsWith(DummyNameSpace.DummyNameSpacePre))
            {
                blockinfo.Name = pouName;
            }
            else
            {
                blockinfo.NameSpace = nameSpace;
                blockinfo.Name = nameSpace + "." + pouName;
            }

            blockinfo.IsEnEno = true;

            blockinfo.IsOutputQ = false;

            foreach (var v in inputs)
            {
                BlockParameter parameter = new BlockParameter();
                parameter.VarInst = v;
                parameter.Name = v.Name;
                parameter.Comment = v.Comment;
                parameter.DataType = v.DataType;
                parameter.VariableClass = v.VariableClass;
                // Each port accepts only its own declared type.
                parameter.AcceptVarTypeList = new List<BaseType>() { v.DataType };
                blockinfo.InputVariableList.Add(parameter);
            }

            foreach (var v in outputs)
            {
                BlockParameter parameter = new BlockParameter();
                parameter.VarInst = v;
                parameter.Name = v.Name;
                parameter.Comment = v.Comment;
                parameter.DataType = v.DataType;
                parameter.VariableClass = v.VariableClass;
                parameter.AcceptVarTypeList = new List<BaseType>() { v.DataType };
                blockinfo.OutputVariableList.Add(parameter);
            }
            return blockinfo;
        }

        /// <summary>
        /// 内嵌变量块，移位块，数学运算块, 其他部分
        /// </summary>
        public BlockInfo GetInlineBlockInfo(string name, string content, bool isEN = true, bool isENO = true)
        {
            // Creates a block holding only the name and the raw content text as its value; no
            // ports are added here.
            BlockInfo blockinfo = new BlockInfo(true, false);
            blockinfo.Name = name;
            blockinfo.Value = content;
            return blockinfo;
        }
    }

    /// <summary>
    /// Mnemonic strings and aliases for ladder instructions, grouped as scan conditions (contacts),
    /// actions (coils), stack and trigger instructions; all are public static fields that any code
    /// can reassign.
    /// </summary>
    public static class InstructionPattern
    {
        ///
        /// (1)LD 和 LDI 之后的都是接点，线圈上面只可能有接点
        /// (2)接点可以串联和并联，线圈只能并联
        /// (3)每行最后必须有一个线圈（存在 MPP）
        /// (4)不存在空行（仅 1 行空）
        /// (5)线圈之后只会有 JUMP／新的 LD 
        /// (6)X002<>X003, 输入变量 X 不能做下面Y肋赋值操作（SET， RST， OUT）
        ///

        /// <summary>
        /// 跳转指令
        /// 格式：  JUMP
        ///         JP
        /// </summary>
        public static string JUMP = "JUMP";

        ///扫描条件
        /// <summary>
        /// 标准常开接点
        /// 格式：  LD XY
        /// </summary>
        public static string CONTACT_OPEN = "LD";
        /// <summary>
        /// Aliases name the same normally open contact in series; the _PARALLEL form is the OR
        /// variant.
        /// </summary>
        public static string CONTACT_OPEN_ALIAS1 = "A";
        public static string CONTACT_OPEN_ALIAS2 = "AND";
        public static string CONTACT_OPEN_PARALLEL = "OR";
        /// <summary>
        ///标准常闭接点
        /// 格式： LDI XY
        /// </summary>
        public static string CONTACT_CLOSE = "LDI";
        public static string CONTACT_CLOSE_ALIAS1 = "B";
        public static string CONTACT_CLOSE_ALIAS2 = "ANI";
        public static string CONTACT_CLOSE_PARALLEL = "ORI";
        /// <summary>
        /// 上升沿侦测常开接点
        /// 格式：  LDP XY
        /// 只在扫描条件的盈缭，且动作条件目前最力 SET/OUT/RST
        /// </summary>
        public static string CONTACT_ASCEND = "LDP";
        public static string CONTACT_ASCEND_ALIAS1 = "P";
        public static string CONTACT_ASCEND_ALIAS2 = "ANDP";
        public static string CONTACT_ASCEND_ALIAS3 = "PED";
        public static string CONTACT_ASCEND_ALIAS4 = "APED";
        /// <summary>
        /// Parallel forms of the rising-edge contact.
        /// </summary>
        public static string CONTACT_ASCEND_PARALLEL = "ORP";
        public static string CONTACT_ASCEND_PARALLEL_ALIAS1 = "OPED";

        /// <summary>
        /// 上升沿侦测常闭接点
        /// 格式：  LDIP XY
        /// 只在扫描条件的盈缭，且动作条件目前最力 SET/OUT/RST
        /// </summary>
        public static string CONTACT_ASCEND_NOT = "LDIP";
        public static string CONTACT_ASCEND_NOT_ALIAS2 = "ANIP";
        public static string CONTACT_ASCEND_NOT_PARALLEL = "ORIP";
        /// <summary>
        /// 下降沿侦测常开接点
        /// 格式：   LDF XY
        /// </summary>
        public static string CONTACT_DESCEND = "LDF";
        public static string CONTACT_DESCEND_ALIAS1 = "F";
        public static string CONTACT_DESCEND_ALIAS2 = "ANDF";
        public static string CONTACT_DESCEND_ALIAS3 = "NED";
        public static string CONTACT_DESCEND_ALIAS4 = "ANED";
        public static string CONTACT_DESCEND_ALIAS5 = "N";
        public static string CONTACT_DESCEND_PARALLEL = "ORF";
        public static string CONTACT_DESCEND_PARALLEL_ALIAS1 = "ONED";
        /// <summary>
        /// 下降沿侦测常闭接点
        /// 格式：   LDIF XY
        /// 只在扫描条件的盈缭，且动作条件目前最力 SET/OUT/RST
        /// </summary>
        public static string CONTACT_DESCEND_NOT = "LDIF";
        public static string CONTACT_DESCEND_NOT_ALIAS2 = "ANIF";
        public static string CONTACT_DESCEND_NOT_PARALLEL = "ORIF";

        ///动作条件
        /// <summary>
        /// 线圈
        /// 格式：   OUT XY   
        ///          O XY
        /// </summary>
        public static string COIL_OUT = "OUT";
        /// <summary>
        /// Each coil has a one-letter short form next to its full mnemonic.
        /// </summary>
        public static string COIL_OUT_ABBR = "O";
        /// <summary>
        /// 置位
        /// 格式：  SET XY
        ///         S XY
        /// </summary>
        public static string COIL_SET = "SET";
        public static string COIL_SET_ABBR = "S";
        /// <summary>
        /// 复位
        /// 格式： RST XY
        ///        R XY
        /// </summary>
        public static string COIL_RST = "RST";
        public static string COIL_RST_ABBR = "R";
        /// <summary>
        /// 堆叠指令
        /// 格式：  MPS
        /// </summary>
        public static string MPS = "MPS";

        /// <summary>
        /// 内嵌 INT 指令
        /// </summary>
        public static string TRIGGER_ASCEND = "NP";
        public static string TRIGGER_DESCEND = "PN";
        public static string TRIGGER_NOT = "INV";

        /// <summary>
        /// 内嵌 FB_INT 指令
        /// </summary>
        public static string FB_TRIGGER_ASCEND = "FB_NP";
        /// <summary>
        /// The FB_ variants reuse the inline trigger names with an FB_ prefix.
        /// </summary>
        public static string FB_TRIGGER_DESCEND = "FB_PN";
    }
}
