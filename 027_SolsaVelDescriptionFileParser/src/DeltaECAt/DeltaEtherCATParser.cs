/*
 * Turns an XML description of EtherCAT masters into an IObledexEtherCAT object graph, and reports
 * problems through MyResult values rather than exceptions. Parse loads the file and builds the
 * named common restrictions. It then builds each master, whose restrictions are keyed by firmware
 * Version and may build on a common restriction or on a lower version. A restriction combines
 * cycle-time info, named device groups of slave devices, and a number restriction whose group
 * names must match those device groups. Slave settings come inline, from a base restriction, or
 * from an external file whose parse result is cached per full path under a lock, because devices
 * of one restriction are parsed in parallel.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Collections;

using SolsaVel.Common.Utility;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;


using ObledexEtherCAT_Library;
using ModuleType = ObledexEtherCAT_Library.ModuleType;
using NameType = ObledexEtherCAT_Library.NameType;
using SolsaVel.DescriptionFile.Structure.ObledexECAT;
using SolsaVel.DescriptionFile.Structure.ESI;


using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using System;
using SolsaVel.DescriptionFile.Parser.ESI;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace SolsaVel.DescriptionFile.Parser.DeltaECAt
{
    /// <summary>
    /// Each instance is bound to the file path given to its constructor and owns its own cache, so
    /// reference files parsed by one instance are not reused by another. The loading check, hex
    /// parsing and cycle detection are static and need no instance.
    /// </summary>
    public class DeltaEtherCATParser
    {
        /// <summary>
        /// Path of the main XML file. Its directory is the root against which Parse and ParseDevice
        /// resolve relative external-reference paths.
        /// </summary>
        readonly string filePath;
        /// <summary>
        /// Stores the path without checking it. Parse is where a missing file is reported.
        /// </summary>
        public DeltaEtherCATParser(string filePath)
        {
            this.filePath = filePath;
            // The cache is created per instance, so cached reference-file results live only as
            // long as this parser.
            TemporaryData = new DeltaEtherCATParserTemporaryData();
        }

        DeltaEtherCATParserTemporaryData TemporaryData { get; }

        /// <summary>
        /// Per-parser cache holder. ParseReferenceSettingResultByPath is read and written by
        /// ParseReferenceSetting while referenceSettingLock is held.
        /// </summary>
        internal class DeltaEtherCATParserTemporaryData
        {
            public DeltaEtherCATParserTemporaryData()
            {
                ParseDeviceResultByPath = new Dictionary<string, MyResult<ISlaveDevice>>();
                // For a ConcurrentDictionary, concurrencyLevel is the estimated number of threads
                // updating it at once, so an 8-core machine gives 16. The capacity of 10 is only
                // the starting size and grows as reference files are added.
                var concurrencyLevel = Environment.ProcessorCount * 2;
                var capacity = 10;
                // Keyed by the full path of a reference file. Each value is the whole parse result
                // for that file, failures included, so a file that failed once keeps returning
                // that failure for this parser.
                ParseReferenceSettingResultByPath = new ConcurrentDictionary<string, MyResult<Dictionary<uint,IDeviceCustomizedSetting>>>(concurrencyLevel, capacity);
            }
            public Dictionary<string, MyResult<ISlaveDevice>> ParseDeviceResultByPath { get;  }
            public ConcurrentDictionary<string, MyResult<Dictionary<uint, IDeviceCustomizedSetting>>> ParseReferenceSettingResultByPath { get; }
        }

        /// <summary>
        /// Loads the XML through ObledexEtherCATXmlHandler and returns the deserialized root, or a
        /// failure carrying the loader's message. After a successful load it walks every
        /// external-reference path found in common restrictions and in firmware-version
        /// restrictions, and resolves each against the file's directory. The resolved paths are not
        /// returned, and the result is OK whenever the load itself succeeded.
        /// </summary>
        public static MyResult<ObledexEtherCAT_Library.ObledexEtherCAT> CheckDeltaEtherCATXmlFileAndGetDeltaEtherCAT(string filePath)
        {
            var loadResult = ObledexEtherCATXmlHandler.GetObledexEtherCAT(filePath);
            if (!loadResult.Result)
            {
                return MyResult<ObledexEtherCAT_Library.ObledexEtherCAT>.Failure(loadResult.ErrorMessage);
            }

            // Directory of the main file. Relative reference paths in both loops are combined with
            // it; for example, root C:\cfg and path ref\a.xml give C:\cfg\ref\a.xml.
            var root = Path.GetDirectoryName(filePath);

            // The LINQ chain is lazy, so exceptions from a null CommonRestrictions array, a group
            // with a null Device array, or an invalid path are all raised inside this try. They
            // are only logged, and the rest of this loop's paths are then not visited.
            try
            {
                // Common restrictions without a Group are filtered out before their groups are
                // flattened into file names by GetReferenceFileNames.
                foreach (var path in loadResult.ReturnValue.CommonRestrictions
                         .Where(common => common.Group != null).SelectMany(common => common.Group.SelectMany(GetReferenceFileNames)))
                {
                    if (Path.IsPathRooted(path))
                    {
                        Path.GetFullPath(path);
                    }
                    else
                    {
                        Path.GetFullPath(
                            Path.Combine(root, path));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(e.Message);
            }

            // A separate try lets a failure in the common-restriction loop leave the
            // firmware-version loop still running.
            try
            {
                // Masters without RestrictionByFWVer, and restrictions without Group, are skipped.
                // A null Master array throws here and is logged like the other errors.
                foreach (var path in loadResult.ReturnValue.Master.Where(master => master.RestrictionByFWVer != null).SelectMany(
                             master => master.RestrictionByFWVer.Where(restriction => restriction.Group != null)
                                 .SelectMany(restriction => restriction.Group.SelectMany(GetReferenceFileNames))))
                {
                    if (Path.IsPathRooted(path))
                    {
                        Path.GetFullPath(path);
                    }
                    else
                    {
                        Path.GetFullPath(
                            Path.Combine(root, path));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug(e.Message);
            }

            return MyResult<ObledexEtherCAT_Library.ObledexEtherCAT>.OK(loadResult.ReturnValue);
        }

        /// <summary>
        /// Static entry point that creates a parser for filePath and returns its Parse result
        /// unchanged.
        /// </summary>
        public static MyResult<IObledexEtherCAT> GetDeltaEtherCAT(string filePath)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            var parser = new DeltaEtherCATParser(filePath);
            stopWatch.Stop();
            // A fresh instance is used on every call, so the reference-setting cache starts empty
            // each time.
            var parseResult = parser.Parse();
            var GeParserTimeInSeconds = stopWatch.Elapsed;
            return parseResult;
        }

        /// <summary>
        /// Guards ParseReferenceSetting, so that parallel device parsing reads and fills the
        /// reference cache one caller at a time, and that method parses a given path at most once
        /// per parser.
        /// </summary>
        readonly object referenceSettingLock = new object();

        /// <summary>
        /// Treats currentBasePair as a map from a version name to the name it is based on, and
        /// reports whether following those links ever comes back to a name already on the path. For
        /// each chain it runs two pointers from the same start, one moving one link per step and
        /// the other two. A meeting means a loop, and loopedVersion is then the meeting name;
        /// otherwise loopedVersion stays empty.
        /// </summary>
        public static bool HasCycle(Dictionary<string, string> currentBasePair, out string loopedVersion)
        {
            // Names still to examine. Every entry is a key, so indexing currentBasePair with one
            // of them always finds a value.
            var unvisitedVersionName = currentBasePair.Keys.ToList();
            loopedVersion = string.Empty;
            // Example {B→A, A→B}: starting at B, one pointer moves to A and the other to B via A.
            // On the next step both reach B, so the method returns true with loopedVersion "B". A
            // self-link {A→A} is found on the first step.
            while (unvisitedVersionName.Any())
            {
                var headVersionName = unvisitedVersionName[0];
                var slowPointerVersionName = unvisitedVersionName[0];
                //fast pointer is 2 times faster than slow pointer.
                while (unvisitedVersionName.Contains(headVersionName) &&
                       unvisitedVersionName.Contains(slowPointerVersionName) &&
                       unvisitedVersionName.Contains(currentBasePair[slowPointerVersionName]))
                {
                    if (currentBasePair.ContainsKey(headVersionName))
                    {
                        // headVersionName advances one link per iteration.
                        headVersionName = currentBasePair[headVersionName];
                    }
                    if (currentBasePair.ContainsKey(slowPointerVersionName))
                    {
                        // Each of the two steps is guarded, so at a name with no base entry the
                        // pointer stays where it is instead of the indexer throwing.
                        slowPointerVersionName = currentBasePair[slowPointerVersionName];
                    }
                    if (currentBasePair.ContainsKey(slowPointerVersionName))
                    {
                        slowPointerVersionName = currentBasePair[slowPointerVersionName];
                    }

                    if (slowPointerVersionName == headVersionName)
                    {
                        loopedVersion = headVersionName;
                        return true;
                    }
                }
                // No loop was found on this chain. It is walked again from its start and every
                // name on it is removed, so later chains that join it stop at the junction.
                // Example {C→B, B→A}: C and B are removed, A is not a key, the list becomes empty
                // and the method returns false.
                headVersionName = unvisitedVersionName[0];
                while (unvisitedVersionName.Contains(headVersionName))
                {
                    unvisitedVersionName.Remove(headVersionName);
                    // The name was still unvisited, so it is a key and the lookup finds it.
                    headVersionName = currentBasePair[headVersionName];
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the object graph for filePath. It fails if the file is missing or does not load;
        /// otherwise it parses the common restrictions and then every master in document order. The
        /// first master that fails turns the whole result into a failure, while failed common
        /// restrictions are only logged and left out.
        /// </summary>
        public MyResult<IObledexEtherCAT> Parse()
        {
            if (!File.Exists(filePath))
            {
                return MyResult<IObledexEtherCAT>.Failure($"Cannot found : {filePath}");
            }

            MyResult<ObledexEtherCAT_Library.ObledexEtherCAT> MyExpress = CheckDeltaEtherCATXmlFileAndGetDeltaEtherCAT(filePath);

            if (!MyExpress.Result)
            {
                return MyResult<IObledexEtherCAT>.Failure(MyExpress.ErrorMessage);
            }

            ObledexEtherCAT_Library.ObledexEtherCAT deltaEtherCATESIDescription = MyExpress.ReturnValue;
            string root = Path.GetDirectoryName(filePath);
            // Common restrictions are parsed before any master, because firmware-version
            // restrictions can name one through BaseCommonName and look it up in this dictionary.
            Dictionary<string, IRestriction> commonRestrictionByName = ParseCommonRestriction(root, deltaEtherCATESIDescription);
            // The root object carries the Version string from the XML root element.
            IObledexEtherCAT deltaEtherCAT = new Structure.ObledexECAT.ObledexEtherCAT(deltaEtherCATESIDescription.Version);
            List<IMasterDevice> masterDevices = new List<IMasterDevice>();
            if (MyExpress.Result)
            {
                //Parse DeltaEtherCatMaster.
                foreach (var masterXmlType in MyExpress.ReturnValue.Master)
                {
                    // Every master receives the same common-restriction dictionary, but masters do
                    // not share their per-version restrictions.
                    var parseMasterDeviceResult = ParseEtherCATMaster(root, masterXmlType, commonRestrictionByName);
                    if (!parseMasterDeviceResult.Result)
                    {
                        return MyResult<IObledexEtherCAT>.Failure(parseMasterDeviceResult.ErrorMessage);
                    }
                    masterDevices.Add(parseMasterDeviceResult.ReturnValue);
                }
            }
            deltaEtherCAT.MasterDevices = masterDevices;
            return MyResult<IObledexEtherCAT>.OK(deltaEtherCAT);
        }

        /// <summary>
        /// Reads a uint written in decimal, as 0x-prefixed hex, or as #x-prefixed hex, and returns
        /// false instead of throwing on bad digits or overflow. Examples: "42" gives 42, "0x1A" and
        /// "#x1A" give 26, and " 0x1A " gives 26 after trimming. The prefix test is case-sensitive,
        /// so "0X1A" goes to the decimal branch and fails. The string must be non-null and keep at
        /// least one character after trimming, because its first character is read without a length
        /// check.
        /// </summary>
        static bool TryParseHexToUint(string hex, out uint parsed)
        {
            parsed = 0;
            hex = hex.Trim();
            // Because && binds tighter than ||, this condition reads: a sign, or a digit not
            // followed by a lowercase x. A leading sign goes to uint.TryParse, which rejects
            // negative values such as "-5".
            if (hex[0] == '+' || hex[0] == '-' || hex[0] >= '0' && (hex.Length == 1 || hex[1] != 'x') && hex[0] <= '9')
            {
                return uint.TryParse(hex, out parsed);
            }
            // Convert.ToUInt32 with base 16 accepts the 0x prefix itself. A value above
            // 0xFFFFFFFF, such as 0x100000000, raises OverflowException and becomes false.
            if (hex[0] == '0' && hex[1] == 'x')
            {
                try
                {
                    parsed = Convert.ToUInt32(hex, 16);
                   return true;
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            else if (hex[0] == '#' && hex[1] == 'x')
            {
                // The # is replaced by 0 so the same Convert.ToUInt32 call can handle it; for
                // example, "#xFF" becomes "0xFF", which is 255.
                hex = "0" + hex.Substring(1);
                try
                {
                    parsed = Convert.ToUInt32(hex, 16);
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            // Any other leading character, such as a letter or #y, is not accepted as a number.
            return false;
        }
        /// <summary>
        /// Reads a CountType choice into min and max, with -1 for a bound that is not given. If the
        /// first element is MinLenAndOptMaxLen, Items[0] is the minimum and Items[1], when present,
        /// is the maximum: [2,5] gives min 2 and max 5, while [3] gives min 3 and max -1. Any other
        /// first element makes Items[0] a lone maximum, so [4] gives min -1 and max 4. The items
        /// must be boxed ints for the casts to succeed.
        /// </summary>
        static void ParseMaxMinChoice(out int min, out int max, CountType count)
        {
            if (count.ItemsElementName[0] == ItemsChoiceType.MinLenAndOptMaxLen)
            {
                if (count.ItemsElementName.Length == 2)
                {
                    max = (int)count.Items[1];
                }
                else
                {
                    max = -1;
                }
                min = (int)count.Items[0];
            }
            else
            {
                min = -1;
                max = (int)count.Items[0];
            }
        }

        /// <summary>
        /// Builds a restriction that has no base, made of the number restriction, the cycle-time
        /// info, the device groups, and the handling mode for devices outside every group. An error
        /// in any part, including a single device, fails the whole restriction. Used for common
        /// restrictions and for firmware versions without BaseVersion.
        /// </summary>
        MyResult<IRestriction> ParseRestriction(string root,
            ObledexEtherCAT_Library.RestrictionBaseType restriction)
        {
            // Parsed first, so a failure here ends the method before any device is parsed. No base
            // is passed, so an OverwriteExistingAttributes choice always fails on this path.
            MyResult<INumberRestriction> restrictionResult = ParseNumberRestriction(restriction.NumberRestriction);
            if (!restrictionResult.Result)
            {
                return MyResult<IRestriction>.Failure(restrictionResult.ErrorMessage);
            }

            Info info;
            switch (restriction.Info.ItemElementName)
            {
                // Each cycle time must be positive. A single zero or negative entry fails the
                // restriction; for example, [1000, 0] fails even though 1000 is valid.
                case ItemChoiceType.CycleTimes:
                    var cycleTimesType = restriction.Info.Item as InfoTypeCycleTimes;
                    List<uint> temps = new List<uint>();
                    foreach (var ct in cycleTimesType.CycleTime)
                    {
                        if (ct > 0)
                            temps.Add((uint)ct);
                        else
                            return MyResult<IRestriction>.Failure("Wrong cycleTime value");
                    }
                    info = new Info(temps);
                    break;
                case ItemChoiceType.Inherit:
                    // Inherit needs a base to copy from, which this method does not have.
                    // ParseRestrictionWithBasedRestriction handles that case.
                    return MyResult<IRestriction>.Failure(
                        "The restriction should not has Inherit flag if based restriction is not specified.");
                case ItemChoiceType.Unconstrained:
                    info = new Info(true);
                    break;
                // Any other info choice gives an empty cycle-time list rather than a failure.
                default:
                    info = new Info(Enumerable.Empty<uint>());
                    break;
            }
            Dictionary<string, IEnumerable<ISlaveDevice>> groups = new Dictionary<string, IEnumerable<ISlaveDevice>>();
            if (restriction.Group != null)
            {
                foreach (var group in restriction.Group)
                {
                    var slaves = new List<ISlaveDevice>();
                    // A new bag per group keeps results of different groups apart.
                    var parseDeviceResultBag = new ConcurrentBag<MyResult<ISlaveDevice>>();
                    // Devices of one group are parsed on several threads, and their results are
                    // gathered in a ConcurrentBag. The bag's enumeration order is not the XML
                    // order, so the slave list order can differ between runs. ParseDevice can
                    // reach ParseReferenceSetting, which is why that method locks.
                    Parallel.ForEach(group.Device, device =>
                    {
                        var parseResult = ParseDevice(root, device);
                        parseDeviceResultBag.Add(parseResult);
                    });
                    // Every device is parsed before a failure is looked for, so one bad device
                    // does not stop the others from being parsed, but it still fails the
                    // restriction.
                    var parserFailedResult = parseDeviceResultBag.FirstOrDefault(x => !x.Result);
                    if (parserFailedResult != null)
                    {
                        return MyResult<IRestriction>.Failure(parserFailedResult.ErrorMessage);
                    }
                    slaves = parseDeviceResultBag.Select(x => x.ReturnValue).ToList();
                    // A second group with the same name makes Dictionary.Add throw
                    // ArgumentException out of this method.
                    groups.Add(group.Name, slaves);
                }
            }
            // Any key of NumberRestrictionsGroupByDeviceGroupName that is not a device group name
            // fails the restriction. Unlike the based variant, this test also runs when there are
            // no device groups at all.
            if (restrictionResult.ReturnValue.NumberRestrictionsGroupByDeviceGroupName.Keys.Any(x => !groups.ContainsKey(x)))
            {
                return MyResult<IRestriction>.Failure("The name of number restriction group should also defined in device group.");
            }

            // USE_FALLBACK maps to USE_FALLBACK_SETTING, and every other value maps to Exclude.
            switch (restriction.UndefinedGroup)
            {
                case ObledexEtherCAT_Library.RestrictionBaseTypeUndefinedGroup.USE_FALLBACK:
                    return MyResult<IRestriction>.OK(new Structure.ObledexECAT.Restriction(Enumerable.Empty<string>(),
                        groups, info, restrictionResult.ReturnValue, UndefinedDeviceHandlingMode.USE_FALLBACK_SETTING));
                default:
                    return MyResult<IRestriction>.OK(new Structure.ObledexECAT.Restriction(Enumerable.Empty<string>(),
                        groups, info, restrictionResult.ReturnValue, UndefinedDeviceHandlingMode.Exclude));
            }
        }
        /// <summary>
        /// Builds one master from its product code, name and per-firmware-version restrictions.
        /// Versions without BaseVersion are built first; versions with BaseVersion are then built
        /// in ascending order on top of an already built lower version. Bad version entries are
        /// logged or dropped silently instead of failing the master. Only an unreadable ProdCode,
        /// or an unreadable CANopenBuilderProdCode when one is given, returns a failure.
        /// </summary>
        MyResult<IMasterDevice> ParseEtherCATMaster(string root, ObledexEtherCAT_Library.ObledexEtherCATMaster masterInfo, Dictionary<string, IRestriction> commonRestrictionByName)
        {
            if (!TryParseHexToUint(masterInfo.ProdCode, out uint prodCode))
            {
                return MyResult<IMasterDevice>.Failure("can not parse master ProdCode, wrong format of hex.");
            }
            // CANopenBuilderProdCode is optional, but when present it must pass TryParseHexToUint
            // or the master fails.
            if (!string.IsNullOrEmpty(masterInfo.CANopenBuilderProdCode) && !TryParseHexToUint(masterInfo.CANopenBuilderProdCode, out uint CANopenBuilderProdCode))
            {
                return MyResult<IMasterDevice>.Failure("can not parse CANopen Builder's master ProdCode, wrong format of hex.");
            }

            // A master without firmware-version restrictions gets an empty version map.
            if (masterInfo.RestrictionByFWVer == null || masterInfo.RestrictionByFWVer.Length == 0)
            {
                return MyResult<IMasterDevice>.OK(new MasterDevice(prodCode,
                    masterInfo.Name, new Dictionary<Version, IRestriction>()));
            }

            // Splits entries by whether BaseVersion is empty. The true side holds entries that
            // stand alone or build on a common restriction; the false side holds entries that
            // build on another version.
            var parseResultsGroup = masterInfo.RestrictionByFWVer.ToLookup(x => string.IsNullOrEmpty(x.BaseVersion));
            var restrictionsWithoutBasedVersion = parseResultsGroup.Contains(true) ? parseResultsGroup[true] : Enumerable.Empty<FWVerType>();
            Dictionary<Version, IRestriction> restrictionByVersion = new Dictionary<Version, IRestriction>();
            foreach (var restriction in restrictionsWithoutBasedVersion)
            {
                // Version.TryParse needs at least major.minor, so "1" is skipped while "1.0" and
                // "1.0.2" are accepted.
                if (!Version.TryParse(restriction.Version, out Version currentVersion))
                {
                    Log.Debug("Invalid version string");
                    continue;
                }
                MyResult<IRestriction> parseResult;
                if (string.IsNullOrEmpty(restriction.BaseCommonName))
                {
                    parseResult = ParseRestriction(root, restriction);
                }
                else
                {
                    // A BaseCommonName not found among the common restrictions, including one
                    // whose own parse failed, drops this version without a log entry.
                    if (!commonRestrictionByName.ContainsKey(restriction.BaseCommonName))
                    {
                        continue;
                    }
                    parseResult = ParseRestrictionWithBasedRestriction(root, restriction, commonRestrictionByName[restriction.BaseCommonName], restriction.BaseCommonName);
                }
                if (!parseResult.Result)
                {
                    Log.Debug(parseResult.ErrorMessage);
                    continue;
                }
                // Two entries with the same Version make Add throw ArgumentException.
                restrictionByVersion.Add(currentVersion, parseResult.ReturnValue);
            }
            // Sorted ascending by each entry's own version, so every lower version is handled
            // first and chains resolve in one pass. For example, 1.0 with no base, 1.2 based on
            // 1.1, and 1.1 based on 1.0 are handled as 1.1 and then 1.2.
            var restrictionsWithBasedVersion = new SortedDictionary<Version, FWVerType>();
            if (parseResultsGroup.Contains(false))
            {
                foreach (var restriction in parseResultsGroup[false])
                {
                    if (!Version.TryParse(restriction.Version, out Version currentVersion))
                    {
                        Log.Debug("Invalid version string");
                        continue;
                    }
                    // A repeated Version here makes SortedDictionary.Add throw ArgumentException.
                    restrictionsWithBasedVersion.Add(currentVersion, restriction);
                }
            }
            foreach (var restrictionXmlBasedPair in restrictionsWithBasedVersion)
            {
                var base_Version = restrictionXmlBasedPair.Key;
                var restrictionXmlBased = restrictionXmlBasedPair.Value;
                if (!Version.TryParse(restrictionXmlBased.BaseVersion, out Version based_Version))
                {
                    Log.Debug("Invalid version string");
                    continue;
                }
                // The base must be strictly lower than the entry's own version, so 1.1 based on
                // 1.1 or on 1.2 is logged and skipped. Together with the ascending order, this
                // keeps a chain of bases from ever looping.
                if (based_Version >= base_Version)
                {
                    Log.Debug("基底版本不應該大於繼承版本");
                    continue;
                }
                // If the base version was not built, because it was invalid, failed or absent,
                // this entry is dropped silently. A failed parse of the entry itself is also
                // dropped without a log entry.
                if (restrictionByVersion.ContainsKey(based_Version))
                {
                    // The BaseVersion text becomes the name recorded on inherited parts.
                    var parseResult = ParseRestrictionWithBasedRestriction(root, restrictionXmlBased, restrictionByVersion[based_Version], restrictionXmlBased.BaseVersion);
                    if (parseResult.Result)
                    {
                        restrictionByVersion.Add(base_Version, parseResult.ReturnValue);
                    }
                }
            }

            return MyResult<IMasterDevice>.OK(new MasterDevice(prodCode, masterInfo.Name, restrictionByVersion));
        }

        /// <summary>
        /// Builds a restriction on top of basedRestriction, recording basedName on the parts it
        /// inherits. It follows ParseRestriction with three differences. Inherit info copies the
        /// base info. Devices are parsed one by one with the base, so Inherit devices can find
        /// their counterpart. A device that fails is logged and left out instead of failing the
        /// restriction.
        /// </summary>
        MyResult<IRestriction> ParseRestrictionWithBasedRestriction(string root, ObledexEtherCAT_Library.RestrictionBaseType restriction,
            IRestriction basedRestriction, string basedName)
        {
            // The number restriction may use OverwriteExistingAttributes, which copies the base
            // number restriction under basedName.
            MyResult<INumberRestriction> numberRestrictionResult = ParseNumberRestriction(restriction.NumberRestriction, basedRestriction.NumberRestriction, basedName);
            if (!numberRestrictionResult.Result)
            {
                return MyResult<IRestriction>.Failure(numberRestrictionResult.ErrorMessage);
            }

            Info info;
            switch (restriction.Info.ItemElementName)
            {
                case ItemChoiceType.CycleTimes:
                    // Cycle times follow the same positive-only rule as in ParseRestriction.
                    var cycleTimesType = restriction.Info.Item as InfoTypeCycleTimes;
                    List<uint> temps = new List<uint>();
                    foreach (var ct in cycleTimesType.CycleTime)
                    {
                        if (ct > 0)
                            temps.Add((uint)ct);
                        else
                            return MyResult<IRestriction>.Failure("Wrong cycleTime value");
                    }
                    info = new Info(temps);
                    break;
                case ItemChoiceType.Inherit:
                    info = new Info(basedRestriction.Info, basedName);
                    break;
                case ItemChoiceType.Unconstrained:
                    info = new Info(true);
                    break;
                default:
                    info = new Info(Enumerable.Empty<uint>());
                    break;
            }
            Dictionary<string, IEnumerable<ISlaveDevice>> groups = new Dictionary<string, IEnumerable<ISlaveDevice>>();
            if (restriction.Group != null)
            {
                foreach (var group in restriction.Group)
                {
                    var slaves = new List<ISlaveDevice>();
                    // Devices are parsed sequentially here, and their errors only reach the debug
                    // log, so a group can end up with fewer devices than the XML lists, or with
                    // none.
                    foreach (var device in group.Device)
                    {
                        var parseResult = ParseDevice(root, device, basedRestriction, basedName);
                        if (!parseResult.Result)
                        {
                            Log.Debug(parseResult.ErrorMessage);
                        }
                        else
                        {
                            slaves.Add(parseResult.ReturnValue);
                        }
                    }
                    groups.Add(group.Name, slaves);
                }
            }

            // The group-name check only runs when at least one device group exists, so a based
            // restriction without a Group element keeps any number-restriction group names.
            if (groups.Any() && numberRestrictionResult.ReturnValue.NumberRestrictionsGroupByDeviceGroupName.Keys.Any(x => !groups.ContainsKey(x)))
            {
                return MyResult<IRestriction>.Failure("The name of number restriction group should also defined in device group.");
            }

            switch (restriction.UndefinedGroup)
            {
                case ObledexEtherCAT_Library.RestrictionBaseTypeUndefinedGroup.USE_FALLBACK:
                    return MyResult<IRestriction>.OK(new Structure.ObledexECAT.Restriction(Enumerable.Empty<string>(),
                        groups, info, numberRestrictionResult.ReturnValue, UndefinedDeviceHandlingMode.USE_FALLBACK_SETTING));
                default:
                    return MyResult<IRestriction>.OK(new Structure.ObledexECAT.Restriction(Enumerable.Empty<string>(),
                        groups, info, numberRestrictionResult.ReturnValue, UndefinedDeviceHandlingMode.Exclude));
            }
        }

        /// <summary>
        /// Reads a number restriction whose first element chooses between counts with groups, a
        /// copy of a base, or no constraint. basedNumberRestriction and basedName are used only for
        /// OverwriteExistingAttributes. ParseRestriction leaves them null, so that choice fails
        /// there.
        /// </summary>
        MyResult<INumberRestriction> ParseNumberRestriction(NumberRestrictionType numberRestrictionXml, INumberRestriction basedNumberRestriction = null, string basedName = null)
        {
            if (numberRestrictionXml == null)
            {
                return MyResult<INumberRestriction>.Failure("numberRestrictionXml 不應該為 NULL");
            }
            int maxLen = -1;
            int minLen = -1;
            // A null or empty element list fails, because at least one element is required to
            // choose a branch.
            if (numberRestrictionXml.ItemsElementName == null || numberRestrictionXml.ItemsElementName.Length == 0)
            {
                return MyResult<INumberRestriction>.Failure("numberRestrictionXml 不應該沒有任何 element");
            }
            switch (numberRestrictionXml.ItemsElementName[0])
            {
                // Count sets the overall min and max. The same Items array also supplies the named
                // groups and the undefined group read below.
                case ItemsChoiceType1.Count:
                    var count = numberRestrictionXml.Items[0] as CountType;
                    ParseMaxMinChoice(out minLen, out maxLen, count);
                    break;
                // Returns at once with a copy of the base, and group elements in the same array
                // are not read.
                case ItemsChoiceType1.OverwriteExistingAttributes:
                    if (basedNumberRestriction != null && !string.IsNullOrWhiteSpace(basedName))
                    {
                        return MyResult<INumberRestriction>.OK(new NumberRestriction(basedNumberRestriction, basedName));
                    }
                    return MyResult<INumberRestriction>.Failure("沒有繼承對象");
                // Unconstrained also returns before any group is read.
                case ItemsChoiceType1.Unconstrained:
                    return MyResult<INumberRestriction>.OK(new NumberRestriction(true));
            }
            
            // Reached for Count or any unhandled first element; for anything other than Count,
            // minLen and maxLen stay -1. The first NumberRestrictionTypeUndefinedGroup item, if
            // any, is passed on as the undefined group.
            var parseResult = ParseNumberRestrictionGroups(numberRestrictionXml.Items.OfType<GroupNumberRestrictionWithName>(), numberRestrictionXml.Items.OfType<ObledexEtherCAT_Library.NumberRestrictionTypeUndefinedGroup>().FirstOrDefault(), out List<IGroupNumberRestriction> groups, out IGroupNumberRestriction undinedGroup);
            if (!parseResult.Result)
            {
                return MyResult<INumberRestriction>.Failure(parseResult.ErrorMessage);
            }
            var deviceGruopsName = groups.SelectMany(x => x.DeviceGroups);
            var toLookupByName = deviceGruopsName.Count();
            var gruopdsName = deviceGruopsName.ToHashSet().Count;
            // At least one named group is required, so a restriction that has only an undefined
            // group fails.
            if (groups.Any())
            {
                return MyResult<INumberRestriction>.OK(new NumberRestriction(minLen, maxLen, groups, undinedGroup));
            }
            else
            {
                return MyResult<INumberRestriction>.Failure("NumberRestriction 定義錯誤");
            }
        }

        /// <summary>
        /// Parses every named group in order, then the undefined group, into the out parameters.
        /// The first failing group ends the method, leaving groupNumberRestriction with the groups
        /// parsed before it and undefinedGroupNumberRestriction null.
        /// </summary>
        MyResult ParseNumberRestrictionGroups(IEnumerable<GroupNumberRestrictionWithName> restrictionsGroupRootsXml,
            NumberRestrictionTypeUndefinedGroup restrictionUndefinedXml, out List<IGroupNumberRestriction> groupNumberRestriction, out IGroupNumberRestriction undefinedGroupNumberRestriction)
        {
            groupNumberRestriction = new List<IGroupNumberRestriction>();
            undefinedGroupNumberRestriction = null;
            foreach (var gp in restrictionsGroupRootsXml)
            {
                // Each group's Items mix count choices, id ranges and a no-constraint flag, and
                // OfType separates them by runtime type.
                var gpCount = gp.Items.OfType<CountType>();
                var gpIdRange = gp.Items.OfType<ObledexEtherCAT_Library.IdRangeType>();
                var gpNoConstraint = gp.Items.OfType<bool>();
                var parseGroupResult = ParseNumberRestrictionGroup(gp.Name1, gpCount, gpIdRange, gpNoConstraint, gp.GroupName, gp.SubGroup, gp.Name);
                if (!parseGroupResult.Result)
                {
                    return MyResult.Failure(parseGroupResult.ErrorMessage);
                }
                groupNumberRestriction.Add(parseGroupResult.ReturnValue);
            }
            // restrictionUndefinedXml comes from FirstOrDefault, so a number restriction with
            // named groups but no undefined-group element is reported as a failure.
            if (restrictionUndefinedXml == null)
            {
                return MyResult.Failure("NumberRestriction 定義錯誤");
            }
            var undefinedArray = restrictionUndefinedXml.Items;
            var undefinedCount = undefinedArray.OfType<CountType>();
            var undefinedIdRange = undefinedArray.OfType<ObledexEtherCAT_Library.IdRangeType>();
            var undefinedNoConstraint = undefinedArray.OfType<bool>();
            // The undefined group is named "Undefined" and has no device groups, subgroups or
            // localized names.
            var parseUndefinedGruopResult = ParseNumberRestrictionGroup("Undefined", undefinedCount, undefinedIdRange, undefinedNoConstraint, Enumerable.Empty<string>(), Enumerable.Empty<GroupNumberRestrictionWithName>(), Enumerable.Empty<NameType>());
            if (!parseUndefinedGruopResult.Result)
            {
                return MyResult.Failure(parseUndefinedGruopResult.ErrorMessage);
            }
            undefinedGroupNumberRestriction = parseUndefinedGruopResult.ReturnValue;
            return MyResult.OK();
        }

        /// <summary>
        /// Builds one group restriction and recurses into subgroups. A true no-constraint flag
        /// overrides everything else and returns an unconstrained group with -1 bounds and no
        /// ranges or subgroups. Otherwise it reads counts, station id ranges, localized names keyed
        /// by LcId, and subgroups. A failing id range or subgroup fails this group, and through the
        /// return values its parents too.
        /// </summary>
        MyResult<GroupNumberRestriction> ParseNumberRestrictionGroup(string groupName, IEnumerable<CountType> counts, IEnumerable<ObledexEtherCAT_Library.IdRangeType> idRanges, IEnumerable<bool> noConstraint, IEnumerable<string> deviceGroup, IEnumerable<GroupNumberRestrictionWithName> subGroupsXml, IEnumerable<NameType> namesXml)
        {
            int maxLen = -1;
            int minLen = -1;
            if (noConstraint.Any(x => x))
            {
                return MyResult<GroupNumberRestriction>.OK(new Structure.ObledexECAT.GroupNumberRestriction(groupName, -1, -1, Enumerable.Empty<RangeUtility.Section>(), true));
            }
            // Each count overwrites the previous bounds, so with several counts the last decides
            // both, and with none they stay -1.
            foreach (var count in counts)
            {
                ParseMaxMinChoice(out minLen, out maxLen, count);
            }
            List<RangeUtility.Section> validRangeSections = new List<RangeUtility.Section>();
            foreach (var IdRangeElement in idRanges)
            {
                // A Start of 0 is raised to 1, so an id range with Start 0 and Length 5 becomes
                // the section starting at 1 with length 5.
                uint start = IdRangeElement.Start > 0 ? IdRangeElement.Start : 1;
                RangeUtility.Section section = new RangeUtility.Section(start, IdRangeElement.Length);
                // Each section is checked only against the sections already accepted for this
                // group, so the XML order decides which of two clashing ranges gets reported.
                if (!RangeUtility.IsLegalSection(validRangeSections, section))
                {
                    return MyResult<GroupNumberRestriction>.Failure("Wrong station id range, overlap other section.");
                }
                validRangeSections.Add(section);
            }
            Dictionary<int, string> validLcidNameValue = new Dictionary<int, string>();
            if (namesXml != null)
            {
                // The first name for each LcId is kept, and later names with the same LcId are
                // ignored.
                foreach (var name in namesXml)
                {
                    if (!validLcidNameValue.ContainsKey(name.LcId))
                    {
                        validLcidNameValue.Add(name.LcId, name.Value);
                    }
                }
            }
            List<GroupNumberRestriction> subGroupRestrictions = new List<GroupNumberRestriction>();
            if (subGroupsXml != null)
            {
                // Subgroups follow the same rules and are parsed depth-first, with sub.GroupName
                // giving their device groups.
                foreach (var sub in subGroupsXml)
                {
                    var subGroupCounts = sub.Items.OfType<CountType>();
                    IEnumerable<ObledexEtherCAT_Library.IdRangeType> subGroupIdRanges = sub.Items.OfType<ObledexEtherCAT_Library.IdRangeType>();
                    IEnumerable<bool> subGroupNoConstraints = sub.Items.OfType<bool>();
                    var subGroupParseResult = ParseNumberRestrictionGroup(sub.Name1, subGroupCounts, subGroupIdRanges, subGroupNoConstraints, sub.GroupName, sub.SubGroup, sub.Name);
                    if (!subGroupParseResult.Result)
                    {
                        return MyResult<GroupNumberRestriction>.Failure(subGroupParseResult.ErrorMessage);
                    }
                    subGroupRestrictions.Add(subGroupParseResult.ReturnValue);
                }
            }
            return MyResult<GroupNumberRestriction>.OK(new Structure.ObledexECAT.GroupNumberRestriction(groupName,
                    minLen, maxLen, validRangeSections, false, subGroupRestrictions, validLcidNameValue, deviceGroup));
        }

        /// <summary>
        /// Builds one slave device from its VendorID and ProductCode. The kind of overwrite setting
        /// named by its first element picks how its settings are built: none, inherited from the
        /// base restriction, loaded from an external file, or written inline per revision.
        /// Exceptions raised while resolving or parsing an external reference come back as
        /// failures.
        /// </summary>
        MyResult<ISlaveDevice> ParseDevice(string root,
            ObledexEtherCAT_Library.DeviceOverwriteType currentVersionDevices, IRestriction basedRestriction = null, string basedName = null)
        {
            uint vendorID;
            uint productCode;
            if (!TryParseHexToUint(currentVersionDevices.VendorID, out vendorID))
            {
                return MyResult<ISlaveDevice>.Failure("can not parse VendorID:" +
                                                      currentVersionDevices.VendorID +
                                                      ", wrong format of hex.");
            }
            if (!TryParseHexToUint(currentVersionDevices.ProductCode, out productCode))
            {
                return MyResult<ISlaveDevice>.Failure("can not parse ProductCode" +
                                                     currentVersionDevices.ProductCode +
                                                     ", wrong format of hex.");
            }
            // The first element name selects the branch, so an empty list means no setting kind
            // was given and the device fails.
            if (currentVersionDevices.ItemsElementName == null || currentVersionDevices.ItemsElementName.Length == 0)
            {
                return MyResult<ISlaveDevice>.Failure("Overwrite setting of ESI device(VendorID:" +
                                                      currentVersionDevices.VendorID +
                                                      ", ProductCode:" + currentVersionDevices.ProductCode + ") is not defined.");
            }
            var items = currentVersionDevices.ItemsElementName.FirstOrDefault();
            switch (items)
            {
                // None lists the device with an empty revision map.
                case ItemsChoiceType2.None:
                    {
                        return MyResult<ISlaveDevice>.OK(new Structure.ObledexECAT.SlaveDevice(currentVersionDevices.Name,
                       vendorID,
                       productCode,
                       new Dictionary<uint, IDeviceCustomizedSetting>(), currentVersionDevices.CBAxis));
                    }

                case ItemsChoiceType2.Inherit:
                    {
                        // Without a base, Inherit falls through to the inline branch. That branch
                        // reads whatever VersionType items are present, and with none the device
                        // gets an empty revision map.
                        if (basedRestriction == null ||
                        string.IsNullOrWhiteSpace(basedName))
                        {
                            goto default;
                        }
                        // The base device is matched on VendorId and ProductCode, and the first
                        // match is taken.
                        var baseOperate = basedRestriction.Devices.FirstOrDefault(x => x.VendorId == vendorID && x.ProductCode == productCode);
                        if (baseOperate is null)
                        {
                            return MyResult<ISlaveDevice>.Failure("Overwrite setting of ESI device(VendorID:" +
                                                      currentVersionDevices.VendorID +
                                                      ", ProductCode:" + currentVersionDevices.ProductCode + ") 沒有繼承對象");
                        }
                        return MyResult<ISlaveDevice>.OK(new Structure.ObledexECAT.SlaveDevice(baseOperate, basedName));
                    }
                case ItemsChoiceType2.ExternalReference:
                    {
                        // Only the first string item is used as the path. With no string item the
                        // path is null, and the resulting exception is turned into a failure by
                        // the catch below.
                        string pathOfExternalReference = currentVersionDevices.Items.OfType<string>().FirstOrDefault();
                        try
                        {
                            string fullPath = string.Empty;
                            // Relative paths are resolved against the main file's directory, in
                            // the same way as in CheckDeltaEtherCATXmlFileAndGetDeltaEtherCAT.
                            if (Path.IsPathRooted(pathOfExternalReference))
                            {
                                fullPath = Path.GetFullPath(pathOfExternalReference);
                            }
                            else
                            {
                                fullPath = Path.GetFullPath(Path.Combine(root, pathOfExternalReference));
                            }

                            // A path that resolves but names no existing file fails, with a
                            // not-found message that shows the path as written.
                            if (File.Exists(fullPath))
                            {
                                // Goes through the per-path cache, so devices that point to the
                                // same file share one parse result.
                                var parseResult = ParseReferenceSetting(fullPath, vendorID, productCode, currentVersionDevices.CBAxis);
                                if (!parseResult.Result)
                                {
                                    return MyResult<ISlaveDevice>.Failure(parseResult.ErrorMessage);
                                }
                                return MyResult<ISlaveDevice>.OK(new Structure.ObledexECAT.SlaveDevice(currentVersionDevices.Name,
                                        vendorID, productCode, parseResult.ReturnValue, currentVersionDevices.CBAxis));
                            }
                            return MyResult<ISlaveDevice>.Failure("reference setting of ESI device(VendorID:" +
                                                      currentVersionDevices.VendorID +
                                                      ", ProductCode:" + currentVersionDevices.ProductCode + "): " +
                                                      pathOfExternalReference + " file not found.");
                        }
                        catch (Exception e)
                        {

                            return MyResult<ISlaveDevice>.Failure("reference setting of ESI device(VendorID:" +
                                                      currentVersionDevices.VendorID +
                                                      ", ProductCode:" + currentVersionDevices.ProductCode + "): " + e.Message);
                        }
                    }
                case ItemsChoiceType2.WithCustomizedSettingByRevisions:
                // Revision settings come inline from the device's VersionType items, and inline
                // devices get no module list.
                default:
                    {
                        var parseSettingByRevisions = currentVersionDevices.Items.OfType<VersionType>();
                        var parseCustomizedSettingResult = ParsingCustomizedSettingByRevisions(
                            parseSettingByRevisions, Enumerable.Empty<ModuleType>(), vendorID, productCode, currentVersionDevices.CBAxis);
                        if (!parseCustomizedSettingResult.Result)
                        {
                            return MyResult<ISlaveDevice>.Failure(parseCustomizedSettingResult.ErrorMessage);
                        }

                        return MyResult<ISlaveDevice>.OK(new Structure.ObledexECAT.SlaveDevice(currentVersionDevices.Name,
                   vendorID,
                   productCode,
                   parseCustomizedSettingResult.ReturnValue, currentVersionDevices.CBAxis));
                    }
            }
        }
        /// <summary>
        /// Builds a map from revision number to device setting. Modules are parsed first into one
        /// list, and that same list object is given to every revision's setting. Each revision
        /// needs RevisionNumber, OpModes, InitCmds, RxPdos and TxPdos. A missing element, an
        /// unparsable number, or a failing PDO or init-command parse fails the whole map.
        /// </summary>
        MyResult<Dictionary<uint, IDeviceCustomizedSetting>> ParsingCustomizedSettingByRevisions(IEnumerable<VersionType> versionTypes, IEnumerable<ModuleType> modules, uint vendorId, uint productCode, bool isCANopenBuilderAxis)
        {
            Dictionary<uint, IDeviceCustomizedSetting> deviceCustomizedSettings = new Dictionary<uint, IDeviceCustomizedSetting>();
            List<IModuleCustomizedSetting> deviceModuleList = new List<IModuleCustomizedSetting>();
            // A null module sequence is treated as empty.
            foreach (var module in modules ?? Enumerable.Empty<ModuleType>())
            {
                if (!TryParseHexToUint(module.ModuleIdent, out uint ident))
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(string.Format("Unable to parse RevisionNumber for overwrite setting of ESI device(VendorID:0x{0:X8}, ProductCode:0x{1:X8}). Wrong format of hex.", vendorId, productCode));
                }
                // A module without InitCmds, RxPdos or TxPdos fails the map.
                if (module.InitCmds == null || module.RxPdos == null || module.TxPdos == null)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(string.Format("Unable to parse SettingForRevision for overwrite setting of ESI device(VendorID:0x{0:X8}, ProductCode:0x{1:X8}). Missing some elements.", vendorId, productCode));
                }
                MyResult<IOverwritePdos> parseRxPdoFixedSetting;
                // No Items means an empty PDO list and no use of the ESI's own PDOs. A true bool
                // among the Items keeps the ESI's own PDOs, and the PDO elements are then not
                // read.
                if (module.RxPdos.Items == null)
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.RxPdo, null, module.RxPdos.Readonly, false, true);
                }
                else
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.RxPdo, module.RxPdos.Items.OfType<ObledexEtherCAT_Library.ObledexPdoType>(), module.RxPdos.Readonly, module.RxPdos.Items.OfType<bool>().Any(x => x), true);
                }
                if (!parseRxPdoFixedSetting.Result)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(parseRxPdoFixedSetting.ErrorMessage);
                }
                var rxPdoFixedSetting = parseRxPdoFixedSetting.ReturnValue;
                if (module.TxPdos.Items == null)
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.TxPdo, null, module.TxPdos.Readonly, false, true);
                }
                else
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.TxPdo, module.TxPdos.Items.OfType<ObledexEtherCAT_Library.ObledexPdoType>(), module.TxPdos.Readonly, module.TxPdos.Items.OfType<bool>().Any(x => x), true);
                }
                if (!parseRxPdoFixedSetting.Result)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(parseRxPdoFixedSetting.ErrorMessage);
                }
                var txPdoFixedSetting = parseRxPdoFixedSetting.ReturnValue;
                // Passing isModule as true makes PDO and init-command parsing read slot index
                // increments.
                var parseInitCmdResult = ParseInitCmds(module.InitCmds, true);
                if (!parseInitCmdResult.Result)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(parseInitCmdResult.ErrorMessage);
                }
                var initCmd = parseInitCmdResult.ReturnValue;
                var moduleCustomizedSetting = new Structure.ObledexECAT.ModuleCustomizedSetting(ident, module.Name,
                    rxPdoFixedSetting, txPdoFixedSetting, initCmd, module.CBAxis);
                deviceModuleList.Add(moduleCustomizedSetting);
            }
            foreach (var currentVersionSetting in versionTypes)
            {
                if (string.IsNullOrWhiteSpace(currentVersionSetting.RevisionNumber) || currentVersionSetting.OpModes == null
                    || currentVersionSetting.InitCmds == null
                    || currentVersionSetting.RxPdos == null
                    || currentVersionSetting.TxPdos == null)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(string.Format("Unable to parse SettingForRevision for overwrite setting of ESI device(VendorID:0x{0:X8}, ProductCode:0x{1:X8}). Missing some elements.", vendorId, productCode));
                }
                if (!TryParseHexToUint(currentVersionSetting.RevisionNumber, out uint revisionNumber))
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(string.Format("Unable to parse RevisionNumber for overwrite setting of ESI device(VendorID:0x{0:X8}, ProductCode:0x{1:X8}). Wrong format of hex.", vendorId, productCode));
                }

                List<RangeUtility.RangeSection> rangeSections = new List<RangeUtility.RangeSection>();
                // Each revision range is a min/max pair written in hex or decimal, and either
                // value failing to parse fails the map.
                foreach (var range in currentVersionSetting.RevisionNumberRange)
                {
                    if (!TryParseHexToUint(range.MinRevisionNumber, out uint MinRevision))
                    {
                        return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(string.Format("Unable to parse RevisionNumber for overwrite setting of ESI device(VendorID:0x{0:X8}, ProductCode:0x{1:X8}). Wrong format of hex.", vendorId, productCode));
                    }
                    if (!TryParseHexToUint(range.MaxRevisionNumber, out uint MaxRevision))
                    {
                        return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(string.Format("Unable to parse RevisionNumber for overwrite setting of ESI device(VendorID:0x{0:X8}, ProductCode:0x{1:X8}). Wrong format of hex.", vendorId, productCode));
                    }
                    rangeSections.Add(new RangeUtility.RangeSection(MinRevision, MaxRevision));
                }

                // An empty or whitespace DefaultOpMode becomes the empty string.
                string defaultOpMode = string.IsNullOrWhiteSpace(currentVersionSetting.OpModes.DefaultOpMode) ? string.Empty : currentVersionSetting.OpModes.DefaultOpMode;
                Structure.ObledexECAT.OverwriteOpModes fixedSettingOfOpMode;
                // A true bool among the OpModes items takes priority over listed mode names. With
                // neither, the revision fails with "OpMode Required."
                if (currentVersionSetting.OpModes.Items.OfType<bool>().Any(x => x))
                {
                    fixedSettingOfOpMode = new Structure.ObledexECAT.OverwriteOpModes(true, defaultOpMode);
                }
                else if (currentVersionSetting.OpModes.Items.OfType<string>().Any())
                {
                    fixedSettingOfOpMode = new Structure.ObledexECAT.OverwriteOpModes(currentVersionSetting.OpModes.Items.OfType<string>(), defaultOpMode);
                }
                else
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure("OpMode Required.");
                }
                MyResult<IOverwritePdos> parseRxPdoFixedSetting;
                if (currentVersionSetting.RxPdos.Items == null)
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.RxPdo, null, currentVersionSetting.RxPdos.Readonly, false, false);
                }
                else
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.RxPdo, currentVersionSetting.RxPdos.Items.OfType<ObledexEtherCAT_Library.ObledexPdoType>(), currentVersionSetting.RxPdos.Readonly, currentVersionSetting.RxPdos.Items.OfType<bool>().Any(x => x), false);
                }
                if (!parseRxPdoFixedSetting.Result)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(parseRxPdoFixedSetting.ErrorMessage);
                }
                var rxPdoFixedSetting = parseRxPdoFixedSetting.ReturnValue;
                if (currentVersionSetting.TxPdos.Items == null)
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.TxPdo, null, currentVersionSetting.TxPdos.Readonly, false, false);
                }
                else
                {
                    parseRxPdoFixedSetting = ParsePdos(PdoMappingType.TxPdo, currentVersionSetting.TxPdos.Items.OfType<ObledexEtherCAT_Library.ObledexPdoType>(), currentVersionSetting.TxPdos.Readonly, currentVersionSetting.TxPdos.Items.OfType<bool>().Any(x => x), false);
                }
                if (!parseRxPdoFixedSetting.Result)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(parseRxPdoFixedSetting.ErrorMessage);
                }
                var txPdoFixedSetting = parseRxPdoFixedSetting.ReturnValue;
                // With isModule false, slot increments are not read for device-level init
                // commands.
                var parseInitCmdResult = ParseInitCmds(currentVersionSetting.InitCmds, false);
                if (!parseInitCmdResult.Result)
                {
                    return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.Failure(parseInitCmdResult.ErrorMessage);
                }
                var initCmd = parseInitCmdResult.ReturnValue;

                var deviceCustomizedSetting = new Structure.ObledexECAT.DeviceCustomizedSetting(revisionNumber, fixedSettingOfOpMode, rxPdoFixedSetting, txPdoFixedSetting,
                    initCmd, currentVersionSetting.IOMapping, rangeSections, isCANopenBuilderAxis, deviceModuleList
                  );
                // Revision numbers are keyed after parsing, so "0x10" and "16" give the same key
                // 16, and the second Add throws ArgumentException.
                deviceCustomizedSettings.Add(revisionNumber, deviceCustomizedSetting);
            }
            return MyResult<Dictionary<uint, IDeviceCustomizedSetting>>.OK(deviceCustomizedSettings);
        }

        /// <summary>
        /// Returns the cached result for fullPath, or parses the file and caches the result, all
        /// while referenceSettingLock is held. The key is the path alone, so the vendorID,
        /// productCode and cBAxis of the first device that reaches a file are the ones built into
        /// the cached settings and messages. Later devices with the same path receive that same
        /// result, failures included.
        /// </summary>
        MyResult<Dictionary<uint, IDeviceCustomizedSetting>> ParseReferenceSetting(string fullPath, uint vendorID,
            uint productCode, bool cBAxis)
        {
            MyResult<Dictionary<uint, IDeviceCustomizedSetting>> result;
            lock (referenceSettingLock)
            {
                if (TemporaryData.ParseReferenceSettingResultByPath.TryGetValue(fullPath, out result))
                {
                    return result;
                }

                var referenceSetting = ObledexEtherCATXmlHandler.GetSlaveSetting(fullPath).ReturnValue;

                // A reference file supplies both the revisions and the modules, and null Modules
                // are treated as empty.
                result = ParsingCustomizedSettingByRevisions(referenceSetting.Version,
                    referenceSetting.Modules ?? Enumerable.Empty<ModuleType>(), vendorID, productCode, cBAxis);
                // If the key is already present, TryAdd returns false and the stored value is read
                // back and returned instead.
                if (TemporaryData.ParseReferenceSettingResultByPath.TryAdd(fullPath, result))
                {
                    return result;
                }
                TemporaryData.ParseReferenceSettingResultByPath.TryGetValue(fullPath, out result);
            }
            return result;
        }

        /// <summary>
        /// Builds one PDO overwrite for the RxPdo or TxPdo direction. When useOriginalSettingOfEsi
        /// is set, it returns a marker that keeps the ESI's own PDOs and reads nothing else.
        /// Otherwise each listed PDO and its entries are copied, with missing optional fields given
        /// defaults. A null deltaPdoType gives an empty PDO list.
        /// </summary>
        MyResult<IOverwritePdos> ParsePdos(PdoMappingType pdoMappingType, IEnumerable<ObledexEtherCAT_Library.ObledexPdoType> deltaPdoType, bool isReadonly, bool useOriginalSettingOfEsi, bool isModule)
        {

            if (useOriginalSettingOfEsi)
            {
                return MyResult<IOverwritePdos>.OK(new Structure.ObledexECAT.OverwritePdos(pdoMappingType,
                   useOriginalSettingOfEsi, isReadonly)); ;
            }
            List<Structure.ObledexECAT.OverwritePdo> fixedSetting = new List<Structure.ObledexECAT.OverwritePdo>();
            if (deltaPdoType != null)
            {
                foreach (var dt in deltaPdoType)
                {
                    Structure.ObledexECAT.OverwritePdo setting = new Structure.ObledexECAT.OverwritePdo(pdoMappingType);
                    setting.Index = ESI.EsiConvert.ParseHexDecValue(dt.Index.Value);
                    List<Structure.ObledexECAT.OverwritePdoEntry> settings = new List<Structure.ObledexECAT.OverwritePdoEntry>();
                    foreach (var entry in dt.Entry)
                    {
                        Structure.ObledexECAT.OverwritePdoEntry entrySetting = new Structure.ObledexECAT.OverwritePdoEntry();
                        // The name with LcId 1033 is preferred, then the first name, and an entry
                        // with no names gets an empty name.
                        var nameZhTW = entry.Name.FirstOrDefault(x => x.LcId == 1033);
                        string pdoNameTW = string.Empty;
                        if (nameZhTW == null)
                        {
                            nameZhTW = entry.Name.FirstOrDefault();
                            if (nameZhTW != null)
                            {
                                pdoNameTW = nameZhTW.Value;
                            }
                        }
                        else
                        {
                            pdoNameTW = nameZhTW.Value;
                        }
                        // A missing DataType or Comment becomes an empty string, and a missing
                        // SubIndex becomes 0.
                        if (entry.DataType == null)
                        {
                            entrySetting.DataType = string.Empty;
                        }
                        else
                        {
                            entrySetting.DataType = entry.DataType.Value;
                        }
                        entrySetting.Name = pdoNameTW;
                        entrySetting.Index = ESI.EsiConvert.ParseHexDecValue(entry.Index.Value);
                        entrySetting.SlotIndexIncrement = null;
                        entrySetting.SlotGroupIndexIncrement = null;
                        // Slot index increments are read only for module PDOs, and stay null for
                        // device PDOs. Each is parsed independently, so an entry can carry one
                        // without the other.
                        if (isModule)
                        {
                            bool hasSlotGroupIndexIncrement = !string.IsNullOrWhiteSpace(entry.Index.SlotGroupIndexIncrement);
                            bool hasSlotIndexIncrement = !string.IsNullOrWhiteSpace(entry.Index.SlotIndexIncrement);
                            if (hasSlotGroupIndexIncrement || hasSlotIndexIncrement)
                            {
                                if (hasSlotGroupIndexIncrement)
                                {
                                    entrySetting.SlotGroupIndexIncrement = (uint)ESI.EsiConvert.ParseHexDecValue(entry.Index.SlotGroupIndexIncrement);
                                }
                                if (hasSlotIndexIncrement)
                                {
                                    entrySetting.SlotIndexIncrement = (uint)ESI.EsiConvert.ParseHexDecValue(entry.Index.SlotIndexIncrement);
                                }
                            }
                        }
                        if (entry.SubIndex != null)
                        {
                            entrySetting.SubIndex = (uint)ESI.EsiConvert.ParseHexDecValue(entry.SubIndex);
                        }
                        else
                        {
                            entrySetting.SubIndex = 0;
                        }
                        entrySetting.BitLen = (ushort)entry.BitLen;
                        if (string.IsNullOrEmpty(entry.Comment))
                        {
                            entrySetting.Comment = string.Empty;
                        }
                        else
                        {
                            entrySetting.Comment = entry.Comment;
                        }
                        settings.Add(entrySetting);
                    }
                    setting.EntryList = settings;

                    fixedSetting.Add(setting);
                }
            }
            return MyResult<IOverwritePdos>.OK(new Structure.ObledexECAT.OverwritePdos(pdoMappingType, fixedSetting, isReadonly));
        }

        /// <summary>
        /// Builds the init-command overwrite. No Items gives an empty command list, and a true bool
        /// among the Items keeps the ESI's own init commands. Otherwise each command is copied with
        /// its modifiable levels, index, subindex, comment, data and state transitions. Readonly is
        /// carried over in every case.
        /// </summary>
        MyResult<IOverwriteInitCmds> ParseInitCmds(VersionTypeInitCmds initCmdsXml, bool isModule)
        {
            if (initCmdsXml.Items == null)
            {
                return MyResult<IOverwriteInitCmds>.OK(new Structure.ObledexECAT.OverwriteInitCmds(Enumerable.Empty<SolsaVel.Common.Interface.DescriptionFile.GarriRa.IDeviceOverwriteInitCmdInfo>(), initCmdsXml.Readonly));
            }
            var isReadonly = initCmdsXml.Readonly;
            if (initCmdsXml.Items.OfType<bool>().Any(x => x))
            {
                return MyResult<IOverwriteInitCmds>.OK(new Structure.ObledexECAT.OverwriteInitCmds(true, initCmdsXml.Readonly));
            }

            var initCmds = initCmdsXml.Items.OfType<VersionTypeInitCmdsInitCmd>();
            List<SolsaVel.Common.Interface.DescriptionFile.GarriRa.IDeviceOverwriteInitCmdInfo> cmds = new List<SolsaVel.Common.Interface.DescriptionFile.GarriRa.IDeviceOverwriteInitCmdInfo>();
            foreach (var cmd in initCmds)
            {
                // Both levels start at No, so a value outside the three handled cases stays No.
                // Allow maps to User, AllowWithNotication to Internal, and Deny to No.
                SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel writable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.No;
                SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel deletable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.No;
                switch (cmd.Writable)
                {
                    case ObledexEtherCAT_Library.ModifiableLevel.Allow:
                        writable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.User;
                        break;
                    case ObledexEtherCAT_Library.ModifiableLevel.AllowWithNotication:
                        writable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.Internal;
                        break;
                    case ObledexEtherCAT_Library.ModifiableLevel.Deny:
                        writable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.No;
                        break;
                    default:
                        break;
                }
                switch (cmd.Deletable)
                {
                    case ObledexEtherCAT_Library.ModifiableLevel.Allow:
                        deletable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.User;
                        break;
                    case ObledexEtherCAT_Library.ModifiableLevel.AllowWithNotication:
                        deletable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.Internal;
                        break;
                    case ObledexEtherCAT_Library.ModifiableLevel.Deny:
                        deletable = SolsaVel.Common.Interface.DescriptionFile.GarriRa.ModifiableLevel.No;
                        break;
                    default:
                        break;
                }
                Structure.ObledexECAT.DeviceOverwriteInitCmdInfo cmdInfo = new Structure.ObledexECAT.DeviceOverwriteInitCmdInfo(writable, deletable);
                // Index and SubIndex go through EsiConvert.ParseHexDecValue and are then cast to
                // uint.
                cmdInfo.Index = (uint)ESI.EsiConvert.ParseHexDecValue(cmd.Index.Value);
                cmdInfo.SlotIndexIncrement = null;
                cmdInfo.SlotGroupIndexIncrement = null;
                // Slot increments are read only when parsing module init commands, and each is
                // read only if its text is not blank.
                if (isModule)
                {
                    bool hasSlotGroupIndexIncrement = !string.IsNullOrWhiteSpace(cmd.Index.SlotGroupIndexIncrement);
                    bool hasSlotIndexIncrement = !string.IsNullOrWhiteSpace(cmd.Index.SlotIndexIncrement);
                    if (hasSlotGroupIndexIncrement || hasSlotIndexIncrement)
                    {
                        if (hasSlotGroupIndexIncrement)
                        {
                            cmdInfo.SlotGroupIndexIncrement = (uint)ESI.EsiConvert.ParseHexDecValue(cmd.Index.SlotGroupIndexIncrement);
                        }
                        if (hasSlotIndexIncrement)
                        {
                            cmdInfo.SlotIndexIncrement = (uint)ESI.EsiConvert.ParseHexDecValue(cmd.Index.SlotIndexIncrement);

                        }
                    }
                    else
                    {
                        cmdInfo.SlotIndexIncrement = null;
                        cmdInfo.SlotGroupIndexIncrement = null;
                    }
                }
                cmdInfo.SubIndex = (uint)ESI.EsiConvert.ParseHexDecValue(cmd.SubIndex);
                cmdInfo.Comment = cmd.Comment;
                cmdInfo.Data = new Structure.ESI.InitCmdData { Value = cmd.Data };
                var transitions = new List<ProjectFile.V0008.Transition>();
                // Transitions map one to one onto ProjectFile.V0008.Transition in XML order, and
                // an unhandled value is skipped.
                foreach (var transition in cmd.Transition)
                {
                    switch (transition)
                    {
                        case ObledexEtherCAT_Library.VersionTypeInitCmdsInitCmdTransition.IP:
                            transitions.Add(ProjectFile.V0008.Transition.IP);
                            continue;
                        case ObledexEtherCAT_Library.VersionTypeInitCmdsInitCmdTransition.PI:
                            transitions.Add(ProjectFile.V0008.Transition.PI);
                            continue;
                        case ObledexEtherCAT_Library.VersionTypeInitCmdsInitCmdTransition.PS:
                            transitions.Add(ProjectFile.V0008.Transition.PS);
                            continue;
                        case ObledexEtherCAT_Library.VersionTypeInitCmdsInitCmdTransition.SO:
                            transitions.Add(ProjectFile.V0008.Transition.SO);
                            continue;
                        case ObledexEtherCAT_Library.VersionTypeInitCmdsInitCmdTransition.SP:
                            transitions.Add(ProjectFile.V0008.Transition.SP);
                            continue;
                        case ObledexEtherCAT_Library.VersionTypeInitCmdsInitCmdTransition.OS:
                            transitions.Add(ProjectFile.V0008.Transition.OS);
                            continue;
                        default:
                            continue;
                    }
                }
                cmdInfo.TransitionList = transitions;
                cmds.Add(cmdInfo);
            }
            return MyResult<IOverwriteInitCmds>.OK(new Structure.ObledexECAT.OverwriteInitCmds(cmds, initCmdsXml.Readonly));
        }

        /// <summary>
        /// Parses every common restriction as a restriction without a base and stores it by Name. A
        /// restriction that fails is logged and left out, so a firmware version that names it
        /// through BaseCommonName is skipped later. A repeated Name makes Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, IRestriction> ParseCommonRestriction(string root, ObledexEtherCAT_Library.ObledexEtherCAT deltaEtherCATXmlRoot)
        {
            Dictionary<string, IRestriction> repository = new Dictionary<string, IRestriction>();
            // A null or empty list gives an empty dictionary.
            if (deltaEtherCATXmlRoot.CommonRestrictions == null || !deltaEtherCATXmlRoot.CommonRestrictions.Any())
            {
                return repository;
            }
            foreach (var restriction in deltaEtherCATXmlRoot.CommonRestrictions)
            {
                var parseResult = ParseRestriction(root, restriction);
                if (!parseResult.Result)
                {
                    Log.Debug("Bad EtherCAT white list data happaned in CommonRestriction");
                    continue;
                }
                repository.Add(restriction.Name, parseResult.ReturnValue);
            }
            return repository;
        }
        /// <summary>
        /// Yields every string item of each device in the group whose first element name is
        /// ExternalReference. These strings are reference file paths, relative or rooted, and
        /// ParseDevice uses only the first one of each device.
        /// </summary>
        internal static IEnumerable<string> GetReferenceFileNames(ObledexEtherCAT_Library.RestrictionBaseTypeGroup group)
        {
            return group.Device.Where(a => a.ItemsElementName.Any() && a.ItemsElementName.FirstOrDefault() == ItemsChoiceType2.ExternalReference).SelectMany(b => b.Items.OfType<string>());
        }
    }
}
