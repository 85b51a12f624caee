/*
 * Extension methods that turn an EcVersionCheckType into its upper-case text token and back.
 * GetName gives "UNDEF" for a value outside the listed cases. Parse turns any unknown string, null
 * included, into ENone.
 */
using System.IO.Compression;
using System.Xml.XPath;

using DraneZa;


namespace EcEniEngine
{
	static class EcVersionCheckTypeHelper
	{
		public static string GetName(this EcVersionCheckType input)
		{
			switch (input)
			{
				case EcVersionCheckType.ENone: return "NONE";
				case EcVersionCheckType.EEq: return "EQ";
				case EcVersionCheckType.ELwEq: return "LW_EQ";
				case EcVersionCheckType.EHwEq: return "HW_EQ";
				case EcVersionCheckType.EEqOrG: return "EQ_OR_G";
				case EcVersionCheckType.ELwEqHwEqOrG: return "LW_EQ_HW_EQ_OR_G";
				case EcVersionCheckType.EHwEqLwEqOrG: return "HW_EQ_LW_EQ_OR_G";
				default: return "UNDEF";
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "eq" yields ENone.
		/// </summary>
		public static EcVersionCheckType Parse(this EcVersionCheckType input, string value)
		{
			switch (value)
			{
				case "NONE" : return EcVersionCheckType.ENone;
				case "EQ" : return EcVersionCheckType.EEq;
				case "LW_EQ" : return EcVersionCheckType.ELwEq;
				case "HW_EQ" : return EcVersionCheckType.EHwEq;
				case "EQ_OR_G" : return EcVersionCheckType.EEqOrG;
				case "LW_EQ_HW_EQ_OR_G" : return EcVersionCheckType.ELwEqHwEqOrG;
				case "HW_EQ_LW_EQ_OR_G" : return EcVersionCheckType.EHwEqLwEqOrG;
				default: return EcVersionCheckType.ENone;
			}
		}
	}
}
