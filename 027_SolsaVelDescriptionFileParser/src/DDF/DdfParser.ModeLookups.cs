/*
 * Turns the flat ID-mapping tables of a Mapping object into the typed objects that one mode of a
 * described device needs: protocols, function cards, parameter menus, data-exchange menus, the
 * device range and the normal-exchange lists. Each lookup first filters a mapping table by mode
 * ID, and for port lookups also by physical port ID. It then resolves each matched row against a
 * row list in UserDefineRelated or against a list already built and passed in. The parameter path
 * chains two lookups, with GetParamMenuList calling GetParamRwList to fill each menu's entries.
 * The methods keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure.DDF.UserDefine.Mapping;
using SolsaVel.ProjectFile.V0008;
using Mapping = SolsaVel.DescriptionFile.Structure.DDF.UserDefine.Mapping.Mapping;
using UserDefineRelated = SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML.UserDefineRelated;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        /// <summary>
        /// Returns the protocols mapped to one physical port in one mode, sorted by protocol ID, or
        /// an empty list when no mapping row matches. Duplicates are kept: two mapping rows naming
        /// protocol 7 yield two entries with Id 7.
        /// </summary>
        private static List<ISupportProtocol> GetProtocolListByPhysicalId(long modeId,
            long physicalPortId, Mapping mappingData, UserDefineRelated relatedData)
        {
            var returnValue = new List<ISupportProtocol>();
            // Where is deferred, so this query is re-evaluated by Any below and again by the
            // foreach.
            var mappingList = mappingData.PhysicalPortSupportProtocolList
                .Where(x => x.ModeId == modeId && x.PhysicalPortId == physicalPortId);
            if (!mappingList.Any())
            {
                return returnValue;
            }

            foreach (var mapping in mappingList)
            {
                var protocolRow = relatedData.SupportProtocolList
                    .FirstOrDefault(x => x.ProtocolId == mapping.ProtocolId);
                var protocol = new SupportProtocol
                {
                    Id = (ushort)protocolRow.ProtocolId,
                    ProtocolType = protocolRow.Type.GetEnumValueFromPrimaryKeyword<ProtocolType>()
                };
                returnValue.Add(protocol);
            }

            return returnValue.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Returns the function cards mapped to one physical port in one mode, sorted by card
        /// number, or an empty list when nothing matches. The card number and module come from the
        /// card row, but the slot count comes from the mapping row, so the same card can occupy
        /// different slot counts on different ports.
        /// </summary>
        private static List<IFunctionCard> GetFunctionCardList(long modeId,
            long physicalPortId, Mapping mappingData, UserDefineRelated relatedData)
        {
            var returnValue = new List<IFunctionCard>();
            var mappingList = mappingData.PhysicalPortFunctionCardList
                .Where(x => x.ModeId == modeId && x.PhysicalPortId == physicalPortId);
            if (!mappingList.Any())
            {
                return returnValue;
            }

            foreach (var mapping in mappingList)
            {
                var functionCardRow = relatedData.FunctionCardList
                    .FirstOrDefault(x => x.CardNo == mapping.CardId);
                var functionCard = new FunctionCard
                {
                    CardNo = (ushort)functionCardRow.CardNo,
                    ModuleID = functionCardRow.ModuleId,
                    OccupySlotCount = (ushort)mapping.OccupySlotCount
                };
                returnValue.Add(functionCard);
            }

            return returnValue.OrderBy(x => x.CardNo).ToList();
        }

        /// <summary>
        /// Collects the distinct protocol types used on any port of a mode, ignoring port IDs. The
        /// types stay in first-seen order and are not sorted. For mapping rows whose protocols
        /// resolve to types A, B, A, the result is [A, B].
        /// </summary>
        private static List<ProtocolType> GetProtocolListByModeId(long modeId, Mapping mappingData, UserDefineRelated relatedData)
        {
            var returnValue = new List<ProtocolType>();
            var mappingList = mappingData.PhysicalPortSupportProtocolList
                .Where(x => x.ModeId == modeId);
            if (!mappingList.Any())
            {
                return returnValue;
            }

            foreach (var mapping in mappingList)
            {
                var protocolRow = relatedData.SupportProtocolList
                    .FirstOrDefault(x => x.ProtocolId == mapping.ProtocolId);
                // The duplicate check compares enum values, so different protocol IDs that share
                // one type add it only once.
                if (returnValue.Any(x => x == protocolRow.Type.GetEnumValueFromPrimaryKeyword<ProtocolType>()))
                {
                    continue;
                }
                returnValue.Add(protocolRow.Type.GetEnumValueFromPrimaryKeyword<ProtocolType>());
            }

            return returnValue;
        }

        #region Parameter
        /// <summary>
        /// Builds one menu per distinct menu ID mapped to the mode, sorted by menu ID, or an empty
        /// list when the mode has no rows. If any mapping row names a menu ID absent from
        /// ParamMenuList, the whole result is null and any menus already built are dropped, so
        /// callers must handle both empty and null.
        /// </summary>
        private static List<IParamMenu> GetParamMenuList(long modeId, Mapping mappingData, UserDefineRelated relatedData
            , IEnumerable<IParamRW> paramRWList)
        {
            var returnValue = new List<IParamMenu>();
            var mappingList = mappingData.ParamMenuParamRWList.Where(x => x.ModeId == modeId);
            if (!mappingList.Any())
            {
                return returnValue;
            }

            foreach (var mapping in mappingList)
            {
                var paramMenuRow = relatedData.ParamMenuList
                    .FirstOrDefault(x => x.ItemId == mapping.ParamMenuId);

                if (null == paramMenuRow)
                {
                    return null;
                }

                // A menu appears in many mapping rows, one per parameter, so only the first row
                // for each menu ID creates it.
                if (false == returnValue.Any(x => x.Id == paramMenuRow.ItemId))
                {
                    var paramMenu = new ParamMenu
                    {
                        Id = paramMenuRow.ItemId,
                        NameENG = paramMenuRow.Name,
                        NameCHS = paramMenuRow.NameCHS,
                        NameCHT = paramMenuRow.NameCHT,
                        ParamRwList = GetParamRwList(mapping.ParamMenuId, mappingData, paramRWList)
                    };
                    returnValue.Add(paramMenu);
                }
            }

            return returnValue.OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Returns the distinct parameters under a menu, sorted by ID, taken as the same objects
        /// from paramRWList. Unlike the other lookups it returns null, not an empty list, when the
        /// menu has no mapping rows. It also returns null when any mapped ID is missing from
        /// paramRWList. Rows naming IDs 3, 1, 3 give [1, 3].
        /// </summary>
        private static List<IParamRW> GetParamRwList(long paramMenuId, Mapping mappingData
            , IEnumerable<IParamRW> paramRWList)
        {
            var returnValue = new List<IParamRW>();
            var mappingList = mappingData.ParamMenuParamRWList.Where(x => x.ParamMenuId == paramMenuId);
            if (!mappingList.Any())
            {
                return null;
            }

            foreach (var mapping in mappingList)
            {
                var paramRwRow = paramRWList
                    .FirstOrDefault(x => x.Id == mapping.ParamRWId);

                if (null == paramRwRow)
                {
                    return null;
                }
                if (false == returnValue.Any(x => x.Id == paramRwRow.Id))
                {
                    returnValue.Add(paramRwRow);
                }
            }

            return returnValue.OrderBy(x => x.Id).ToList();
        }
        #endregion

        #region DataExchange
        /// <summary>
        /// Builds one data-exchange menu per distinct menu ID in the mode, in mapping-row order
        /// without sorting. It returns an empty list when the mode has no rows and null when a
        /// row's menu ID is missing from DataExchangeMenuList.
        /// </summary>
        private static List<IDataExchangeMenu> GetDataExchangeMenuList(long modeId, Mapping mappingData, UserDefineRelated relatedData,
            IEnumerable<IDataExchange> dataExchangeList)
        {
            var returnValue = new List<IDataExchangeMenu>();
            var mappingList = mappingData.DataExchangeMenuDataExchangeList.Where(x => x.ModeId == modeId);
            if (!mappingList.Any())
            {
                return returnValue;
            }

            foreach (var mapping in mappingList)
            {
                var dataExchangeMenuRow = relatedData.DataExchangeMenuList
                    .FirstOrDefault(x => x.ItemId == mapping.DataExchangeMenuId);

                if (null == dataExchangeMenuRow)
                {
                    return null;
                }

                // When several rows share a menu ID, only the first row's DataExchangeId is used,
                // and later rows for that menu are skipped.
                if (false == returnValue.Any(x => x.Id == dataExchangeMenuRow.ItemId))
                {
                    var dataExchange = new DataExchangeMenu
                    {
                        Id = dataExchangeMenuRow.ItemId,
                        NameENG = dataExchangeMenuRow.Name,
                        NameCHS = dataExchangeMenuRow.NameCHS,
                        NameCHT = dataExchangeMenuRow.NameCHT,
                        DataExchange = dataExchangeList
                            .FirstOrDefault(x => x.Id == mapping.DataExchangeId)
                    };
                    returnValue.Add(dataExchange);
                }
            }

            return returnValue;
        }
        #endregion

        /// <summary>
        /// Reads only the first device-range mapping row for the mode. When the mode has no row,
        /// the freshly constructed DeviceRange comes back unchanged. Input and output are resolved
        /// independently, so either side can be null while the other is set.
        /// </summary>
        private static IDeviceRange GetDeviceRange(long modeId,
            Mapping mappingData, UserDefineRelated relatedData)
        {
            var returnValue = new DeviceRange();
            var deviceRangeRow = mappingData.DeviceRangeList
                .FirstOrDefault(x => x.ModeId == modeId);
            if (null == deviceRangeRow)
            {
                return returnValue;
            }
            var inputDeviceRangeRow = relatedData.DeviceRangeInputList
                .FirstOrDefault(x => x.ItemId == deviceRangeRow.DeviceRangeInputId);
            if (null == inputDeviceRangeRow)
            {
                returnValue.InputDeviceRange = null;
            }
            else
            {
                var item = new DeviceRangeItem
                {
                    Type = inputDeviceRangeRow.Type.GetEnumValueFromPrimaryKeyword<Define.Enum.DataType>(),
                    Size = inputDeviceRangeRow.Size,
                    FillSize = inputDeviceRangeRow.FillSize
                };
                returnValue.InputDeviceRange = item;
            }

            var outputDeviceRangeRow = relatedData.DeviceRangeOutputList
                .FirstOrDefault(x => x.ItemId == deviceRangeRow.DeviceRangeOutputId);
            if (null == outputDeviceRangeRow)
            {
                returnValue.OutputDeviceRange = null;
            }
            else
            {
                var item = new DeviceRangeItem
                {
                    Type = outputDeviceRangeRow.Type.GetEnumValueFromPrimaryKeyword<Define.Enum.DataType>(),
                    Size = outputDeviceRangeRow.Size,
                    FillSize = outputDeviceRangeRow.FillSize
                };
                returnValue.OutputDeviceRange = item;
            }

            return returnValue;
        }

        #region NormalExchange
        /// <summary>
        /// Delegates to the shared helper with the Input direction, and the Output variant below
        /// differs only in that flag.
        /// </summary>
        private static List<INormalExchangeItem> GetNormalExchangeInputList(long modeId, Mapping mappingData
            , UserDefineRelated relatedData)
        {
            return GetNormalExchangeList(modeId, Define.Enum.DeviceRangeInOut.Input, mappingData, relatedData);
        }

        private static List<INormalExchangeItem> GetNormalExchangeOutputList(long modeId, Mapping mappingData
            , UserDefineRelated relatedData)
        {
            return GetNormalExchangeList(modeId, Define.Enum.DeviceRangeInOut.Output, mappingData, relatedData);
        }
        #endregion
    }
}
