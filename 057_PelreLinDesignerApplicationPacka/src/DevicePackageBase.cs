/*
 * Maps a machine name string to a DeviceProfile category by testing it against fixed sets of
 * PlcMachineNames constants, with one protected predicate per series. Derived classes implement
 * IsSupportMachineType and can reuse GetDeviceProfileByMachineName or the individual predicates to
 * decide which names they handle. All comparisons use exact, case-sensitive string equality, so a
 * name must match a constant character for character.
 */
namespace PelreLin.Designer.Application.Package.Common
{
	public abstract class DevicePackageBase
	{
		/// <summary>
		/// Each concrete package decides which machine names it accepts, and the base class gives
		/// no default answer.
		/// </summary>
		public abstract bool IsSupportMachineType(string machineName);

		public DevicePackageBase()
		{
		}

		/// <summary>
		/// Tests the series in a fixed order and returns on the first match, so a name placed in
		/// two series lists would get the earlier profile. For example, "AS332T" fails the AH, WJ
		/// and Corner checks and yields AS. Unlisted names, including null, fall through to None.
		/// </summary>
		protected DeviceProfile GetDeviceProfileByMachineName(string machineName)
		{
			if (IsAHMotion_MachineSeries(machineName))
			{
				return DeviceProfile.AHMotion;
			}
			if (IsWJ_MachineSeries(machineName))
			{
				return DeviceProfile.WJMotion;
			}
			if (IsCorner_MachineSeries(machineName))
			{
				return DeviceProfile.Corner;
			}
			if (IsAS_MachineSeries(machineName))
			{
				return DeviceProfile.AS;
			}
			if (IsES3_MachineSeries(machineName))
			{
				return DeviceProfile.DVP;
			}
			if (IsC2000_MachineSeries(machineName))
			{
				return DeviceProfile.VFD_C2000;
			}
			return DeviceProfile.None;
		}

		protected bool IsAHMotion_MachineSeries(string machineName)
		{
			if (machineName == PlcMachineNames.AH10EMC || machineName == PlcMachineNames.AH08EMC || machineName == PlcMachineNames.AH20EMC)
				return true;
			return false;
		}

		protected bool IsWJ_MachineSeries(string machineName)
		{
			// AS524C and AS516E are grouped here with the WJ names rather than in the AS
			// predicate, so they resolve to WJMotion.
			if (machineName == PlcMachineNames.DVP15MC || machineName == PlcMachineNames.DVP15MC_06 || machineName == PlcMachineNames.DVP50MC || machineName == PlcMachineNames.DVP50MC_06 || machineName == PlcMachineNames.AS524C || machineName == PlcMachineNames.AS516E)
			{
				return true;
			}
			return false;
		}

		protected bool IsCorner_MachineSeries(string machineName)
		{
			if (machineName == PlcMachineNames.QUAMEVIK || machineName == PlcMachineNames.VFD_VH3000 || machineName == PlcMachineNames.W3A)
			{
				return true;
			}
			return false;
		}

		protected bool IsAS_MachineSeries(string machineName)
		{
			if (machineName == PlcMachineNames.AS218TX || machineName == PlcMachineNames.AS218PX || machineName == PlcMachineNames.AS218RX || machineName == PlcMachineNames.AS128TX || machineName == PlcMachineNames.AS128PX || machineName == PlcMachineNames.AS128RX || machineName == PlcMachineNames.AS132T || machineName == PlcMachineNames.AS132P || machineName == PlcMachineNames.AS132R || machineName == PlcMachineNames.AS148T || machineName == PlcMachineNames.AS148P || machineName == PlcMachineNames.AS148R || machineName == PlcMachineNames.AS164T || machineName == PlcMachineNames.AS164P || machineName == PlcMachineNames.AS164R || machineName == PlcMachineNames.AS228T || machineName == PlcMachineNames.AS228P || machineName == PlcMachineNames.AS228R || machineName == PlcMachineNames.AS300N || machineName == PlcMachineNames.AS320T || machineName == PlcMachineNames.AS320P || machineName == PlcMachineNames.AS324MT || machineName == PlcMachineNames.AS332T || machineName == PlcMachineNames.AS332P)
			{
				return true;
			}
			return false;
		}

		protected bool IsES3_MachineSeries(string machineName)
		{
			return machineName == PlcMachineNames.DVPES3;
		}

		protected bool IsC2000_MachineSeries(string machineName)
		{
			if (machineName == PlcMachineNames.VFD_C2000Plus || machineName == PlcMachineNames.VFD_CH2000)
				return true;
			return false;
		}
	}
}
