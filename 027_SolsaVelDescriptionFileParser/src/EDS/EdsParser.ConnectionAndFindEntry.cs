/*
 * Turns numbered connection keys of an EDS-style INI section into typed connection objects, and
 * resolves textual references such as a keyword followed by digits to entries parsed earlier.
 * GetConnectionManagerConnection picks connection keys from the key list through a
 * ConnectionBuildContext, reads each value from the shared _edsIni reader, and fills one object
 * field by field, stopping at the first field that fails. The Find*Entry helpers all follow one
 * scheme: reject a null list, match the name against an anchored keyword-plus-digits pattern,
 * convert the digits, then return the first list element of the wanted concrete type with that
 * number. Format and lookup problems come back as MyResult failures carrying a message.
 */
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure.EDS;
using SolsaVel.Define;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        /// Builds one T per matching key. For each of fields 2 to 14, a ProxyConnectN whose field
        /// is a module marker only gets the matching IsModule flag; otherwise the field is parsed
        /// and stored. The first failure returns at once, and connections already built in this
        /// call are dropped.
        /// </summary>
        private static MyResult<List<T>> GetConnectionManagerConnection<T>(string section, IList<string> entrys, IAssembly edsInfoAssembly, IParams edsInfoParams, string connectEntryName) where T : ConnectionNBase, new()
        {
            // The context holds the section, key prefix, params and assembly, so its parse helpers
            // can resolve references and name the section and entry in their messages without
            // extra arguments.
            var context = new ConnectionBuildContext<T>();
            context.connectEntryName = connectEntryName;
            context.edsInfoParams = edsInfoParams;
            context.section = section;
            context.edsInfoAssembly = edsInfoAssembly;

            List<T> connectionList = new List<T>();
            // Keeps only keys the context accepts as connection entries and maps each to its
            // number text; connections are produced in the order of the incoming key list.
            List<string> entryNumberList = entrys.Where(context.IsConnectionEntryName).Select(context.ConnectionEntryNumberText).ToList();

            string entry = null;
            // context.entry is reset here and updated on every pass, so messages built inside the
            // context always name the entry currently being parsed.
            context.entry = entry;
            foreach (var strNo in entryNumberList)
            {
                // The key that is read is rebuilt from the prefix and the parsed number, not taken
                // from the original key text.
                var number = uint.Parse(strNo);
                entry = $"{connectEntryName}{number}";
                context.entry = entry;

                // A missing key reads as an empty string, and that value is then split by
                // GetFieldList.
                IReadOnlyList<string> fieldList = _edsIni.ReadString(section, entry, string.Empty).GetFieldList();
                // All 15 positional fields (indexes 0 to 14) are required; a shorter list fails
                // the whole call, and any fields after index 14 are ignored.
                if (fieldList.Count < 15)
                {
                    return MyResult<List<T>>.Failure($"[{section}] - {entry} - This required field size is less than 15.");
                }

                // Field 0 is a DWORD holding trigger and transport; its conversion error is
                // prefixed with section and entry.
                MyResult<uint> convertResult = fieldList[0].ToEdsDword();
                if (!convertResult.Result)
                {
                    return MyResult<List<T>>.Failure($"[{section}] - {entry} - {convertResult.ErrorMessage}");
                }

                // Number and TriggerAndTransport are set at construction; every other property is
                // filled by the steps below.
                T connection = new T
                {
                    Number = number,
                    TriggerAndTransport = convertResult.ReturnValue
                };

                string field;
                // Field 1 is the connection-parameters DWORD; convertResult is reused from field
                // 0.
                convertResult = fieldList[1].ToEdsDword();
                if (!convertResult.Result)
                {
                    return MyResult<List<T>>.Failure($"[{section}] - {entry} - {convertResult.ErrorMessage}");
                }
                connection.ConnectionParameters = convertResult.ReturnValue;

                // The as-cast gives null for any other T, so module markers are honoured only for
                // proxy connections; for other types such a field goes to the normal parser like
                // any value.
                ProxyConnectN proxyConnectN = connection as ProxyConnectN;
                field = fieldList[2].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleOtoTRPI = true;
                }
                else
                {
                    // RPI helpers return a pair: Item1 is the resolved value and Item2 the field
                    // form. The helper's message is passed on unchanged, since the context already
                    // knows section and entry.
                    var refResult = context.ParseRpiContext(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.OtoTRPI = refResult.ReturnValue.Item1;
                    connection.OtoTRPIField = refResult.ReturnValue.Item2;
                }

                // Field 3, originator-to-target size, uses the same size helper as fields 6, 8 and
                // 10.
                field = fieldList[3].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleOtoTSize = true;
                }
                else
                {
                    var refResult = context.ParseSizeContext(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.OtoTSize = refResult.ReturnValue.Item1;
                    connection.OtoTSizeField = refResult.ReturnValue.Item2;
                }

                // Fields 4, 7, 9 and 11 are format fields and go through ResolveConnection rather
                // than a numeric parser.
                field = fieldList[4].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleOtoTFormat = true;
                }
                else
                {
                    var refResult = context.ResolveConnection(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.OtoTFormat = refResult.ReturnValue.Item1;
                    connection.OtoTFormatField = refResult.ReturnValue.Item2;
                }

                // Fields 5 to 7 repeat the RPI, size and format pattern of fields 2 to 4 for the
                // target-to-originator direction.
                field = fieldList[5].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleTtoORPI = true;
                }
                else
                {
                    var refResult = context.ParseRpiContext(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.TtoORPI = refResult.ReturnValue.Item1;
                    connection.TtoORPIField = refResult.ReturnValue.Item2;
                }

                field = fieldList[6].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleTtoOSize = true;
                }
                else
                {
                    var refResult = context.ParseSizeContext(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.TtoOSize = refResult.ReturnValue.Item1;
                    connection.TtoOSizeField = refResult.ReturnValue.Item2;
                }

                field = fieldList[7].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleTtoOFormat = true;
                }
                else
                {
                    var refResult = context.ResolveConnection(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.TtoOFormat = refResult.ReturnValue.Item1;
                    connection.TtoOFormatField = refResult.ReturnValue.Item2;
                }

                // Fields 8 to 11 alternate size and format, first for the proxy configuration and
                // then for the target configuration.
                field = fieldList[8].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleProxyConfigSize = true;
                }
                else
                {
                    var refResult = context.ParseSizeContext(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.ProxyConfigSize = refResult.ReturnValue.Item1;
                    connection.ProxyConfigSizeField = refResult.ReturnValue.Item2;
                }

                field = fieldList[9].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleProxyConfigFormat = true;
                }
                else
                {
                    var refResult = context.ResolveConnection(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.ProxyConfigFormat = refResult.ReturnValue.Item1;
                    connection.ProxyConfigFormatField = refResult.ReturnValue.Item2;
                }

                field = fieldList[10].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleTargetConfigSize = true;
                }
                else
                {
                    var refResult = context.ParseSizeContext(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.TargetConfigSize = refResult.ReturnValue.Item1;
                    connection.TargetConfigSizeField = refResult.ReturnValue.Item2;
                }

                field = fieldList[11].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleTargetConfigFormat = true;
                }
                else
                {
                    var refResult = context.ResolveConnection(field);
                    if (!refResult.Result)
                    {
                        return MyResult<List<T>>.Failure(refResult.ErrorMessage);
                    }
                    connection.TargetConfigFormat = refResult.ReturnValue.Item1;
                    connection.TargetConfigFormatField = refResult.ReturnValue.Item2;
                }

                // Fields 12 and 13 are EDS strings; unlike the context helpers, their errors are
                // prefixed here with section and entry.
                field = fieldList[12].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleConnectionNameString = true;
                }
                else
                {
                    var stringResult = field.ToEdsString();
                    if (!stringResult.Result)
                    {
                        return MyResult<List<T>>.Failure($"[{section}] - {entry} - {stringResult.ErrorMessage}");
                    }
                    connection.ConnectionNameString = stringResult.ReturnValue;
                }

                field = fieldList[13].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModuleHelpString = true;
                }
                else
                {
                    var stringResult = field.ToEdsString();
                    if (!stringResult.Result)
                    {
                        return MyResult<List<T>>.Failure($"[{section}] - {entry} - {stringResult.ErrorMessage}");
                    }
                    connection.HelpString = stringResult.ReturnValue;
                }

                // Field 14 is the connection path, converted as an EPATH.
                field = fieldList[14].Trim();
                if (proxyConnectN != null && field.IsModule())
                {
                    proxyConnectN.IsModulePath = true;
                }
                else
                {
                    var ePathResult = field.ToEdsEpath();
                    if (!ePathResult.Result)
                    {
                        return MyResult<List<T>>.Failure($"[{section}] - {entry} - {ePathResult.ErrorMessage}");
                    }
                    connection.Path = ePathResult.ReturnValue;
                }

                // A connection is added only after all 15 fields have been handled without error.
                connectionList.Add(connection);
            }
            // If no key matched the connection prefix, this returns success with an empty list.
            return MyResult<List<T>>.OK(connectionList);
        }

        #region Class Structure

        /// <summary>
        /// Resolves an assembly reference by name. For example, if the keyword for assemType were
        /// "Assem", then "Assem12" looks up number 12, while "Assem" or "Assem12x" fail as wrong
        /// format. A null list fails at once; an empty list fails later as not referenced.
        /// </summary>
        private static MyResult<AssemNBase> FindAssemEntry(string entryName, AssemType assemType, List<AssemNBase> assemList)
        {
            if (assemList == null)
            {
                return MyResult<AssemNBase>.Failure($"Not any Assem entry.");
            }

            string entryPrimaryKey = assemType.GetPrimaryKeyword();
            // The keyword is inserted into the pattern as is, and the ^ and $ anchors force the
            // whole name to be keyword plus digits only.
            string pattern = $"^{entryPrimaryKey}" + @"([\d]+)$";
            Match match = Regex.Match(entryName, pattern);
            if (!match.Success || match.Groups.Count != 2)
            {
                return MyResult<AssemNBase>.Failure($"Format is wrong.");
            }

            // The captured digits are converted with ToEdsUdint; its error message is returned
            // without a prefix.
            MyResult<uint> convertResult = match.Groups[1].Value.ToEdsUdint(1);
            if (!convertResult.Result)
            {
                return MyResult<AssemNBase>.Failure(convertResult.ErrorMessage);
            }
            uint number = convertResult.ReturnValue;

            AssemNBase entryAssem = null;
            // The type test matters because one list holds several assembly kinds that may share a
            // number. With duplicates the first element wins, and a type missing from the switch
            // leaves null and fails below.
            switch (assemType)
            {
                case AssemType.Assem:
                    entryAssem = assemList.FirstOrDefault(x => x is AssemN && x.Number == number);
                    break;
                case AssemType.AssemExa:
                    entryAssem = assemList.FirstOrDefault(x => x is AssemExaN && x.Number == number);
                    break;
                case AssemType.ProxyAssem:
                    entryAssem = assemList.FirstOrDefault(x => x is ProxyAssemN && x.Number == number);
                    break;
                case AssemType.ProxyAssemExa:
                    entryAssem = assemList.FirstOrDefault(x => x is ProxyAssemExaN && x.Number == number);
                    break;
                case AssemType.ProxiedAssem:
                    entryAssem = assemList.FirstOrDefault(x => x is ProxiedAssemN && x.Number == number);
                    break;
                case AssemType.ProxiedAssemExa:
                    entryAssem = assemList.FirstOrDefault(x => x is ProxiedAssemExaN && x.Number == number);
                    break;
            }

            if (entryAssem == null)
            {
                return MyResult<AssemNBase>.Failure($"Cannot be referenced.");
            }

            return MyResult<AssemNBase>.OK(entryAssem);
        }

        /// <summary>
        /// Same scheme as FindAssemEntry, filtered to VariantN or VariantExaN by variantType.
        /// </summary>
        private static MyResult<VariantNBase> FindVariantEntry(string entryName, VariantType variantType, List<VariantNBase> variantList)
        {
            if (variantList == null)
            {
                return MyResult<VariantNBase>.Failure($"Not any Variant entry.");
            }

            string entryPrimaryKey = variantType.GetPrimaryKeyword();
            string pattern = $"^{entryPrimaryKey}" + @"([\d]+)$";
            Match match = Regex.Match(entryName, pattern);
            if (!match.Success || match.Groups.Count != 2)
            {
                return MyResult<VariantNBase>.Failure($"Format is wrong.");
            }

            MyResult<uint> convertResult = match.Groups[1].Value.ToEdsUdint(1);
            if (!convertResult.Result)
            {
                return MyResult<VariantNBase>.Failure(convertResult.ErrorMessage);
            }
            uint number = convertResult.ReturnValue;

            VariantNBase entryVariant = null;
            // A variant type other than the two cases leaves entryVariant null, so it is reported
            // as not referenced.
            switch (variantType)
            {
                case VariantType.VariantN:
                    entryVariant = variantList.FirstOrDefault(x => x is VariantN && x.Number == number);
                    break;
                case VariantType.VariantExaN:
                    entryVariant = variantList.FirstOrDefault(x => x is VariantExaN && x.Number == number);
                    break;
            }

            if (entryVariant == null)
            {
                return MyResult<VariantNBase>.Failure($"Cannot be referenced.");
            }

            return MyResult<VariantNBase>.OK(entryVariant);
        }

        /// <summary>
        /// Resolves a parameter reference against edsInfoParams.ParameterList. The null-conditional
        /// read makes a null params object and a null list fail with the same message.
        /// </summary>
        private static MyResult<IParamNBase> FindParamEntry(string entryName, ParamType paramType, IParams edsInfoParams, bool isIgnoreParamString = false)
        {
            var paramList = edsInfoParams?.ParameterList;
            if (paramList == null)
            {
                return MyResult<IParamNBase>.Failure($"Not any Param entry.");
            }

            string entryPrimaryKey = paramType.GetPrimaryKeyword();
            // Replace removes every "Param" substring from the keyword, so a keyword such as
            // "ProxyParam" would become "Proxy" and accept names like "Proxy4".
            if (isIgnoreParamString)
            {
                entryPrimaryKey = entryPrimaryKey.Replace("Param", string.Empty);
            }
            string pattern = $"^{entryPrimaryKey}" + @"([\d]+)$";
            Match match = Regex.Match(entryName, pattern);
            if (!match.Success || match.Groups.Count != 2)
            {
                return MyResult<IParamNBase>.Failure($"Format is wrong.");
            }

            MyResult<uint> convertResult = match.Groups[1].Value.ToEdsUdint(1);
            if (!convertResult.Result)
            {
                return MyResult<IParamNBase>.Failure(convertResult.ErrorMessage);
            }
            uint number = convertResult.ReturnValue;

            IParamNBase entryParam = null;
            // Only ParamN, ProxyParamN and ProxiedParamN are searched; each filters by concrete
            // type and number and takes the first match.
            switch (paramType)
            {
                case ParamType.ParamN:
                    entryParam = paramList.FirstOrDefault(x => x is ParamN && x.Number == number);
                    break;
                case ParamType.ProxyParamN:
                    entryParam = paramList.FirstOrDefault(x => x is ProxyParamN && x.Number == number);
                    break;
                case ParamType.ProxiedParamN:
                    entryParam = paramList.FirstOrDefault(x => x is ProxiedParamN && x.Number == number);
                    break;
                // The constructed and device parameter types do no lookup, so a well-formed name
                // of these kinds always ends in "Cannot be referenced".
                case ParamType.ProxyConstructedParamN:
                    break;
                case ParamType.ProxiedConstructedParamN:
                    break;
                case ParamType.DeviceParam:
                    break;
            }

            if (entryParam == null)
            {
                return MyResult<IParamNBase>.Failure($"Cannot be referenced.");
            }

            return MyResult<IParamNBase>.OK(entryParam);
        }

        /// <summary>
        /// Resolves a BitStringVariant reference; the prefix is a fixed literal instead of a type
        /// keyword, and no type filter is needed because the list holds only BitStringVariantN.
        /// </summary>
        private static MyResult<BitStringVariantN> FindBitStringVariantEntry(string entryName, List<BitStringVariantN> bitStringVariantList)
        {
            if (bitStringVariantList == null)
            {
                return MyResult<BitStringVariantN>.Failure($"Not any BitStringVariant entry.");
            }

            string pattern = $"^BitStringVariant" + @"([\d]+)$";
            Match match = Regex.Match(entryName, pattern);
            if (!match.Success || match.Groups.Count != 2)
            {
                return MyResult<BitStringVariantN>.Failure($"Format is wrong.");
            }

            MyResult<uint> convertResult = match.Groups[1].Value.ToEdsUdint(1);
            if (!convertResult.Result)
            {
                return MyResult<BitStringVariantN>.Failure(convertResult.ErrorMessage);
            }
            uint number = convertResult.ReturnValue;

            // Matches on number alone; with duplicate numbers the first element in list order is
            // returned.
            var entryBitStringVariant = bitStringVariantList.FirstOrDefault(x => x.Number == number);
            if (entryBitStringVariant == null)
            {
                return MyResult<BitStringVariantN>.Failure($"Cannot be referenced.");
            }

            return MyResult<BitStringVariantN>.OK(entryBitStringVariant);
        }
        #endregion
    }
}
