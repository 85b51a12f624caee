/*
 * Collects the device address ranges that EtherNet/IP AS RTU nodes occupy, using only
 * EIPNodeList.ini from the station's "<folder name>_EIP" subfolder. The ids come from the
 * comma-separated ActiveRTUNodes/ASRTUId value. Each id maps to a section "RTU_<id>" that may hold
 * inclusive D, X and Y ranges as StartAddr/FinalAddr, xStartAddr/xFinalAddr and
 * yStartAddr/yFinalAddr. CheckDeviceRangeWithEipNodeList tests a requested D, X or Y range against
 * the matching ranges of every node. GetAllDeviceRanges lists all of them. A missing file or an
 * empty id list yields OK or an empty list.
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
using System.Linq;
using static SolsaVel.Common.Utility.RangeUtility;

namespace PelreLin.DIAStudio.Station
{
    public class DeviceRangeRuleEipAsRtu
    {
        private readonly StationBase _station;
        public DeviceRangeRuleEipAsRtu(StationBase station)
        {
            _station = station;
        }

        /// <summary>
        /// Only D, X and Y requests are compared, and each only against ranges of its own type.
        /// Every other non-constant type returns OK without comparison.
        /// </summary>
        public MyResult CheckDeviceRangeWithEipNodeList(Section targetSection, DataType dataType)
        {
            if (dataType == DataType.CONSTANT)
            {
                return MyResult.OK();
            }

            var eipNodeListIni = GetEipNodeListIni();
            if (eipNodeListIni == null)
            {
                return MyResult.OK();
            }

            // The three maps are keyed by section name. An id listed twice overwrites its own
            // entry instead of being checked twice.
            var deviceRangeNodeXList = new Dictionary<string, Section>();
            var deviceRangeNodeYList = new Dictionary<string, Section>();
            var deviceRangeNodeList = new Dictionary<string, Section>();

            var asRtuIdListString = eipNodeListIni.ReadString("ActiveRTUNodes", "ASRTUId", string.Empty);
            if (asRtuIdListString == string.Empty)
            {
                return MyResult.OK();
            }
            var allSection = eipNodeListIni.GetAllSectionNames();
            var asRtuIdList = asRtuIdListString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var asRtuId in asRtuIdList)
            {
                var asRtuInfoSectionName = "RTU_" + asRtuId;
                // Section names are compared exactly and case-sensitively. Ids without a matching
                // RTU_ section contribute no ranges.
                if (allSection.Any(x => x.Equals(asRtuInfoSectionName)))
                {
                    // Each getter returns null when either of its keys is absent. A node can
                    // therefore supply any subset of the D, X and Y ranges.
                    var dAddressSection = GetDAddressSection(eipNodeListIni, asRtuInfoSectionName);
                    if (dAddressSection != null)
                    {
                        deviceRangeNodeList[asRtuInfoSectionName] = dAddressSection;
                    }

                    var xAddressSection = GetXAddressSection(eipNodeListIni, asRtuInfoSectionName);
                    if (xAddressSection != null)
                    {
                        deviceRangeNodeXList[asRtuInfoSectionName] = xAddressSection;
                    }

                    var yAddressSection = GetYAddressSection(eipNodeListIni, asRtuInfoSectionName);
                    if (yAddressSection != null)
                    {
                        deviceRangeNodeYList[asRtuInfoSectionName] = yAddressSection;
                    }
                }
            }

            switch (dataType)
            {
                case DataType.X:
                    return IsLegalSection(eipNodeListIni, dataType, targetSection, deviceRangeNodeXList);

                case DataType.Y:
                    return IsLegalSection(eipNodeListIni, dataType, targetSection, deviceRangeNodeYList);

                case DataType.D:
                    return IsLegalSection(eipNodeListIni, dataType, targetSection, deviceRangeNodeList);
                default:
                    return MyResult.OK();
            }
        }
        /// <summary>
        /// The listed owner is the "RTU_&lt;id&gt;" section name, whereas failure messages from the
        /// check use the node's Label.
        /// </summary>
        public IEnumerable<IDeviceRangeInformation> GetAllDeviceRanges()
        {
            var result = new List<IDeviceRangeInformation>();
            var eipNodeListIni = GetEipNodeListIni();
            if (eipNodeListIni == null)
            {
                return result;
            }

            var asRtuIdListString = eipNodeListIni.ReadString("ActiveRTUNodes", "ASRTUId", string.Empty);
            if (asRtuIdListString == string.Empty)
            {
                return result;
            }
            var allSection = eipNodeListIni.GetAllSectionNames();
            var asRtuIdList = asRtuIdListString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var asRtuId in asRtuIdList)
            {
                var asRtuInfoSectionName = "RTU_" + asRtuId;
                if (allSection.Any(x => x.Equals(asRtuInfoSectionName)))
                {
                    var dAddressSection = GetDAddressSection(eipNodeListIni, asRtuInfoSectionName);
                    if (dAddressSection != null)
                    {
                        result.Add(new DdfDeviceRange("EtherNet/IP ASRTU", DataType.D, dAddressSection.StartValue, dAddressSection.Length, asRtuInfoSectionName));
                    }

                    var xAddressSection = GetXAddressSection(eipNodeListIni, asRtuInfoSectionName);
                    if (xAddressSection != null)
                    {
                        result.Add(new DdfDeviceRange("EtherNet/IP ASRTU", DataType.X, xAddressSection.StartValue, xAddressSection.Length, asRtuInfoSectionName));
                    }

                    var yAddressSection = GetYAddressSection(eipNodeListIni, asRtuInfoSectionName);
                    if (yAddressSection != null)
                    {
                        result.Add(new DdfDeviceRange("EtherNet/IP ASRTU", DataType.Y, yAddressSection.StartValue, yAddressSection.Length, asRtuInfoSectionName));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each node's single range is wrapped in a one-element array for
        /// RangeUtility.IsLegalSection. The loop stops at the first node it rejects.
        /// </summary>
        private MyResult IsLegalSection(Ini eipNodeListIni, DataType dataType, Section targetSection, Dictionary<string, Section> xDeviceRangeSectionList)
        {
            foreach (var asRtuSection in xDeviceRangeSectionList)
            {
                var isLegalSection = RangeUtility.IsLegalSection(new Section[] { asRtuSection.Value }, targetSection);
                if (!isLegalSection)
                {
                    var asRtuInfoSectionName = asRtuSection.Key;

                    var name = eipNodeListIni.ReadString(asRtuInfoSectionName, "Label", string.Empty);
                    var typeRegister = string.Format(Message.TypeRegister, dataType);
                    // The range text covers whole words from bit 0 to bit 15. For start 2 and
                    // length 4 it reads "X2.0 - X5.15", because the last word is start + length -
                    // 1.
                    var typeRegisterRange = dataType.ToString() + asRtuSection.Value.StartValue.ToString() + ".0 - " + dataType.ToString() + (asRtuSection.Value.StartValue + asRtuSection.Value.Length - 1).ToString() + ".15";

                    return MyResult.Failure(string.Format(Message.OverlapEipAsRtu, name, typeRegisterRange));
                }
            }
            return MyResult.OK();
        }

        /// <summary>
        /// The final address is inclusive, so StartAddr 100 and FinalAddr 199 give a section of
        /// length 100. A stored -1 is indistinguishable from a missing key and also yields null.
        /// </summary>
        private Section GetDAddressSection(Ini eipNodeListIni, string asRtuInfoSectionName)
        {
            var startValue = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "StartAddr", -1);
            if (startValue == -1)
            {
                return null;
            }

            var finalValue = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "FinalAddr", -1);
            if (finalValue == -1)
            {
                return null;
            }

            // If FinalAddr is below StartAddr, the negative difference wraps when cast to uint.
            // For example, 10 and 5 give 4294967292.
            return new Section((uint)startValue, (uint)(finalValue - startValue + 1));
        }

        /// <summary>
        /// This uses the same inclusive-range rule and -1 handling as the D range, but reads the
        /// x-prefixed keys.
        /// </summary>
        private Section GetXAddressSection(Ini eipNodeListIni, string asRtuInfoSectionName)
        {
            var startValue = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "xStartAddr", -1);
            if (startValue == -1)
            {
                return null;
            }

            var finalValue = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "xFinalAddr", -1);
            if (finalValue == -1)
            {
                return null;
            }

            return new Section((uint)startValue, (uint)(finalValue - startValue + 1));
        }

        /// <summary>
        /// This uses the same inclusive-range rule and -1 handling as the D range, but reads the
        /// y-prefixed keys.
        /// </summary>
        private Section GetYAddressSection(Ini eipNodeListIni, string asRtuInfoSectionName)
        {

            var startValue = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "yStartAddr", -1);
            if (startValue == -1)
            {
                return null;
            }

            var finalValue = eipNodeListIni.ReadInteger(asRtuInfoSectionName, "yFinalAddr", -1);
            if (finalValue == -1)
            {
                return null;
            }

            return new Section((uint)startValue, (uint)(finalValue - startValue + 1));
        }

        /// <summary>
        /// The path is built the same way as for AH RTUs. A file that fails to load returns null,
        /// which both public methods treat as "no AS RTU nodes".
        /// </summary>
        private Ini GetEipNodeListIni()
        {
            var stationDirectoryPath = _station.GetStationDirectoryPath(false).Item1;
            var projectName = Path.GetFileName(stationDirectoryPath);
            var eipNodeListRegisterIni = new Ini(Path.Combine(_station.GetStationDirectoryPath(false).Item1, projectName + @"_EIP", @"EIPNodeList.ini"), true);
            if (eipNodeListRegisterIni.IsFileLoaded == false)
            {
                return null;
            }
            return eipNodeListRegisterIni;
        }
    }
}
