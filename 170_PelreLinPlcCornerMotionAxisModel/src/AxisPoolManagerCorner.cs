/*
 * Specializes the axis pool manager for corner devices by acting as its factory. The Create and
 * DoCreateAxis overrides supply the corner configuration, properties, description loader,
 * application and API objects, and axis settings. File reading, writing and XML export each build
 * a new corner helper bound to this manager. Compilation adds a check of the axis count against
 * the group limit parsed from the device description. Event registration wires the corner
 * application object's hooks to the corner application manager, and unregistration mirrors it
 * handler for handler.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.Component.Motion.Axis.Model.Menu;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class AxisPoolManagerCorner : AxisPoolManager, IFileBase, IAxisFileManager, IAxisSettingFilePorting
    {
        #region Constructors

        public AxisPoolManagerCorner(string deviceName)
            : base(deviceName)
        {
            // Assigned after the base constructor has finished, so any work done inside the base
            // constructor runs before this profile is set.
            Profile = Designer.Application.Package.Common.DeviceProfile.Corner;
        }

        #endregion Constructors

        #region Methods

        public FileWriter CreateFileWriter()
        {
            return new FileWriterCorner(this);
        }

        public FileReader CreateFileReader()
        {
            return new FileReaderCorner(this);
        }

        public string FileBaseXml()
        {
            // A new helper is built on every call, so the XML reflects the manager's state at the
            // time of that call.
            FileBaseImpCorner fileBaseImp = new FileBaseImpCorner(this);
            return fileBaseImp.GetXmlStr();
        }

        protected override IAxisConfiguration CreateConfiguration(IAxisProperties properties)
        {
            return new AxisConfigurationCorner(properties);
        }

        protected override IAxisProperties CreateProperties(string deviceName)
        {
            return new AxisPropertiesCorner(deviceName);
        }

        protected override IAxisDescriptionLoader CreateDescriptionFileLoader()
        {
            return new AxisDescriptionLoader();
        }

        protected override IAppImpFuncObject CreateAppImpFuncObject()
        {
            return new AxisAppImpFuncObjectCorner();
        }

        protected override IMotionAPIObject CreateApiFuncObject()
        {
            return new ApiFuncObjectCorner(this);
        }

        protected override IAxisSetting DoCreateAxis()
        {
            return new AxisSettingCorner(this);
        }

        protected override void DoCompile()
        {
            base.DoCompile();
            // Runs after the base compile, so any base errors are added first. With
            // SupportMaxGroupNumber 4, five axes add one error and four axes add none; a limit
            // parsed as 0 makes any axis fail.
            if (this._Axes.Count > this.Properties.SupportMaxGroupNumber)
            {
                errorMgr.AddErrorItem(new AxisNumberExceedsMaximumError(this.Properties.SupportMaxGroupNumber));
            }
        }

        protected override void RegisterImpFuncEvents()
        {
            AxisAppImpFuncObjectCorner appFuncObjCorner = AppImpFuncObj as AxisAppImpFuncObjectCorner;
            if (appFuncObjCorner != null)
            {
                IAxisAppImpFuncManagerCorner appImpFuncMgrCorner = AppImpFuncManager as IAxisAppImpFuncManagerCorner;
                // Registration proceeds only when both the application object and the manager are
                // corner types. Because base.RegisterImpFuncEvents sits inside both checks, a
                // mismatch also skips the base events.
                if (appImpFuncMgrCorner != null)
                {
                    base.RegisterImpFuncEvents();

                    appFuncObjCorner.GetSpecifyDataTypeIdentifierSuggestedListEvent += appImpFuncMgrCorner.GetSpecifyDataTypeIdentifierSuggestedList;
                    appFuncObjCorner.ShowDataTypeIdentifierSelectedViewEvent += appImpFuncMgrCorner.ShowDataTypeIdentifierSelectedView;
                    appFuncObjCorner.IsEncoderAxisIdentifierFullNameValidEvent += appImpFuncMgrCorner.IsEncoderAxisIdentifierFullNameValid;

                    appFuncObjCorner.GetAddresAsciiByIdentifierFullNameEvent += appImpFuncMgrCorner.GetAddresAsciiByIdentifierFullName;

                    // Without this hookup,
                    // AxisAppImpFuncObjectCorner.GetDeviceGuidMappingDeviceIdDictionary throws on
                    // its first call.
                    appFuncObjCorner.GetDeviceGuidMappingDeviceIdDictionaryEvent += appImpFuncMgrCorner.GetDeviceGuidMappingDeviceIdDictionary;
                }
            }
        }

        protected override void UnregisterImpFuncEvents()
        {
            AxisAppImpFuncObjectCorner appFuncObjCorner = AppImpFuncObj as AxisAppImpFuncObjectCorner;
            if (appFuncObjCorner != null)
            {
                IAxisAppImpFuncManagerCorner appImpFuncMgrCorner = AppImpFuncManager as IAxisAppImpFuncManagerCorner;
                if (appImpFuncMgrCorner != null)
                {
                    // Uses the same guards and the same handler list as registration, so every
                    // handler added there is removed here.
                    base.UnregisterImpFuncEvents();

                    appFuncObjCorner.GetSpecifyDataTypeIdentifierSuggestedListEvent -= appImpFuncMgrCorner.GetSpecifyDataTypeIdentifierSuggestedList;
                    appFuncObjCorner.ShowDataTypeIdentifierSelectedViewEvent -= appImpFuncMgrCorner.ShowDataTypeIdentifierSelectedView;
                    appFuncObjCorner.IsEncoderAxisIdentifierFullNameValidEvent -= appImpFuncMgrCorner.IsEncoderAxisIdentifierFullNameValid;

                    appFuncObjCorner.GetAddresAsciiByIdentifierFullNameEvent -= appImpFuncMgrCorner.GetAddresAsciiByIdentifierFullName;

                    appFuncObjCorner.GetDeviceGuidMappingDeviceIdDictionaryEvent -= appImpFuncMgrCorner.GetDeviceGuidMappingDeviceIdDictionary;
                }
            }
        }

        #endregion Methods
    }
}
