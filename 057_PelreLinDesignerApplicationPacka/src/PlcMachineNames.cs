/*
 * Holds the machine name strings that the profile and description-file lookups compare against,
 * with one public constant per model. Because these are const, their values are copied into
 * calling code at compile time, so after changing one, other assemblies that use it must be
 * rebuilt.
 */
namespace PelreLin.Designer.Application.Package.Common
{
	public static class PlcMachineNames
	{
		public const string AH10EMC = "AH10EMC";

		public const string AH08EMC = "AH08EMC";

		public const string AH20EMC = "AH20EMC";

		public const string AS516E = "AS516E";

		public const string AS524C = "AS524C";

		public const string DVP15MC = "DVP15MC";

		public const string DVP50MC = "DVP50MC";

		/// <summary>
		/// The string value uses a hyphen while the identifier uses an underscore, so lookups match
		/// "DVP15MC-06" and not "DVP15MC_06".
		/// </summary>
		public const string DVP15MC_06 = "DVP15MC-06";

		public const string DVP50MC_06 = "DVP50MC-06";

		public const string AS332T = "AS332T";

		public const string AS332P = "AS332P";

		public const string AS324MT = "AS324MT";

		public const string AS320T = "AS320T";

		public const string AS320P = "AS320P";

		public const string AS300N = "AS300N";

		public const string AS228T = "AS228T";

		public const string AS228P = "AS228P";

		public const string AS228R = "AS228R";

		public const string AS218TX = "AS218TX";

		public const string AS218PX = "AS218PX";

		public const string AS218RX = "AS218RX";

		public const string AS128TX = "AS128TX";

		public const string AS128PX = "AS128PX";

		public const string AS128RX = "AS128RX";

		public const string AS132T = "AS132T";

		public const string AS132P = "AS132P";

		public const string AS132R = "AS132R";

		public const string AS148T = "AS148T";

		public const string AS148P = "AS148P";

		public const string AS148R = "AS148R";

		public const string AS164T = "AS164T";

		public const string AS164P = "AS164P";

		public const string AS164R = "AS164R";

		public const string QUAMEVIK = "QUAMEVIK";

		public const string VFD_VH3000 = "VFD-VH3000";

		public const string W3A = "W3A";

		public const string DVPES3 = "DVPES3";

		/// <summary>
		/// Both C2000 names map to the VFD_C2000 profile in DevicePackageBase but have no
		/// description file entry.
		/// </summary>
		public const string VFD_C2000Plus = "VFD-C2000Plus";

		public const string VFD_CH2000 = "VFD-CH2000";
	}
}
