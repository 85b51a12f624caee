/*
 * Device-specific manager that the base ECamManager uses as a factory: its overrides supply the AS
 * cam data, properties, configuration, application-implementation and API objects, and it also
 * creates AS file readers and writers. The constructor fixes the device profile.
 */
using System.ComponentModel.DataAnnotations;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Plc.AS.Motion.ECam.Model.FileManager;
using PelreLin.Component.Motion.ECam.Model.Interface;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamManagerAS : ECamManager, IECamFileManager, IECamDataTransfer, IECamDataFilePorting
    {

        #region Implement IECamDataFilePorting

        /// <summary>
        /// Always true; file porting is declared supported for this device.
        /// </summary>
        public bool IsECamDataCanPorting { get; } = true;

        #endregion

        /// <summary>
        /// Create new ECamManager
        /// </summary>
        /// <param name="deviceName"></param>
        public ECamManagerAS(string deviceName) : base(deviceName)
        {
            // The base constructor has already run when this is set, so anything it does with
            // Profile sees the earlier value.
            base.Profile = DeviceProfile.ASDA_A2_SNK_PROFILE;
        }

        /// <summary>
        /// Never assigned, so it is always false.
        /// </summary>
        public bool IsECamDataCanImportByNew { get; }



        public override IECamData CreateECamData()
        {
            // Each new cam is bound to this manager; RestoreUploadBuffer casts the result to
            // ECamDataAS and depends on this type.
            return new ECamDataAS(this);
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterAS(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderAS(this);
        }

        protected override IECamProperties CreateProperties(string deviceName)
        {
            return new ECamPropertiesAS(deviceName);
        }

        protected override IECamConfiguration CreateConfiguration(IECamProperties properties)
        {
            return new ECamConfigurationAS(properties);
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new ECamAppImpFuncObjectAS();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ECamAPIFuncObjectAS(this);
        }
    }
}
