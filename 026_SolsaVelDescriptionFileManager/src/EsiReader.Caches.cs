/*
 * Keeps static lookup tables for device, module, product, slot and object data, and finds the data
 * type of an object's sub-item in an ESI description. IndexEsiDataTypeByEsiInfoType first tries to
 * match the sub-item by name. Only for array types does it fall back to a search by position or by
 * sub-index name inside the array entries. It returns the match and where it was found through its
 * out parameters.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser.ESI;
using SolsaVel.DescriptionFile.RepositoryOperator;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IDevice = SolsaVel.Common.Interface.DescriptionFile.ESI.IDevice;

namespace SolsaVel.DescriptionFile.Manager
{
    public static partial class EsiReader
    {
        /// <summary>
        /// Keyed through IEsiDeviceComparer, so two distinct IEsiDevice instances that the comparer
        /// treats as equal share one entry.
        /// </summary>
        private static Dictionary<IEsiDevice, IDevice> _cacheDeviceInfoMap = new(new IEsiDeviceComparer());
        private static Dictionary<string, IReadOnlyList<IModule>> _cacheModuleInfoMap = new();
        private static Dictionary<int, EsiNetworkViewProductInfo> _cacheProductInfoMap = new();
        private static Dictionary<IEsiDevice, EsiSlotInformation> _cacheDeviceSlotInfoMap = new(new IEsiDeviceComparer());
        private static Dictionary<IEsiDevice, List<ObjectInformation>> _cacheDeviceObjectMap = new(new IEsiDeviceComparer());
        private static Dictionary<string, IReadOnlyList<IModule>> _cacheModuleList = new();

        /// <summary>
        /// Matches names that begin with "SubIndex" and a number, ignoring case; the result picks
        /// which of the two array searches below is used.
        /// </summary>
        private static readonly Regex SubIndexPattern = new(@"^SubIndex [0-9]+", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);

        private static void IndexEsiDataTypeByEsiInfoType(IObjectType esiObject, bool isArrayType, IObjectInfoTypeSubItem subItem, int subItemIdx, out ISubItemType subDataType, out int foundAtSubItem, out int itemKeyOfArrayIndexInfo)
        {
            // A direct name match ends the method here with both index outputs still -1.
            subDataType = esiObject.Type.SubItemList.FirstOrDefault(x => x.Name == subItem.Name);
            foundAtSubItem = -1;
            itemKeyOfArrayIndexInfo = -1;

            if (subDataType == null)
            {
                if (!isArrayType)
                {
                    return;
                }

                // Names that aren't "SubIndex n" are found by position: plain sub-items count as
                // one each and array sub-items count as their Elements. For example, with [A
                // plain, B array of 3] and subItemIdx 2, A takes position 0 and B covers 1 to 3.
                // The result is then B's element 1 with foundAtSubItem 1, which is later lowered
                // to 0.
                if (!SubIndexPattern.IsMatch(subItem.Name))
                {
                    var itemIndex = 0;

                    foreach (var (item, idx) in esiObject.Type.SubItemList.Select((ISubItemType item, int idx) => (item, idx)))
                    {
                        if (!item.Type.ArrayInfoList.Any())
                        {
                            // A plain sub-item at the wanted position leaves
                            // itemKeyOfArrayIndexInfo at -1.
                            if (subItemIdx == itemIndex)
                            {
                                subDataType = item;
                                foundAtSubItem = idx;
                                break;
                            }

                            itemIndex++;
                            continue;
                        }

                        foreach (var arItem in item.Type.ArrayInfoList)
                        {
                            if (subItemIdx >= itemIndex && subItemIdx < (itemIndex + arItem.Elements))
                            {
                                foundAtSubItem = idx;
                                itemKeyOfArrayIndexInfo = subItemIdx - itemIndex;
                                // The offset within the array range indexes the array item's own
                                // SubItemList, so that list must hold at least as many entries as
                                // the range covers.
                                subDataType = item.Type.SubItemList[itemKeyOfArrayIndexInfo];
                                break;
                            }

                            itemIndex += arItem.Elements;
                        }

                        if (subDataType != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var (item, idx) in esiObject.Type.SubItemList.Select((ISubItemType item, int idx) => (item, idx)))
                    {
                        if (!item.Type.ArrayInfoList.Any())
                        {
                            continue;
                        }

                        var totalItemCount = item.Type.SubItemList.Count;
                        // Here the name is searched inside each array sub-item's element list.
                        // TakeWhile counts the entries before the first match, so a count equal to
                        // the list length means no match.
                        var indexOnlyIndex = item.Type.SubItemList.TakeWhile(x => x.Name != subItem.Name).Count();
                        if (indexOnlyIndex != item.Type.SubItemList.Count)
                        {
                            itemKeyOfArrayIndexInfo = indexOnlyIndex;
                            foundAtSubItem = idx;
                            subDataType = item.Type.SubItemList[indexOnlyIndex];
                            if (subDataType != null)
                            {
                                break;
                            }
                        }
                    }
                }



                // Runs on every fallback search, whether or not it found anything: a hit at
                // sub-item 3 reports 2, and a miss reports -2.
                foundAtSubItem -= 1;
            }
        }
    }
}
