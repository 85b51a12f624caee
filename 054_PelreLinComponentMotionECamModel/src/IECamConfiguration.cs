/*
 * Declares a single method that receives configuration content as an XML string.
 */
using System.Xml.Serialization;

namespace PelreLin.Component.Motion.ECam.Model
{
    public interface IECamConfiguration
    {
        void ParsingXmlStr(string xmlStr);
    }
}
