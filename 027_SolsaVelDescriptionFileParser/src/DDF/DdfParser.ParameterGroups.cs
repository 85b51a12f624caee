/*
 * Parses the parameter section of a description XML into group trees, association rules, bit-field
 * definitions and check settings. GetDdfParameterGroup builds a three-level Group, Sub1Group and
 * Sub2Group hierarchy, and GetDdfParameterAssocPar builds a flat list of AssocPar items; both
 * return new lists wrapped in MyResult. SetDdfParameterBitPar and SetDdfParameterCheckPar instead
 * change entries of the shared parameterInfoList, matched by Id, so that list must already be
 * filled before they are called. Each method returns a Failure with a bracketed path message at
 * the first problem it detects, and CheckParameterExist is consulted whenever a group or
 * association names a parameter number.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        /// <summary>
        /// Get Ddf Parameter Group
        /// </summary>
        /// <param name="groupElements">XElement Collection</param>
        /// <param name="parameterInfoList">ParameterInfo List</param>
        /// <returns>MyResult</returns>
        static MyResult<List<Group>> GetDdfParameterGroup(IEnumerable<XElement> groupElements, List<ParameterInfo> parameterInfoList)
        {
            // Collects the parsed groups; it is returned only after every group element has
            // passed, otherwise a Failure is returned and this partly built list is dropped.
            List<Group> groupList = new List<Group>();

            // Groups are kept in document order, and duplicate group ids are not checked, so two
            // elements that both parse to the same id both end up in the list.
            foreach (XElement xGroup in groupElements)
            {
                Group group = new Group();

                // <Group-N>
                if (xGroup.Name == null)
                {
                    return MyResult<List<Group>>.Failure("[" + TAG_PARAMETER + "] -> [Group] -> [Group-N] is mandatory.");
                }
                // The id comes from deleting the text "Group-" and parsing what is left as a
                // ushort: "Group-12" gives 12, while "Group-x", "Group-" alone (leaving an empty
                // string) or "Group-70000" (above 65535) all fail with the same message as a
                // missing name.
                if (!ushort.TryParse(xGroup.Name.ToString().Replace("Group-", string.Empty), out ushort groupId))
                {
                    return MyResult<List<Group>>.Failure("[" + TAG_PARAMETER + "] -> [Group] -> [Group-N] is mandatory.");
                }
                group.Id = groupId;

                // Attribute: Name
                var xAttribute = xGroup.Attribute("Name");
                // Name is the one required label; an empty Name value is still accepted and is
                // then what the Chinese fallbacks below copy.
                if (xAttribute == null)
                {
                    return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [Group-{groupId}] -> [Name] is mandatory.");
                }
                group.NameENG = xAttribute.Value;
                // Attribute: Name_CHT
                xAttribute = xGroup.Attribute("Name_CHT");
                // A missing or whitespace-only Name_CHT falls back to the English name, so with
                // Name="Speed" and Name_CHT="  " NameCHT becomes "Speed"; NameCHT is never left
                // unset once Name exists.
                if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                {
                    group.NameCHT = group.NameENG;
                }
                else
                {
                    group.NameCHT = xAttribute.Value;
                }
                // Attribute: Name_CHS
                xAttribute = xGroup.Attribute("Name_CHS");
                if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                {
                    group.NameCHS = group.NameENG;
                }
                else
                {
                    group.NameCHS = xAttribute.Value;
                }
                // Attribute: GroupAttr
                xAttribute = xGroup.Attribute("GroupAttr");
                // GroupAttr is optional; when it is absent the property keeps whatever value a new
                // Group starts with.
                if (xAttribute != null)
                {
                    group.GroupAttr = xAttribute.Value;
                }

                // Attribute: ParamNo
                xAttribute = xGroup.Attribute("ParamNo");
                // ParamNo must be present as an attribute, but its value may be empty or
                // whitespace, meaning the group is not tied to a parameter; only a non-blank value
                // is looked up.
                if (xAttribute == null)
                {
                    return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [Group-{groupId}] -> [ParamNo] is mandatory.");
                }
                group.ParamNo = xAttribute.Value;
                if (!string.IsNullOrWhiteSpace(group.ParamNo))
                {
                    // CheckParameterExist checks the number against parameterInfoList, and its own
                    // error message is passed back unchanged rather than wrapped in a group path.
                    var myResult = CheckParameterExist(parameterInfoList, group.ParamNo);
                    if (!myResult.Result)
                    {
                        return MyResult<List<Group>>.Failure(myResult.ErrorMessage);
                    }
                }

                // <Sub1Group>
                List<ISub1Group> sub1GroupList = new List<ISub1Group>();
                // Every child element of a group is read as a Sub1Group whatever its name, so any
                // child whose name does not reduce to a number fails the whole parse; the same
                // attribute rules as the group level repeat here and at the Sub2Group level.
                foreach (XElement xSub1Group in xGroup.Elements())
                {
                    var sub1Group = new Sub1Group();

                    // <Sub1Group-N>
                    if (xSub1Group.Name == null)
                    {
                        return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group] is mandatory.");
                    }
                    // Same id rule as for groups: "Sub1Group-2" gives 2; a child named anything
                    // else fails.
                    if (!ushort.TryParse(xSub1Group.Name.ToString().Replace("Sub1Group-", string.Empty), out ushort sub1GroupId))
                    {
                        return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group] is mandatory.");
                    }
                    sub1Group.Id = sub1GroupId;

                    // Attribute: Name
                    xAttribute = xSub1Group.Attribute("Name");
                    if (xAttribute == null)
                    {
                        return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group-{sub1GroupId}] -> [Name] is mandatory.");
                    }
                    sub1Group.NameENG = xAttribute.Value;
                    // Attribute: Name_CHT
                    xAttribute = xSub1Group.Attribute("Name_CHT");
                    if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                    {
                        sub1Group.NameCHT = sub1Group.NameENG;
                    }
                    else
                    {
                        sub1Group.NameCHT = xAttribute.Value;
                    }
                    // Attribute: Name_CHS
                    xAttribute = xSub1Group.Attribute("Name_CHS");
                    if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                    {
                        sub1Group.NameCHS = sub1Group.NameENG;
                    }
                    else
                    {
                        sub1Group.NameCHS = xAttribute.Value;
                    }
                    // Attribute: GroupAttr
                    xAttribute = xSub1Group.Attribute("GroupAttr");
                    if (xAttribute != null)
                    {
                        sub1Group.GroupAttr = xAttribute.Value;
                    }

                    // Attribute: ParamNo
                    xAttribute = xSub1Group.Attribute("ParamNo");
                    if (xAttribute == null)
                    {
                        return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group-{sub1GroupId}] -> [ParamNo] is mandatory.");
                    }
                    sub1Group.ParamNo = xAttribute.Value;
                    if (!string.IsNullOrWhiteSpace(sub1Group.ParamNo))
                    {
                        // A non-blank Sub1Group ParamNo must name an existing parameter, exactly
                        // as at the group level.
                        var myResult = CheckParameterExist(parameterInfoList, sub1Group.ParamNo);
                        if (!myResult.Result)
                        {
                            return MyResult<List<Group>>.Failure(myResult.ErrorMessage);
                        }
                    }

                    // <Sub2Group>
                    List<ISub2Group> sub2GroupList = new List<ISub2Group>();
                    // Sub2Group elements are the deepest level read; any child elements they have
                    // are ignored.
                    foreach (XElement xSub2Group in xSub1Group.Elements())
                    {
                        var sub2Group = new Sub2Group();

                        // <Sub2Group-N> 
                        if (xSub2Group.Name == null)
                        {
                            return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group-{sub1GroupId}] -> [Sub2Group-N] is mandatory.");
                        }
                        // "Sub2Group-7" gives 7; the error message carries both parent ids so the
                        // failing element can be found.
                        if (!ushort.TryParse(xSub2Group.Name.ToString().Replace("Sub2Group-", string.Empty), out ushort sub2GroupId))
                        {
                            return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group-{sub1GroupId}] -> [Sub2Group-N] is mandatory.");
                        }
                        sub2Group.Id = sub2GroupId;

                        // Attribute: Name
                        xAttribute = xSub2Group.Attribute("Name");
                        if (xAttribute == null)
                        {
                            return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group-{sub1GroupId}] -> [Sub2Group-{sub2GroupId}] -> [Name] is mandatory.");
                        }
                        sub2Group.NameENG = xAttribute.Value;
                        // Attribute: Name_CHT
                        xAttribute = xSub2Group.Attribute("Name_CHT");
                        if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                        {
                            sub2Group.NameCHT = sub2Group.NameENG;
                        }
                        else
                        {
                            sub2Group.NameCHT = xAttribute.Value;
                        }
                        // Attribute: Name_CHS
                        xAttribute = xSub2Group.Attribute("Name_CHS");
                        if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                        {
                            sub2Group.NameCHS = sub2Group.NameENG;
                        }
                        else
                        {
                            sub2Group.NameCHS = xAttribute.Value;
                        }
                        // Attribute: GroupAttr
                        xAttribute = xSub2Group.Attribute("GroupAttr");
                        if (xAttribute != null)
                        {
                            sub2Group.GroupAttr = xAttribute.Value;
                        }

                        // Attribute: ParamNo
                        xAttribute = xSub2Group.Attribute("ParamNo");
                        if (xAttribute == null)
                        {
                            return MyResult<List<Group>>.Failure($"[{TAG_PARAMETER}] -> [ [Group-{groupId}]] -> [Sub1Group-{sub1GroupId}] -> [Sub2Group-{sub2GroupId}] -> [ParamNo] is mandatory.");
                        }
                        sub2Group.ParamNo = xAttribute.Value;
                        if (!string.IsNullOrWhiteSpace(sub2Group.ParamNo))
                        {
                            // A non-blank Sub2Group ParamNo must name an existing parameter,
                            // exactly as at the two levels above.
                            var myResult = CheckParameterExist(parameterInfoList, sub2Group.ParamNo);
                            if (!myResult.Result)
                            {
                                return MyResult<List<Group>>.Failure(myResult.ErrorMessage);
                            }
                        }
                        sub2GroupList.Add(sub2Group);
                    }
                    // Assigned only after all Sub2Group children have parsed; a Sub1Group with no
                    // children gets an empty list rather than null.
                    sub1Group.Sub2GroupList = sub2GroupList;

                    sub1GroupList.Add(sub1Group);
                }
                // Likewise a group without children gets an empty Sub1Group list.
                group.Sub1GroupList = sub1GroupList;


                groupList.Add(group);
            }

            // Reached only when every group, subgroup and referenced parameter has passed.
            return MyResult<List<Group>>.OK(groupList);
        }

        /// <summary>
        /// Get Ddf Parameter AssocPar
        /// </summary>
        /// <param name="assocParElements">XElement Collection</param>
        /// <param name="parameterInfoList">ParameterInfo List</param>
        /// <returns>MyResult</returns>
        static MyResult<List<AssocPar>> GetDdfParameterAssocPar(IEnumerable<XElement> assocParElements, List<ParameterInfo> parameterInfoList)
        {
            // Collects one AssocPar per Item-N element in document order; duplicate item ids are
            // kept as they are.
            List<AssocPar> assocParList = new List<AssocPar>();

            foreach (XElement xAssocPar in assocParElements)
            {
                AssocPar assocPar = new AssocPar();

                // <Item-N>
                if (xAssocPar.Name == null)
                {
                    return MyResult<List<AssocPar>>.Failure("[" + TAG_PARAMETER + "] -> [AssocPar] -> [Item-N] is mandatory.");
                }
                // "Item-4" gives id 4; a name that does not reduce to a number between 0 and 65535
                // fails.
                if (!ushort.TryParse(xAssocPar.Name.ToString().Replace("Item-", string.Empty), out ushort assocParId))
                {
                    return MyResult<List<AssocPar>>.Failure("[" + TAG_PARAMETER + "] -> [AssocPar] -> [Item-N] is mandatory.");
                }
                assocPar.Id = assocParId;

                // Attribute: SrcParamNo
                var xAttribute = xAssocPar.Attribute("SrcParamNo");
                if (xAttribute == null)
                {
                    return MyResult<List<AssocPar>>.Failure($"[{TAG_PARAMETER}] -> [AssocPar] -> [Item-{assocParId}] -> [SrcParamNo] is mandatory.");
                }
                // The source parameter is checked before it is stored; unlike a group ParamNo, an
                // empty SrcParamNo is not skipped but is passed to CheckParameterExist as it
                // stands.
                var myResult = CheckParameterExist(parameterInfoList, xAttribute.Value);
                if (!myResult.Result)
                {
                    return MyResult<List<AssocPar>>.Failure(myResult.ErrorMessage);
                }
                assocPar.SrcParamNo = xAttribute.Value;

                // Attribute: SrcBitNo
                xAttribute = xAssocPar.Attribute("SrcBitNo");
                if (xAttribute != null)
                {
                    // Absent leaves the default, blank means no bit (null), and a non-numeric or
                    // out-of-range value makes ushort.Parse throw FormatException or
                    // OverflowException instead of returning a Failure.
                    assocPar.SrcBitNo = string.IsNullOrWhiteSpace(xAttribute.Value) ? null : ushort.Parse(xAttribute.Value);
                }

                // Attribute: Condition
                xAttribute = xAssocPar.Attribute("Condition");
                if (xAttribute == null)
                {
                    return MyResult<List<AssocPar>>.Failure($"[{TAG_PARAMETER}] -> [AssocPar] -> [Item-{assocParId}] -> [Condition] is mandatory.");
                }
                // Enum.Parse matches the text against Condition member names case-sensitively or
                // accepts a numeric string; an unknown name throws ArgumentException rather than
                // producing a Failure.
                assocPar.Condition = (Define.Enum.Condition)Enum.Parse(typeof(Define.Enum.Condition), xAttribute.Value);

                // Attribute: SrcValue1
                xAttribute = xAssocPar.Attribute("SrcValue1");
                if (xAttribute != null)
                {
                    // A blank SrcValue1 becomes 0 rather than null as the bit numbers do:
                    // SrcValue1="" gives 0 and "15" gives 15.
                    assocPar.SrcValue1 = string.IsNullOrWhiteSpace(xAttribute.Value) ? (ushort)0 : ushort.Parse(xAttribute.Value);
                }

                // Attribute: SrcValue2
                xAttribute = xAssocPar.Attribute("SrcValue2");
                if (xAttribute != null)
                {
                    assocPar.SrcValue2 = string.IsNullOrWhiteSpace(xAttribute.Value) ? (ushort)0 : ushort.Parse(xAttribute.Value);
                }

                // Attribute: DstParamNo
                xAttribute = xAssocPar.Attribute("DstParamNo");
                if (xAttribute == null)
                {
                    return MyResult<List<AssocPar>>.Failure($"[{TAG_PARAMETER}] -> [AssocPar] -> [Item-{assocParId}] -> [DstParamNo] is mandatory.");
                }
                // The destination is checked the same way; because the checks run in attribute
                // order, a bad source is reported before a bad destination.
                var myResult1 = CheckParameterExist(parameterInfoList, xAttribute.Value);
                if (!myResult1.Result)
                {
                    return MyResult<List<AssocPar>>.Failure(myResult1.ErrorMessage);
                }
                assocPar.DstParamNo = xAttribute.Value;

                // Attribute: DstBitNo
                xAttribute = xAssocPar.Attribute("DstBitNo");
                if (xAttribute != null)
                {
                    assocPar.DstBitNo = string.IsNullOrWhiteSpace(xAttribute.Value) ? null : ushort.Parse(xAttribute.Value);
                }

                // Attribute: ComboGrpNo
                xAttribute = xAssocPar.Attribute("ComboGrpNo");
                if (xAttribute != null)
                {
                    // ComboGrpNo follows the same rule as the bit numbers: absent keeps the
                    // default and blank gives null.
                    assocPar.ComboGrpNo = string.IsNullOrWhiteSpace(xAttribute.Value) ? null : ushort.Parse(xAttribute.Value);
                }

                // Attribute: Control
                xAttribute = xAssocPar.Attribute("Control");
                if (xAttribute == null)
                {
                    return MyResult<List<AssocPar>>.Failure($"[{TAG_PARAMETER}] -> [AssocPar] -> [Item-{assocParId}] -> [Control] is mandatory.");
                }
                // Control is read like Condition, so unknown text throws from Enum.Parse.
                assocPar.Control = (Define.Enum.Control)Enum.Parse(typeof(Define.Enum.Control), xAttribute.Value);

                // Attribute: DstValue
                xAttribute = xAssocPar.Attribute("DstValue");
                if (xAttribute != null)
                {
                    // DstValue is kept as raw text without any parsing or range check.
                    assocPar.DstValue = xAttribute.Value;
                }

                assocParList.Add(assocPar);
            }

            return MyResult<List<AssocPar>>.OK(assocParList);
        }

        /// <summary>
        /// Set Ddf Parameter BitPar
        /// </summary>
        /// <param name="bitParElements">XElement Collection</param>
        /// <param name="parameterInfoList">ParameterInfo List</param>
        /// <returns>MyResult</returns>
        static MyResult SetDdfParameterBitPar(IEnumerable<XElement> bitParElements, List<ParameterInfo> parameterInfoList)
        {
            // Each element names a parameter as Param-N, and its Set-N children describe that
            // parameter's bit fields.
            foreach (XElement xBitPar in bitParElements)
            {
                #region <Param-N>
                // <Param-N>
                if (!ushort.TryParse(xBitPar.Name.ToString().Replace("Param-", string.Empty), out ushort paramId))
                {
                    // "Param-5" gives 5; bit fields already applied to earlier parameters in this
                    // loop stay applied when a later element fails here.
                    return MyResult.Failure("[" + TAG_PARAMETER + "] -> [BitPar] -> [Param-N] is necessary.");
                }
                #endregion

                // The first parameter with a matching Id is used; a Param-N with no match is
                // skipped silently, and its Set children are then never read or checked.
                var parameterInfo = parameterInfoList.FirstOrDefault(x => x.Id == paramId);
                if (parameterInfo != null)
                {
                    #region <Set-N>
                    List<IBitPar> bitParList = new List<IBitPar>();
                    // paramMessage is the fixed path prefix, and message extends it with the
                    // current Set so each attribute error names the exact Set.
                    string paramMessage = $"[{TAG_PARAMETER}] -> [BitPar] -> [Param-{paramId}]";
                    string message = paramMessage;
                    foreach (XElement xSet in xBitPar.Elements())
                    {
                        // <Set-N>
                        if (xSet.Name == null)
                        {
                            return MyResult.Failure($"{paramMessage} -> [Set-N] is necessary.");
                        }
                        // "Set-3" gives bit field id 3; a child element whose name does not reduce
                        // to a number fails the whole call.
                        if (!ushort.TryParse(xSet.Name.ToString().Replace("Set-", string.Empty), out ushort bitParId))
                        {
                            return MyResult.Failure($"{paramMessage} -> [Set-N] is necessary.");
                        }

                        BitPar bitPar = new BitPar { Id = bitParId };
                        message = $"{paramMessage} -> [Set-{bitParId}]";

                        // Attribute: Name
                        var xAttribute = xSet.Attribute("Name");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [Name] is necessary.");
                        }
                        bitPar.NameENG = xAttribute.Value;
                        // Attribute: Name_CHT
                        xAttribute = xSet.Attribute("Name_CHT");
                        // Missing or whitespace-only localized names fall back to the English
                        // Name, as in the group sections.
                        if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                        {
                            bitPar.NameCHT = bitPar.NameENG;
                        }
                        else
                        {
                            bitPar.NameCHT = xAttribute.Value;
                        }
                        // Attribute: Name_CHS
                        xAttribute = xSet.Attribute("Name_CHS");
                        if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                        {
                            bitPar.NameCHS = bitPar.NameENG;
                        }
                        else
                        {
                            bitPar.NameCHS = xAttribute.Value;
                        }

                        // Attribute: LabelName
                        xAttribute = xSet.Attribute("LabelName");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [LabelName] is necessary.");
                        }
                        bitPar.LabelNameENG = xAttribute.Value;
                        // Attribute: LabelName_CHT
                        xAttribute = xSet.Attribute("LabelName_CHT");
                        // LabelName uses the same fallback, so LabelNameCHT and LabelNameCHS are
                        // never left unset once LabelName exists.
                        if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                        {
                            bitPar.LabelNameCHT = bitPar.LabelNameENG;
                        }
                        else
                        {
                            bitPar.LabelNameCHT = xAttribute.Value;
                        }
                        // Attribute: LabelName_CHS
                        xAttribute = xSet.Attribute("LabelName_CHS");
                        if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                        {
                            bitPar.LabelNameCHS = bitPar.LabelNameENG;
                        }
                        else
                        {
                            bitPar.LabelNameCHS = xAttribute.Value;
                        }

                        // Attribute: Size
                        xAttribute = xSet.Attribute("Size");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [Size] is necessary.");
                        }
                        // Size must be present; blank gives 0 and a non-numeric value makes
                        // ushort.Parse throw.
                        bitPar.Size = string.IsNullOrWhiteSpace(xAttribute.Value) ? (ushort)0 : ushort.Parse(xAttribute.Value);

                        // Attribute: Field
                        xAttribute = xSet.Attribute("Field");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [Field] is necessary.");
                        }
                        // Field follows the same rule as Size: required, blank gives 0,
                        // non-numeric throws.
                        bitPar.Field = string.IsNullOrWhiteSpace(xAttribute.Value) ? (ushort)0 : ushort.Parse(xAttribute.Value);

                        // Attribute: Max
                        xAttribute = xSet.Attribute("Max");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [Max] is necessary.");
                        }
                        // Max, Min and Default are required to be present but are kept as raw
                        // text, may be empty, and are not compared with each other here.
                        bitPar.Max = xAttribute.Value;

                        // Attribute: Min
                        xAttribute = xSet.Attribute("Min");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [Min] is necessary.");
                        }
                        bitPar.Min = xAttribute.Value;

                        // Attribute: Default
                        xAttribute = xSet.Attribute("Default");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [Default] is necessary.");
                        }
                        bitPar.Default = xAttribute.Value;

                        // Attribute: FieldAttr
                        xAttribute = xSet.Attribute("FieldAttr");
                        if (xAttribute == null)
                        {
                            return MyResult.Failure($"{message} -> [FieldAttr] is necessary.");
                        }
                        bitPar.FieldAttr = xAttribute.Value;
                        // A Set is added only after all its required attributes are found; the
                        // list is applied to the parameter only after every Set has parsed.
                        bitParList.Add(bitPar);
                    }
                    #endregion
                    // When the parameter already has bit fields, each new Set replaces any entry
                    // with the same Id and is appended at the end: existing ids [0,1,2] merged
                    // with new Sets 1 and 3 give [0,2,1,3].
                    if (parameterInfo.BitParList.Any())
                    {
                        var tempBitParList = parameterInfo.BitParList;
                        bitParList.ForEach(bitPar => {
                            tempBitParList.RemoveAll(x => x.Id == bitPar.Id);
                            tempBitParList.Add(bitPar);
                        });
                        parameterInfo.BitParList = tempBitParList;
                    }
                    else
                    {
                        // With no existing bit fields the new list is used as a whole; a Param-N
                        // without Set children leaves an empty list here.
                        parameterInfo.BitParList = bitParList;
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Set Ddf Parameter CheckPar
        /// </summary>
        /// <param name="checkParElements">XElement Collection</param>
        /// <param name="parameterInfoList">ParameterInfo List</param>
        /// <returns>MyResult</returns>
        static MyResult SetDdfParameterCheckPar(IEnumerable<XElement> checkParElements, List<ParameterInfo> parameterInfoList)
        {
            // Each Param-N element supplies the localized check labels for one parameter.
            foreach (XElement xCheckPar in checkParElements)
            {
                #region <Param-N>
                // A CheckPar is created for every element, even one whose id later matches no
                // parameter; its Id mirrors the Param-N number.
                CheckPar checkPar = new CheckPar();

                // <Param-N>
                if (!ushort.TryParse(xCheckPar.Name.ToString().Replace("Param-", string.Empty), out ushort paramId))
                {
                    // "Param-8" gives 8; parameters already updated earlier in this loop keep
                    // their new CheckPar when a later element fails.
                    return MyResult.Failure("[" + TAG_PARAMETER + "] -> [CheckPar] is mandatory in DDF.");
                }
                checkPar.Id = paramId;

                #endregion

                // A Param-N with no matching parameter is skipped without error.
                var parameterInfo = parameterInfoList.FirstOrDefault(x => x.Id == paramId);
                if (parameterInfo != null)
                {
                    #region xCheckPar Attribute

                    // Attribute: Name
                    var xAttribute = xCheckPar.Attribute("Name");
                    // Name is optional here, unlike the other sections; when it is missing NameENG
                    // keeps its default, and the fallbacks below copy that default into NameCHT
                    // and NameCHS.
                    if (xAttribute != null)
                    {
                        checkPar.NameENG = xAttribute.Value;
                    }
                    // Attribute: Name_CHT
                    xAttribute = xCheckPar.Attribute("Name_CHT");
                    if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                    {
                        checkPar.NameCHT = checkPar.NameENG;
                    }
                    else
                    {
                        checkPar.NameCHT = xAttribute.Value;
                    }
                    // Attribute: Name_CHS
                    xAttribute = xCheckPar.Attribute("Name_CHS");
                    if (xAttribute == null || string.IsNullOrWhiteSpace(xAttribute.Value))
                    {
                        checkPar.NameCHS = checkPar.NameENG;
                    }
                    else
                    {
                        checkPar.NameCHS = xAttribute.Value;
                    }
                    #endregion

                    // Replaces any CheckPar the parameter already had, so with two elements for
                    // the same Param-N the later one wins.
                    parameterInfo.CheckPar = checkPar;
                }
            }

            // Reached once every element has parsed; unmatched parameter ids do not cause a
            // Failure.
            return MyResult.OK();
        }
    }
}
