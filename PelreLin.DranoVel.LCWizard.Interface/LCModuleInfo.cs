using System;
using System.Collections.Generic;
using PelreLin.DranoVel.LCWizard.Interface;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// The load-cell module the wizard works on: its product serial number, IDs and rack (BID) and
    /// slot (SID). Importing and exporting the parameters is done by the host that made it.
    /// </summary>
    public class LCModuleInfo : ILCModuleInfo, IDisposable
    {
        private Func<object, Dictionary<bool?, List<ILCParameterItem>>> importFunc;
        private Func<object, bool?> exportFunc;

        public LCModuleInfo(int serialNumber, object moduleID, string moduleName, int bid, int sid,
            Func<object, Dictionary<bool?, List<ILCParameterItem>>> importFunc, Func<object, bool?> exportFunc)
        {
            SerialNumber = serialNumber;
            ModuleID = moduleID;
            ModuleName = moduleName;
            BID = bid;
            SID = sid;
            this.importFunc = importFunc;
            this.exportFunc = exportFunc;
        }

        public int SerialNumber { get; }
        public object ModuleID { get; }
        public string ModuleName { get; }
        public int BID { get; set; }
        public int SID { get; set; }
        public object ScmModuleID { get; set; }

        public Dictionary<bool?, List<ILCParameterItem>> ModuleMethod_Param_Import()
        {
            return importFunc?.Invoke(ModuleID);
        }

        public bool? ModuleMethod_Param_Export()
        {
            return exportFunc?.Invoke(ModuleID);
        }

        public void Dispose()
        {
            importFunc = null;
            exportFunc = null;
        }
    }
}
