/*
 * Resolves a machine name to the name of its device description (.ddf) file, using one constant
 * per supported model. GetDdfNameByMachineName checks the name against each PlcMachineNames
 * constant in turn. It returns the matching file constant, or string.Empty when no constant
 * matches.
 */
namespace PelreLin.Designer.Application.Package.Common
{
	public static class PlcDescriptionFileNames
	{
		public const string DDF_AH10EMC = "00010000000060C3.ddf";

		public const string DDF_AH08EMC = "00010000000060C4.ddf";

		public const string DDF_AH20EMC = "00010000000060C5.ddf";

		public const string DDF_AS516E = "0001000000003102.ddf";

		public const string DDF_AS524C = "0001000000003111.ddf";

		public const string DDF_DVP15MC = "0001000001000030.ddf";

		public const string DDF_DVP50MC = "0001000001000031.ddf";

		public const string DDF_DVP15MC_06 = "0001000001000032.ddf";

		public const string DDF_DVP50MC_06 = "0001000001000033.ddf";

		/// <summary>
		/// QUAMEVIK, VFD-VH3000 and W3A share one file, so changing it for one changes it for all three.
		/// </summary>
		public const string DDF_QUAMEVIK = "000A000006010000.ddf";

		public const string DDF_VFDVH3000 = "000A000006010000.ddf";

		public const string DDF_W3A = "000A000006010000.ddf";

		public const string DDF_DVPES3 = "0001000002003001.ddf";

		/// <summary>
		/// Calls ordinal, case-sensitive Equals on machineName itself, so a null name throws
		/// NullReferenceException rather than returning empty. Only the AH, WJ, Corner and ES3
		/// models are listed, so AS-series and C2000 names such as "AS332T" or "VFD-C2000Plus"
		/// return string.Empty even though DevicePackageBase gives them a profile.
		/// </summary>
		public static string GetDdfNameByMachineName(string machineName)
		{
			if (machineName.Equals(PlcMachineNames.AH08EMC))
			{
				return DDF_AH08EMC;
			}
			if (machineName.Equals(PlcMachineNames.AH10EMC))
			{
				return DDF_AH10EMC;
			}
			if (machineName.Equals(PlcMachineNames.AH20EMC))
			{
				return DDF_AH20EMC;
			}
			if (machineName.Equals(PlcMachineNames.AS516E))
			{
				return DDF_AS516E;
			}
			if (machineName.Equals(PlcMachineNames.AS524C))
			{
				return DDF_AS524C;
			}
			if (machineName.Equals(PlcMachineNames.DVP15MC))
			{
				return DDF_DVP15MC;
			}
			if (machineName.Equals(PlcMachineNames.DVP15MC_06))
			{
				return DDF_DVP15MC_06;
			}
			if (machineName.Equals(PlcMachineNames.DVP50MC))
			{
				return DDF_DVP50MC;
			}
			if (machineName.Equals(PlcMachineNames.DVP50MC_06))
			{
				return DDF_DVP50MC_06;
			}
			if (machineName.Equals(PlcMachineNames.QUAMEVIK))
			{
				return DDF_QUAMEVIK;
			}
			if (machineName.Equals(PlcMachineNames.VFD_VH3000))
			{
				return DDF_VFDVH3000;
			}
			if (machineName.Equals(PlcMachineNames.W3A))
			{
				return DDF_W3A;
			}
			if (machineName.Equals(PlcMachineNames.DVPES3))
			{
				return DDF_DVPES3;
			}
			// Callers receive an empty string, not null, for any unmapped name and must check for
			// that themselves.
			return string.Empty;
		}
	}
}
