/*
 * Collects the device address ranges that EtherNet/IP AH RTU nodes occupy, so a requested range
 * can be checked against them or all of them can be listed. Both public methods follow the same
 * path. They load EIPNodeList.ini from the station folder's "<folder name>_EIP" subfolder and
 * split the comma-separated ids in ActiveRTUNodes/AHRTUId. For each id they load "<id>.ini" from
 * the "<folder name>_EIP_AHRTU_USED_DEVICE" subfolder. Each "Device…" key in that file's
 * EIP_AHRTU_USED_DEVICE section holds six fields: source type, start and count, then destination
 * type, start and count. A missing node list, an empty id list or a missing per-node file yields
 * OK or an empty list instead of an error.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Common.Interface.DescriptionFile;
using PelreLin.DIAStudio.Station;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.IO;
using static SolsaVel.Common.Utility.RangeUtility;

namespace PelreLin.DIAStudio.Station
{
    public class DeviceRangeRuleEipAhRtu
    {
        private readonly StationBase _station;
        public DeviceRangeRuleEipAhRtu(StationBase station)
        {
            _station = station;
        }

        /// <summary>
        /// The result is keyed by each node's Label value. Nodes that share a label keep only the
        /// sections of the last such node. The first label whose sections fail the check produces
        /// the failure.
        /// </summary>
        public MyResult CheckDeviceRangeWithEipNodeList(Section targetSection, DataType dataType)
        {
            // Constants take no device addresses, so they can never overlap an RTU range.
            if (dataType == DataType.CONSTANT)
            {
                return MyResult.OK();
            }

            var eipNodeListIni = GetEipNodeListIni();
            if (eipNodeListIni == null)
            {
                return MyResult.OK();
            }

            var result = new Dictionary<string, List<Section>>();

            var ahRtuIdListString = eipNodeListIni.ReadString("ActiveRTUNodes", "AHRTUId", string.Empty);
            if (ahRtuIdListString == string.Empty)
            {
                return MyResult.OK();
            }

            eipNodeListIni.GetAllSectionNames();
            var ahRtuIdList = ahRtuIdListString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var ahRtuId in ahRtuIdList)
            {
                var label = eipNodeListIni.ReadString(ahRtuId, "Label", string.Empty);
                // int.Parse accepts surrounding whitespace, so "1, 2" works. A non-numeric id
                // throws FormatException instead of being skipped.
                var ahRtuInfoIni = GetAhRtuRegisterIni(int.Parse(ahRtuId));
                if (ahRtuInfoIni == null)
                {
                    continue;
                }
                result[label] = GetAddressSection(ahRtuInfoIni, dataType);
            }
            return IsLegalSection(dataType, targetSection, result);
        }

        /// <summary>
        /// Unlike the check, this lists the ranges of every data type and tags each with the node's
        /// Label.
        /// </summary>
        public List<IDeviceRangeInformation> GetAllDeviceRanges()
        {
            var result = new List<IDeviceRangeInformation>();
            var eipNodeListIni = GetEipNodeListIni();
            if (eipNodeListIni == null)
            {
                return result;
            }

            var ahRtuIdListString = eipNodeListIni.ReadString("ActiveRTUNodes", "AHRTUId", string.Empty);
            if (ahRtuIdListString == string.Empty)
            {
                return result;
            }
            var allSection = eipNodeListIni.GetAllSectionNames();
            var ahRtuIdList = ahRtuIdListString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var ahRtuId in ahRtuIdList)
            {
                var label = eipNodeListIni.ReadString(ahRtuId, "Label", string.Empty);
                var ahRtuInfoIni = GetAhRtuRegisterIni(int.Parse(ahRtuId));
                if (ahRtuInfoIni == null)
                {
                    continue;
                }
                result.AddRange(GetAddressSection(ahRtuInfoIni, label));
            }
            return result;
        }

        /// <summary>
        /// The loop returns at the first node whose section list RangeUtility.IsLegalSection
        /// rejects, so at most one node is reported. The failure text names that node's label.
        /// </summary>
        private MyResult IsLegalSection(DataType dataType, Section targetSection, Dictionary<string, List<Section>> deviceRangeSectionList)
        {
            foreach(var deviceRangeSection in deviceRangeSectionList)
            {
                var isLegalSection = RangeUtility.IsLegalSection(deviceRangeSection.Value, targetSection);
                if (!isLegalSection)
                {
                    var typeRegister = string.Format(Message.TypeRegister, dataType);
                    var node = deviceRangeSection.Key;
                    return MyResult.Failure(string.Format(Message.OverlapEipAhRtu, node, string.Empty));
                }

            }
            return MyResult.OK();
        }

        /// <summary>
        /// Each six-field entry can add up to two ranges: one for the source and one for the
        /// destination. For example, "D,100,10,Y,2,3" gives D from 100 with length 10, and Y from 2
        /// with length 48.
        /// </summary>
        private List<IDeviceRangeInformation> GetAddressSection(Ini asRtuInfoSectionName, string deviceName)
        {
            // X and Y counts are stored in 16-point words and are converted here to point counts.
            // All other types are counted one-to-one.
            uint GetDeviceRangeUnit(DataType dataType)
            {
                switch (dataType)
                {
                    case DataType.X:
                    case DataType.Y:
                        return 16;
                    default:
                        return 1;
                }
            }

            var result = new List<IDeviceRangeInformation>();

            foreach (var asRtuInfo in asRtuInfoSectionName.GetAllKeys("EIP_AHRTU_USED_DEVICE"))
            {
                if (asRtuInfo.StartsWith("Device"))
                {
                    var asRtuInfoSplitsString = asRtuInfoSectionName.ReadString("EIP_AHRTU_USED_DEVICE", asRtuInfo, string.Empty);
                    var asRtuInfoSplits = asRtuInfoSplitsString.Split(new char[] { ',' });
                    // Entries that do not have exactly six comma-separated fields are ignored.
                    if (asRtuInfoSplits.Length == 6)
                    {
                        // A CONSTANT source adds nothing, but the destination half of the same
                        // entry is still examined.
                        if (Enum.TryParse(asRtuInfoSplits[0], out DataType sourceDataType) && sourceDataType != DataType.CONSTANT)
                        {
                            // uint.Parse throws on a negative or non-numeric start or count.
                            var namedDeviceStartAddress = uint.Parse(asRtuInfoSplits[1]);
                            var namedDeviceUnit = GetDeviceRangeUnit(sourceDataType);
                            var namedDeviceLength = uint.Parse(asRtuInfoSplits[2]) * namedDeviceUnit; ;
                            result.Add(new DdfDeviceRange("EtherNet/IP AHRTU", sourceDataType, namedDeviceStartAddress, namedDeviceLength, deviceName));
                        }

                        if (Enum.TryParse(asRtuInfoSplits[3], out DataType destinationDataType))
                        {
                            if (destinationDataType == DataType.CONSTANT)
                            {
                                // Nothing follows in the loop body, so this only skips the
                                // destination range.
                                continue;
                            }
                            var namedDeviceStartAddress = uint.Parse(asRtuInfoSplits[4]);
                            var namedDeviceUnit = GetDeviceRangeUnit(destinationDataType);
                            var namedDeviceLength = uint.Parse(asRtuInfoSplits[5]) * namedDeviceUnit; ;
                            result.Add(new DdfDeviceRange("EtherNet/IP AHRTU", destinationDataType, namedDeviceStartAddress, namedDeviceLength, deviceName));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects the start and count for one data type, with X and Y counts scaled from
        /// 16-point words to points, as in the listing overload.
        /// </summary>
        private List<Section> GetAddressSection(Ini asRtuInfoSectionName, DataType dataType)
        {
            var result = new List<Section>();
            var unit = (dataType == DataType.X || dataType == DataType.Y) ? 16u : 1u;

            foreach (var asRtuInfo in asRtuInfoSectionName.GetAllKeys("EIP_AHRTU_USED_DEVICE"))
            {
                if (asRtuInfo.StartsWith("Device"))
                {
                    var asRtuInfoSplitsString = asRtuInfoSectionName.ReadString("EIP_AHRTU_USED_DEVICE", asRtuInfo, string.Empty);
                    var asRtuInfoSplits = asRtuInfoSplitsString.Split(new char[] { ',' });
                    if (asRtuInfoSplits.Length == 6)
                    {
                        // Here the type field is parsed as an integer and compared with the enum's
                        // numeric value, so a field that is not numeric throws FormatException.
                        // When both halves match the requested type, both sections are added.
                        if(int.Parse(asRtuInfoSplits[0]) == (int)dataType)
                        {
                            result.Add(new Section(uint.Parse(asRtuInfoSplits[1]), uint.Parse(asRtuInfoSplits[2]) * unit));
                        }
                        if (int.Parse(asRtuInfoSplits[3]) == (int)dataType)
                        {
                            result.Add(new Section(uint.Parse(asRtuInfoSplits[4]), uint.Parse(asRtuInfoSplits[5]) * unit));
                        }
                    }
                }
            }
            return result;
        }


        private Ini GetEipNodeListIni()
        {
            // The project name is the last segment of the station directory path. For example, a
            // station at "…\Line1" reads "…\Line1\Line1_EIP\EIPNodeList.ini".
            var stationDirectoryPath = _station.GetStationDirectoryPath(false).Item1;
            var projectName = Path.GetFileName(stationDirectoryPath);
            var eipNodeListRegisterIni = new Ini(Path.Combine(_station.GetStationDirectoryPath(false).Item1, projectName + "_EIP",  @"EIPNodeList.ini"), true);
            // Callers treat null as "no AH RTU nodes", so a missing file disables the check
            // instead of failing it.
            if (eipNodeListRegisterIni.IsFileLoaded == false)
            {
                return null;
            }
            return eipNodeListRegisterIni;
        }

        private Ini GetAhRtuRegisterIni(int ahRtuId)
        {
            var stationDirectoryPath = _station.GetStationDirectoryPath(false).Item1;
            var projectName = Path.GetFileName(stationDirectoryPath);

            // Each node's device usage lives in its own file, named by the numeric id from the
            // node list.
            var ahRtuRegisterIni = new Ini(Path.Combine(_station.GetStationDirectoryPath(false).Item1, projectName + "_EIP_AHRTU_USED_DEVICE", string.Format("{0}.ini", ahRtuId)), true);
            if (ahRtuRegisterIni.IsFileLoaded == false)
            {
                return null;
            }
            return ahRtuRegisterIni;
        }
    }
}
