/*
 * Builds a Parameter description from the version-keyed XML section of a description file by
 * merging a base firmware version with a requested one. GetDdfParameter finds the base (orig)
 * version element and turns its Param children into ParameterInfo records through
 * GetDdfParameterParam. It then walks the sibling sections (Group, AssocPar, BitPar, CheckPar,
 * ComboPar, BitComboPar) against that same list. When the requested version differs, it resolves
 * it to an existing or nearest lower version and layers that version's entries over the base ones,
 * replacing them by Id. Each step returns a MyResult, and the first failure is passed straight up
 * with its message.
 */
namespace SolsaVel.DescriptionFile.Parser.DDF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Utility;
    using SolsaVel.DescriptionFile.Structure;

    public static partial class DdfParser
    {
        #region Parameter

        /// <summary>
        /// Fails only when the base version is missing or a nested parse or check fails. If the
        /// base version has no non-empty Param section, the result is an empty Parameter, even when
        /// ddfVersion names another version. Only two versions are ever combined: the base one and
        /// the single resolved target, so versions lying between them in the file are not applied.
        /// </summary>
        private static MyResult<Parameter> GetDdfParameter(string ddfVersion, string origVersion, XElement xmlElementParameter)
        {
            IEnumerable<XElement> versionElements = xmlElementParameter.Elements();

            // 取得Orig Version
            XElement origVersionElement = versionElements.FirstOrDefault(x => x.Attribute("FWVer").Value == origVersion);
            // Versions are matched by exact string equality on FWVer, so "1.0" and "1.00" count as
            // different versions.
            if (origVersionElement == null)
            {
                return MyResult<Parameter>.Failure($"[{TAG_PARAMETER}] -> [OrigVersion] is necessary.");
            }

            List<XElement> origVersionElements = origVersionElement.Elements().ToList();
            XElement paramsElement = origVersionElements.FirstOrDefault(x => x.Name == "Param");
            // Param is the source of every ParameterInfo, and the other sections only work against
            // those records, so without it nothing else is built.
            if (paramsElement == null || !paramsElement.HasElements)
            {
                return MyResult<Parameter>.OK(new Parameter());
            }

            IEnumerable<XElement> paramElements = paramsElement.Elements();
            MyResult<List<ParameterInfo>> getDdfParameterParamResult = GetDdfParameterParam(paramElements);
            if (!getDdfParameterParamResult.Result) { return MyResult<Parameter>.Failure(getDdfParameterParamResult.ErrorMessage); }

            List<ParameterInfo> parameterInfoList = getDdfParameterParamResult.ReturnValue;   // 建立ParameterInfo結構

            Parameter origVersionParameter = new Parameter();
            // Kept outside the Parameter so the target-version pass can later merge into this same
            // list.
            List<AssocPar> assocParListOrigi = new List<AssocPar>();
            foreach (XElement element in origVersionElements)
            {
                // Childless sections are skipped, but an empty AssocPar still sets AssocParList to
                // a new empty list.
                if (!element.HasElements)
                {
                    if (element.Name.ToString() == "AssocPar")
                    {
                        origVersionParameter.AssocParList = new List<IAssocPar>();
                    }

                    continue;
                }

                IEnumerable<XElement> elements = element.Elements();
                switch (element.Name.ToString()) // 取得其他資料
                {
                    // Groups are parsed against the base parameter list and stored ordered by Id.
                    case "Group":
                        MyResult<List<Group>> getDdfParameterGroupResult = GetDdfParameterGroup(elements, parameterInfoList);
                        if (!getDdfParameterGroupResult.Result) { return MyResult<Parameter>.Failure(getDdfParameterGroupResult.ErrorMessage); }

                        origVersionParameter.GroupList = getDdfParameterGroupResult.ReturnValue.OrderBy(x => x.Id);
                        break;

                    case "AssocPar":
                        MyResult<List<AssocPar>> getDdfParameterAssocParResult = GetDdfParameterAssocPar(elements, parameterInfoList);
                        if (!getDdfParameterAssocParResult.Result) { return MyResult<Parameter>.Failure(getDdfParameterAssocParResult.ErrorMessage); }

                        assocParListOrigi = getDdfParameterAssocParResult.ReturnValue;

                        origVersionParameter.AssocParList = assocParListOrigi;
                        break;

                    // These four handlers return only a success flag, so whatever they contribute
                    // goes through the ParameterInfo entries they receive. The Param element
                    // itself also passes through this switch and matches no case.
                    case "BitPar":
                        MyResult setDdfParameterBitParResult = SetDdfParameterBitPar(elements, parameterInfoList);
                        if (!setDdfParameterBitParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterBitParResult.ErrorMessage); }

                        break;

                    case "CheckPar":
                        MyResult setDdfParameterCheckParResult = SetDdfParameterCheckPar(elements, parameterInfoList);
                        if (!setDdfParameterCheckParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterCheckParResult.ErrorMessage); }

                        break;

                    case "ComboPar":
                        MyResult setDdfParameterComboParResult = SetDdfParameterComboPar(elements, parameterInfoList);
                        if (!setDdfParameterComboParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterComboParResult.ErrorMessage); }

                        break;

                    case "BitComboPar":
                        MyResult setDdfParameterBitComboParResult = SetDdfParameterBitComboPar(elements, parameterInfoList);
                        if (!setDdfParameterBitComboParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterBitComboParResult.ErrorMessage); }

                        break;
                }
            }

            // Runs after the whole section loop so that BitPar data set on a parameter is in place
            // before its default is checked. A failure names the offending Param id.
            foreach (ParameterInfo parameterInfo in parameterInfoList)
            {
                MyResult result = CheckBitParDefaultValueIsValid(parameterInfo);
                if (!result.Result) { return MyResult<Parameter>.Failure($"[{TAG_PARAMETER}] -> [BitPar] -> [Param -{parameterInfo.Id}], {result.ErrorMessage}"); }
            }

            // Same version requested: the base data is already the final result.
            if (ddfVersion == origVersion)
            {
                origVersionParameter.ParameterList = parameterInfoList;
                return MyResult<Parameter>.OK(origVersionParameter);
            }

            // DDF Version取得資料
            XElement ddfVersionElement = versionElements.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            if (ddfVersionElement == null || !ddfVersionElement.HasElements)
            {
                // 查找對應DDF Version
                List<string> versions = versionElements.Where(x => x.Elements().Any()).Select(x => x.Attribute("FWVer").Value).ToList();
                // Only versions that have child elements are candidates, taken in document order.
                // The list cannot be empty here, because the base version passed the Param check
                // and so has children. The loop keeps the last candidate before the first one that
                // CompareVersion ranks above ddfVersion. For example, candidates 1.00, 1.02 and
                // 1.05 with 1.03 requested give 1.02. A request below every candidate keeps the
                // first one. The result is the nearest lower version only when the file lists
                // versions in ascending order.
                string closestVersion = versions.ToList().First(); // 初始化为列表中的第一个元素

                // 遍歷每個Version
                foreach (string version in versions.ToList())
                {
                    // 如果Version與指定的Version相同的情況下終止迴圈
                    if (version == ddfVersion) { break; }

                    // 如果Version與指定的Version大於的情況下終止迴圈
                    if (CompareVersion(version, ddfVersion) > 0) { break; }

                    closestVersion = version;
                }

                // From here on ddfVersion means the resolved version, which may turn out to be the
                // base version.
                ddfVersion = closestVersion;
            }

            // 與OrigVersion相同，因此不用再次取得
            if (ddfVersion == origVersion)
            {
                origVersionParameter.ParameterList = parameterInfoList;
                return MyResult<Parameter>.OK(origVersionParameter);
            }

            // DDF Version取得資料
            ddfVersionElement = versionElements.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            // Once resolution has run, the name comes from an existing element, so this lookup
            // finds it.
            if (ddfVersionElement == null) { return MyResult<Parameter>.Failure($"[{TAG_PARAMETER}] -> [Version] = {ddfVersion} is null."); }

            // paramElements now holds all children of the target version, not only its Param
            // entries, because the section loop below walks this sequence.
            paramElements = ddfVersionElement.Elements();
            paramsElement = paramElements.FirstOrDefault(x => x.Name == "Param");
            if (paramsElement != null && paramsElement.HasElements)
            {
                getDdfParameterParamResult = GetDdfParameterParam(paramsElement.Elements());
                if (!getDdfParameterParamResult.Result) { return MyResult<Parameter>.Failure(getDdfParameterParamResult.ErrorMessage); }

                // Target parameters replace base ones with the same Id, and new Ids are appended,
                // so the target only has to list what changed. A replaced entry is a freshly
                // parsed record. Anything the base BitPar, CheckPar, ComboPar or BitComboPar
                // sections set on it is not carried over unless the target's own sections set it
                // again.
                getDdfParameterParamResult.ReturnValue.ForEach((parameterInfo) =>
                {
                    parameterInfoList.RemoveAll(x => x.Id == parameterInfo.Id);
                    parameterInfoList.Add(parameterInfo);
                });
            }

            foreach (XElement element in paramElements)
            {
                // Unlike the base pass, childless sections are skipped outright here, so an empty
                // AssocPar in the target leaves the base associations in place.
                if (!element.HasElements) { continue; }

                IEnumerable<XElement> elementInfos = element.Elements();
                switch (element.Name.ToString()) // 取得其他資料
                {
                    case "Group":
                        // Groups are merged on a copy of the base list: a target group replaces
                        // the base group with the same Id, other base groups stay, and the result
                        // is reordered by Id.
                        List<IGroup> origGroupInfo = origVersionParameter.GroupList.ToList();

                        MyResult<List<Group>> getDdfParameterGroupResult = GetDdfParameterGroup(elementInfos, parameterInfoList);
                        if (!getDdfParameterGroupResult.Result) { return MyResult<Parameter>.Failure(getDdfParameterGroupResult.ErrorMessage); }

                        getDdfParameterGroupResult.ReturnValue.ForEach((group) =>
                        {
                            origGroupInfo.RemoveAll(x => x.Id == group.Id);
                            origGroupInfo.Add(group);
                        });

                        origVersionParameter.GroupList = origGroupInfo.OrderBy(x => x.Id);
                        break;

                    case "AssocPar":
                        // Parsed against the merged parameter list. The results replace base
                        // associations with the same Id in the shared list, which is then ordered
                        // by Id.
                        MyResult<List<AssocPar>> getDdfParameterAssocParResult = GetDdfParameterAssocPar(elementInfos, parameterInfoList);
                        if (!getDdfParameterAssocParResult.Result) { return MyResult<Parameter>.Failure(getDdfParameterAssocParResult.ErrorMessage); }

                        getDdfParameterAssocParResult.ReturnValue.ForEach((assocPar) =>
                        {
                            assocParListOrigi.RemoveAll(x => x.Id == assocPar.Id);
                            assocParListOrigi.Add(assocPar);
                        });

                        origVersionParameter.AssocParList = assocParListOrigi.OrderBy(x => x.Id);
                        break;

                    case "BitPar":
                        // These handlers now receive the merged list, so their changes land both
                        // on kept base records and on the target's replacement records.
                        MyResult setDdfParameterBitParResult = SetDdfParameterBitPar(elementInfos, parameterInfoList);
                        if (!setDdfParameterBitParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterBitParResult.ErrorMessage); }

                        break;

                    case "CheckPar":
                        MyResult setDdfParameterCheckParResult = SetDdfParameterCheckPar(elementInfos, parameterInfoList);
                        if (!setDdfParameterCheckParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterCheckParResult.ErrorMessage); }

                        break;

                    case "ComboPar":
                        MyResult setDdfParameterComboParResult = SetDdfParameterComboPar(elementInfos, parameterInfoList);
                        if (!setDdfParameterComboParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterComboParResult.ErrorMessage); }

                        break;

                    case "BitComboPar":
                        MyResult setDdfParameterBitComboParResult = SetDdfParameterBitComboPar(elementInfos, parameterInfoList);
                        if (!setDdfParameterBitComboParResult.Result) { return MyResult<Parameter>.Failure(setDdfParameterBitComboParResult.ErrorMessage); }

                        break;
                }
            }

            // The merged list is attached last, after every section has been applied to it.
            origVersionParameter.ParameterList = parameterInfoList;
            return MyResult<Parameter>.OK(origVersionParameter);
        }

        /// <summary>
        /// Turns each Param-N child into a ParameterInfo and stops at the first error. Name, Type,
        /// Size, Field, Max, Min, Address, FieldAttr and CmdAttr are required and are checked in
        /// that order. The check is for presence only, so an empty value passes. All values are
        /// kept as strings, and only IsParameterInRange looks at them together.
        /// </summary>
        private static MyResult<List<ParameterInfo>> GetDdfParameterParam(IEnumerable<XElement> paramElements)
        {
            string tag = $"[{TAG_PARAMETER}] -> [Param]";
            List<ParameterInfo> parameterInfoList = new List<ParameterInfo>();
            foreach (XElement paramElement in paramElements)
            {
                // Removing every "Param-" leaves the numeric suffix, which must fit a ushort.
                // "Param-12" gives 12, while "Param-70000" or a name without digits fails.
                if (!ushort.TryParse(paramElement.Name.ToString().Replace("Param-", string.Empty), out ushort paramId)) { return MyResult<List<ParameterInfo>>.Failure($"{tag} -> [Param-N] is necessary."); }

                // Ids must be unique within one Param section. Repeats across versions are handled
                // by the caller's merge instead.
                if (parameterInfoList.FirstOrDefault(x => x.Id == paramId) != null) { return MyResult<List<ParameterInfo>>.Failure($"[{TAG_PARAMETER}] -> [Param] -> [Param-{paramId}] is reappear."); }

                // Each record gets its own BitComboPar, already tied to the parameter Id.
                ParameterInfo parameterInfo = new ParameterInfo
                {
                    Id = paramId,
                    BitComboPar = new BitComboPar()
                    {
                        ParamId = paramId
                    }
                };

                tag += $" -> [Param-{paramId}]";
                XAttribute attribute = paramElement.Attribute("Name");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Name] is necessary."); }

                parameterInfo.NameENG = attribute.Value;
                attribute = paramElement.Attribute("Name_CHT");
                // Localized names fall back to the English name when missing or blank, so NameCHT
                // and NameCHS always end up with a value.
                if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                {
                    parameterInfo.NameCHT = parameterInfo.NameENG;
                }
                else
                {
                    parameterInfo.NameCHT = attribute.Value;
                }

                attribute = paramElement.Attribute("Name_CHS");
                if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                {
                    parameterInfo.NameCHS = parameterInfo.NameENG;
                }
                else
                {
                    parameterInfo.NameCHS = attribute.Value;
                }

                attribute = paramElement.Attribute("Type");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Type] is necessary."); }

                parameterInfo.Type = attribute.Value;
                attribute = paramElement.Attribute("Size");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Size] is necessary."); }

                parameterInfo.Size = attribute.Value;
                attribute = paramElement.Attribute("Field");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Field] is necessary."); }

                parameterInfo.Field = attribute.Value;
                attribute = paramElement.Attribute("Max");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Max] is necessary."); }

                parameterInfo.Max = attribute.Value;
                attribute = paramElement.Attribute("Min");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Min] is necessary."); }

                parameterInfo.Min = attribute.Value;
                attribute = paramElement.Attribute("Default");
                // Default and HlpLink are optional and are left unset when absent.
                if (attribute != null) { parameterInfo.Default = attribute.Value; }

                attribute = paramElement.Attribute("HlpLink");
                if (attribute != null) { parameterInfo.HlpLink = attribute.Value; }

                attribute = paramElement.Attribute("Address");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [Address] is necessary."); }

                parameterInfo.Address = attribute.Value;
                attribute = paramElement.Attribute("UnitName");
                // The localized unit names are read only when UnitName exists. Without it, all
                // three stay unset even if UnitName_CHT or UnitName_CHS is present. With it, they
                // fall back to the English unit name the same way the parameter names do.
                if (attribute != null)
                {
                    parameterInfo.UnitNameENG = attribute.Value;
                    attribute = paramElement.Attribute("UnitName_CHT");
                    if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                    {
                        parameterInfo.UnitNameCHT = parameterInfo.UnitNameENG;
                    }
                    else
                    {
                        parameterInfo.UnitNameCHT = attribute.Value;
                    }

                    attribute = paramElement.Attribute("UnitName_CHS");
                    if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
                    {
                        parameterInfo.UnitNameCHS = parameterInfo.UnitNameENG;
                    }
                    else
                    {
                        parameterInfo.UnitNameCHS = attribute.Value;
                    }
                }

                attribute = paramElement.Attribute("FieldAttr");
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [FieldAttr] is necessary."); }

                parameterInfo.FieldAttr = attribute.Value;
                attribute = paramElement.Attribute("CmdAttr");
                // CmdAttr is checked the same way as the other required attributes.
                if (attribute == null) { return MyResult<List<ParameterInfo>>.Failure(tag + " -> [CmdAttr] is necessary."); }

                parameterInfo.CmdAttr = attribute.Value;

                // The range check runs on the fully populated record. A failing parameter is not
                // added, and the failure aborts the whole list.
                MyResult result = IsParameterInRange(parameterInfo);
                if (!result.Result) { return MyResult<List<ParameterInfo>>.Failure(result.ErrorMessage); }

                parameterInfoList.Add(parameterInfo);
            }

            // Records come out in document order, which the caller's replace-by-Id merge does not
            // preserve for replaced entries.
            return MyResult<List<ParameterInfo>>.OK(parameterInfoList);
        }

        #endregion Parameter
    }
}
