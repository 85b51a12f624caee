/*
 * Reads the Port and Connection Manager sections of an EDS file held in the shared static _edsIni
 * reader, and turns each section's numbered Param entries into ParamN objects. For each numbered
 * entry, the code takes the digits from the key, reads the comma-separated field list, converts
 * each field with an EdsConvert helper, and copies the converted value onto a structure object.
 * Every conversion returns a result flag, and the first failed check aborts the whole method with
 * a message in the form "[section] - key - reason". _edsIni must already hold the loaded file
 * before any method here runs, because every value is read from it. A section with no keys is not
 * an error: the method reports success with a null value.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Enum = SolsaVel.DescriptionFile.Structure.EDS.Enum;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        /// Builds the Port object from the "Port" section, or reports success with null when the
        /// section has no keys. The common class-level entries are filled first, then one PortN is
        /// made for each PortN key, in the order GetAllKeys returns them.
        /// </summary>
        private static MyResult<Port> GetPort()
        {
            var sectionName = "Port";
            var entrys = _edsIni.GetAllKeys(sectionName);
            // A missing or empty section gives OK(null), so callers must treat a null Port as "not
            // declared" rather than as a failure.
            if (!entrys.Any()) return MyResult<Port>.OK(null);
            var port = new Port();

            // Common - ObjectClassEntry
            var r = GetCommonObjectClassEntry<Port>(port, sectionName, entrys);
            // GetCommonObjectClassEntry fills the shared object-class fields on the same port
            // instance. Its error message is passed up unchanged, without the section prefix added
            // here.
            if (!r.Result) return MyResult<Port>.Failure(r.ErrorMessage);

            // PortList
            string key = null;
            // Keeps only the keys that begin with "Port" followed by digits, and captures the
            // digits. For example, "Port12" yields "12". Because the pattern is anchored only at
            // the start, a key such as "Port3X" also yields "3".
            var portIds = entrys
            .Where
            (
                x =>
                {
                    var m = Regex.Match(x, "^Port([\\d]+)");
                    return m.Success && m.Groups.Count == 2;
                }
            )
            .Select(y => Regex.Match(y, "^Port([\\d]+)").Groups[1].Value)
            .ToList();
            List<PortN> nList = new List<PortN>();
            foreach (var id in portIds)
            {
                // The digits are parsed as a uint, so "007" becomes 7 and the key is rebuilt as
                // "Port7". If "Port1" and "Port01" are both present, both become 1, both read
                // "Port1", and two PortN entries with the same number are added. Digit strings
                // beyond the uint range make uint.Parse throw an OverflowException rather than
                // return a failure.
                var numberId = uint.Parse(id);
                key = string.Format("Port{0}", numberId);
                var fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(sectionName, key, string.Empty));
                // The first four fields (type, name, link object, port number) are required, and
                // the fifth, routing capabilities, is optional. So "TCP, "Port A", "20 F5 24 01",
                // 2" passes this check with Count equal to 4.
                if (fieldList.Count < 4) return MyResult<Port>.Failure("[" + sectionName + "] - " + key + " - This required field size is less than 4.");

                // PortType
                var rPortType = EdsConvert.ToPortType(fieldList[0]);
                if (!rPortType.Result) return MyResult<Port>.Failure("[" + sectionName + "] - " + key + " - " + rPortType.ErrorMessage);
                // The raw text of the type field is kept next to the converted PortType, so the
                // original spelling is still available after conversion.
                var portN = new PortN(numberId) { PortType = rPortType.ReturnValue, PortTypeString = fieldList[0] };

                // PortName
                var rPortName = EdsConvert.ToEdsString(fieldList[1]);
                if (!rPortName.Result) return MyResult<Port>.Failure("[" + sectionName + "] - " + key + " - " + rPortName.ErrorMessage);
                portN.PortName = rPortName.ReturnValue;

                // LinkObject
                if (fieldList[2] == string.Empty) portN.LinkObject = string.Empty;
                else
                {
                    var rLinkObject = EdsConvert.ToEdsEpath(fieldList[2]);
                    if (!rLinkObject.Result) return MyResult<Port>.Failure("[" + sectionName + "] - " + key + " - " + rLinkObject.ErrorMessage);
                    portN.LinkObject = rLinkObject.ReturnValue;
                }

                // PortNumber
                var rPortNumber = EdsConvert.ToEdsUint(fieldList[3], 0, ushort.MaxValue);
                if (!rPortNumber.Result) return MyResult<Port>.Failure("[" + sectionName + "] - " + key + " - " + rPortNumber.ErrorMessage);
                portN.PortNumber = rPortNumber.ReturnValue;

                // PortRoutingCapabilities
                if (fieldList.Count >= 5)
                {
                    var field = fieldList[4];
                    if (string.IsNullOrWhiteSpace(field)) portN.PortRoutingCapabilities = 0x0;
                    else
                    {
                        var rPortRoutingCapabilities = EdsConvert.ToEdsDword(field, 0x0, uint.MaxValue);
                        if (!rPortRoutingCapabilities.Result) return MyResult<Port>.Failure("[" + sectionName + "] - " + key + " - " + rPortRoutingCapabilities.ErrorMessage);
                        portN.PortRoutingCapabilities = rPortRoutingCapabilities.ReturnValue;
                    }
                }
                nList.Add(portN);
            }

            // The list is attached only after every entry has parsed. A failure part way through
            // returns early, and the partly built port is dropped.
            port.PortList = nList;
            return MyResult<Port>.OK(port);
        }

        /// <summary>
        /// Builds the ConnectionManager object from the "Connection Manager" section. It fills the
        /// common class entries, then four families of numbered connection entries, then three
        /// optional scalar keys. The assembly and parameter objects are not used here; they are
        /// passed straight to GetConnectionManagerConnection.
        /// </summary>
        private static MyResult<ConnectionManager> GetConnectionManager(IAssembly edsInfoAssembly, IParams edsInfoParams)
        {
            string sectionName = "Connection Manager";
            var entrys = _edsIni.GetAllKeys(sectionName);
            // As with Port, an empty section is reported as success with a null result.
            if (!entrys.Any()) return MyResult<ConnectionManager>.OK(null);

            var connectionManager = new ConnectionManager();

            // Common - ObjectClassEntry
            var r = GetCommonObjectClassEntry<ConnectionManager>(connectionManager, sectionName, entrys);
            if (!r.Result) return MyResult<ConnectionManager>.Failure(r.ErrorMessage);

            string key = null;
            // Each call collects the entries whose key begins with the given prefix into a typed
            // list. The calls run in a fixed order, and the first one that fails stops the method,
            // so later lists are never parsed.
            var rConnection = GetConnectionManagerConnection<ConnectionN>(sectionName, entrys, edsInfoAssembly, edsInfoParams, "Connection");
            if (!rConnection.Result) return MyResult<ConnectionManager>.Failure(rConnection.ErrorMessage);
            connectionManager.ConnectionList = rConnection.ReturnValue;

            var rProxyConnect = GetConnectionManagerConnection<ProxyConnectN>(sectionName, entrys, edsInfoAssembly, edsInfoParams, "ProxyConnect");
            if (!rProxyConnect.Result) return MyResult<ConnectionManager>.Failure(rProxyConnect.ErrorMessage);
            connectionManager.ProxyConnectList = rProxyConnect.ReturnValue;

            var rProxiedConnect = GetConnectionManagerConnection<ProxiedConnectN>(sectionName, entrys, edsInfoAssembly, edsInfoParams, "ProxiedConnect");
            if (!rProxiedConnect.Result) return MyResult<ConnectionManager>.Failure(rProxiedConnect.ErrorMessage);
            connectionManager.ProxiedConnectList = rProxiedConnect.ReturnValue;

            var rConnectivityTestConnect = GetConnectionManagerConnection<ConnectivityTestConnect1>(sectionName, entrys, edsInfoAssembly, edsInfoParams, "ConnectivityTestConnect");
            if (!rConnectivityTestConnect.Result) return MyResult<ConnectionManager>.Failure(rConnectivityTestConnect.ErrorMessage);
            var listConnectivityTestConnect1 = rConnectivityTestConnect.ReturnValue;
            // Only one connectivity test connection is kept: the first parsed entry, and only if
            // its number is 1. Any other entries from that call are dropped, and when the first
            // entry is numbered 2 or higher the property stays unset.
            if (listConnectivityTestConnect1.Any() && listConnectivityTestConnect1[0].Number == 1) connectionManager.ConnectivityTestConnect1 = listConnectivityTestConnect1[0];

            // PITNS
            key = "PITNS";
            // Each optional key is checked with Contains before it is read. An absent key
            // therefore leaves the property at its default instead of trying to convert an empty
            // string.
            if (entrys.Contains(key))
            {
                var rPITNS = EdsConvert.ToEdsYesNo(_edsIni.ReadString(sectionName, key, string.Empty));
                if (!rPITNS.Result) return MyResult<ConnectionManager>.Failure("[" + sectionName + "] - " + key + " - " + rPITNS.ErrorMessage);
                connectionManager.PITNS = rPITNS.ReturnValue;
            }

            // PITNS_usec
            key = "PITNS_usec";
            if (entrys.Contains(key))
            {
                // PITNS_usec is converted with the same yes/no converter as PITNS.
                var rPITNSusec = EdsConvert.ToEdsYesNo(_edsIni.ReadString(sectionName, key, string.Empty));
                if (!rPITNSusec.Result) return MyResult<ConnectionManager>.Failure("[" + sectionName + "] - " + key + " - " + rPITNSusec.ErrorMessage);
                connectionManager.PITNSusec = rPITNSusec.ReturnValue;
            }

            // MaxConnEstTime
            key = "MaxConnEstTime";
            if (entrys.Contains(key))
            {
                // MaxConnEstTime is accepted only within the range 0 through 65535.
                var rMaxConnEstTime = EdsConvert.ToEdsUint(_edsIni.ReadString(sectionName, key, string.Empty), 0, ushort.MaxValue);
                if (!rMaxConnEstTime.Result) return MyResult<ConnectionManager>.Failure("[" + sectionName + "] - " + key + " - " + rMaxConnEstTime.ErrorMessage);
                connectionManager.MaxConnEstTime = rMaxConnEstTime.ReturnValue;
            }

            return MyResult<ConnectionManager>.OK(connectionManager);
        }

        #region Params

        /// <summary>
        /// Appends one ParamN to the caller's parameterList for each ParamN key found in the given
        /// section's key list, together with any matching EnumN and FixedN entries. Entries are
        /// appended as they are parsed. If a later entry fails, the ParamN objects already added
        /// stay in the caller's list while the method returns Failure.
        /// </summary>
        private static MyResult GetParametersParam(string section, IList<string> entrys, List<IParamNBase> parameterList)
        {
            // The same prefix match as for ports, here on "Param". For example, "Param5" yields
            // "5" and is later reread as "Param5". Leading zeros collapse in the same way, and
            // digit strings beyond the uint range throw an OverflowException.
            var paramList = entrys
            .Where
            (
                x =>
                {
                    var m = Regex.Match(x, "^Param([\\d]+)");
                    return m.Success && m.Groups.Count == 2;
                }
            )
            .Select(y => Regex.Match(y, "^Param([\\d]+)").Groups[1].Value)
            .ToList();

            string key = null;
            foreach (var paramId in paramList)
            {
                var numberId = uint.Parse(paramId);
                key = string.Format("Param{0}", numberId);
                var fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, key, string.Empty));
                // Fields 0 through 11 are required. Fields 12 through 23 are optional and are read
                // only when the list is long enough, so the later blocks test Count before
                // indexing.
                if (fieldList.Count < 12) return MyResult.Failure("[" + section + "] - " + key + " - This required field size is less than 12.");

                var paramN = new ParamN(numberId);

                // Reserved
                var rReserved = EdsConvert.ToEdsUsint(fieldList[0], 0, byte.MaxValue);
                // An unparsable Reserved field does not fail the entry. It silently becomes 0,
                // unlike every other field here.
                if (rReserved.Result) paramN.Reserved = rReserved.ReturnValue;
                else paramN.Reserved = 0x0;

                // LinkPathSize
                if (!string.IsNullOrWhiteSpace(fieldList[1]))
                {
                    rReserved = EdsConvert.ToEdsUsint(fieldList[1], 0, byte.MaxValue);
                    if (!rReserved.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rReserved.ErrorMessage);
                    paramN.LinkPathSize = rReserved.ReturnValue;
                }

                // LinkPath
                if (!string.IsNullOrWhiteSpace(fieldList[2]))
                {
                    // The link path text is passed through the packed-to-padded EPATH converter
                    // before it is stored, so LinkPath holds the converter's output rather than
                    // the text as it appears in the file.
                    var rLinkPath = EdsConvert.ConvertPackedToPaddedEPATH(fieldList[2]);
                    if (!rLinkPath.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rLinkPath.ErrorMessage);
                    paramN.LinkPath = rLinkPath.ReturnValue;
                }

                // Descriptor
                if (string.IsNullOrWhiteSpace(fieldList[3])) paramN.Descriptor = 0x0;
                else
                {
                    var rDescriptor = EdsConvert.ToEdsWord(fieldList[3], 0x0, ushort.MaxValue);
                    if (!rDescriptor.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rDescriptor.ErrorMessage);
                    paramN.Descriptor = rDescriptor.ReturnValue;
                }

                // DataType
                if (string.IsNullOrWhiteSpace(fieldList[4])) paramN.DataType = 0x0;
                else
                {
                    rReserved = EdsConvert.ToEdsUsint(fieldList[4], 0, byte.MaxValue);
                    if (!rReserved.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rReserved.ErrorMessage);
                    // The byte read from the file is cast directly to the DataType enum. A number
                    // with no named member is still stored, as an unnamed enum value.
                    paramN.DataType = (DataType)rReserved.ReturnValue;
                }

                // DataSize
                var rDataSize = EdsConvert.ToDataTypeSize(fieldList[5], paramN.DataType);
                if (!rDataSize.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rDataSize.ErrorMessage);
                paramN.DataSize = rDataSize.ReturnValue;

                // ParameterName
                var rName = EdsConvert.ToEdsString(fieldList[6]);
                if (!rName.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rName.ErrorMessage);
                paramN.ParameterName = rName.ReturnValue;

                // UnitsString
                var rUnits = EdsConvert.ToEdsString(fieldList[7]);
                if (!rUnits.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rUnits.ErrorMessage);
                paramN.UnitsString = rUnits.ReturnValue;

                // HelpString
                var rHelpString = EdsConvert.ToEdsString(fieldList[8]);
                if (!rHelpString.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rHelpString.ErrorMessage);
                paramN.HelpString = rHelpString.ReturnValue;

                // MinimumValue
                paramN.MinimumValue = EdsConvert.GetMinValue(paramN.DataType, fieldList[9], out string error);
                if (!string.IsNullOrWhiteSpace(error)) return MyResult.Failure("[" + section + "] - " + key + " - " + error);

                // MaximumValue
                paramN.MaximumValue = EdsConvert.GetMaxValue(paramN.DataType, fieldList[10], out error);
                if (!string.IsNullOrWhiteSpace(error)) return MyResult.Failure("[" + section + "] - " + key + " - " + error);

                // DefaultValue
                paramN.DefaultValue = EdsConvert.GetValueInstance(paramN.DataType, fieldList[11], out error);
                if (!string.IsNullOrWhiteSpace(error)) return MyResult.Failure("[" + section + "] - " + key + " - " + error);

                // ScalingMultiplier
                if (fieldList.Count >= 13) // optional
                {
                    var field = fieldList[12];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rScalingMultiplier = EdsConvert.ToEdsUint(field, 0, UInt16.MaxValue);
                        if (!rScalingMultiplier.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rScalingMultiplier.ErrorMessage);
                        paramN.ScalingMultiplier = rScalingMultiplier.ReturnValue;
                    }
                }

                // ScalingDivisor
                if (fieldList.Count >= 14) // optional
                {
                    var field = fieldList[13];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rScalingDivisor = EdsConvert.ToEdsUint(field, 0, ushort.MaxValue);
                        if (!rScalingDivisor.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rScalingDivisor.ErrorMessage);
                        // The scaling divisor, field 13, is stored in the property named
                        // ScalingDivider.
                        paramN.ScalingDivider = rScalingDivisor.ReturnValue;
                    }
                }



                // ScalingBase
                if (fieldList.Count >= 15) // optional
                {
                    var field = fieldList[14];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rScalingBase = EdsConvert.ToEdsUint(field, 0, UInt16.MaxValue);
                        if (!rScalingBase.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rScalingBase.ErrorMessage);
                        paramN.ScalingBase = rScalingBase.ReturnValue;
                    }
                }

                // ScalingOffset
                if (fieldList.Count >= 16) // optional
                {
                    var field = fieldList[15];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        // The scaling offset is the only signed optional field, and it accepts the
                        // full int range.
                        var scalingOffset = EdsConvert.ToEdsDint(field, int.MinValue, int.MaxValue);
                        if (!scalingOffset.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + scalingOffset.ErrorMessage);
                        paramN.ScalingOffset = scalingOffset.ReturnValue;
                    }
                }
                // MultiplierLink
                if (fieldList.Count >= 17) // optional
                {
                    var field = fieldList[16];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rMultiplierLink = EdsConvert.ToEdsUint(field, 0, ushort.MaxValue);
                        if (!rMultiplierLink.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rMultiplierLink.ErrorMessage);
                        paramN.MultiplierLink = rMultiplierLink.ReturnValue;
                    }
                }

                // DivisorLink
                if (fieldList.Count >= 18) // optional
                {
                    var field = fieldList[17];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rDivisorLink = EdsConvert.ToEdsUint(field, 0, ushort.MaxValue);
                        if (!rDivisorLink.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rDivisorLink.ErrorMessage);
                        paramN.DivisorLink = rDivisorLink.ReturnValue;
                    }
                }

                // BaseLink
                if (fieldList.Count >= 19) // optional
                {
                    var field = fieldList[18];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var baseLink = EdsConvert.ToEdsUint(field, 0, ushort.MaxValue);
                        if (!baseLink.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + baseLink.ErrorMessage);
                        paramN.BaseLink = baseLink.ReturnValue;
                    }
                }

                // OffsetLink
                if (fieldList.Count >= 20) // optional
                {
                    var field = fieldList[19];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rOffsetLink = EdsConvert.ToEdsUint(field, 0, ushort.MaxValue);
                        if (!rOffsetLink.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rOffsetLink.ErrorMessage);
                        paramN.OffsetLink = rOffsetLink.ReturnValue;
                    }
                }

                // DisplayStyle
                if (fieldList.Count >= 21) // optional
                {
                    var field = fieldList[20];
                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        var rDisplayStyle = EdsConvert.ToEdsUsint(field, 0, byte.MaxValue);
                        if (!rDisplayStyle.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rDisplayStyle.ErrorMessage);
                        // The display style field, field 20, is stored in DecimalPrecision,
                        // limited to the range 0 through 255.
                        paramN.DecimalPrecision = rDisplayStyle.ReturnValue;
                    }
                }

                // InternationalParameterName
                if (fieldList.Count >= 22) // optional
                {
                    var field = fieldList[21];
                    paramN.InternationalParameterName = field;
                }

                // InternationalUnitsString
                if (fieldList.Count >= 23) // optional
                {
                    var field = fieldList[22];
                    paramN.InternationalEngineeringUnits = field;
                }

                // InternationalHelpString
                if (fieldList.Count >= 24) // optional
                {
                    var field = fieldList[23];
                    paramN.InternationalHelpString = field;
                }

                #region EnumN

                // key is reused here for the matching EnumN entry. Any error reported from this
                // point on names EnumN rather than ParamN.
                key = string.Format("Enum{0}", numberId);
                if (entrys.Contains(key))
                {
                    // fieldList is overwritten with the enum fields, so nothing after this point
                    // may read the parameter's own fields.
                    fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, key, string.Empty));
                    if (fieldList.Count < 2) return MyResult.Failure("[" + section + "] - " + key + " - This required field size is less than 2.");
                    // Enum fields come in value/text pairs, so the count must be even. For
                    // example, "0,"Off",1,"On"" gives four fields and two Enum items, while five
                    // fields are rejected.
                    if (fieldList.Count % 2 != 0) return MyResult.Failure("[" + section + "] - " + key + " - The field size doesn't match.");

                    var enumN = new EnumN();
                    for (int i = 0; i < fieldList.Count; i += 2)
                    {
                        var number = fieldList[i];
                        var content = fieldList[i + 1];

                        var @enum = new Enum();

                        // EnumValue
                        var rNumber = EdsConvert.ToEdsLint(number, long.MinValue, long.MaxValue);
                        if (!rNumber.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rNumber.ErrorMessage);
                        @enum.Number = rNumber.ReturnValue;

                        // EnumText
                        var rContent = EdsConvert.ToEdsString(content);
                        if (!rContent.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rContent.ErrorMessage);
                        @enum.Content = rContent.ReturnValue;

                        enumN.EnumList.Add(@enum);
                    }
                    // The EnumN is attached only after every pair has converted. A single bad pair
                    // fails the whole parameter.
                    paramN.EnumN = enumN;
                }

                #endregion EnumN

                #region FixedN

                // FixedN entries follow the same pairing as EnumN, but each pair is a bit index
                // from 0 to 255 and a boolean value. For example, "0,TRUE,3,FALSE" gives two Fixed
                // items.
                key = string.Format("Fixed{0}", numberId);
                if (entrys.Contains(key))
                {
                    fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, key, string.Empty));
                    if (fieldList.Count < 2) return MyResult.Failure("[" + section + "] - " + key + " - This required field size is less than 2.");
                    if (fieldList.Count % 2 != 0) return MyResult.Failure("[" + section + "] - " + key + " - The field size doesn't match.");

                    var fixedN = new FixedN();
                    for (int i = 0; i < fieldList.Count; i += 2)
                    {
                        var bitData = fieldList[i];
                        var bitValue = fieldList[i + 1];

                        var @fixed = new Fixed();

                        // BitIndex
                        var rBitIndex = EdsConvert.ToEdsUsint(bitData, byte.MinValue, byte.MaxValue);
                        if (!rBitIndex.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rBitIndex.ErrorMessage);
                        @fixed.BitNumber = rBitIndex.ReturnValue;

                        // BitValue
                        var rEdsBoolValue = EdsConvert.ToEdsBool(bitValue);
                        if (!rEdsBoolValue.Result) return MyResult.Failure("[" + section + "] - " + key + " - " + rEdsBoolValue.ErrorMessage);
                        @fixed.Value = rEdsBoolValue.ReturnValue;

                        fixedN.FixedList.Add(@fixed);
                    }
                    paramN.FixedN = fixedN;
                }

                #endregion FixedN

                // The parameter is added only after its optional EnumN and FixedN entries have
                // been parsed without error.
                parameterList.Add(paramN);
            }
            return MyResult.OK();
        }
        #endregion Params
    }
}
