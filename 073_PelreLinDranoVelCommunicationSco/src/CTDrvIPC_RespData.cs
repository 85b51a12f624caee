/*
 * Holds the data of one response: driver and PLC identity strings, name lists, IntelliSense hints,
 * variable and register descriptions, and a set of HasResp_ flags. Nine flags are computed from
 * whether their backing list has any entries. The other four are stored booleans that the code
 * filling the object must set itself. The lists are created with the object and exposed only
 * through getters, so callers fill them in place rather than assigning new ones.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public class CTDrvIPC_RespData
    {
        /// <summary>
        /// Each list is created here and has no setter, so it is never null and stays the same
        /// instance for the object's lifetime; its paired HasResp_ property reads its Count.
        /// </summary>
        private List<string> globalVarTableNameList = new List<string>();
        private List<string> namespaceList = new List<string>();
        private List<string> progNameList = new List<string>();
        private List<string> intelliSenseHints = new List<string>();
        private List<string> sourceTypes = new List<string>();
        private List<SimpleVarInfo> variables = new List<SimpleVarInfo>();
        private List<SimpleVarInfo> structVariables = new List<SimpleVarInfo>();
        private List<VarInfo> structVarInfoes = new List<VarInfo>();
        private List<SimpleRegisterInfo> registerInfoes = new List<SimpleRegisterInfo>();
        /// <summary>
        /// These four flags hold no data of their own and stay false until set explicitly, unlike
        /// the count-based flags below.
        /// </summary>
        private bool hasResp_ServerSWData = false;
        private bool hasResp_PSFuncState = false;
        private bool hasResp_VarInfo = false;
        private bool hasResp_RegInfo = false;

        #region set || get

        public bool HasResp_ServerSWData
        {
            get { return hasResp_ServerSWData; }
            set { hasResp_ServerSWData = value; }
        }

        public bool HasResp_PSFuncState
        {
            get { return hasResp_PSFuncState; }
            set { hasResp_PSFuncState = value; }
        }

        /// <summary>
        /// Becomes true as soon as any name is added through GlobalVarTableNameList; an empty reply
        /// and no reply both read false, and clearing the list resets it to false.
        /// </summary>
        public bool HasResp_GlobalVarTableNameList
        {
            get { return (globalVarTableNameList.Count > 0); }
        }

        public bool HasResp_NamespaceList
        {
            get { return (namespaceList.Count > 0); }
        }

        public bool HasResp_ProgNameList
        {
            get { return (progNameList.Count > 0); }
        }

        public bool HasResp_IntelliSenseHints
        {
            get { return (intelliSenseHints.Count > 0); }
        }

        public bool HasResp_SourceTypes
        {
            get { return (sourceTypes.Count > 0); }
        }

        public bool HasResp_Variables
        {
            get { return (variables.Count > 0); }
        }

        public bool HasResp_RegisterInfoes
        {
            get { return (registerInfoes.Count > 0); }
        }

        public bool HasResp_StructVarInfoes
        {
            get { return (structVarInfoes.Count > 0); }
        }

        public bool HasResp_StructVariables
        {
            get { return (structVariables.Count > 0); }
        }

        public bool HasResp_VarInfo
        {
            get { return hasResp_VarInfo; }
            set { hasResp_VarInfo = value; }
        }

        public bool HasResp_RegInfo
        {
            get { return hasResp_RegInfo; }
            set { hasResp_RegInfo = value; }
        }

        public string PLC_DriverName { get; set; }
        public string PLC_DriverID { get; set; }
        public string PLC_IP { get; set; }
        public int PLC_StationNumber { get; set; }
        public string PLC_MachineID { get; set; }
        public string MultiLang { get; set; }

        /// <summary>
        /// Returns the live list, so Add or Clear on the result changes this object and with it
        /// HasResp_GlobalVarTableNameList.
        /// </summary>
        public List<string> GlobalVarTableNameList
        {
            get { return globalVarTableNameList; }
        }

        public List<string> NamespaceList
        {
            get { return namespaceList; }
        }

        public List<string> ProgNameList
        {
            get { return progNameList; }
        }

        public string IntelliSenseInput { get; set; }

        public List<string> IntelliSenseHints
        {
            get { return intelliSenseHints; }
        }

        public string AskingVarName { get; set; }
        public string AskingMaxCnt { get; set; }
        public string SourceName { get; set; }
        public string FullVarName { get; set; }
        public string VarAddr { get; set; }
        public string VarDataType { get; set; }
        public string VarComment { get; set; }
        public string AskingRegName { get; set; }
        public string AskingFuncName { get; set; }
        public int AskingRegCount { get; set; }
        public string RegName { get; set; }
        public string PSonlineState { get; set; }
        public bool PrjOfPSisCompiled { get; set; }
        public List<string> SourceTypes
        {
            get { return sourceTypes; }
        }
        public string ModbusAddr { get; set; }
        public string RegComment { get; set; }
        public bool IsOutOfRange { get; set; }
        public bool UserVisible { get; set; }
        public bool ReadToEnd { get; set; }
        public int VarInfoesCnt { get; set; }
        public string AskingVarPath { get; set; }

        public List<SimpleVarInfo> Variables
        {
            get { return variables; }
        }

        public List<SimpleRegisterInfo> RegisterInfoes
        {
            get { return registerInfoes; }
        }

        /// <summary>
        /// Holds full VarInfo records with source, address and comment, while StructVariables holds
        /// the lighter SimpleVarInfo entries; each drives its own HasResp_ flag.
        /// </summary>
        public List<VarInfo> StructVarInfoes
        {
            get { return structVarInfoes; }
        }

        public string AskingStructVarPath { get; set; }

        public List<SimpleVarInfo> StructVariables
        {
            get { return structVariables; }
        }

        #endregion set || get
    }
}
