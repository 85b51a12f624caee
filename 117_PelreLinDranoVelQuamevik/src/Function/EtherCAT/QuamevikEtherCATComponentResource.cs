/*
 * Supplies the EtherCAT component with this device's resource data. It provides a fixed product
 * code and master module type, the project path taken from the injected device info, and a UI
 * provider built on first use. Several members return null, and ProjectPath becomes null when no
 * device info was given.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
using PelreLin.DranoVel.Quamevik;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
	public class QuamevikEtherCATComponentResource : IEtherCATResource
	{
		public EtherCATMasterModuleType EtherCATMasterModuleType
		{
			get; set;
		} = EtherCATMasterModuleType.RESTRICTED_QUAMEVIK;

		public string DevProductCode => "0x000005110010";

		public string DeviceName => null;

		public string FWVer => null;

		public string ProjectPath => _quamevikDeviceInfo?.DeviceDirectory;

		public IEtherCATPreferences Preferences => null;

		public string UserDefineName => null;

		public IEtherCATUIProvider BasicUIProvider
		{
			get
			{
				// Built once and cached, so the device name in its message arguments is read from
				// the device info at first access only; null device info leaves that argument
				// null.
				if (_basicUIProvider == null)
				{
					_basicUIProvider = new EtherCATUIProvider(_openEtherCATView)
					{
						MessageArg_DeviceName = _quamevikDeviceInfo?.DeviceName,
						MessageArg_FunctionName = "EtherCAT"
					};
				}
				return _basicUIProvider;
			}
		}

		private readonly IQuamevikDeviceInfo _quamevikDeviceInfo;
		private readonly IOpenEtherCATView _openEtherCATView;

		private EtherCATUIProvider _basicUIProvider;

		public QuamevikEtherCATComponentResource(IQuamevikDeviceInfo quamevikDeviceInfo, IOpenEtherCATView openEtherCATView)
		{
			_quamevikDeviceInfo = quamevikDeviceInfo;
			_openEtherCATView = openEtherCATView;
		}
	}
}
