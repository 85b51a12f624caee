/*
 * Factory for the DVP ECam model. It fixes the device profile to DVP24EH00R3 and overrides the
 * creation hooks, so the base ECamManager builds DVP properties, configuration, ECam data and API
 * object. The DVP file reader and writer are also built here. The API object receives this
 * manager, so its download and upload methods act on the ECams held here.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Plc.DVP.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.DVP.Motion.ECam.Model
{
    public class ECamManagerDVP : ECamManager, IECamFileManager
    {
        public ECamManagerDVP(string deviceName) : base(deviceName)
        {
            this.Profile = DeviceProfile.DVP24EH00R3;
        }

        /// <summary>
        /// RestoreUploadBuffer and CreateDownloadDataBuffers cast the ECams to ECamDataDVP.
        /// </summary>
        public override IECamData CreateECamData()
        {
            return new ECamDataDVP(this);
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterDVP(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderDVP(this);
        }

        // PROTECTED METHODS
        protected override IECamProperties CreateProperties(string deviceName)
        {
            return new ECamPropertiesDVP(deviceName);
        }

        protected override IECamConfiguration CreateConfiguration(IECamProperties properties)
        {
            return new ECamConfigurationDVP(properties);
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new ECamAppImpFuncObjectDVP();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ECamAPIFuncObjectDVP(this);
        }

    }
}
