using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.Common;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// Manager for the WJ motion series: it creates the WJ data, properties, file I/O and function
    /// objects that the base class uses.
    /// </summary>
    public class ECamManagerWJ : ECamManager, IECamFileManager
    {
        public ECamManagerWJ(string deviceName) : base(deviceName)
        {
            Profile = DeviceProfile.WJMotion;
        }

        public override IECamData CreateECamData()
        {
            return new ECamDataWJ(this);
        }

        public FileWriter CreateFileWriter()
        {
            return new FileWriterWJ(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderWJ(this);
        }

        protected override IECamProperties CreateProperties(string deviceName)
        {
            return new ECamPropertiesWJ(deviceName);
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new ECamAppImpFuncObjectWJ();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ECamAPIFuncObjectWJ(this);
        }
    }

    public class ECamAppImpFuncObjectWJ : ECamAppImpFuncObject
    {
    }

    public class ECamAPIFuncObjectWJ : ECamAPIFuncObject
    {
        internal ECamAPIFuncObjectWJ(ECamManagerWJ manager) : base(manager)
        {
        }
    }
}
