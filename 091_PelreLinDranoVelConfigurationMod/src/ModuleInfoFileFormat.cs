/*
 * Implements the module-info XML contract and holds the RackManager passed to its constructor.
 * Because the field is readonly, that reference cannot be changed after construction.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD
{
    public class ModuleInfoFileFormat : IModuleInfoFileFormat
    {
        private readonly RackManager rackManager;

        public ModuleInfoFileFormat(RackManager rackManager)
        {
            this.rackManager = rackManager;
        }

        public void AppendXml(XElement source)
        {
        }

        public void ParserXml(XElement source)
        {
        }
    }
}
