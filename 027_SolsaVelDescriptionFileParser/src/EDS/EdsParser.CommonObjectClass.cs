/*
 * Fills an already constructed common object class entry in place from one section of the EDS
 * file. Each value is read through the shared _edsIni reader, and key presence is checked against
 * the supplied list of entry names. Four 16-bit counters come first: for each, a null property
 * makes the key optional, while a non-null preset value makes it mandatory. The two attribute
 * lists, the object name and the 32-bit class code are read only when their keys exist. Steps run
 * in a fixed order, and the first failure returns at once as "[section] - key - reason", so
 * properties set by earlier steps stay assigned.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure;
using System;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    /// <summary>
    /// 定義處理 eds 檔案的類別
    /// </summary>
    public static partial class EdsParser
    {
        #region #方法
        #region GetCommonObjectClassEntry
        /// <summary>
        /// 取得 Common Object Class Entry
        /// </summary>
        /// <typeparam name="T"> 設備類型 </typeparam>
        /// <param name="commonObject"> 物件</param>
        /// <param name="section"> 區段名稱 </param>
        /// <param name="entrys"> 項目列表</param>
        /// <returns> 執行結果 </returns>
        private static MyResult GetCommonObjectClassEntry<T>(CommonObjectClassEntry commonObject, string section, IList<string> entrys)
            where T : CommonObjectClassEntry
        {
            // Reads of the four counter properties go through this dynamic alias, so they bind at
            // run time against the object's actual type, while writes still go through the
            // statically typed parameter.
            dynamic dynamicObject = commonObject;

            #region #Revision
            string key = "Revision";
            // A null Revision marks the key optional: when the key is absent, the property stays
            // null and parsing moves on.
            if (dynamicObject.Revision == null)
            {
                if (entrys.Contains(key))
                {
                    // The value is read with an empty default and converted by ToEdsUint, bounded
                    // to 0..65535, the full ushort range; a value of 2 becomes Revision 2, while
                    // an out-of-range or unparsable value yields a failed result carrying its own
                    // error text.
                    MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                    if (result.Result == false)
                    {
                        return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                    }

                    commonObject.Revision = result.ReturnValue;
                }
            }
            else
            {
                // A non-null preset Revision makes the key required, so a missing key fails with a
                // fixed message; when the key is present, the parsed value replaces the preset
                // one.
                if (entrys.Contains(key) == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - This required field is empty.");
                }

                MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                if (result.Result == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }

                commonObject.Revision = result.ReturnValue;
            }
            #endregion #Revision

            #region #MaxInst
            // MaxInst follows the same rule as Revision: a null property means optional, a preset
            // value means required, and the value is limited to 0..65535.
            key = "MaxInst";
            if (dynamicObject.MaxInst == null)
            {
                if (entrys.Contains(key))
                {
                    MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                    if (result.Result == false)
                    {
                        return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                    }

                    commonObject.MaxInst = result.ReturnValue;
                }
            }
            else
            {
                if (entrys.Contains(key) == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - This required field is empty.");
                }

                MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                if (result.Result == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }

                commonObject.MaxInst = result.ReturnValue;
            }
            #endregion #MaxInst

            #region #NumberOfStaticInstances
            // The key looked up in entrys is this underscored EDS name, not the property name.
            key = "Number_Of_Static_Instances";
            if (dynamicObject.NumberOfStaticInstances == null)
            {
                if (entrys.Contains(key))
                {
                    MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                    if (result.Result == false)
                    {
                        return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                    }

                    commonObject.NumberOfStaticInstances = result.ReturnValue;
                }
            }
            else
            {
                if (entrys.Contains(key) == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - This required field is empty.");
                }

                MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                if (result.Result == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }

                commonObject.NumberOfStaticInstances = result.ReturnValue;
            }
            #endregion #NumberOfStaticInstances

            #region #MaxNumberOfDynamicInstances
            // Same optional-or-required rule; a preset non-null MaxNumberOfDynamicInstances with
            // no matching key returns "[section] - Max_Number_Of_Dynamic_Instances - This required
            // field is empty."
            key = "Max_Number_Of_Dynamic_Instances";
            if (dynamicObject.MaxNumberOfDynamicInstances == null)
            {
                if (entrys.Contains(key))
                {
                    MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                    if (result.Result == false)
                    {
                        return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                    }

                    commonObject.MaxNumberOfDynamicInstances = result.ReturnValue;
                }
            }
            else
            {
                if (entrys.Contains(key) == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - This required field is empty.");
                }

                MyResult<ushort> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUint(0, 65535);
                if (result.Result == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }

                commonObject.MaxNumberOfDynamicInstances = result.ReturnValue;
            }
            #endregion #MaxNumberOfDynamicInstances

            #region #ClassAttributes
            // Unlike the counters, the attribute lists are never required here: a missing key
            // leaves ClassAttributes untouched, but a present key must hold at least one field.
            key = "Class_Attributes";
            if (entrys.Contains(key))
            {
                // GetFieldList splits the raw value into separate fields, and each field is then
                // parsed on its own with the same 0..65535 bound.
                IReadOnlyList<string> list = _edsIni.ReadString(section, key, String.Empty).GetFieldList();
                if (list.Count >= 1)
                {
                    List<ushort> classAttributes = new List<ushort>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        MyResult<ushort> result = list[i].ToEdsUint(0, 65535);
                        if (result.Result == false)
                        {
                            // One bad field rejects the whole key before ClassAttributes is
                            // assigned, so the property is never left holding a partial list.
                            return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }

                        classAttributes.Add(result.ReturnValue);
                    }

                    // A new list replaces any earlier value rather than adding to it; three parsed
                    // fields give a three-element list in their original order.
                    commonObject.ClassAttributes = classAttributes;
                }
                else
                {
                    // A present key whose value yields zero fields is treated as an error, not as
                    // an empty list.
                    return MyResult.Failure($"[{section}] - {key} - This required field size is less than 1.");
                }
            }
            #endregion #ClassAttributes

            #region #InstanceAttributes
            // Instance_Attributes repeats the Class_Attributes steps, writing to
            // InstanceAttributes instead.
            key = "Instance_Attributes";
            if (entrys.Contains(key))
            {
                IReadOnlyList<string> list = _edsIni.ReadString(section, key, String.Empty).GetFieldList();
                if (list.Count >= 1)
                {
                    List<ushort> instanceAttributes = new List<ushort>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        MyResult<ushort> result = list[i].ToEdsUint(0, 65535);
                        if (result.Result == false)
                        {
                            return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                        }

                        instanceAttributes.Add(result.ReturnValue);
                    }

                    commonObject.InstanceAttributes = instanceAttributes;
                }
                else
                {
                    return MyResult.Failure($"[{section}] - {key} - This required field size is less than 1.");
                }
            }
            #endregion #InstanceAttributes

            #region #ObjectName
            key = "Object_Name";
            if (entrys.Contains(key))
            {
                // Object_Name is optional; ToEdsString converts the raw value, and its failure
                // message is passed through with the section and key prefixed.
                MyResult<string> result = _edsIni.ReadString(section, key, String.Empty).ToEdsString();
                if (result.Result == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }

                commonObject.ObjectName = result.ReturnValue;
            }
            #endregion #ObjectName

            #region #ObjectClassCode
            key = "Object_Class_Code";
            if (entrys.Contains(key))
            {
                // The class code is read as a 32-bit value bounded by 0 and UInt32.MaxValue, so
                // only the converter's own parsing can reject it.
                MyResult<uint> result = _edsIni.ReadString(section, key, String.Empty).ToEdsUdint(0, UInt32.MaxValue);
                if (result.Result == false)
                {
                    return MyResult.Failure($"[{section}] - {key} - {result.ErrorMessage}");
                }

                commonObject.ObjectClassCode = result.ReturnValue;
            }
            #endregion #ObjectClassCode

            // Reaching here means every present key parsed and every required counter key was
            // found.
            return MyResult.OK();
        }
        #endregion GetCommonObjectClassEntry
        #endregion #方法
    }
}
