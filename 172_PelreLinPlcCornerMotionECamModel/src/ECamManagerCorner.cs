/*
 * Supplies the Corner variants for the manager's factory overrides: data, properties,
 * configuration, application import object, API object, and file reader and writer. The
 * constructor fixes the device profile. The two flags report that Corner cam data can be imported
 * as new and can be ported.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Plc.Corner.Motion.ECam.Model.FileManager;

namespace PelreLin.Plc.Corner.Motion.ECam.Model
{
    public class ECamManagerCorner : ECamManager, IECamFileManager, IECamDataFilePorting
    {
        public ECamManagerCorner(string deviceName) : base(deviceName)
        {
            Profile = DeviceProfile.DVP51XX;
        }
        
        public bool IsECamDataCanImportByNew { get; } = true;
        public bool IsECamDataCanPorting { get; } = true;

        public override IECamData CreateECamData()
        {
            return new ECamDataCorner(this);
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterCorner(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderCorner(this);
        }

        /// <summary>
        /// CreateConfiguration receives these properties, and ECamConfigurationCorner casts them to
        /// ECamPropertiesCorner to fill CompileFormatProp, so these two overrides go together.
        /// </summary>
        protected override IECamProperties CreateProperties(string deviceName)
        {
            return new ECamPropertiesCorner(deviceName);
        }

        protected override IECamConfiguration CreateConfiguration(IECamProperties properties)
        {
            return new ECamConfigurationCorner(properties);
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new ECamAppImpFuncObjectCorner();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ECamAPIFuncObjectCorner(this);
        }
    }
}
