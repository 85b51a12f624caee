using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DraneZa;

namespace EcEniEngine
{
	/// <summary>
	/// This class encapsulates all default settigns for the ENI engine
	/// </summary>
	public class EcEniEngineDefaults
	{
		/// <summary>
		/// When true, the output xml files are indented
		/// </summary>
		public static bool IndentXmlFiles;

		/// <summary>
		/// Exception is raised, when there are duplicates in device names
		/// </summary>
		public static bool AllowDuplicateNames;

		/// <summary>
		/// Used by unit tests to produce stable ENI output
		/// </summary>
		public static bool WriteVersionStringToEni;
		
		/// <summary>
		/// Patch, that skips the init cmd configurator for Beckhoff slaves
		/// </summary>
		public static bool EnableBeckhoffSlavesPatch;

		/// <summary>
		/// Should DC commands be added in the front of the slaves process data commands?
		/// </summary>
		public static bool AddDcCommandsBeforeProcessDataCommands;

		/// <summary>
		/// Selects which master version behaviour to simulate; ENone is the default.
		/// </summary>
		public enum ECompatibilityMode
		{
			ENone,
			ETwinCat2, 
			ETwinCat3,
		}

		/// <summary>
		/// Supported gateway slave types
		/// </summary>
		public enum EGatewaySlave
		{
			EBk1120,
			EEl6224,
			EEl66310010,
			EEl6731,
			EEl67310010,
			EEl6751,
			EEl67510010,
		}
		
		/// <summary>
		/// Some settings to simulate a specific master version behavious (only tested with TwinCat 3.x)
		/// </summary>
		public static ECompatibilityMode CompatibilityMode = ECompatibilityMode.ENone;

		/// <summary>
		/// Disables merging MDP profiles into main ESI slaves when data is not explicitly requested by the user
		/// </summary>
		public static bool DisableMergeMdpProfileOnRequest;
													   
		/// <summary>
		/// Disables CRC32 validation for ESI files
		/// </summary>
		public static bool DisableCrc32Validation;
														
		/// <summary>
		/// Disables processing of binary ESI files
		/// </summary>
		public static bool DisableBinEsiFileSupport;

		/// <summary>
		/// When true, more planes of Unicode are supported in strings
		/// </summary>
		public static bool EnhancedUtf8Support;

		/// <summary>
		/// Should generate "DeviceIdentifier" element as unsigned integer in ENI and ignore any signing (as in CoE object)
		/// </summary>
		public static bool ProcessDeviceIdentifierAsUnsignedInEni;

		/// <summary>
		/// Should disable PDO swapping for EK1100(?) couplers with 2 TX PDOs
		/// </summary>
		public static bool DisablePdoSwap;

		/// <summary>
		/// When set to true, an exception is raised if any device with the same physical address is found in any ESI files
		/// </summary>
		public static bool ReportDuplicateEsiDevice;

		/// <summary>
		/// Should engine check for EoE InspectorPortIP and process its special handling if needed (works with Beckhoffs EL69xx)
		/// </summary>
		public static bool ActivateInspectorHandling;

		/// <summary>
		/// Gets the directory, where the application is running from
		/// </summary>
		public static string StartDirectory
		{
			// In PexMode a fixed directory is returned, so no assembly location is read.
			get
			{
				if (Logger.InternalError.PexMode)
					return "C:\\Temp\\";

				// CodeBase is a URI; the path is unescaped so characters such as spaces come back
				// as a plain file path.
				string codeBase = Assembly.GetExecutingAssembly().CodeBase;
				var uri = new UriBuilder(codeBase);
				string executeablePath = Uri.UnescapeDataString(uri.Path);
				return Path.GetDirectoryName(executeablePath);
			}
		}

		/// <summary>
		/// Gets the version of the calling executable
		/// </summary>
		public static string ExecutableVersionString
		{
			get
			{
				if (Logger.InternalError.PexMode)
					return "1.0.0";

				// Entry assembly may be null when the engine is hosted by unmanaged code;
				// GetFileVersion then returns an empty string.
				return GetFileVersion(Assembly.GetEntryAssembly());
			}
		}

		/// <summary>
		/// Gets the version of the ENI engine
		/// </summary>
		public static string AssemblyVersionString
		{
			get 
			{
				if (Logger.InternalError.PexMode)
					return "1.0.0";

				return GetFileVersion(Assembly.GetExecutingAssembly()); 
			}
		}

		private static string GetFileVersion(Assembly assembly)
		{
			if (Logger.InternalError.PexMode)
				return "1.0.0";

			if (assembly == null) 
				return "";

			// Without a file version attribute the result is an empty string.
			var attrib = (AssemblyFileVersionAttribute)assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false).FirstOrDefault();
			string version = attrib == null ? "" : attrib.Version;

			// Convert to MAJOR.MINOR.BUILD for backward compatibility
			if (version.Count(c => c == '.') == 3 && version.EndsWith(".0"))
				return version.Substring(0, version.Length - 2);

			return version;
		}

		/// <summary>
		/// Determines whether the given gateway slave type is supported
		/// </summary>
		public static bool IsSupported(EGatewaySlave slave)
		{
			// The global switch overrides the list: when it is off, no gateway type counts as
			// supported.
			if (!EnableGatewaySlavesSupport)
				return false;

			// Support is decided by the list, not by the enum: a type left out of the list is
			// unsupported.
			return SupportedGatewaySlaves.Contains(slave);
		}

		/// <summary>
		/// Should gateway slave configurator plugins be enabled
		/// </summary>
		public static bool EnableGatewaySlavesSupport = true;

		/// <summary>
		/// The list of supported gateway slave types
		/// </summary>
		public static EGatewaySlave[] SupportedGatewaySlaves = new[]
		{
			EGatewaySlave.EBk1120,
			EGatewaySlave.EEl66310010,
			EGatewaySlave.EEl67310010,
			EGatewaySlave.EEl6224,
			EGatewaySlave.EEl6751,
			EGatewaySlave.EEl67510010,
			EGatewaySlave.EEl6731,
		};

		/// <summary>
		/// Should gateway master configurator plugins be enabled
		/// </summary>
		public static bool EnableGatewayMasters = true;

		/// <summary>
		/// Enable finding a new name for duplicate PDO entries
		/// </summary>
		public static bool EnableAutoRenamingDuplicatePdoEntries = true;

		/// <summary>
		/// Enable finding a new name for duplicate variables
		/// </summary>
		public static bool EnableAutoRenamingDuplicateVariables = true;

		/// <summary>
		/// Should engine process slaves with valid ESI info?
		/// </summary>
		public static bool ProcessSlavesWithValidEsiInfo = true;

		/// <summary>
		/// Patch, that detects and sets NI slot devices
		/// These devices could be identified by not supported CoE and SoE, that are not marked as supported in ESI
		/// </summary>
		public static bool EnableNiSlotSlavePatch = true;

		/// <summary>
		/// Patch, that skips the init cmd configurator for Omron slaves
		/// </summary>
		public static bool EnableOmronSlavesPatch = true;

		/// <summary>
		/// When true, we make strings from all EEPROM numbers, except CoE Index and SubIndex
		/// </summary>
		public static bool EnableSmartNumberToStringConversion = true;

		/// <summary>
		/// When true, not supported protocols are reported as errors
		/// </summary>
		public static bool ReportNotSupportedProtocolsAsError = false;

		/// <summary>
		/// When true, pre-generated xml serializers are used
		/// </summary>
		public static bool UseSgenXmlSerializers = false;

		/// <summary>
		/// Enables slave to slave communication in cycle
		/// </summary>
		public static bool EnableS2SInCycle = true;
	}
}
