/*
 * Builds the sub-object entries of an ESI object description and fills their value ranges, enum
 * lists and array element slots from base data types. GetSubObjects walks the sub items and routes
 * each one to GetEnumTypeObject, GetArrayTypeObject or a plain GetLimitByBaseDataType range
 * lookup, depending on its type lists. IsSubObjectArrayType checks whether any sub item is an
 * array with a lower bound above zero and a type name ending in ARR.
 * SetObjectInfoWhenInfoIsSequenceData turns default, min and max bytes into strings. It splits
 * them per element through SplitArrayElementValues only when ArrayIndexInfo slots, such as those
 * GetArrayTypeObject creates, already exist.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Parser.ESI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// For ESI read
    /// </summary>
    public static partial class EsiReader
    {
        /// <summary>
        /// Get sub objects from ESI object
        /// </summary>
        private static List<ObjectBase> GetSubObjects(IObjectType esiObject, ref ObjectBase objectBase, bool isArrayType)
        {
            // Info starts as a Normal entry; the sub item with SubIdx 0 may overwrite it, because
            // that item writes into objectBase itself.
            objectBase.Info = new ObjectBaseInfo(ObjectDataType.Normal);
            List<ObjectBase> subObjects = new List<ObjectBase>();

            // Running sub-index for items that carry no SubIdx, used only in array mode; numbering
            // starts at 1 because 0 is the object itself.
            uint simpleSubIdx = 1;

            foreach (var (item, idx) in esiObject.Type.SubItemList.Select((item, idx) => (item, idx)))
            {
                ObjectBase tempSubObject;

                // Outside array mode, items without an explicit SubIdx are dropped; in array mode
                // they are kept and numbered from simpleSubIdx.
                if (item.SubIdx == null && !isArrayType) continue;

                if (item.SubIdx == 0)
                {
                    // SubIdx 0 describes the object itself, so its fields are written onto
                    // objectBase instead of a new entry, and it is handed back through the ref
                    // parameter at the end.
                    tempSubObject = objectBase;
                    tempSubObject.SubIndex = item.SubIdx.Value;
                }
                else
                {
                    tempSubObject = new ObjectBase()
                    {
                        Index = objectBase.Index,
                        Name = item.Name,
                    };
                }

                if (item.SubIdx != null)
                {
                    tempSubObject.SubIndex = item.SubIdx.Value;
                }
                else
                {
                    // Example: a first item whose array infos total 4 elements gets SubIndex 1 and
                    // moves the counter to 5; an item with no array info adds zero, so the next
                    // item gets the same index.
                    tempSubObject.SubIndex = simpleSubIdx;
                    simpleSubIdx += (uint)item.Type.ArrayInfoList.Select(x => x.Elements).Sum();
                }

                tempSubObject.Type = item.Type.Name;
                tempSubObject.BitSize = item.Type.BitSize;

                if (item.Flags != null)
                {
                    tempSubObject.PdoMapping = item.Flags.PdoMapping;
                    if (item.Flags.Access != null) tempSubObject.FlagAccess = item.Flags.Access.Value;
                }

                // Enum types are checked before array types. If GetEnumTypeObject or
                // GetArrayTypeObject returns null, continue drops the item from the result.
                if (item.Type.EnumInfoList.Any())
                {
                    ObjectBaseInfo? objectBaseInfo = GetEnumTypeObject(item, tempSubObject);
                    if (objectBaseInfo == null)
                    {
                        continue;
                    }

                    tempSubObject.Info = objectBaseInfo;
                }
                else if (item.Type.ArrayInfoList.Any())
                {
                    PdoMappingType? pdoMapping = null;
                    AccessType? flagAccess = null;

                    if (item.Flags != null)
                    {
                        pdoMapping = item.Flags.PdoMapping;
                        if (item.Flags.Access != null) flagAccess = item.Flags.Access.Value;
                    }

                    // In array mode the item's nested sub items are flattened into separate
                    // entries that share the outer item's PDO mapping and access flags. The outer
                    // item itself is never added, because the add at the end runs only outside
                    // array mode.
                    if (isArrayType)
                    {
                        foreach (var (subItem, i) in item.Type.SubItemList.Select((item, i) => (item, i)))
                        {
                            // Nested items without a SubIdx are skipped here, unlike at the outer
                            // level in array mode.
                            if (subItem.SubIdx == null) continue;

                            ObjectBase tempSubObject2 = new ObjectBase();

                            // A nested entry with SubIdx 0 keeps the blank ObjectBase created
                            // above, so it carries no Index or Name.
                            if (subItem.SubIdx != 0)
                            {
                                tempSubObject2 = new ObjectBase()
                                {
                                    Index = objectBase.Index,
                                    Name = subItem.Name,
                                };
                            }

                            tempSubObject2.SubIndex = subItem.SubIdx.Value;
                            tempSubObject2.Type = subItem.Type.Name;
                            tempSubObject2.BitSize = subItem.Type.BitSize;

                            if (pdoMapping != null)
                            {
                                tempSubObject2.PdoMapping = pdoMapping.Value;
                                if (flagAccess != null) tempSubObject2.FlagAccess = flagAccess.Value;
                            }

                            ObjectBaseInfo objectBaseInfo = new ObjectBaseInfo(ObjectDataType.Normal);

                            // If the nested type is not a known base type, the entry gets Normal
                            // info with no max or min.
                            var baseDataTypeRange = GetLimitByBaseDataType(subItem.Type.Name);
                            if (baseDataTypeRange.Result)
                            {
                                objectBaseInfo.MaxValue = baseDataTypeRange.ReturnValue.maxValue;
                                objectBaseInfo.MinValue = baseDataTypeRange.ReturnValue.minValue;
                            }

                            tempSubObject2.Info = objectBaseInfo;
                            subObjects.Add(tempSubObject2);
                        }
                    }
                    else
                    {
                        ObjectBaseInfo? objectBaseInfo = GetArrayTypeObject(item);
                        if (objectBaseInfo == null)
                        {
                            continue;
                        }

                        tempSubObject.Info = objectBaseInfo;
                    }
                }
                else
                {
                    ObjectBaseInfo objectBaseInfo = new ObjectBaseInfo(ObjectDataType.Normal);

                    // Plain items get their range from the base data type alone; an unknown type
                    // leaves MaxValue and MinValue unset.
                    var baseDataTypeRange = GetLimitByBaseDataType(item.Type.Name);
                    if (baseDataTypeRange.Result)
                    {
                        objectBaseInfo.MaxValue = baseDataTypeRange.ReturnValue.maxValue;
                        objectBaseInfo.MinValue = baseDataTypeRange.ReturnValue.minValue;
                    }

                    tempSubObject.Info = objectBaseInfo;
                }

                if (!isArrayType)
                {
                    // Entries with SubIdx 0 are not listed; they replace the caller's objectBase
                    // through the ref parameter.
                    if (tempSubObject.SubIndex != 0)
                    {
                        subObjects.Add(tempSubObject);
                    }
                    else
                    {
                        objectBase = tempSubObject;
                    }
                }
            }

            return subObjects;
        }

        /// <summary>
        /// 確認是否為Array類型的物件
        /// </summary>
        private static bool IsSubObjectArrayType(IObjectType esiObject)
        {
            bool isArrayObject = false;

            // Only sub items with at least one array info are considered.
            var tmpSubObjects = esiObject.Type.SubItemList.Where(subObj => subObj.Type.ArrayInfoList.Any()).ToList();

            // A sub item counts only when both hold: some array info has LBound above 0, and the
            // type name ends in ARR, ignoring case. An array whose lower bound is 0 does not
            // count.
            if (tmpSubObjects.Where(item => item.Type.ArrayInfoList.Any(x => x.LBound > 0) && item.Type.Name.ToUpper().EndsWith("ARR")).ToList().Any())
            {
                isArrayObject = true;
            }

            return isArrayObject;
        }

        /// <summary>
        /// 取得有Enum類型的物件
        /// </summary>
        private static ObjectBaseInfo? GetEnumTypeObject(IObjectBaseType esiObject, ObjectBase objectBase)
        {
            // Without a base type no range can be looked up, so the caller skips the item.
            if (string.IsNullOrWhiteSpace(esiObject.Type.BaseType))
            {
                Log.Debug("Base data type is null or white space.");
                return null;
            }

            // Range limits come from the base type; each enum entry is stored as a (value, display
            // text) pair.
            ObjectBaseInfo objectInfo = new ObjectBaseInfo(ObjectDataType.Enum);
            // This changes the passed objectBase's Type from the enum type name to its base type,
            // so later code sees the base type.
            objectBase.Type = esiObject.Type.BaseType;

            var baseDataTypeRange = GetLimitByBaseDataType(objectBase.Type);
            if (baseDataTypeRange.Result)
            {
                objectInfo.MaxValue = baseDataTypeRange.ReturnValue.maxValue;
                objectInfo.MinValue = baseDataTypeRange.ReturnValue.minValue;
            }

            //enum data 
            objectInfo.EnumList.AddRange(esiObject.Type.EnumInfoList.Select(x => (x.Enum, x.DisplayText)));

            return objectInfo;
        }

        /// <summary>
        /// 取得Array Type物件
        /// </summary>
        private static ObjectBaseInfo? GetArrayTypeObject(IObjectBaseType esiObject)
        {
            ObjectBaseInfo objectInfo = new ObjectBaseInfo(ObjectDataType.Array);
            // Only the first array info is used; further dimensions are ignored.
            var arrayInfo = esiObject.Type.ArrayInfoList.FirstOrDefault();
            // With no array info, an Array entry with no slots is returned before the base type is
            // checked, so this path never yields null.
            if (arrayInfo == null) return objectInfo;

            //限制數值處理
            var baseType = esiObject.Type.BaseType;

            if (string.IsNullOrWhiteSpace(baseType))
            {
                Log.Debug("Base data type is null or white space.");
                return null;
            }

            // If the base type has no known range, each slot gets empty-string limits.
            string maxValue = string.Empty;
            string minValue = string.Empty;
            var resultInfo = GetLimitByBaseDataType(baseType);

            if (resultInfo.Result)
            {
                maxValue = resultInfo.ReturnValue.maxValue;
                minValue = resultInfo.ReturnValue.minValue;
            }

            // Keys run from LBound to LBound + Elements − 1; for example LBound 1 and Elements 3
            // give keys 1, 2, 3. With zero elements no slot is made and ArrayBaseType stays unset.
            for (int i = arrayInfo.LBound; i < arrayInfo.Elements + arrayInfo.LBound; i++)
            {
                objectInfo.ArrayBaseType = esiObject.Type.BaseType;
                objectInfo.ArrayIndexInfo.Add((uint)i, new ArrayItemInfo(null, minValue, maxValue, esiObject.Type.BaseType));
            }

            return objectInfo;
        }

        /// <summary>
        /// Split array data into one little-endian decimal value per element, signed when the
        /// base type's minimum is negative
        /// </summary>
        private static List<string> SplitArrayElementValues(byte[] data, int elementCount, string baseType)
        {
            List<string> values = new List<string>();
            // Element size is the byte count divided by the element count, at least 1, and a zero
            // count is treated as 1 for the division. Example: 6 bytes for 3 elements give 2 bytes
            // each; 7 bytes also give 2 bytes each and the last byte is left over.
            int elementSize = Math.Max(1, data.Length / Math.Max(1, elementCount));
            var limit = GetLimitByBaseDataType(baseType);
            // An element is read as signed only when the base type's range lookup succeeds and its
            // minimum is negative; otherwise it is read as unsigned.
            bool isSigned = limit.Result && limit.ReturnValue.minValue.StartsWith("-");

            // The loop stops early when the data runs out. For example, 2 bytes for 3 elements
            // give size 1 and only 2 values, so callers may get fewer values than keys.
            for (int k = 0; k < elementCount && (k + 1) * elementSize <= data.Length; k++)
            {
                // BigInteger reads a byte array as little-endian two's complement, so unsigned
                // elements get one extra zero byte to keep a high top bit from turning negative.
                // Example: bytes FF FF give 65535 when unsigned and −1 when signed.
                byte[] element = new byte[isSigned ? elementSize : elementSize + 1];
                Array.Copy(data, k * elementSize, element, 0, elementSize);
                values.Add(new BigInteger(element).ToString());
            }

            return values;
        }

        /// <summary>
        /// 依據物件的SubObject的info類型來解析資料
        /// </summary>
        private static void SetObjectInfoWhenInfoIsSequenceData(IObjectInfoTypeSubItem subItem, IObjectInfo tempObjectInfo, bool isTypeASpecialString)
        {
            // Special strings keep file byte order; other scalar data is reversed before
            // conversion. For default data the special-string check comes first, so special
            // strings never use the array split.
            if (subItem.Info.InfoType.DefaultData != null)
            {
                byte[] defaultData = new byte[subItem.Info.InfoType.DefaultData.Length];

                if (isTypeASpecialString)
                {
                    defaultData = subItem.Info.InfoType.DefaultData;
                    tempObjectInfo.DefaultValue = EsiConvert.ParseHexBinaryToHexString(defaultData);
                }
                else
                {
                    ObjectBaseInfo? objectBaseInfo = tempObjectInfo as ObjectBaseInfo;

                    // Only an ObjectBaseInfo that already has array slots is split per element;
                    // any other IObjectInfo takes the scalar path.
                    if (objectBaseInfo != null && objectBaseInfo.ArrayIndexInfo.Any())
                    {
                        defaultData = subItem.Info.InfoType.DefaultData;
                        // For arrays, the default data is split into equal little-endian parts,
                        // one per element in ascending key order, each as a decimal string. The
                        // first part in the file goes to the lowest key.
                        var arrayIndexList = objectBaseInfo.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Key).ToList();

                        var defaultValues = SplitArrayElementValues(defaultData, arrayIndexList.Count, objectBaseInfo.ArrayBaseType);
                        // Values are written by position, so if the data is short the highest keys
                        // keep their previous default.
                        for (int i = 0; i < defaultValues.Count; i++)
                        {
                            objectBaseInfo.SetArrayInfoDefaultValue(arrayIndexList[i], defaultValues[i]);
                        }
                    }
                    else
                    {
                        // Scalar defaults are reversed, so the bytes reach
                        // ParseHexBinaryToHexString in the opposite order from the file.
                        defaultData = subItem.Info.InfoType.DefaultData.Reverse().ToArray();
                        tempObjectInfo.DefaultValue = EsiConvert.ParseHexBinaryToHexString(defaultData);
                    }
                }
            }

            if (subItem.Info.InfoType.MinData != null)
            {
                byte[] minData = new byte[subItem.Info.InfoType.MinData.Length];

                if (isTypeASpecialString)
                {
                    minData = subItem.Info.InfoType.MinData;
                }
                else
                {
                    // Min data is reversed before it is converted to hex. Array elements are
                    // split from the file order, like the defaults.
                    minData = subItem.Info.InfoType.MinData.Reverse().ToArray();
                }

                ObjectBaseInfo? objectBaseInfo = tempObjectInfo as ObjectBaseInfo;

                // Unlike the default data, min and max use the array split whenever slots exist,
                // even for a special string.
                if (objectBaseInfo != null && objectBaseInfo.ArrayIndexInfo.Any())
                {
                    var arrayIndexList = objectBaseInfo.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Key).ToList();

                    var minValues = SplitArrayElementValues(subItem.Info.InfoType.MinData, arrayIndexList.Count, objectBaseInfo.ArrayBaseType);
                    // As with defaults, keys beyond the number of values produced keep their
                    // previous minimum.
                    for (int i = 0; i < minValues.Count; i++)
                    {
                        objectBaseInfo.SetArrayInfoMinValue(arrayIndexList[i], minValues[i]);
                    }
                }
                else
                {
                    tempObjectInfo.MinValue = EsiConvert.ParseHexBinaryToHexString(minData);
                }
            }

            if (subItem.Info.InfoType.MaxData != null)
            {
                byte[] maxData = new byte[subItem.Info.InfoType.MaxData.Length];
                if (isTypeASpecialString)
                {
                    maxData = subItem.Info.InfoType.MaxData;
                }
                else
                {
                    // Max data follows the same order as min data: it is reversed before being
                    // converted to hex, and array elements are split from the file order.
                    maxData = subItem.Info.InfoType.MaxData.Reverse().ToArray();
                }

                ObjectBaseInfo? objectBaseInfo = tempObjectInfo as ObjectBaseInfo;

                // Array max values are taken from the unreversed MaxData, so the reversed maxData
                // is used only on the scalar path.
                if (objectBaseInfo != null && objectBaseInfo.ArrayIndexInfo.Any())
                {
                    var arrayIndexList = objectBaseInfo.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Key).ToList();

                    var maxValues = SplitArrayElementValues(subItem.Info.InfoType.MaxData, arrayIndexList.Count, objectBaseInfo.ArrayBaseType);
                    for (int i = 0; i < maxValues.Count; i++)
                    {
                        objectBaseInfo.SetArrayInfoMaxValue(arrayIndexList[i], maxValues[i]);
                    }
                }
                else
                {
                    tempObjectInfo.MaxValue = EsiConvert.ParseHexBinaryToHexString(maxData);
                }
            }
        }
    }
}
