/*
 * Contract for loading axis configuration from an XML string.
 */
namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisConfiguration
    {
        void ParsingXmlStr(string xmlStr);
    }
}
