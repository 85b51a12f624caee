using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    /// <summary>
    /// Writes the modules of both racks under the names of FileAttribute and reads them back into
    /// the racks. Dummy modules are placeholders of the view and are not written.
    /// </summary>
    public class ModuleInfoFileFormat : IModuleInfoFileFormat
    {
        private const string FORMAT_VERSION = "1.0";

        private readonly RackManager rackManager;

        public ModuleInfoFileFormat(RackManager rackManager)
        {
            this.rackManager = rackManager;
        }

        public void AppendXml(XElement source)
        {
            source.Add(new XElement(FileAttribute.HWFILE_INFO, new XAttribute(FileAttribute.FORMAT_VERSION, FORMAT_VERSION)));
            source.Add(new XElement(FileAttribute.RACK_LIST,
                new XElement(FileAttribute.MAIN_RACK, GetModuleListXml(rackManager.MainRack)),
                new XElement(FileAttribute.EX_RACK, GetModuleListXml(rackManager.ExtensionRack))));
        }

        public void ParserXml(XElement source)
        {
            XElement rackList = source.Element(FileAttribute.RACK_LIST);
            if (rackList == null)
            {
                return;
            }

            HWConfigLoadStruct loadStruct = new HWConfigLoadStruct();
            ReadModuleList(rackList.Element(FileAttribute.MAIN_RACK), loadStruct.MainRack);
            ReadModuleList(rackList.Element(FileAttribute.EX_RACK), loadStruct.ExRack);
            rackManager.LoadDataStructFromLoadFile(loadStruct);
        }

        private static XElement GetModuleListXml(IRack rack)
        {
            return new XElement(FileAttribute.MODULE_LIST,
                rack.ModuleList.Where(module => !module.IsDummyModule).Select(module =>
                    new XElement(FileAttribute.MODULE,
                        new XAttribute(FileAttribute.PART_NUMBER, module.ProductName ?? string.Empty),
                        new XAttribute(FileAttribute.DDF_VER, module.DDFVersion ?? string.Empty),
                        new XAttribute(FileAttribute.MODULE_ID, module.ID ?? string.Empty),
                        new XAttribute(FileAttribute.COMMENT, module.Comment ?? string.Empty),
                        new XElement(FileAttribute.BUILDINAXIS, (module.BuildInAxisVarNames ?? new List<string>()).Select(name => new XElement(FileAttribute.ITEM, name))),
                        (module.AxisList ?? new List<IHWAxis>()).Select(axis =>
                            new XElement(FileAttribute.AXIS,
                                new XAttribute(FileAttribute.COMMENT, axis.Comment ?? string.Empty),
                                new XAttribute(FileAttribute.PLC_VAR, axis.VarName ?? string.Empty))))));
        }

        private static void ReadModuleList(XElement rack, IList<ModuleStruct> moduleList)
        {
            IEnumerable<XElement> modules = rack?.Element(FileAttribute.MODULE_LIST)?.Elements(FileAttribute.MODULE) ?? Enumerable.Empty<XElement>();
            foreach (XElement module in modules)
            {
                ModuleStruct moduleStruct = new ModuleStruct
                {
                    PartNumber = (string)module.Attribute(FileAttribute.PART_NUMBER),
                    DDFVersion = (string)module.Attribute(FileAttribute.DDF_VER),
                    ModuleID = (string)module.Attribute(FileAttribute.MODULE_ID),
                    Comment = (string)module.Attribute(FileAttribute.COMMENT),
                    BuildInAxisVarNames = module.Element(FileAttribute.BUILDINAXIS)?.Elements(FileAttribute.ITEM).Select(item => item.Value).ToList() ?? new List<string>(),
                };
                foreach (XElement axis in module.Elements(FileAttribute.AXIS))
                {
                    moduleStruct.AxisList.Add(new AxisStruct { Comment = (string)axis.Attribute(FileAttribute.COMMENT), PLCVarName = (string)axis.Attribute(FileAttribute.PLC_VAR) });
                }
                moduleList.Add(moduleStruct);
            }
        }
    }
}
