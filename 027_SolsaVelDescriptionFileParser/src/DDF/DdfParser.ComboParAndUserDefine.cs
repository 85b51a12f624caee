/*
 * Reads DDF XML elements into parameter records. Combo option lists and bit-grouped combo sets are
 * parsed from child elements named "Param-N", "ComboSet-N" and "Item-N" and merged into the
 * matching entries of a caller-supplied parameter list. The user-define section is assembled from
 * optional PLC and VFD elements. The parsers walk elements in document order and return a failure
 * result at the first name whose numeric suffix cannot be parsed. They skip parameters that are
 * not already in the list, so the list must be filled before they run. Merging changes the
 * ParameterInfo objects in place, while GetDdfUserDefine builds a new UserDefine from per-section
 * readers.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        #region "Functions"

        /// <summary>
        /// Each child of the combo section names a parameter by its numeric suffix. Its own
        /// children become that parameter's combo items, merged by item Id into whatever items the
        /// parameter already holds.
        /// </summary>
        private static MyResult SetDdfParameterComboPar(IEnumerable<XElement> comboParTag, List<ParameterInfo> parameterInfoList)
        {
            foreach (XElement item in comboParTag)
            {
                long paramId;

                // Every "Param-" is removed, so "Param-12" becomes "12". Any other text in the
                // name makes the parse fail and ends the whole call, but parameters handled before
                // it keep their updates.
                if (!long.TryParse(item.Name.ToString().Replace("Param-", string.Empty), out paramId))
                {
                    return MyResult.Failure(string.Format("[{0}] -> [ComboPar] is mandatory in DDF.", TAG_PARAMETER));
                }

                // The parsed value is compared after a cast to ushort, the type of the stored
                // parameter Id.
                var parameterInfo = parameterInfoList.FirstOrDefault(x => x.Id.Equals((ushort)paramId));

                if (parameterInfo == null)
                {
                    // A parameter missing from the list is ignored rather than reported, so its
                    // combo data is dropped.
                    continue;
                }

                var comboParList = new List<IComboPar>();

                foreach (XElement comboParItem in item.Elements())
                {
                    var comboPar = new ComboPar();

                    if (comboParItem.Name == null)
                    {
                        return MyResult.Failure(string.Format("[{0}] -> [ComboPar] is mandatory in DDF.", TAG_PARAMETER));

                    }

                    ushort _id;

                    // The item Id comes from the "Item-N" suffix. A non-numeric suffix, or one
                    // outside 0 to 65535, fails the whole call.
                    if (!ushort.TryParse(comboParItem.Name.ToString().Replace("Item-", string.Empty), out _id))
                    {
                        return MyResult.Failure(string.Format("[{0}] -> [ComboPar] -> [Item] is mandatory in DDF.", TAG_PARAMETER));
                    }

                    comboPar.Id = _id;

                    XAttribute att = comboParItem.Attribute("Name");

                    if (att != null)
                    {
                        comboPar.NameENG = att.Value;
                    }

                    // The Chinese names fall back to the English name when their attribute is
                    // missing or only whitespace. If "Name" is also missing, they copy whatever
                    // the English name holds.
                    att = comboParItem.Attribute("Name_CHT");

                    if ((att != null) && (!string.IsNullOrWhiteSpace(att.Value)))
                    {
                        comboPar.NameCHT = att.Value;
                    }
                    else
                    {
                        comboPar.NameCHT = comboPar.NameENG;
                    }

                    att = comboParItem.Attribute("Name_CHS");

                    if ((att != null) && (!string.IsNullOrWhiteSpace(att.Value)))
                    {
                        comboPar.NameCHS = att.Value;
                    }
                    else
                    {
                        comboPar.NameCHS = comboPar.NameENG;
                    }

                    att = comboParItem.Attribute("Index");

                    if (att != null)
                    {
                        comboPar.Index = att.Value;
                    }

                    att = comboParItem.Attribute("ItemGrpNo");

                    if (att != null)
                    {
                        comboPar.ItemGrpNo = att.Value;
                    }

                    comboParList.Add(comboPar);
                }


                // Incoming items replace existing ones with the same Id, and existing items with
                // other Ids are kept. For example, existing Ids {1,2,3} plus incoming {2,4} give
                // {1,2,3,4}, where item 2 is the incoming one. Within the incoming list the later
                // of two equal Ids wins, because RemoveAll drops the earlier one before the later
                // one is added.
                if (parameterInfo.ComboParList.Any() == true)
                {
                    var tempComboParList = parameterInfo.ComboParList.ToList();
                    comboParList.ForEach(cp =>
                    {
                        tempComboParList.RemoveAll(x => x.Id == cp.Id);
                        tempComboParList.Add(cp);
                    });

                    parameterInfo.ComboParList = tempComboParList.OrderBy(x => x.Id).ToList();
                }
                else
                {
                    // With no existing items, the parsed list is sorted by Id as is. Duplicate Ids
                    // here are not collapsed, and OrderBy keeps their document order.
                    parameterInfo.ComboParList = comboParList.OrderBy(x => x.Id).ToList();
                }

                
            }            

            return MyResult.OK();
        }

        /// <summary>
        /// Builds a BitComboPar for each listed parameter from nested "ComboSet-N" and "Item-N"
        /// elements. It then merges it with the parameter's existing sets, matching them by set Id.
        /// </summary>
        private static MyResult SetDdfParameterBitComboPar(IEnumerable<XElement> bitComboParElements, List<ParameterInfo> parameterInfoList)
        {
            string errorMsg = string.Empty;

            foreach (XElement item in bitComboParElements)
            {
                ushort paramId;

                if (!ushort.TryParse(item.Name.ToString().Replace("Param-", string.Empty), out paramId))
                {
                    return MyResult.Failure(string.Format("[{0}] -> [BitComboPar] -> [Param-N] is necessary.", TAG_PARAMETER));
                }

                var parameterInfo = parameterInfoList.FirstOrDefault(x => x.Id == paramId);

                if (parameterInfo == null)
                {
                    continue;
                }

                var bitComboPar = new BitComboPar
                {
                    ParamId = paramId
                };

                // This path prefix is reset for each parameter. It is then appended to for every
                // set and item visited, so a failure message shows the chain of elements reached
                // so far.
                errorMsg = string.Format("[{0}] -> [BitComboPar] -> [Param-{1}]", TAG_PARAMETER, paramId);

                var comboSetList = new List<IComboSet>();

                foreach (XElement cs in item.Elements())
                {
                    if (cs.Name == null)
                    {
                        return MyResult.Failure(string.Format("{0} -> [ComboSet-N] is necessary.", errorMsg));
                    }

                    ushort comboSetId;

                    // The set Id comes from the "ComboSet-N" suffix. It must parse as a ushort, or
                    // the whole call fails.
                    if (!ushort.TryParse(cs.Name.ToString().Replace("ComboSet-", string.Empty), out comboSetId))
                    {
                        return MyResult.Failure(string.Format("{0} -> [ComboSet-N] is necessary.", errorMsg));
                    }

                    var comboSet = new ComboSet { ComboSetId = comboSetId };

                    var items = new List<IItem>();

                    errorMsg += string.Format(" ->[ComboSet{0}]", comboSet.ComboSetId);

                    // Items are copied in document order and are neither sorted nor deduplicated
                    // by ItemId, unlike in SetDdfParameterComboPar.
                    foreach (XElement i in cs.Elements())
                    {
                        if (i.Name == null)
                        {
                            return MyResult.Failure(string.Format("{0} -> [Item-N] is necessary.", errorMsg));
                        }

                        ushort _id;

                        if (!ushort.TryParse(i.Name.ToString().Replace("Item-", string.Empty), out _id))
                        {
                            return MyResult.Failure(string.Format("{0} -> [Item-N] is necessary.", errorMsg));
                        }
                        
                        var iti = new Item { ItemId = _id };                        

                        errorMsg += string.Format(" ->[Item{0}]", iti.ItemId);

                        XAttribute att = i.Attribute("Name");

                        if (att != null)
                        {
                            iti.NameENG = att.Value;
                        }

                        // The same fallback applies here: a missing or blank Chinese name takes
                        // the English name's value.
                        att = i.Attribute("Name_CHT");

                        if ((att != null) && (!string.IsNullOrWhiteSpace(att.Value)))
                        {
                            iti.NameCHT = att.Value;
                        }
                        else
                        {
                            iti.NameCHT = iti.NameENG;
                        }

                        att = i.Attribute("Name_CHS");

                        if ((att != null) && (!string.IsNullOrWhiteSpace(att.Value)))
                        {
                            iti.NameCHS = att.Value;
                        }
                        else
                        {
                            iti.NameCHS = iti.NameENG;
                        }

                        att = i.Attribute("Index");

                        if (att != null)
                        {
                            iti.Index = att.Value;
                        }

                        att = i.Attribute("ItemGrpNo");

                        if (att != null)
                        {
                            iti.ItemGrpNo = att.Value;
                        }

                        items.Add(iti);
                    }

                    comboSet.Items = items;

                    comboSetList.Add(comboSet);
                }
                
                bitComboPar.ComboSets = comboSetList;

                // Existing sets whose ComboSetId does not appear among the parsed sets are
                // appended after them, and the list is not re-sorted. For example, parsed sets
                // {1,3} and existing sets {1,2} give {1,3,2}, where set 1 is the parsed one. Items
                // inside a matched set are not merged; the parsed set replaces the old one
                // entirely.
                if (parameterInfo.BitComboPar.ComboSets.Any())
                {
                    parameterInfo.BitComboPar.ComboSets.ToList().ForEach(comboSet =>
                    {
                        if (!comboSetList.Any(x => x.ComboSetId == comboSet.ComboSetId))
                        {
                            comboSetList.Add(comboSet);
                        }
                    });
                }

                // The parameter's bit options are replaced with this object, which is built from
                // this element's sets plus any existing sets whose ComboSetId this element lacks.
                parameterInfo.BitComboPar = bitComboPar;
            }

            return MyResult.OK();
        }
        #endregion

        #region Get Ddf
        /// <summary>
        /// Both sections are optional. A null element leaves the matching property of the new
        /// UserDefine unset, and the version, parameter list, device type, module type and
        /// validation flag are passed unchanged to each section reader.
        /// </summary>
        private static MyResult<UserDefine> GetDdfUserDefine(string version, IEnumerable<IParameterInfo> parameterInfoList, RoughProductSeries deviceType, DetailModuleType prodFuncName, bool validateParameterExistence, XElement xmlElementUserDefinePlc, XElement xmlElementUserDefineVfd)
        {
            var result = new UserDefine();

            if (xmlElementUserDefinePlc != null)
            {
                var resultPLC = GetDdfUserDefinePLC(version, parameterInfoList, deviceType, prodFuncName, validateParameterExistence, xmlElementUserDefinePlc);

                // The PLC section is read first, so a PLC failure returns its message unchanged
                // and the VFD section is never read.
                if (resultPLC.Result == false)
                {
                    return MyResult<UserDefine>.Failure(resultPLC.ErrorMessage);
                }

                result.PLC = resultPLC.ReturnValue;
            }


            if (xmlElementUserDefineVfd != null)
            {
                var resultVFD = GetDdfUserDefineVfd(version, parameterInfoList, deviceType, prodFuncName, validateParameterExistence, xmlElementUserDefineVfd);

                if (resultVFD.Result == false)
                {
                    return MyResult<UserDefine>.Failure(resultVFD.ErrorMessage);
                }

                result.VFD = resultVFD.ReturnValue;
            }


            // When both elements are null, this succeeds with a UserDefine whose PLC and VFD were
            // never assigned.
            return MyResult<UserDefine>.OK(result);
        }

        #endregion Get Ddf
    }
}
