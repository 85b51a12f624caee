/*
 * Specializes ECamManager for the AH motion device. The constructor stamps the AH motion profile.
 * The overridden factory methods return the AH data, properties and function objects.
 * Configuration uses the generic ECamConfiguration built over whatever properties are passed in.
 * The data and API objects get this manager, so they can reach its properties.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.Common;

namespace PelreLin.Plc.AH.Motion.ECam.Model
{
    public class ECamManagerAH : ECamManager
    {
        public ECamManagerAH(string deviceName) : base(deviceName)
        {
            Profile = DeviceProfile.AHMotion;
        }

        public override IECamData CreateECamData()
        {
            return new ECamDataAH(this);
        }

        protected override IECamProperties CreateProperties(string deviceName)
        {
            return new ECamPropertiesAH(deviceName);
        }

        protected override IECamConfiguration CreateConfiguration(IECamProperties properties)
        {
            return new ECamConfiguration(properties);
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new ECamAppImpFuncObjectAH();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ECamAPIFuncObjectAH(this);
        }
    }
}
