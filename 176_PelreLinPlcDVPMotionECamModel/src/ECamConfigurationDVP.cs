/*
 * DVP configuration that ECamManagerDVP creates from its properties; XML parsing passes straight
 * to the base class.
 */
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.DVP.Motion.ECam.Model
{
    class ECamConfigurationDVP : ECamConfiguration
    {
        public ECamConfigurationDVP(IECamProperties properties) : base(properties) { }
        public override void ParsingXmlStr(string xmlStr)
        {
            base.ParsingXmlStr(xmlStr);
        }
    }
}
