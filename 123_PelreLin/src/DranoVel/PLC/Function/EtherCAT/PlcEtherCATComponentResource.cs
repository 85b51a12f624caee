/*
 * Presents a PLC device as an EtherCAT resource, reading the project path, user-defined name and
 * product type from the wrapped PLC resource. The UI provider is built on first access and then
 * reused, and the product code and firmware version are fixed strings.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Plc.Product;

namespace PelreLin.DranoVel.Plc.Function.EtherCAT
{
    /// <summary>
    ///     Plc ECAT 元件資源實現
    /// </summary>
    internal class PlcEtherCATComponentResource : IEtherCATResource
    {
        private readonly IPlcResource _plcResource;
        private readonly IEtherCATPreferences preferences;
        private readonly IOpenEtherCATView _openEtherCATView;
        /// <summary>
        /// Stays null until BasicUIProvider is first read.
        /// </summary>
        private EtherCATUIProvider _basicUIProvider;

        public PlcEtherCATComponentResource(EtherCATMasterModuleType masterModuleType, IPlcResource plcDeviceInfo,
            IOpenEtherCATView openEtherCATView)
        {
            EtherCATMasterModuleType = masterModuleType;
            _plcResource = plcDeviceInfo;
            _openEtherCATView = openEtherCATView;
        }

        public IEtherCATUIProvider BasicUIProvider
        {
            get
            {
                // Built once and cached, so the device name is captured at first access and is not
                // refreshed afterwards.
                if (_basicUIProvider == null)
                {
                    _basicUIProvider = new EtherCATUIProvider(_openEtherCATView)
                    {
                        MessageArg_DeviceName = _plcResource.DeviceName,
                        MessageArg_FunctionName = "EtherCAT"
                    };
                }

                return _basicUIProvider;
            }
        }

        public string DevProductCode => "00000200010B";

        public string ProjectPath => _plcResource.DeviceDirectory;

        public IEtherCATPreferences Preferences => preferences;

        public EtherCATMasterModuleType EtherCATMasterModuleType { get; set; }

        public string UserDefineName => _plcResource.DeviceName;

        /// <summary>
        /// Unlike UserDefineName, this returns the product type. Each link of the
        /// Device.DeviceDescription.Product chain must be non-null.
        /// </summary>
        public string DeviceName => _plcResource.Device.DeviceDescription.Product.ProdType;

        public string FWVer => "0.00.0";
    }
}
