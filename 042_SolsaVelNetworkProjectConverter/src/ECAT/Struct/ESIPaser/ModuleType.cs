/*
 * Describes one module: its name, ident, class string and PDO group number, localized detail
 * names, receive, transmit and safety PDO lists, init commands, profile, DC op mode name and image
 * data. The constructor creates all five lists empty, so callers can add to them at once. Profile
 * and the string fields stay null and the numbers stay 0 until a caller sets them.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    public class ModuleType
    {
        public ModuleType()
        {
            DetailNameList = new List<NameTypeInfo>();
            RxPdos = new List<PdoInfo>();
            TxPdos = new List<PdoInfo>();
            SafetyParaMapping = new List<PdoInfo>();
            InitCmd = new List<InitCmdInfo>();
        }
        public string Name { get; set; }
        public uint ModuleIdent { get; set; }
        public string ModuleClass { get; set; }
        public int ModulePdoGroup { get; set; }

        // 通常只有一個, 兩個或以上表示有多國語言
        public List<NameTypeInfo> DetailNameList { get; set; }

        public List<PdoInfo> RxPdos { get; set; }
        public List<PdoInfo> TxPdos { get; set; }
        public List<PdoInfo> SafetyParaMapping { get; set; }
        public List<InitCmdInfo> InitCmd { get; set; }
        public ProfileInfo Profile { get; set; }
        public string DcOpModeName { get; set; }
        public string ModuleImageData16x14 { get; set; }
    }
}
