/*
 * Turns four optional sections of the INI document held in the shared _edsIni reader into
 * structure objects: Groups, DLR Class, Ethernet Link Class and TCP/IP Interface Class. Each
 * method reads only the keys the section actually contains, converts each value through EdsConvert
 * with explicit range limits, and stops at the first bad value with a message shaped "[section] -
 * key - reason". The group reader also resolves each member reference against variant and
 * parameter lists passed in by the caller, so those lists must already be filled. The three class
 * readers first fill the shared class keys through GetCommonObjectClassEntry, then read their own
 * keys.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.DescriptionFile.Structure.EDS;
using SolsaVel.Common.Utility.IO;
using Groups_GroupN_ParameterProxyParameterOrVariant = SolsaVel.Common.Interface.DescriptionFile.EDS.Groups_GroupN_ParameterProxyParameterOrVariant;
using System.Numerics;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
	public static partial class EdsParser
	{
		/// <summary>
		/// Builds the Groups section; edsInfoAssembly and edsInfoParams may be null, but then any
		/// group member that needs the missing list fails instead of being skipped.
		/// </summary>
		private static MyResult<Groups> GetGroups(IAssembly edsInfoAssembly, IParams edsInfoParams)
		{
			var sectionName = "Groups";

			var keys = _edsIni.GetAllKeys(sectionName);
			// A missing or empty section is not an error: the result is OK with a null value, so
			// callers must handle a null Groups.
			if (false == keys.Any())
			{
				return MyResult<Groups>.OK(null);
			}
			string keyName = null;

			// Complete my Groups.
			var groups = new Groups();

			// Revision
			keyName = "Revision";
			if (true == keys.Contains(keyName))
			{
				// Each scalar key is limited to 0..65535; a value outside that range or one that
				// cannot be parsed fails the whole section, not only this key.
				var result1 = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, String.Empty), 0, UInt16.MaxValue);
				if (false == result1.Result)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {result1.ErrorMessage}");
				groups.Revision = result1.ReturnValue;
			}

			// MaxInst
			keyName = "MaxInst";
			if (true == keys.Contains(keyName))
			{
				var result2 = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, String.Empty), 0, UInt16.MaxValue);
				if (false == result2.Result)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {result2.ErrorMessage}");
				groups.MaxInst = result2.ReturnValue;
			}

			// Number_Of_Static_Instances
			keyName = "Number_Of_Static_Instances";
			if (true == keys.Contains(keyName))
			{
				var result3 = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, String.Empty), 0, UInt16.MaxValue);
				if (false == result3.Result)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {result3.ErrorMessage}");
				groups.NumberOfStaticInstances = result3.ReturnValue;
			}

			// Max_Number_Of_Dynamic_Instances
			keyName = "Max_Number_Of_Dynamic_Instances";
			if (true == keys.Contains(keyName))
			{
				var result4 = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, String.Empty), 0, UInt16.MaxValue);
				if (false == result4.Result)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {result4.ErrorMessage}");
				groups.MaxNumberOfDynamicInstances = result4.ReturnValue;
			}

			// Keeps keys that start with "Group" followed by digits and collects just the captured
			// digits; the scalar keys above do not match this pattern and so are not treated as
			// groups.
			var keysGroup = keys.Where(x => System.Text.RegularExpressions.Regex.Match(x, "^Group([\\d]+)") is var match && match.Success && match.Groups.Count == 2)
				.Select(y => System.Text.RegularExpressions.Regex.Match(y, "^Group([\\d]+)").Groups[1].Value).ToList();
			var groupNList = new List<GroupN>();
			foreach (var keyGroup in keysGroup)
			{
				// uint.Parse throws rather than returning a failure result if the digit run is too
				// large for a uint; the key name is then rebuilt from the parsed number before
				// reading it.
				var groupNumber = uint.Parse(keyGroup);
				keyName = $"Group{groupNumber}";
				var fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(sectionName, keyName, String.Empty));
				// Field layout is name, member count, then one field per member from index 2 on.
				if (fieldList.Count < 3) //You honestly need at least field[0], field[1], and field[2]
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - This required field size is less than 3.");
				// element 0-"Group Name"
				var result5 = EdsConvert.ToEdsString(fieldList[0]);
				if (false == result5.Result)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {result5.ErrorMessage}");
				// Complete my GroupN.
				var groupN = new GroupN(groupNumber) { GroupNameString = result5.ReturnValue };
				// element 1-"Number of Members"
				var result6 = EdsConvert.ToEdsUint(fieldList[1], 0, UInt16.MaxValue);
				if (false == result6.Result)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {result6.ErrorMessage}");
				groupN.NumberOfMembers = result6.ReturnValue;
				// The declared count may not exceed the fields left after the first two. For
				// example, "Name",2,1,5 has 4 fields, so a count of 2 passes and a count of 3
				// fails. Extra fields beyond the count are ignored.
				if (groupN.NumberOfMembers > fieldList.Count - 2)
					return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - The size of \"Number of Members\" not match.");
				var parameterProxyParameterOrVariantList = new List<GroupN.ParameterProxyParameterOrVariant>();
				for (int i = 0; i < groupN.NumberOfMembers; i++)
				{
					// Members are trimmed first, so a field holding only spaces fails as a format
					// error instead of falling through to the numeric parse.
					var memberString = fieldList[i + 2].Trim();
					if (string.IsNullOrWhiteSpace(memberString))
						return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - Format is wrong.");

					//Start with VariantExa
					if (memberString.StartsWith("VariantExa"))
					{
						// "VariantExa" must be tested before "Variant", because "VariantExa7" also
						// starts with "Variant" and would otherwise be sent to that branch with
						// "Exa7" as its number text.
						var variantList = edsInfoAssembly?.VariantList;
						if (variantList == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - Not any VariantExaN entry.");

						// The prefix is stripped by its character count (10 here), leaving only
						// the number text: "VariantExa7" yields "7", parsed as 7 within
						// 0..uint.MaxValue.
						var variantExaResult = EdsConvert.ToEdsUdint(memberString.Substring("VariantExa".Count()), 0, uint.MaxValue);
						if (!variantExaResult.Result)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {variantExaResult.ErrorMessage}");

						var variantExaNumber = variantExaResult.ReturnValue;
						// Matches on both the entry type and its number, so a VariantN with the
						// same number is never picked here; the first match wins if numbers
						// repeat.
						var targetVariantN = variantList.FirstOrDefault(x => x is VariantExaN && x.Number == variantExaNumber);
						if (targetVariantN == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - No matching VariantExa{variantExaNumber} found!");

						parameterProxyParameterOrVariantList.Add(new GroupN.ParameterProxyParameterOrVariant()
						{
							Member = targetVariantN,
							ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.VariantExaN
						});
					}
					//Start with Variant
					else if (memberString.StartsWith("Variant"))
					{
						// Fails when the assembly or its VariantList is null; an empty list passes
						// this check but then fails the lookup below.
						var variantList = edsInfoAssembly?.VariantList;
						if (variantList == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - Not any Variant entry.");

						// "Variant3" leaves "3" after the 7-character prefix is removed.
						var variantResult = EdsConvert.ToEdsUdint(memberString.Substring("Variant".Count()), 0, uint.MaxValue);
						if (!variantResult.Result)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {variantResult.ErrorMessage}");

						var variantNumber = variantResult.ReturnValue;
						var targetVariantN = variantList.FirstOrDefault(x => x is VariantN && x.Number == variantNumber);
						if (targetVariantN == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - No matching Variant{variantNumber} found!");

						parameterProxyParameterOrVariantList.Add(new GroupN.ParameterProxyParameterOrVariant()
						{
							Member = targetVariantN,
							ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.VariantN
						});
					}
					//Start with Proxy
					else if (memberString.StartsWith("Proxy"))
					{
						// Proxy members look in the same ParameterList as plain parameters, but
						// the type test below keeps the two kinds apart.
						var paramList = edsInfoParams?.ParameterList;
						if (paramList == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - Not any Param entry.");

						// "Proxy5" leaves "5", which can resolve only to a ProxyParamN numbered 5,
						// never to a ParamN numbered 5.
						var proxyParamResult = EdsConvert.ToEdsUdint(memberString.Substring("Proxy".Count()), 0, uint.MaxValue);
						if (!proxyParamResult.Result)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {proxyParamResult.ErrorMessage}");

						var proxyParamNumber = proxyParamResult.ReturnValue;
						var targetParamN = paramList.FirstOrDefault(x => x is ProxyParamN && x.Number == proxyParamNumber);
						if (targetParamN == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - No matching ProxyParam{proxyParamNumber} found!");

						parameterProxyParameterOrVariantList.Add(new GroupN.ParameterProxyParameterOrVariant()
						{
							Member = targetParamN,
							ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.ProxyParamN
						});
					}
					//Start with Param ..
					else
					{
						// Any member without one of the three prefixes is taken as a plain
						// parameter reference.
						var paramList = edsInfoParams?.ParameterList;
						if (paramList == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - Not any Param entry.");

						// The whole trimmed member text is parsed as the number, so a bare "12"
						// resolves to the ParamN numbered 12.
						var paramResult = EdsConvert.ToEdsUdint(memberString, 0, UInt32.MaxValue);
						if (!paramResult.Result)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - {paramResult.ErrorMessage}");

						var paramNumber = paramResult.ReturnValue;
						var targetParamN = paramList.FirstOrDefault(x => x is ParamN && x.Number == paramNumber);
						if (targetParamN == null)
							return MyResult<Groups>.Failure($"[{sectionName}] - {keyName} - No matching Param{paramNumber} found!");

						parameterProxyParameterOrVariantList.Add(new GroupN.ParameterProxyParameterOrVariant()
						{
							Member = targetParamN,
							ParameterProxyParameterOrVariantField = Groups_GroupN_ParameterProxyParameterOrVariant.ParamN
						});
					}
				}
				// The member list is attached only after every member has resolved; any earlier
				// failure returns without adding this group.
				groupN.ParameterProxyParameterOrVariantList = parameterProxyParameterOrVariantList;
				groupNList.Add(groupN);
			}
			// Complete Groups.
			groups.GroupList = groupNList;
			// Groups appear in the order GetAllKeys returned their keys, and GroupList is an empty
			// list rather than null when the section has no numbered Group keys.
			return MyResult<Groups>.OK(groups);
		}

		// Output the DLR Class.
		private static MyResult<DlrClass> GetDlrClass()
		{
			// "DLR Class" is optional.
			var sectionName = "DLR Class";

			// As with Groups, an absent section yields OK with a null DlrClass.
			var keys = _edsIni.GetAllKeys(sectionName);
			if (false == keys.Any())
			{
				return MyResult<DlrClass>.OK(null);
			}

			string keyName = null;
			var dlrClass = new DlrClass();

			// Shared class keys are filled into the same object first, and their failure message
			// is passed on unchanged.
			var result1 = GetCommonObjectClassEntry<DlrClass>(dlrClass, sectionName, keys);
			if (false == result1.Result)
				return MyResult<DlrClass>.Failure(result1.ErrorMessage);

			keyName = "Ring_Supervisor_Capable";
			if (true == keys.Contains(keyName))
			{
				// Both capability flags are read through the yes/no converter; an absent key
				// leaves the property at its default.
				var result2 = EdsConvert.ToEdsYesNo(_edsIni.ReadString(sectionName, keyName, String.Empty));
				if (false == result2.Result)
					return MyResult<DlrClass>.Failure($"[{sectionName}] - {keyName} - {result2.ErrorMessage}");
				dlrClass.RingSupervisorCapable = result2.ReturnValue;
			}

			keyName = "Redundant_Gateway_Capable";
			if (true == keys.Contains(keyName))
			{
				var result3 = EdsConvert.ToEdsYesNo(_edsIni.ReadString(sectionName, keyName, String.Empty));
				if (false == result3.Result)
					return MyResult<DlrClass>.Failure($"[{sectionName}] - {keyName} - {result3.ErrorMessage}");
				dlrClass.RedundantGatewayCapable = result3.ReturnValue;
			}

			return MyResult<DlrClass>.OK(dlrClass);
		}

		// Output the Ethernet Link Class.
		private static MyResult<EthernetLinkClass> GetEthernetLinkClass()
		{
			// "Ethernet Link Class" is optional.
			var sectionName =  "Ethernet Link Class";

			// An absent section yields OK with a null value, so callers must check for null.
			var keys = _edsIni.GetAllKeys(sectionName);
			if (false == keys.Any())
			{
				return MyResult<EthernetLinkClass>.OK(null);
			}

			string keyName = null;

			var ethernetLinkClass = new EthernetLinkClass();

			// Common class entries are filled before the numbered interface keys are read.
			var result1 = GetCommonObjectClassEntry<EthernetLinkClass>(ethernetLinkClass, sectionName, keys);
			if (false == result1.Result)
				return MyResult<EthernetLinkClass>.Failure(result1.ErrorMessage);

			// Collects the digit suffix of each key starting with "InterfaceLabel";
			// "InterfaceLabel2" gives "2".
			var keysEthernetLink = keys.Where(x => System.Text.RegularExpressions.Regex.Match(x, "^InterfaceLabel([\\d]+)") is var match && match.Success && match.Groups.Count == 2)
				.Select(y => System.Text.RegularExpressions.Regex.Match(y, "^InterfaceLabel([\\d]+)").Groups[1].Value).ToList();
			var interfaceLabelNList = new List<EthernetLinkClass.InterfaceLabelN>();
			foreach (var keyEthernetLink in keysEthernetLink)
			{
				// The key name is rebuilt from the parsed number before the value is read.
				var interfaceLabelNNumber = uint.Parse(keyEthernetLink);
				keyName = $"InterfaceLabel{interfaceLabelNNumber}";
				// Labels are read through the string converter, and a label that fails conversion
				// fails the whole section.
				var result2 = EdsConvert.ToEdsString(_edsIni.ReadString(sectionName, keyName, String.Empty));
				if (false == result2.Result)
					return MyResult<EthernetLinkClass>.Failure($"[{sectionName}] - {keyName} - {result2.ErrorMessage}");
				// Complete.
				var interfaceLabelN = new EthernetLinkClass.InterfaceLabelN(interfaceLabelNNumber) { InterfaceLabel = result2.ReturnValue };
				interfaceLabelNList.Add(interfaceLabelN);
			}
			// Complete EthernetLinkClass.
			ethernetLinkClass.InterfaceLabelList = interfaceLabelNList;

			// Interface types are handled separately from labels, so a number may have a label, a
			// type, both or neither; nothing pairs them.
			var keysInterfaceType = keys.Where(x => System.Text.RegularExpressions.Regex.Match(x, "^InterfaceType([\\d]+)") is var match && match.Success && match.Groups.Count == 2)
				.Select(y => System.Text.RegularExpressions.Regex.Match(y, "^InterfaceType([\\d]+)").Groups[1].Value).ToList();
			var interfaceTypeNList = new List<EthernetLinkClass.InterfaceTypeN>();
			foreach (var keyInterfaceType in keysInterfaceType)
			{
				var interfaceTypeNNumber = uint.Parse(keyInterfaceType);
				keyName = $"InterfaceType{interfaceTypeNNumber}";
				// Each interface type must fit in a byte, 0..255.
				var result3 = EdsConvert.ToEdsUsint(_edsIni.ReadString(sectionName, keyName, String.Empty), 0, Byte.MaxValue);
				if (false == result3.Result)
					return MyResult<EthernetLinkClass>.Failure($"[{sectionName}] - {keyName} - {result3.ErrorMessage}");
				// Complete.
				var interfaceTypeN = new EthernetLinkClass.InterfaceTypeN(interfaceTypeNNumber) { InterfaceType = result3.ReturnValue };
				interfaceTypeNList.Add(interfaceTypeN);
			}
			// Complete EthernetLinkClass.
			ethernetLinkClass.InterfaceTypeList = interfaceTypeNList;

			// Both lists are assigned even when empty, so they are never null on success.
			return MyResult<EthernetLinkClass>.OK(ethernetLinkClass);
		}

		// Output the TCP/IP Interface Class.
		private static MyResult<TcpIpInterfaceClass> GetTcpIpInterfaceClass()
		{
			// "TCP/IP Interface Class" is optional.
			var sectionName = "TCP/IP Interface Class";

			// An absent section yields OK with a null TcpIpInterfaceClass.
			var keys = _edsIni.GetAllKeys(sectionName);
			if (false == keys.Any())
			{
				return MyResult<TcpIpInterfaceClass>.OK(null);
			}

			string keyName = null;

			var tcpIpInterfaceClass = new TcpIpInterfaceClass();

			// Common class entries are filled first; a failure there returns before any ENetQ key
			// is read.
			var result1 = GetCommonObjectClassEntry<TcpIpInterfaceClass>(tcpIpInterfaceClass, sectionName, keys);
			if (false == result1.Result)
				return MyResult<TcpIpInterfaceClass>.Failure(result1.ErrorMessage);

			// Collects the digit suffix of each key starting with "ENetQCT"; these keys do not
			// start with "ENetQCO", so neither pattern picks up the other's keys.
			var keysENetQCT = keys.Where(x => System.Text.RegularExpressions.Regex.Match(x, "^ENetQCT([\\d]+)") is var match && match.Success && match.Groups.Count == 2)
				.Select(y => System.Text.RegularExpressions.Regex.Match(y, "^ENetQCT([\\d]+)").Groups[1].Value).ToList();
			var ENetQCTNList = new List<TcpIpInterfaceClass.ENetQCTN>();
			foreach (var keyENetQCT in keysENetQCT)
			{
				var ENetQCTNNumber = uint.Parse(keyENetQCT);
				keyName = $"ENetQCT{ENetQCTNNumber}";
				// An ENetQCT value needs two comma fields, and any fields beyond the second are
				// ignored.
				var fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(sectionName, keyName, String.Empty));
				if (fieldList.Count < 2)
					return MyResult<TcpIpInterfaceClass>.Failure($"[{sectionName}] - {keyName} - This required field size is less than 2.");
				// element 0-"Connection time"
				var result2 = EdsConvert.ToEdsUint(fieldList[0], 0, UInt16.MaxValue);
				if (false == result2.Result)
					return MyResult<TcpIpInterfaceClass>.Failure($"[{sectionName}] - {keyName} - {result2.ErrorMessage}");
				// Complete.
				var ENetQCTN = new TcpIpInterfaceClass.ENetQCTN(ENetQCTNNumber) { ReadForConnectionTime = result2.ReturnValue };
				// element 1-"CIP connection time"
				var result3 = EdsConvert.ToEdsUint(fieldList[1], 0, UInt16.MaxValue);
				if (false == result3.Result)
					return MyResult<TcpIpInterfaceClass>.Failure($"[{sectionName}] - {keyName} - {result3.ErrorMessage}");
				ENetQCTN.CipConnectionTime = result3.ReturnValue;
				ENetQCTNList.Add(ENetQCTN);
			}
			// Complete TcpIpInterfaceClass.
			tcpIpInterfaceClass.ENetQCTList = ENetQCTNList;

			// ENetQCO keys carry a single value rather than a field list.
			var keysENetQCO = keys.Where(x => System.Text.RegularExpressions.Regex.Match(x, "^ENetQCO([\\d]+)") is var match && match.Success && match.Groups.Count == 2)
				.Select(y => System.Text.RegularExpressions.Regex.Match(y, "^ENetQCO([\\d]+)").Groups[1].Value).ToList();
			var ENetQCONList = new List<TcpIpInterfaceClass.ENetQCON>();
			foreach (var keyENetQCO in keysENetQCO)
			{
				var ENetQcoNNumber = uint.Parse(keyENetQCO);

				keyName = $"ENetQCO{ENetQcoNNumber}";
				// The origination time uses the same 0..65535 limit as the ENetQCT times.
				var result4 = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, keyName, String.Empty), 0, UInt16.MaxValue);
				if (false == result4.Result)
					return MyResult<TcpIpInterfaceClass>.Failure($"[{sectionName}] - {keyName} - {result4.ErrorMessage}");
				// Complete.
				var ENetQcoN = new TcpIpInterfaceClass.ENetQCON(ENetQcoNNumber) { ConnectionOriginationTime = result4.ReturnValue };
				ENetQCONList.Add(ENetQcoN);
			}
			// Complete TcpIpInterfaceClass.
			tcpIpInterfaceClass.ENetQCOList = ENetQCONList;

			// Both ENetQ lists are assigned even when empty, so they are never null on success.
			return MyResult<TcpIpInterfaceClass>.OK(tcpIpInterfaceClass);
		}
	}
}
