/*
 * Defines writing module information into an XElement and reading it back from one.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition
{
    public interface IModuleInfoFileFormat
    {
        void AppendXml(XElement source);
        void ParserXml(XElement source);
    }
}
