/*
 * Holds the result of one parsed pipe response. The client's parser fills the fields and sets
 * flags on a fresh instance. The HasResp_ flags tell a caller which reply sections are usable. Two
 * flags are stored booleans that the parser sets. The other two are derived from whether the
 * matching list holds any items.
 */
using System;
using System.Collections.Generic;


namespace ScopeIPC
{
    public class ScopeIPCRespData
    {
        /// <summary>
        /// 相關 ISPSoft 資訊 :
        /// PLC_DriverName, PLC_DriverID, PLC_IP, 
        /// PLC_MachineID(non-empty), 
        /// ISPSoft_Language(non-empty)
        /// </summary>
        public bool HasResp_ISPSoftData
        {
            get
            {
                return hasResp_ISPSoftData;
            }
            set
            {
                hasResp_ISPSoftData = value;
            }
        }
        /// <summary>
        /// True only when at least one name was added, so a reply with an empty ProgNameList
        /// element still reads as false.
        /// </summary>
        public bool HasResp_ProgNameList
        {
            get
            {
                return (progNameList.Count > 0);
            }
        }
        /// <summary>
        /// Can be false even when IntelliSenseInput was filled from the reply, because a
        /// ConstructHintList with no Hint children adds nothing.
        /// </summary>
        public bool HasResp_IntelliSenseHints
        {
            get
            {
                return (intelliSenseHints.Count > 0);
            }
        }
        /// <summary>
        /// The parser sets this only after all five variable elements were each found exactly once.
        /// </summary>
        public bool HasResp_VarInfo
        {
            get
            {
                return hasResp_VarInfo;
            }
            set
            {
                hasResp_VarInfo = value;
            }
        }

        public string PLC_DriverName { get; set; }
        public string PLC_DriverID { get; set; }
        public string PLC_IP { get; set; }
        public string PLC_MachineID { get; set; }
        public string ISPSoft_Language { get; set; }

        /// <summary>
        /// There is no setter, so the parser adds names to this same list in place.
        /// </summary>
        public List<String> ProgNameList
        {
            get
            {
                return progNameList;
            }
        }
        public string IntelliSenseInput { get; set; }
        public List<String> IntelliSenseHints
        {
            get
            {
                return intelliSenseHints;
            }
        }

        public string AskingVarName { get; set; }
        public string AskingDevName { get; set; }
        public string ProgNameOfVar { get; set; }
        public string VarName { get; set; }
        public string VarAddr { get; set; }
        public string VarDataType { get; set; }
        public string VarComment { get; set; }

        private bool hasResp_ISPSoftData = false;
        private bool hasResp_VarInfo = false;
        /// <summary>
        /// Both lists start empty rather than null, so the Count checks above and the parser's Add
        /// calls always have a list to work on.
        /// </summary>
        private List<String> progNameList = new List<string>();
        private List<String> intelliSenseHints = new List<string>();
    }
}
