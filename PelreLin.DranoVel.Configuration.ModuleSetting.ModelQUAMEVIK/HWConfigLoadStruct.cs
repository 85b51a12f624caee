using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    /// <summary>
    /// The racks of a saved hardware configuration as read from the file, before the modules are
    /// built again from their description files.
    /// </summary>
    public class HWConfigLoadStruct
    {
        public IList<ModuleStruct> MainRack { get; } = new List<ModuleStruct>();

        public IList<ModuleStruct> ExRack { get; } = new List<ModuleStruct>();
    }

    /// <summary>
    /// One saved module: its product and description file version, and what the user set on it.
    /// </summary>
    public class ModuleStruct
    {
        public string PartNumber { get; set; }

        public string DDFVersion { get; set; }

        public string ModuleID { get; set; }

        public string Comment { get; set; }

        public List<string> BuildInAxisVarNames { get; set; } = new List<string>();

        public IList<AxisStruct> AxisList { get; } = new List<AxisStruct>();
    }

    /// <summary>
    /// One saved axis of a module.
    /// </summary>
    public class AxisStruct
    {
        public string Comment { get; set; }

        public string PLCVarName { get; set; }
    }
}
