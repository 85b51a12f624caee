/*
 * Turns the version-matched parameter section into group objects and then into an output XML tree.
 * GetParameterGroupList walks the nested group entries. For each group it builds a path, a display
 * name and the set of parameter keys its ParamNo ranges cover, and it gathers any parameter that
 * no group lists into a trailing Orphans group. GetAllParamofGroupContent and
 * GetFFTP01AllParamofGroupContent call it, then copy the matching Param entry for every key with
 * renamed attributes. They expand bit sub-parameters, attach checkbox, combo and association data,
 * and append an Association list. Register tables and the user-defined IIOT block are read by
 * separate methods.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;


namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public partial class Parser
    {
        /// <summary>
        /// Links a bit-field entry to its owning parameter. ParamIdx is the text after the last '-'
        /// in the BitPar child's element name, and BitParIdx is that child's position among the
        /// BitPar children. The list is built in the same order as the BitPar children, so
        /// FindIndex on it gives the position to use with ElementAt on that same sequence.
        /// </summary>
        private class bitPara
        {
            /// <summary>
            /// Compared with a Param entry's name suffix to decide whether that parameter has bit
            /// children.
            /// </summary>
            public string ParamIdx;
            public string BitParIdx;
        }

        /// <summary>
        /// 取得所有參數
        /// </summary>
        /// <param name="version">指定版本</param>
        /// <param name="parameterGroupList"></param>
        /// <param name="languageType">語言種類</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetParameterGroupList(string version, out List<Group> parameterGroupList, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Builds the group list in three stages. It reads the version-matched parameter
            // section, turns every entry under a Group element into a Group with an expanded key
            // set, then collects unlisted parameters into an Orphans group appended last. Any
            // exception, including a duplicate key in a group's paramnumber or a non-numeric range
            // bound, leaves the list null and returns ERROR_RC.
            try
            {
                parameterGroupList = new List<Group>();
                // A negative code here does not stop the method, because GetVersionNodeContent can
                // return FILEVERERROR_RC together with a usable tree; that code is passed on at
                // the end. A null tree makes the next line throw, which ends in ERROR_RC.
                short result = this.GetVersionNodeContent(DDFDefine.PARAMETER, version, out XElement XMLParameter, languageType);
                
                // Every element at any depth below a Group element becomes one group, so nested
                // sub-groups are listed alongside their parents.
                IEnumerable<XElement> el_grp = XMLParameter.Descendants("Group").Descendants().Select(el => el);
                // Only the direct children of each Param element are parameter entries; the part
                // of each name after the last '-' is the key used for matching.
                IEnumerable<XElement> el_param = XMLParameter.Descendants("Param").Elements().Select(el => el);

                foreach (var groupitem in el_grp)
                {
                    string grpnum = "";
                    string grpnam = "";

                    // The chain runs from this entry up through the Group element, its parent and
                    // the root. The loop below starts at index Count-4, the ancestor just under
                    // the Group element, and walks down to the entry itself, so the three
                    // outermost levels never appear in the path.
                    IEnumerable<XElement> preGrp = groupitem.AncestorsAndSelf();
                    string[] preGrpNumStr = new string[preGrp.Count()];
                    string[] preGrpNamStr = new string[preGrp.Count()];

                    //第一群組 por product
                    for (int n = preGrp.Count() - 4; n >= 0; n--)
                    {
                        preGrpNumStr[preGrp.Count() - 1 - n] = preGrp.ElementAt(n).Name.ToString();
                        preGrpNamStr[preGrp.Count() - 1 - n] = preGrp.ElementAt(n).Attribute("Name").Value;
                        // The first segment is written without a leading separator, and later
                        // segments are joined with a backslash. For an entry named X-2 nested in
                        // X-1, with Name attributes A and B, grpnum becomes X-1\X-2 and grpnam
                        // becomes A\B.
                        if (n == preGrp.Count() - 4)
                        {
                            grpnum = grpnum + preGrp.ElementAt(n).Name.ToString();
                            grpnam = grpnam + preGrp.ElementAt(n).Attribute("Name").Value;
                        }
                        else
                        {
                            grpnum = grpnum + "\\" + preGrp.ElementAt(n).Name.ToString();
                            grpnam = grpnam + "\\" + preGrp.ElementAt(n).Attribute("Name").Value;
                        }
                    }

                    Group itemGrp = new Group();
                    //製作群組結構
                    if (grpnum.Contains("\\"))
                    {
                        // Each path segment keeps only the text after its last '-', so X-1\X-2
                        // becomes GroupNumber 1\2 and a top-level X-1 becomes 1.
                        itemGrp.GroupNumber = string.Empty;
                        foreach (var i in grpnum.Split('\\'))
                        {
                            if (grpnum.Split('\\').LastOrDefault() == i)
                            {
                                itemGrp.GroupNumber += i.Split('-').LastOrDefault();
                            }
                            else
                            {
                                itemGrp.GroupNumber += i.Split('-').LastOrDefault() + "\\";
                            }
                        }
                    }
                    else
                    {
                        itemGrp.GroupNumber = grpnum.Split('-').LastOrDefault();
                    }

                    itemGrp.GroupName = grpnam;
                    // GroupAttr and ParamNo must exist on every group entry; a missing attribute
                    // throws and the whole call returns ERROR_RC.
                    itemGrp.GroupAttr = groupitem.Attribute("GroupAttr").Value;
                    itemGrp.ParamNo = groupitem.Attribute("ParamNo").Value;
                    //轉出paramnumber所有包含的數字結構
                    itemGrp.paramnumber = new Dictionary<string, int>();
                    // ParamNo is a '|'-separated list of ranges, each either a single value or
                    // 'start-end', inclusive. An empty ParamNo leaves the dictionary empty.
                    if (itemGrp.ParamNo != "")
                    {
                        // The first GroupNumber segment is the top-level group number. When it is
                        // not an integer it acts as a text prefix shared by the parameter keys of
                        // the group.
                        string paramNoIdxTypeSplit = itemGrp.GroupNumber.Split('\\').FirstOrDefault();
                        int paramNoIdxTypeSplitLength = paramNoIdxTypeSplit?.Length ?? -1;

                        var itemParamNoSplit = itemGrp.ParamNo.Split('|');
                        int intcount = -1;
                        for (int i = 0; i < itemParamNoSplit.Count(); i++)
                        {
                            // prodClass is the property read from the raw document's identity
                            // element, compared trimmed and upper-cased. For PLC, GMC and TC the
                            // bounds are plain integers and keys are their decimal text:
                            // '100-102|105' yields keys 100, 101, 102 and 105. A single value has
                            // equal first and last parts, so it yields one key.
                            if (prodClass.Trim().ToUpper() == "PLC" || prodClass.Trim().ToUpper() == "GMC" || prodClass.Trim().ToUpper() == "TC")
                            {
                                int strpara = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault());
                                int endpara = Convert.ToInt32(itemParamNoSplit[i].Split('-').LastOrDefault());
                                for (int j = strpara; j <= endpara; j++)
                                {
                                    itemGrp.paramnumber.Add(j.ToString(), j);
                                }
                            }
                            else
                            {
                                // For other products, an empty top-level group number adds no keys
                                // at all.
                                if (paramNoIdxTypeSplitLength > 0)
                                {
                                    int strint = -1;
                                    int endint = -1;
                                    int textCount = -1;

                                    // A non-numeric prefix is cut off both bounds before parsing.
                                    // Keys are rebuilt as the prefix plus the number padded to the
                                    // start bound's width. With prefix P2 and ParamNo
                                    // 'P2001-P2003', the bounds become 1 and 3 and the width is 3,
                                    // so keys P2001, P2002 and P2003 map to 1, 2 and 3.
                                    if (!int.TryParse(paramNoIdxTypeSplit, out textCount))
                                    {
                                        intcount = itemParamNoSplit[i].Split('-').FirstOrDefault()?.Substring(paramNoIdxTypeSplitLength).Length ?? -1;

                                        strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault()?.Substring(paramNoIdxTypeSplitLength));
                                        endint = Convert.ToInt32(itemParamNoSplit[i].Split('-').LastOrDefault()?.Substring(paramNoIdxTypeSplitLength));

                                        for (int j = strint; j <= endint; j++)
                                        {
                                            // The stored value is the bare number, while the key
                                            // carries the prefix and padding that the Param
                                            // element names use.
                                            itemGrp.paramnumber.Add(paramNoIdxTypeSplit + j.ToString("D" + intcount.ToString()), j);
                                        }
                                    }
                                    else
                                    {
                                        // A numeric prefix means the bounds are already whole
                                        // numbers, and the keys are their unpadded decimal text.
                                        strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault());
                                        endint = Convert.ToInt32(itemParamNoSplit[i].Split('-').LastOrDefault());
                                        for (int j = strint; j <= endint; j++)
                                        {
                                            itemGrp.paramnumber.Add(j.ToString(), j);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    parameterGroupList.Add(itemGrp);
                }

                //群組外參數整理
                Group groupnone = new Group();
                // Collects the key of every unclaimed parameter as 'key|', so the string ends with
                // '|'. It stays null when every parameter belongs to some group.
                string outside = null;
                foreach (var paramitem in el_param)
                {
                    bool outsidechk = false;
                    //檢查是否有並沒有群組建立的參數，大概很少成立，
                    foreach (var grpitem in parameterGroupList)
                    {
                        // A parameter is claimed when its name suffix equals any key of any group.
                        // The comparison is on exact text, so padding must match.
                        if (grpitem.paramnumber.Keys.ToList().Exists(x => x == paramitem.Name.ToString().Split('-').LastOrDefault()))
                        {
                            outsidechk = true;
                            break;
                        }
                    }
                    //檢查群組是否為空，沒群組在建立Orpharn群組，並把沒用到的參數整理進去
                    if (!outsidechk)
                    {
                        // The Orphans group's fields are set only when an unclaimed parameter
                        // exists; otherwise the group is never added.
                        groupnone.GroupNumber = "";
                        groupnone.GroupName = "Orphans";
                        groupnone.GroupAttr = "";
                        outside = outside + paramitem.Name.ToString().Split('-').Last() + "|";
                    }
                }

                if (outside != null)
                {
                    // Splitting on '|' leaves an empty last element from the trailing separator,
                    // so the real values are templine[0] to templine[Length-2]. A length of 2
                    // means exactly one orphan, whose number is written directly. Convert.ToInt32
                    // drops leading zeros, so '007' becomes '7'.
                    var templine = outside.Split('|');
                    if (templine.Length == 2)
                    {
                        groupnone.ParamNo = Convert.ToInt32(templine[0]).ToString();
                    }
                    // The loop compresses runs of consecutive numbers into 'start-end' ranges by
                    // comparing each adjacent pair. counter counts consecutive steps in the
                    // current run and counterno1 counts gaps since the last run. Orphans
                    // '7|9|10|11|' produce '7|9-11', '3|4|8|' produce '3-4|8', and '3|5|8|'
                    // produce '3|5|8'.
                    int counter = 0;
                    int counterno1 = 0;
                    int strnum = int.MinValue;
                    int endnum = int.MinValue;

                    // The bound Length-2 is exclusive, so the last pair compared is
                    // templine[Length-3] and templine[Length-2], the final real value.
                    for (int i = 0; i < templine.Length - 2; i++)
                    {
                        int grp_Num1 = Convert.ToInt32(templine[i]);
                        int grp_Num2 = Convert.ToInt32(templine[i + 1]);
                        if (grp_Num2 - grp_Num1 == 1)
                        {
                            counter = counter + 1;
                            counterno1 = 0;
                            // strnum is set only on the first consecutive step of a run, while
                            // endnum moves forward on every step.
                            if (counter == 1)
                            {
                                strnum = Convert.ToInt32(templine[i]);//讀取起始Param
                            }
                            endnum = Convert.ToInt32(templine[i + 1]);//讀取結束Param
                            // When a run reaches the final value the range is flushed here, since
                            // no later gap will close it.
                            if (i + 1 == templine.Length - 2)
                            {
                                groupnone.ParamNo = groupnone.ParamNo + strnum.ToString() + "-" + endnum.ToString();
                            }
                        }
                        else
                        {
                            counterno1 = counterno1 + 1;
                            counter = 0;
                            // A gap at the first pair writes the first value alone. If the list
                            // has only two values, the second is written too, so '3|5|' gives
                            // '3|5'.
                            if (i == 0)
                            {
                                groupnone.ParamNo = groupnone.ParamNo + grp_Num1.ToString() + "|";
                                if (i + 1 == templine.Length - 2)
                                {
                                    groupnone.ParamNo = groupnone.ParamNo + grp_Num2.ToString();
                                }
                            }
                            else
                            {
                                if (i + 1 != templine.Length - 2)
                                {
                                    // Right after a run ends (one gap since it), the finished
                                    // range is flushed. A second gap in a row means grp_Num1 stood
                                    // alone, so it is written on its own.
                                    if (counter == 0 && counterno1 == 1)
                                    {
                                        groupnone.ParamNo = groupnone.ParamNo + strnum.ToString() + "-" + endnum.ToString() + "|";
                                    }
                                    else
                                    {
                                        groupnone.ParamNo = groupnone.ParamNo + grp_Num1.ToString() + "|";
                                    }
                                }
                                else
                                {
                                    // At the last pair, both the pending item and the final value
                                    // grp_Num2 are written, so nothing is left behind.
                                    if (counter == 0 && counterno1 == 1)
                                    {
                                        groupnone.ParamNo = groupnone.ParamNo + strnum.ToString() + "-" + endnum.ToString() + "|";
                                        groupnone.ParamNo = groupnone.ParamNo + grp_Num2.ToString();
                                    }
                                    else
                                    {
                                        groupnone.ParamNo = groupnone.ParamNo + grp_Num1.ToString() + "|";
                                        groupnone.ParamNo = groupnone.ParamNo + grp_Num2.ToString();
                                    }
                                }
                            }
                        }
                    }

                    //轉出paramnumber所有包含的數字結構
                    groupnone.paramnumber = new Dictionary<string, int>();

                    // The compressed ParamNo is expanded back into keys, so every orphan key is
                    // present in paramnumber for the content builders.
                    if (groupnone?.ParamNo != "")
                    {
                        var itemParamNoSplit = groupnone?.ParamNo?.Split('|');
                        if (itemParamNoSplit != null && itemParamNoSplit.Count() > 0)
                        {
                            for (int i = 0; i < itemParamNoSplit.Count(); i++)
                            {
                                // The Orphans group's GroupNumber is empty, so this prefix is the
                                // empty string with length 0.
                                string paramNoIdxTypeSplit = groupnone.GroupNumber.Split('\\').FirstOrDefault();
                                int paramNoIdxTypeSplitLength = paramNoIdxTypeSplit?.Length ?? -1;

                                int strint = -1;
                                int endint = -1;

                                // PLC orphan keys are unpadded decimal text: a range '9-11' yields
                                // 9, 10 and 11, and a single value yields one key.
                                if (prodClass.Trim().ToUpper() == "PLC")
                                {
                                    if (itemParamNoSplit[i].Contains("-") && !String.IsNullOrEmpty(itemParamNoSplit[i]))
                                    {
                                        strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault());
                                        endint = Convert.ToInt32(itemParamNoSplit[i].Split('-').Last());
                                    }
                                    else if (!String.IsNullOrEmpty(itemParamNoSplit[i]))
                                    {
                                        strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault());
                                        endint = strint;
                                    }

                                    for (int j = strint; j <= endint; j++)
                                    {
                                        groupnone.paramnumber.Add(j.ToString(), j);
                                    }
                                }
                                else
                                {
                                    // With the empty prefix this test is false, so non-PLC orphans
                                    // take the branch below.
                                    if (paramNoIdxTypeSplit == "0")
                                    {
                                        if (itemParamNoSplit[i].Contains("-") && !String.IsNullOrEmpty(itemParamNoSplit[i]))
                                        {
                                            strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault());
                                            endint = Convert.ToInt32(itemParamNoSplit[i].Split('-').LastOrDefault());
                                        }
                                        else if (!String.IsNullOrEmpty(itemParamNoSplit[i]))
                                        {
                                            strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault());
                                            endint = strint;
                                        }

                                        for (int j = strint; j <= endint; j++)
                                        {
                                            groupnone.paramnumber.Add(j.ToString(), j);
                                        }
                                    }
                                    else
                                    {
                                        // Cutting off an empty prefix keeps the whole start bound,
                                        // and its length becomes the padding width. '9-11' has
                                        // width 1 and gives keys 9, 10 and 11; '98-100' has width
                                        // 2 and gives 98, 99 and 100.
                                        var paramNoLength = itemParamNoSplit[i].Split('-').FirstOrDefault()?.Substring(paramNoIdxTypeSplitLength)?.Length;
                                        int number09 = paramNoLength.HasValue ? paramNoLength.GetValueOrDefault() : -1;

                                        if (itemParamNoSplit[i].Contains("-") && !String.IsNullOrEmpty(itemParamNoSplit[i]))
                                        {
                                            strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault().Substring(paramNoIdxTypeSplitLength));
                                            endint = Convert.ToInt32(itemParamNoSplit[i].Split('-').LastOrDefault().Substring(paramNoIdxTypeSplitLength));
                                        }
                                        else if (!String.IsNullOrEmpty(itemParamNoSplit[i]))
                                        {
                                            strint = Convert.ToInt32(itemParamNoSplit[i].Split('-').FirstOrDefault().Substring(paramNoIdxTypeSplitLength));
                                            endint = strint;
                                        }

                                        for (int j = strint; j <= endint; j++)
                                        {
                                            groupnone.paramnumber.Add(paramNoIdxTypeSplit + j.ToString("D" + number09.ToString()), j);
                                        }
                                    }
                                }
                            }

                            // The Orphans group is appended after every real group, which is how
                            // the content builders recognise it by position.
                            parameterGroupList.Add(groupnone);
                        }
                    }
                }

                // Any non-negative code from the section lookup becomes SUCCESS_RC; a negative one
                // is passed through even though the list was filled.
                return result >= 0 ? SUCCESS_RC : result;
            }
            catch (Exception)
            {
                parameterGroupList = null;

                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得所有參數內容
        /// </summary>
        /// <param name="version">指定版本</param>
        /// <param name="parameterXml">參數內容XML</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetAllParamofGroupContent(string version, out XElement parameterXml, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Produces one group element per group with a non-empty ParamNo, each holding the
            // Param output for its keys. It then adds an Association element with every AssocPar
            // entry and, when found, the ParamRW node from the user-defined PLC section. Errors
            // show the exception message in a message box and return ERROR_RC with a null result.
            try
            {
                List<bitPara> bitparalists = new List<bitPara>();

                // Reading this path throws if the product, original-version or identity node or
                // the ProdClass attribute is missing, which ends the call in the catch block.
                var prodClass = xmlDDF.Element(DDFDefine.PRODUCT).Element(DDFDefine.ORIGINAL_VERSION).Element(DDFDefine.PRODUCT_IDENTITY).Attribute("ProdClass").Value;

                parameterXml = new XElement(DDFDefine.PARAMETER);

                short result = this.GetVersionNodeContent(DDFDefine.PARAMETER, version, out XElement XMLParameter, languageType);

                List<Group> parameterGroupList = new List<Group>();

                // A failed GetParameterGroupList leaves the list null, and the Count call on it
                // below then throws, ending in ERROR_RC.
                GetParameterGroupList(version, out parameterGroupList, languageType);

                // productClass is the value passed to changeParamXAttrName; it decides whether
                // ParamAttr or CmdAttr becomes the output Attribute.
                this.GetValueofAttrByXpath(version, DDFDefine.PRODUCT_IDENTITY, DDFDefine.PRODUCT_CLASS, out string productClass);

                IEnumerable<XElement> el_param = XMLParameter.Descendants("Param").Elements().Select(el => el);
                IEnumerable<XElement> el_check = XMLParameter.Descendants("CheckPar").Elements().Select(el => el);
                IEnumerable<XElement> el_combo = XMLParameter.Descendants("ComboPar").Elements().Select(el => el);
                IEnumerable<XElement> el_assoc = XMLParameter.Descendants("AssocPar").Elements().Select(el => el);
                // BitPar children split a parameter into bit fields, and BitComboPar children give
                // combo items per bit. Both are matched to parameters by the text after the last
                // '-' in their names.
                IEnumerable<XElement> el_bit = XMLParameter.Descendants("BitPar").Elements().Select(el => el);
                IEnumerable<XElement> el_combit = XMLParameter.Descendants("BitComboPar").Elements().Select(el => el);

                //儲存FE加密內一對多數值的bitpara部分的數值
                for (int i = 0; i < el_bit.Count(); i++)
                {
                    bitPara bitpara = new bitPara();
                    bitpara.ParamIdx = el_bit.ElementAt(i).Name.ToString().Split('-').Last();
                    bitpara.BitParIdx = i.ToString();
                    bitparalists.Add(bitpara);
                }

                for (int j = 0; j < parameterGroupList.Count(); j++)
                {
                    // Groups with an empty ParamNo produce no output element in this method.
                    if (string.IsNullOrEmpty(parameterGroupList[j].ParamNo))
                    {
                        continue;
                    }

                    // Only the last group can be named OrphanParameterGroup, and only when its
                    // GroupName is Orphans, matching where GetParameterGroupList appends it.
                    XElement group = new XElement(
                    (j == parameterGroupList.Count() - 1 && parameterGroupList[j].GroupName == "Orphans") ? "OrphanParameterGroup" : "ParameterGroup");
                    group.SetAttributeValue("Id", parameterGroupList[j].GroupNumber);
                    group.SetAttributeValue("Name", parameterGroupList[j].GroupName);
                    group.SetAttributeValue("Attribute", parameterGroupList[j].GroupAttr);
                    group.SetAttributeValue("ParameterItems", parameterGroupList[j].ParamNo);

                    // For each key, every Param entry is scanned. The output is therefore grouped
                    // by the group's keys rather than by position in the Param section.
                    foreach (var itemparam in parameterGroupList[j].paramnumber.Keys)
                    {
                        //整理paramunm資料
                        foreach (var nitem in el_param)
                        {

                            string paramIdx = nitem.Name.ToString().Split('-').Last();
                            string ddfIdStr = paramIdx;
                            // Only entries whose name starts with 'Param' before the first '-' and
                            // whose suffix equals the key are used.
                            if (nitem.Name.ToString().Split('-').First() == "Param" && paramIdx == itemparam)
                            {
                                XElement XMLParam;
                                // A parameter with a BitPar entry becomes a ParentParam carrying
                                // its own renamed attributes, followed in the group by one Param
                                // per bit field. The continue at the end skips the plain Param
                                // path below.
                                if (bitparalists.Exists(x => x.ParamIdx == paramIdx))
                                {
                                    XMLParam = new XElement("ParentParam");
                                    XMLParam.SetAttributeValue("DdfId", ddfIdStr);

                                    // The parent's raw attributes are kept so that each bit field
                                    // can start from them.
                                    List<XAttribute> templist = new List<XAttribute>();

                                    foreach (XAttribute attritem in nitem.Attributes())
                                    {
                                        templist.Add(attritem);
                                        changeParamXAttrName(productClass, attritem, ref XMLParam);
                                    }

                                    group.Add(XMLParam);

                                    // The BitPar entry is located by the list position from
                                    // FindIndex, which equals its position among the BitPar
                                    // children.
                                    var bittemp = el_bit.ElementAt(bitparalists.FindIndex(x => x.ParamIdx == paramIdx)).Elements();
                                    foreach (var bititem in bittemp)
                                    {
                                        // A bit Param id joins the parameter key and the bit
                                        // element's suffix with a dot: parameter 12 and a bit
                                        // element ending in -3 give 12.3.
                                        ddfIdStr = paramIdx + "." + bititem.Name.ToString().Split('-').Last();
                                        XMLParam = new XElement("Param");
                                        XMLParam.SetAttributeValue("DdfId", ddfIdStr);

                                        foreach (XAttribute item1 in templist)
                                        {
                                            changeParamXAttrName(productClass, item1, ref XMLParam);
                                        }

                                        // Bit attributes are applied after the parent's, and
                                        // SetAttributeValue overwrites, so a bit's own Name, Max
                                        // or other value wins over the inherited one.
                                        foreach (XAttribute attritem in bititem.Attributes())
                                        {
                                            changeParamXAttrName(productClass, attritem, ref XMLParam);
                                        }

                                        // Associations whose SrcParamNo and SrcBitNo join to this
                                        // dotted id, such as 12.3, attach to this bit Param.
                                        associationPar(el_assoc, ddfIdStr, ref XMLParam);

                                        foreach (var itembit in el_combit)
                                        {
                                            // Combo items for a bit come from the BitComboPar
                                            // entry whose suffix is the parameter key, and within
                                            // it from the child whose suffix equals the bit
                                            // element's suffix.
                                            if (itembit.Name.ToString().Split('-').Last() == itemparam.ToString())
                                            {
                                                foreach (var itembit1 in itembit.Elements())
                                                {
                                                    if (itembit1.Name.ToString().Split('-').Last() == bititem.Name.ToString().Split('-').Last())
                                                    {
                                                        int num = 0;
                                                        foreach (var itembit2 in itembit1.Elements())
                                                        {
                                                            XElement comboboxItem = new XElement("ComboboxItem");
                                                            comboboxItem.SetAttributeValue("Key",
                                                            itembit2.Attribute("Name").Value);
                                                            // Index is optional here. When present it becomes
                                                            // the item Value and restarts the counter at
                                                            // Index+1; when absent the item takes the counter,
                                                            // which then advances. Items with Index 2, none,
                                                            // none get Values 2, 3 and 4; with no Index at all
                                                            // they get 0, 1 and 2.
                                                            string indexAttr = itembit2.Attribute("Index")?.Value;

                                                            if (!string.IsNullOrEmpty(indexAttr))
                                                            {
                                                                comboboxItem.SetAttributeValue("Value", indexAttr);
                                                                // A value with a '0x' prefix, in either case, and
                                                                // more than two characters is read as hexadecimal:
                                                                // Index 0x0A keeps Value '0x0A' and sets the next
                                                                // automatic value to 11.
                                                                if (indexAttr.Length > 2 && String.Compare("0x", indexAttr.Substring(0, 2), true) == 0)
                                                                {
                                                                    num = Convert.ToInt32(indexAttr, 16) + 1;
                                                                }
                                                                else
                                                                {
                                                                    num = Convert.ToInt32(indexAttr) + 1;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                comboboxItem.SetAttributeValue("Value",
                                                                num++);
                                                            }

                                                            XMLParam.Add(comboboxItem);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        group.Add(XMLParam);
                                    }

                                    continue;
                                }

                                // A plain parameter gets one Param element. Its attributes are
                                // renamed by changeParamXAttrName, and a matching CheckPar entry
                                // adds CheckboxName.
                                XMLParam = new XElement("Param");
                                XMLParam.SetAttributeValue("DdfId", ddfIdStr);

                                foreach (XAttribute attritem in nitem.Attributes())
                                {
                                    this.changeParamXAttrName(productClass, attritem, ref XMLParam);
                                }

                                foreach (var itemcheck in el_check)
                                {
                                    if (itemcheck.Name.ToString().Split('-').First() == "Param" && itemcheck.Name.ToString().Split('-').Last() == itemparam)
                                    {
                                        // If several CheckPar entries match, SetAttributeValue
                                        // leaves the last one's Name.
                                        XMLParam.SetAttributeValue("CheckboxName", itemcheck.Attribute("Name").Value);
                                    }


                                }
                                foreach (var itemcombo in el_combo)
                                {
                                    if (itemcombo.Name.ToString().Split('-').First() == "Param" && itemcombo.Name.ToString().Split('-').Last() == itemparam.ToString())
                                    {
                                        int num = 0;
                                        foreach (var itemcombo1 in itemcombo.Elements())
                                        {

                                            XElement comboboxItem = new XElement("ComboboxItem");
                                            comboboxItem.SetAttributeValue("Key",
                                                        itemcombo1.Attribute("Name").Value);
                                            // Here every ComboPar item must carry Index and
                                            // ItemGrpNo; a missing one throws and the whole call
                                            // returns ERROR_RC. An empty Index takes the running
                                            // counter, a set one restarts the counter at Index+1,
                                            // and only decimal Index text parses.
                                            if (!String.IsNullOrEmpty(itemcombo1.Attribute("Index").Value))
                                            {
                                                comboboxItem.SetAttributeValue("Value", itemcombo1.Attribute("Index").Value);
                                                num = Convert.ToInt32(itemcombo1.Attribute("Index").Value) + 1;
                                            }
                                            else
                                            {
                                                comboboxItem.SetAttributeValue("Value",
                                                        num++);
                                            }
                                            comboboxItem.SetAttributeValue("ItemGrpNo",
                                                        itemcombo1.Attribute("ItemGrpNo").Value);

                                            XMLParam.Add(comboboxItem);
                                        }
                                    }

                                }
                                // Associations whose SrcParamNo equals this key are attached
                                // inside the Param as AssociationGroup elements.
                                associationPar(el_assoc, ddfIdStr, ref XMLParam);

                                group.Add(XMLParam);
                            }

                        }
                    }
                    // The group element is added even when no Param entry matched its keys.
                    parameterXml.Add(group);//所有整份結構的Group下的Param
                }

                //association
                XElement Association = new XElement("Association");
                // Every AssocPar entry is also listed once under Association, apart from the
                // per-parameter copies.
                foreach (var i in el_assoc)
                {
                    AddAssociationParStructure(i, ref Association);
                }
                parameterXml.Add(Association);


                // This absolute XPath is evaluated against the loaded document. When nothing
                // matches, XPathSelectElement returns null, and adding null to an element adds
                // nothing.
                var getxpath = "/UserDefine/PLC/OrigVersion/ParamRW";

                short getResult = 0;
                // Keeps the section lookup's negative code; otherwise the result becomes 0, which
                // maps to SUCCESS_RC.
                result = result < 0 ? result : getResult;

                var plcxmlresult = xmlDDF.XPathSelectElement(getxpath);

                parameterXml.Add(plcxmlresult);


                return result >= 0 ? SUCCESS_RC : result;
            }
            catch (Exception ex)
            {
                parameterXml = null;

                // The exception text is shown to the user before the error code is returned.
                System.Windows.MessageBox.Show(ex.Message);

                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得所有參數內容
        /// </summary>
        /// <param name="version">指定版本</param>
        /// <param name="parameterXml">參數內容XML</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetFFTP01AllParamofGroupContent(string version, out XElement parameterXml, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Builds the same structure as GetAllParamofGroupContent, with three differences.
            // Groups with an empty ParamNo still produce an element with attributes and no Params.
            // No AssociationGroup is attached inside Param elements; only the closing Association
            // list carries associations. Bit combo items require an Index attribute read as
            // decimal.
            try
            {
                List<bitPara> bitparalists = new List<bitPara>();

                var prodClass = xmlDDF.Element(DDFDefine.PRODUCT).Element(DDFDefine.ORIGINAL_VERSION).Element(DDFDefine.PRODUCT_IDENTITY).Attribute("ProdClass").Value;

                parameterXml = new XElement(DDFDefine.PARAMETER);

                short result = this.GetVersionNodeContent(DDFDefine.PARAMETER, version, out XElement XMLParameter, languageType);

                List<Group> parameterGroupList = new List<Group>();

                GetParameterGroupList(version, out parameterGroupList, languageType);

                this.GetValueofAttrByXpath(version, DDFDefine.PRODUCT_IDENTITY, DDFDefine.PRODUCT_CLASS, out string productClass);

                IEnumerable<XElement> el_param = XMLParameter.Descendants("Param").Elements().Select(el => el);
                IEnumerable<XElement> el_check = XMLParameter.Descendants("CheckPar").Elements().Select(el => el);
                IEnumerable<XElement> el_combo = XMLParameter.Descendants("ComboPar").Elements().Select(el => el);
                IEnumerable<XElement> el_assoc = XMLParameter.Descendants("AssocPar").Elements().Select(el => el);
                IEnumerable<XElement> el_bit = XMLParameter.Descendants("BitPar").Elements().Select(el => el);
                IEnumerable<XElement> el_combit = XMLParameter.Descendants("BitComboPar").Elements().Select(el => el);

                //儲存FE加密內一對多數值的bitpara部分的數值
                for (int i = 0; i < el_bit.Count(); i++)
                {
                    bitPara bitpara = new bitPara();
                    bitpara.ParamIdx = el_bit.ElementAt(i).Name.ToString().Split('-').Last();
                    bitpara.BitParIdx = i.ToString();
                    bitparalists.Add(bitpara);
                }

                for (int j = 0; j < parameterGroupList.Count(); j++)
                {
                    XElement group = new XElement(
                    (j == parameterGroupList.Count() - 1 && parameterGroupList[j].GroupName == "Orphans") ? "OrphanParameterGroup" : "ParameterGroup");
                    group.SetAttributeValue("Id", parameterGroupList[j].GroupNumber);
                    group.SetAttributeValue("Name", parameterGroupList[j].GroupName);
                    group.SetAttributeValue("Attribute", parameterGroupList[j].GroupAttr);
                    group.SetAttributeValue("ParameterItems", parameterGroupList[j].ParamNo);
                    // The empty-ParamNo check wraps only the Param filling, so the group element
                    // is still emitted.
                    if (!string.IsNullOrEmpty(parameterGroupList[j].ParamNo))
                    {
                        foreach (var itemparam in parameterGroupList[j].paramnumber.Keys)
                        {
                            //整理paramunm資料
                            foreach (var nitem in el_param)
                            {

                                string paramIdx = nitem.Name.ToString().Split('-').Last();
                                string ddfIdStr = paramIdx;
                                if (nitem.Name.ToString().Split('-').First() == "Param" && paramIdx == itemparam)
                                {
                                    XElement XMLParam;
                                    if (bitparalists.Exists(x => x.ParamIdx == paramIdx))
                                    {
                                        XMLParam = new XElement("ParentParam");
                                        XMLParam.SetAttributeValue("DdfId", ddfIdStr);

                                        List<XAttribute> templist = new List<XAttribute>();

                                        foreach (XAttribute attritem in nitem.Attributes())
                                        {
                                            templist.Add(attritem);
                                            changeParamXAttrName(productClass, attritem, ref XMLParam);
                                        }

                                        group.Add(XMLParam);

                                        // The FindIndex result indexes the BitPar children, using
                                        // the same position match as in GetAllParamofGroupContent.
                                        var bittemp = el_bit.ElementAt(bitparalists.FindIndex(x => x.ParamIdx == paramIdx)).Elements();
                                        foreach (var bititem in bittemp)
                                        {
                                            ddfIdStr = paramIdx + "." + bititem.Name.ToString().Split('-').Last();
                                            XMLParam = new XElement("Param");
                                            XMLParam.SetAttributeValue("DdfId", ddfIdStr);

                                            foreach (XAttribute item1 in templist)
                                            {
                                                changeParamXAttrName(productClass, item1, ref XMLParam);
                                            }

                                            foreach (XAttribute attritem in bititem.Attributes())
                                            {
                                                changeParamXAttrName(productClass, attritem, ref XMLParam);
                                            }

                                            foreach (var itembit in el_combit)
                                            {
                                                if (itembit.Name.ToString().Split('-').Last() == itemparam.ToString())
                                                {
                                                    foreach (var itembit1 in itembit.Elements())
                                                    {
                                                        if (itembit1.Name.ToString().Split('-').Last() == bititem.Name.ToString().Split('-').Last())
                                                        {
                                                            int num = 0;
                                                            foreach (var itembit2 in itembit1.Elements())
                                                            {
                                                                XElement comboboxItem = new XElement("ComboboxItem");
                                                                comboboxItem.SetAttributeValue("Key",
                                                                itembit2.Attribute("Name").Value);
                                                                // Index must be present on each bit combo item, and
                                                                // only decimal text parses. Anything else throws,
                                                                // and the call returns ERROR_RC.
                                                                if (!string.IsNullOrEmpty(itembit2.Attribute("Index").Value))
                                                                {
                                                                    comboboxItem.SetAttributeValue("Value", itembit2.Attribute("Index").Value);
                                                                    num = Convert.ToInt32(itembit2.Attribute("Index").Value) + 1;
                                                                }
                                                                else
                                                                {
                                                                    comboboxItem.SetAttributeValue("Value",
                                                                    num++);
                                                                }

                                                                XMLParam.Add(comboboxItem);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            group.Add(XMLParam);
                                        }

                                        continue;
                                    }

                                    // Plain parameters follow the same rules as in
                                    // GetAllParamofGroupContent, except that no AssociationGroup
                                    // elements are attached.
                                    XMLParam = new XElement("Param");
                                    XMLParam.SetAttributeValue("DdfId", ddfIdStr);

                                    foreach (XAttribute attritem in nitem.Attributes())
                                    {
                                        changeParamXAttrName(productClass, attritem, ref XMLParam);
                                    }

                                    foreach (var itemcheck in el_check)
                                    {
                                        if (itemcheck.Name.ToString().Split('-').First() == "Param" && itemcheck.Name.ToString().Split('-').Last() == itemparam)
                                        {
                                            XMLParam.SetAttributeValue("CheckboxName", itemcheck.Attribute("Name").Value);
                                        }


                                    }
                                    foreach (var itemcombo in el_combo)
                                    {
                                        if (itemcombo.Name.ToString().Split('-').First() == "Param" && itemcombo.Name.ToString().Split('-').Last() == itemparam.ToString())
                                        {
                                            int num = 0;
                                            foreach (var itemcombo1 in itemcombo.Elements())
                                            {

                                                XElement comboboxItem = new XElement("ComboboxItem");
                                                comboboxItem.SetAttributeValue("Key",
                                                            itemcombo1.Attribute("Name").Value);
                                                if (!String.IsNullOrEmpty(itemcombo1.Attribute("Index").Value))
                                                {
                                                    comboboxItem.SetAttributeValue("Value", itemcombo1.Attribute("Index").Value);
                                                    num = Convert.ToInt32(itemcombo1.Attribute("Index").Value) + 1;
                                                }
                                                else
                                                {
                                                    comboboxItem.SetAttributeValue("Value",
                                                            num++);
                                                }
                                                comboboxItem.SetAttributeValue("ItemGrpNo",
                                                            itemcombo1.Attribute("ItemGrpNo").Value);

                                                XMLParam.Add(comboboxItem);
                                            }
                                        }

                                    }
                                    group.Add(XMLParam);
                                }

                            }
                        }
                    }
                    parameterXml.Add(group);//所有整份結構的Group下的Param
                }

                //association
                XElement Association = new XElement("Association");
                foreach (var i in el_assoc)
                {
                    AddAssociationParStructure(i, ref Association);
                }
                parameterXml.Add(Association);


                var getxpath = "/UserDefine/PLC/OrigVersion/ParamRW";

                short getResult = 0;
                result = result < 0 ? result : getResult;

                var plcxmlresult = xmlDDF.XPathSelectElement(getxpath);

                parameterXml.Add(plcxmlresult);


                return result >= 0 ? SUCCESS_RC : result;
            }
            catch (Exception ex)
            {
                parameterXml = null;

                System.Windows.MessageBox.Show(ex.Message);

                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得使用者定義頁
        /// </summary>
        /// <param name="version">指定版本</param>
        /// <param name="userDefineXml">使用者定義部分XML</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>若為true則成失敗</returns>
        public bool GetFFTP01UserDefineContent(string version, out XElement userDefineXml, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Returns false in three cases: the document has no UserDefine element, UserDefine has
            // no PLC child, or no PLC child has any attribute whose text equals version. Otherwise
            // it returns true. The match is on exact text, not a version comparison, and
            // userDefineXml stays null when the matched entry lacks an IIOT child.
            bool success = true;

            userDefineXml = null;

            XElement userDefineSource = xmlDDF.Elements(DDFDefine.USER_DEFINE)?.FirstOrDefault();
            if (userDefineSource == null)
            {
                return false;
            }
            // The search runs on a copy, so the returned IIOT element belongs to the copy, and
            // edits to it do not reach the loaded document.
            XElement XMLUserDefine = new XElement(userDefineSource);
            if (XMLUserDefine.Elements().Any(s => s.Name == DDFDefine.PLC))
            {
                XMLUserDefine = XMLUserDefine.Element(DDFDefine.PLC);

                if (XMLUserDefine.Elements().Any(s => s.Attributes().Any(attr => attr.Value == version)))
                {
                    // The first PLC child with any attribute equal to version is used, whatever
                    // that attribute's name.
                    XMLUserDefine = XMLUserDefine.Elements().FirstOrDefault(s => s.Attributes().Any(attr => attr.Value == version));

                    if (XMLUserDefine.Elements().Any(s => s.Name == DDFDefine.IIOT))
                    {
                        userDefineXml = XMLUserDefine.Element(DDFDefine.IIOT);
                    }
                }
                else
                {
                    success = false;
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// 辨認屬性名稱
        /// </summary>
        /// <param name="XMLParam"></param>
        private void changeParamXAttrName(string prodClass, XAttribute attritem, ref XElement XMLParam)
        {
            // Maps description attribute names to output names on the target element.
            // SetAttributeValue replaces an existing attribute, so when parent and bit attributes
            // are applied in turn, the later call wins.
            switch (attritem.Name.ToString())
            {
                case "Name":
                    XMLParam.SetAttributeValue("Description", attritem.Value);
                    break;

                case "Field":
                    XMLParam.SetAttributeValue("FieldType", attritem.Value);
                    break;

                case "Max":
                    XMLParam.SetAttributeValue("Maximum", attritem.Value);
                    break;

                case "Min":
                    XMLParam.SetAttributeValue("Minimum", attritem.Value);
                    break;

                case "HlpLink":
                    XMLParam.SetAttributeValue("HlpLinkFileName", attritem.Value);
                    break;

                case "UnitName":
                    XMLParam.SetAttributeValue("Unit", attritem.Value);
                    break;

                case "FieldAttr":
                    XMLParam.SetAttributeValue("FieldAttribute", attritem.Value);
                    break;

                // ParamAttr becomes Attribute only for the SOLRADEX, ASDA and TC product classes,
                // and CmdAttr only for VFD. For other classes the attribute is dropped rather than
                // copied.
                case "ParamAttr":
                    {
                        if (prodClass == "SOLRADEX" || prodClass == "ASDA" || prodClass == "TC")
                        {
                            XMLParam.SetAttributeValue("Attribute", attritem.Value);
                        }
                        break;
                    }
                case "CmdAttr":
                    {
                        if (prodClass == "VFD")
                        {
                            XMLParam.SetAttributeValue("Attribute", attritem.Value);
                        }
                    }
                    break;

                // Any other attribute keeps its name and value.
                default:
                    XMLParam.SetAttributeValue(attritem.Name, attritem.Value);
                    break;
            }
        }

        /// <summary>
        /// //關聯參數中的DDF轉換名稱(名稱改變)
        /// </summary>
        /// <param name="attritem"></param>
        /// <param name="XMLAssociationItem"></param>
        private void changeAssocParXAttrName(XAttribute attritem, ref XElement XMLAssociationItem)
        {
            // Renames the two source value attributes and the destination value attribute to their
            // Text forms; ComboGrpNo and every other attribute are copied unchanged.
            switch (attritem.Name.ToString())
            {
                case "SrcValue1":
                    XMLAssociationItem.SetAttributeValue("SrcValueText1", attritem.Value);
                    break;

                case "SrcValue2":
                    XMLAssociationItem.SetAttributeValue("SrcValueText2", attritem.Value);
                    break;

                case "DstValue":
                    XMLAssociationItem.SetAttributeValue("DstValueText", attritem.Value);
                    break;

                case "ComboGrpNo":
                    XMLAssociationItem.SetAttributeValue("ComboGrpNo", attritem.Value);
                    break;

                default:
                    XMLAssociationItem.SetAttributeValue(attritem.Name, attritem.Value);
                    break;
            }
        }

        /// <summary>
        /// 關聯參數群整理
        /// </summary>
        /// <param name="AssocParElements"></param>
        /// <param name="paramnumitem"></param>
        /// <param name="XMLParam"></param>
        private void associationPar(IEnumerable<XElement> AssocParElements, string paramnumitem, ref XElement XMLParam)
        {
            // 建立 關聯參數 (AssociationGroup)

            for (var i = 0; i < AssocParElements.Count(); i++)
            {
                //Association整理
                if (!String.IsNullOrEmpty(AssocParElements.ElementAt(i).Attribute("SrcBitNo")?.Value) && AssocParElements.ElementAt(i).Attribute("SrcParamNo").Value + "." + AssocParElements.ElementAt(i).Attribute("SrcBitNo").Value == paramnumitem)
                {
                    // An entry with a non-empty SrcBitNo first matches a dotted id built as
                    // SrcParamNo.SrcBitNo, such as 12.3. Failing that, SrcParamNo alone is
                    // compared, so for a plain id 12 any entry with SrcParamNo 12 matches,
                    // whatever its SrcBitNo. SrcParamNo must exist on every entry or the lookup
                    // throws.
                    AddAssociationParStructure(AssocParElements.ElementAt(i), ref XMLParam);
                }
                else if (AssocParElements.ElementAt(i).Attribute("SrcParamNo").Value == paramnumitem)
                {
                    AddAssociationParStructure(AssocParElements.ElementAt(i), ref XMLParam);
                }
            }
        }

        /// <summary>
        /// 增加關聯屬性結構
        /// </summary>
        /// <param name="assocparitem"></param>
        /// <param name="xMLParam"></param>
        /// <returns></returns>
        private bool AddAssociationParStructure(XElement assocparitem, ref XElement xMLParam)
        {
            // Returns false and adds nothing when either element is null; otherwise it appends one
            // AssociationGroup to xMLParam and returns true.
            bool success = true;
            if (assocparitem != null && xMLParam != null)
            {
                // DstParamNo must be present. A missing attribute throws, and the exception
                // reaches the calling method's catch.
                string DstParamNo = assocparitem.Attribute("DstParamNo").Value;
                List<int> DstBitParNoNum = new List<int>();

                //<AssocPar>
                // 建立 關聯參數元件一個群
                XElement associationGroup = new XElement("AssociationGroup");

                // DstParamNo uses the same '|'-separated inclusive ranges as ParamNo, so '5-7|9'
                // gives destinations 5, 6, 7 and 9. An empty value still yields an
                // AssociationGroup, just with no items; a non-numeric bound throws.
                if (DstParamNo != "")//就算格式不對還是要生出來
                {
                    string[] DstParaNoLt = DstParamNo.Split('|');
                    for (int z = 0; z < DstParaNoLt.Count(); z++)
                    {
                        int strpara = Convert.ToInt32(DstParaNoLt[z].Split('-').FirstOrDefault());
                        int endpara = Convert.ToInt32(DstParaNoLt[z].Split('-').LastOrDefault());
                        for (int j = strpara; j <= endpara; j++)
                        {
                            DstBitParNoNum.Add(j);
                        }
                    }
                }
                // Each destination number gets its own AssociationItem, and all items share the
                // entry's DstBitNo and DstGroupNo.
                foreach (int item in DstBitParNoNum)
                {
                    // 建立 關聯參數 associationItem 並寫入 DstBitNo、DstParamNo、DstGroupNo 3個 attribute
                    XElement associationItem = new XElement("AssociationItem");
                    associationItem.SetAttributeValue("DstBitNo", assocparitem?.Attribute("DstBitNo")?.Value);
                    associationItem.SetAttributeValue("DstParamNo", item);
                    associationItem.SetAttributeValue("DstGroupNo", assocparitem?.Attribute("DstGroupNo")?.Value);

                    associationGroup.Add(associationItem);//在同一群
                }

                //<AssocPar> 下的所有 Attribute，把所有associationItem 對應 DDF中的 名稱
                foreach (XAttribute item in assocparitem.Attributes())
                {
                    // These three attributes are skipped because they already live on the
                    // AssociationItem children. Everything else goes on the group, renamed by
                    // changeAssocParXAttrName.
                    if (item.Name != "DstBitNo" && item.Name != "DstParamNo" && item.Name != "DstGroupNo")
                    { this.changeAssocParXAttrName(item, ref associationGroup); }
                }

                xMLParam.Add(associationGroup);
            }
            else
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// 取得DDF檔寄存器表
        /// </summary>
        /// <param name="version">IDC版本號</param>
        /// <param name="registerList">以陣列回傳，Type都為WORD</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetRegisterList(string version, out List<RegisterUnit> registerList)
        {
            // Reads the version-matched register section and returns one RegisterUnit per Device-
            // entry of each DeviceTable; ObjType 2 entries produce two units. An exception leaves
            // the list null and returns ERROR_RC.
            try
            {
                registerList = new List<RegisterUnit>();
                var result = this.GetVersionNodeContent(DDFDefine.REGISTER, version, out XElement XMLRegister);

                // Only children whose element names contain 'Device-' are taken; other children of
                // DeviceTable are ignored.
                IEnumerable<XElement> deviceObj = from XElement el in XMLRegister.Descendants("DeviceTable").Elements()
                                                                  where el.Name.ToString().Contains("Device-")
                                                                  select el;

                foreach (var item in deviceObj)
                {
                    RegisterUnit curRegUnit;
                    string type = item.Attribute("ObjType")?.Value?.Trim();
                    // ObjType 2 entries are split into two units built from the same element. The
                    // BIT unit keeps only coil and discrete-input addresses, and the WORD unit
                    // keeps only input and holding registers. The WORD unit is added first, then
                    // the BIT unit.
                    if (type == "2")//依照type分流
                    {
                        curRegUnit = new RegisterUnit(item);
                        curRegUnit.Type = Type.BIT;
                        // On the BIT unit, only devices X, Y, D and L allow dot notation; the WORD
                        // unit never does.
                        curRegUnit.CanDot = (curRegUnit.DeviceName == "X" || curRegUnit.DeviceName == "Y" || curRegUnit.DeviceName == "D" || curRegUnit.DeviceName == "L") ? true : false;

                        // Coil Register
                        var CoilRegs = new List<RegisterUnit.AddressInfo>();
                        foreach (var reg in curRegUnit.AddressInfoList)
                        {
                            if (reg.DataModel.AccessCode == (int)AccessCode.COILS || reg.DataModel.AccessCode == AccessCode.DISCRETEINPUTS)
                                CoilRegs.Add(reg);
                        }
                        curRegUnit.AddressInfoList = CoilRegs;

                        // holdReg Register
                        var holdReg = new RegisterUnit(item);
                        holdReg.Type = Type.WORD;
                        holdReg.CanDot = false;
                        var holdRegs = new List<RegisterUnit.AddressInfo>();
                        foreach (var reg in holdReg.AddressInfoList)
                        {
                            if (reg.DataModel.AccessCode == AccessCode.INPUTREGISTERS || reg.DataModel.AccessCode == AccessCode.HOLDINGREGISTERS)
                                holdRegs.Add(reg);
                        }
                        holdReg.AddressInfoList = holdRegs;

                        registerList.Add(holdReg);
                    }
                    else
                    { //int
                        // Other object types are added as constructed, with no filtering of their
                        // addresses.
                        curRegUnit = new RegisterUnit(item);
                    }

                    registerList.Add(curRegUnit);
                }

                // A negative section-lookup code is passed through even when units were built.
                return result >= 0 ? SUCCESS_RC : result;
            }
            catch (Exception ex)
            {
                registerList = null;

                return ERROR_RC;
            }
        }
    }
}
