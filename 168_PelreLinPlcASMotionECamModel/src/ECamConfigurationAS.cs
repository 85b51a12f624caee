/*
 * Supplies the configuration type the AS manager creates; it adds no behaviour of its own and
 * hands XML parsing to ECamConfiguration.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CurveAlgorithm;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    class ECamConfigurationAS:ECamConfiguration
    {
        public ECamConfigurationAS(IECamProperties properties) : base(properties)
        {

        }

        public override void ParsingXmlStr(string xmlStr)
        {
            base.ParsingXmlStr(xmlStr);
        }
    }
}
