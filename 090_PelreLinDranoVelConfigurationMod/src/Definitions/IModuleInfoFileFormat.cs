/*
 * Declares two operations on a given XElement: one appends XML, one parses it.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions
{
    public interface IModuleInfoFileFormat 
    {
        void AppendXml(XElement source);

        void ParserXml(XElement source);
    } //interface_end
} //namespace_end
