/*
 * Converts EcEniTransitionType values to and from two-letter text codes as extension methods.
 * GetName maps each of fourteen named values to its code, and Parse maps those codes back, so
 * GetName followed by Parse returns the starting value for those fourteen.
 */
using System;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
	/// <summary>
	/// <see cref="EcEniTransitionType"/>-wide extensions
	/// </summary>
	public static class EcEniTransitionTypeHelper
	{
		/// <summary>
		/// Gets a parsable string value
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string GetName(this EcEniTransitionType input)
		{
			// Each code is the two letters after the leading E in the member name, in upper case.
			switch (input)
			{
				case EcEniTransitionType.EIp:
					return "IP";
				case EcEniTransitionType.EPs:
					return "PS";
				case EcEniTransitionType.EPi:
					return "PI";
				case EcEniTransitionType.ESp:
					return "SP";
				case EcEniTransitionType.ESo:
					return "SO";
				case EcEniTransitionType.ESi:
					return "SI";
				case EcEniTransitionType.EOs:
					return "OS";
				case EcEniTransitionType.EOp:
					return "OP";
				case EcEniTransitionType.EOi:
					return "OI";
				case EcEniTransitionType.EIb:
					return "IB";
				case EcEniTransitionType.EBi:
					return "BI";
				case EcEniTransitionType.EIi:
					return "II";
				case EcEniTransitionType.EPp:
					return "PP";
				case EcEniTransitionType.ESs:
					return "SS";
				// Any other value, including EUndef, yields ??, which Parse in turn maps to
				// EUndef.
				default:
					return "??";
			}
		}

		/// <summary>
		/// Parses parsable string value
		/// </summary>
		/// <param name="input">Source <see cref="EcEniTransitionType"/></param>
		/// <param name="value">String value to be parsed</param>
		/// <returns></returns>
		public static EcEniTransitionType Parse(this EcEniTransitionType input, string value)
		{
			// Matching is exact and case-sensitive, and a null value reaches the default branch;
			// e.g. "OP" gives EOp while "op" or null gives EUndef.
			switch (value)
			{
				case "IP":
					return EcEniTransitionType.EIp;
				case "PS":
					return EcEniTransitionType.EPs;
				case "PI":
					return EcEniTransitionType.EPi;
				case "SP":
					return EcEniTransitionType.ESp;
				case "SO":
					return EcEniTransitionType.ESo;
				case "SI":
					return EcEniTransitionType.ESi;
				case "OS":
					return EcEniTransitionType.EOs;
				case "OP":
					return EcEniTransitionType.EOp;
				case "OI":
					return EcEniTransitionType.EOi;
				case "IB":
					return EcEniTransitionType.EIb;
				case "BI":
					return EcEniTransitionType.EBi;
				case "II":
					return EcEniTransitionType.EIi;
				case "PP":
					return EcEniTransitionType.EPp;
				case "SS":
					return EcEniTransitionType.ESs;
				default:
					return EcEniTransitionType.EUndef;
			}
		}
	}
}
