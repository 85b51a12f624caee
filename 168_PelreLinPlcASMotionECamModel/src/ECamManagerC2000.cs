/*
 * Factory for this device's cam model, with the profile set to AS. It creates ECamDataC2000 items,
 * the C2000 file reader and writer, and the AS properties and configuration. It also creates the
 * application function object and the API object that builds device buffers.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using PelreLin.Designer.Application.Package.Common;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamManagerC2000
            : ECamManager, IECamFileManager, IECamDataFilePorting
    {
        /// <summary>
        /// Always true for this manager.
        /// </summary>
        public bool IsECamDataCanPorting { get; } = true;

        public ECamManagerC2000(string deviceName)
            : base(deviceName)
        {
            Profile = DeviceProfile.AS;
        }

        /// <summary>
        /// Has no initializer and is not set in the constructor, so it stays false.
        /// </summary>
        public bool IsECamDataCanImportByNew { get; }

        public override IECamData CreateECamData()
        {
            return new ECamDataC2000(this);
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterC2000(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderC2000(this);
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
            return new ECamAppImpFuncObjectC2000();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ECamAPIFuncObjectC2000(this);
        }
    }
}
