/*
 * Turns ladder-diagram XML, given as a whole string or as an XElement tree, into IspConvertData
 * objects and loads them into an LDWorkSheet. IspParser does the parsing and calls back into
 * GetConvertData, which maps each element name and its ExpandoObject of attributes and children to
 * a typed object. XElement input is first prepared in place: missing global-ID attributes are
 * added, macro in/out wrappers are renamed by where they sit next to blocks, and each ldNetwork is
 * serialized and parsed on its own. Each parsed flat list then goes through fixed steps: out-link
 * flags are set, preceding items are folded into function-block and macro branch objects, and the
 * remaining items move into the NetWorkData before them, so only networks stay at the top level.
 * Bookmarked networks add their localId plus one to the sheet's bookmark list.
 */
using System.Xml;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Linq;
using System.Collections;
using System.Dynamic;
using System.Collections.Generic;
using System;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.IspProject;
namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class LadderCodeReader : CodeReaderBase
    {
        /// <summary>
        /// Attaches GetConvertData to the parser's callback so each element the parser reads is
        /// built into a typed object by this class; with IspParser null, no handler is attached.
        /// </summary>
        public LadderCodeReader()
        {
            if (IspParser != null)
                IspParser.GetConvertData += GetConvertData;
        }
        /// <summary>
        /// The order matters: the replace check runs first so any clear happens before new data is
        /// saved, IDs are added next so the serialized elements carry them, and parsing comes last.
        /// </summary>
        public override void ReadLadderWorkSheet(object codeElement, LDWorkSheet ladderWorkSheet)
        {
            // For string input both casts yield null, so the replace check and the ID step do
            // nothing and only parsing has an effect.
            ReplaceInitial(codeElement as XElement, ref ladderWorkSheet);
            // Works in place on the XElement, so the attributes it adds are part of the markup
            // that ParserXmlData later serializes.
            CheckAndAppendGlobalID(PLCopenXMLTag.KeyObjNames, codeElement as XElement);
            ParserXmlData(codeElement, ladderWorkSheet);
        }
        /// <summary>
        /// 遞迴取得指定的物件的字典項key_value
        /// </summary>
        /// <param name="objNames"></param>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        private bool CheckAndAppendGlobalID(Dictionary<string, string> objNames, XElement xdoc)
        {
            // Walks the children of xdoc downward, never xdoc itself; a child whose full name
            // (XName.ToString, which puts any namespace in braces in front) is a key of objNames,
            // and which lacks the attribute named by that key's value, gets that attribute set to
            // a new Guid. Returns true when any element in the subtree gained one. Example: a map
            // entry "contact" to "globalId" gives each contact without globalId a fresh Guid,
            // while contacts that already have one keep it.
            Boolean rtValue = false;
            string currElemName = string.Empty;
            if (xdoc == null)
                return rtValue;

            List<XElement> subs = xdoc.Elements().Select(el => el).ToList();

            foreach (var element in subs)
            {
                currElemName = element.Name.ToString();
                if (objNames.ContainsKey(currElemName))
                {
                    IEnumerable<XAttribute> attr = element.Attributes();
                    if (element.Attribute(objNames[currElemName]) == null)
                    {
                        element.Add(new XAttribute(objNames[currElemName], Guid.NewGuid()));
                        rtValue |= true;
                    }
                }
                rtValue |= CheckAndAppendGlobalID(objNames, element);
            }
            return rtValue;
        }
        private void ReplaceInitial(XElement codeElement, ref LDWorkSheet ladderWorkSheet)
        {
            // Runs only for an element with at least one attribute; First() throws
            // InvalidOperationException when no body element exists at or below it, or when body
            // has no child element.
            if (codeElement != null && codeElement.HasAttributes)
            {
                var body = codeElement.DescendantsAndSelf("body").First();
                var IsReplace = body.Elements().First().Attribute("IsReplace");
                // The flag must be the exact lowercase string "true"; any other value, or no
                // attribute, leaves the existing worksheet data uncleared.
                if (IsReplace != null && IsReplace.Value == "true")
                {
                    ladderWorkSheet.ProgrammingDataLoader.ClearLDWorkSheetData();
                }
            }
        }
        /// <summary>
        /// Each parsed batch goes through ConvertPostProcess, which is what saves it to the
        /// worksheet; a string is parsed as one batch, while an XElement gives one batch per
        /// ldNetwork.
        /// </summary>
        void ParserXmlData(dynamic programmingXml, LDWorkSheet ladderWorkSheet)
        {
            List<IspConvertData> convertDataList = null;

            if (programmingXml is string)
            {
                convertDataList = IspParser.GetGraphicDataFromISPXml(programmingXml);
                foreach (IspConvertData convertData in convertDataList)
                {
                    // The bookmark key is the network's LocalID plus one, as a string; LocalID 4
                    // becomes "5", and a key already in the list is not added again.
                    if (convertData is NetWorkData && (convertData as NetWorkData).BookMark)
                    {
                        if (!ladderWorkSheet.ProgrammingDataLoader.BookmarkList.Contains((convertData.LocalID + 1).ToString()))
                            ladderWorkSheet.ProgrammingDataLoader.BookmarkList.Add((convertData.LocalID + 1).ToString());
                    }
                }
                // The whole string is post-processed as one list, so every network in it is saved
                // in a single call.
                ConvertPostProcess(convertDataList, ladderWorkSheet);
            }
            if (programmingXml != null && programmingXml is XElement)
            {
                // DescendantsAndSelf includes the element itself, so a single ldNetwork works as
                // well as a larger tree; ConvertPostProcess, and its saves, run once per network.
                foreach (XElement child in (programmingXml as XElement).DescendantsAndSelf("ldNetwork"))
                {
                    XElement root = new XElement("Root");
                    //macro 不固定accepted值，因此改成多判斷式
                    macroBlockChecker(child);
                    // An element that already has a parent is copied when added to another parent
                    // in LINQ to XML, so root holds a copy and child stays in the source tree.
                    root.Add(child);
                    // ReadInnerXml on the Root wrapper returns the markup of the one network
                    // element, its own start and end tags included.
                    XmlReader reader = root.CreateReader();
                    reader.MoveToContent();
                    string result = reader.ReadInnerXml();
                    if (child.Attribute("bookmark")?.Value == "true")
                    {
                        // Same localId plus one rule as the string path, read from the localId
                        // attribute; int.Parse throws when a bookmarked network has no localId.
                        if (!ladderWorkSheet.ProgrammingDataLoader.BookmarkList.Contains((int.Parse(child.Attribute("localId")?.Value) + 1).ToString()))
                            ladderWorkSheet.ProgrammingDataLoader.BookmarkList.Add((int.Parse(child.Attribute("localId")?.Value) + 1).ToString());
                    }
                    if (result != "")
                    {
                        // Literal body tags are stripped before parsing; see filterRedundantInfo.
                        convertDataList = IspParser.GetGraphicDataFromISPXml(filterRedundantInfo(result));

                        // An empty parse result skips post-processing, so nothing is saved for
                        // that network.
                        if (convertDataList.Count > 0)
                            ConvertPostProcess(convertDataList, ladderWorkSheet);

                    }
                }
            }
            // Only the last batch's list is still referenced here; clearing it leaves the saved
            // data alone because the loader received separate arrays made by ToArray.
            if (convertDataList != null)
            {
                convertDataList.Clear();
                convertDataList = null;
            }
        }
        /// <summary>
        /// 依前後順序修正marco元件兩側inVariablesMarco與outVariablesMarco的名稱
        /// </summary>
        /// <param name="child"></param>
        void macroBlockChecker(XElement child)
        {
            // Looks at the direct children of the network's OutLink child in document order, each
            // paired with the one before it. Example: block followed by inVariablesMarco becomes
            // block, outVariablesMarco; outVariablesMarco followed by block becomes
            // inVariablesMarco, block.
            var list = child.Elements(PLCopenXMLTag.OutLink).Elements().ToList();
            // perv keeps the element from the snapshot list, not the renamed element that replaced
            // it in the tree.
            XElement perv = null;
            foreach (var item in list)
            {
                //出現block, 並且前一個是outVariablesMarco, 改成inVariablesMarco 
                if (perv != null && item.Name.LocalName == "block" && perv.Name.LocalName == "outVariablesMarco")
                {
                    // RenameElement puts a new element in place of the old one, so the inner
                    // renames must run on the returned element's descendants.
                    IEnumerable<XElement> eles = RenameElement(perv, "inVariablesMarco").DescendantsAndSelf("outVariable");
                    //底下的outVariable改成inVariable
                    if (eles.Any())
                    {
                        // The query is lazy and re-evaluated by each Any and ElementAt call; each
                        // rename replaces the first match with an inVariable element, so the loop
                        // ends once no outVariable is left, while a foreach would be walking a
                        // tree it keeps changing.
                        while (eles.Any())
                        {
                            RenameElement(eles.ElementAt(0), "inVariable");
                        }
                    }
                }
                //出現inVariablesMarco, 並且前一個是block, 改成outVariablesMarco 
                else if (perv != null && perv.Name.LocalName == "block" && item.Name.LocalName == "inVariablesMarco")
                {
                    IEnumerable<XElement> eless = RenameElement(item, "outVariablesMarco").DescendantsAndSelf("inVariable");
                    //底下的inVariable改成outVariable
                    if (eless.Any())
                    {
                        while (eless.Any())
                        {
                            RenameElement(eless.ElementAt(0), "outVariable");
                        }
                    }
                }
                perv = item;
            }
    }

        /// <summary>
        /// Builds an element with the new name, copies each attribute, adds e's child elements
        /// (copied, since they still have a parent) and puts the new element in e's place; text
        /// directly inside e is not carried over. e must have a parent, or ReplaceWith throws
        /// InvalidOperationException.
        /// </summary>
        private XElement RenameElement(XElement e, string newName)
        {
            XElement newElement = new XElement(newName);
            if (e.HasAttributes)
            {
                foreach (XAttribute att in e.Attributes())
                {
                    newElement.Add(new XAttribute(att));
                }
            }
            newElement.Add(e.Elements());
            e.ReplaceWith(newElement);
            return newElement;
        }

        /// <summary>
        /// Removes only the exact tags "&lt;body&gt;" and "&lt;/body&gt;", and only when both are
        /// present; a body tag with attributes or written as "&lt;body/&gt;" stays. Example:
        /// "&lt;ldNetwork&gt;&lt;body&gt;&lt;contact/&gt;&lt;/body&gt;&lt;/ldNetwork&gt;" becomes
        /// "&lt;ldNetwork&gt;&lt;contact/&gt;&lt;/ldNetwork&gt;".
        /// </summary>
        string filterRedundantInfo(string xml)
        {
            if (xml.Contains("<body>") && xml.Contains("</body>"))
            {
                return xml.Replace("<body>", "").Replace("</body>", "");
            }
            return xml;
        }
        /// <summary>
        /// The steps run in a fixed order: IsOutLink is set on the flat list, a flat snapshot is
        /// saved, function blocks and then macros fold their preceding items into themselves, every
        /// remaining item moves under its network, and the network list is saved. Network grouping
        /// has to come last because it removes every non-network object from the top level.
        /// </summary>
        void ConvertPostProcess(List<IspConvertData> convertDataList, LDWorkSheet ladderWorkSheet, dynamic currNetwork = null, dynamic parentBlock = null, dynamic currBlock = null)
        {
            //將含有線性訊息的objects  set property:IsOutLink
            SetOutLinkState(convertDataList);

            // ToArray gives the loader its own array, so the later in-place edits of
            // convertDataList do not change it, though both still refer to the same objects.
            ladderWorkSheet.ProgrammingDataLoader.SaveConvertTempData(convertDataList.ToArray());
            //先將function block的物件 integrate 到 function block物件
            IntegrateDataToFunctionBlock(convertDataList);
            //再將macro的物件 integrate 到 macro物件
            IntegrateDataToMarco(convertDataList);
            //再將所有物件 integrate 到 各自的 network物件 
            IntegrateDataToNetwork(convertDataList);
            ladderWorkSheet.ProgrammingDataLoader.SaveConvertData(convertDataList.ToArray());
        }

        /// <summary>
        /// Parses without a worksheet or bookmarks; for an XElement it takes each direct child
        /// rather than ldNetwork descendants, and skips macro renaming and body-tag stripping. Each
        /// child overwrites convertDataList, so only the last child with non-empty markup is
        /// returned, and null input returns null.
        /// </summary>
        public List<IspConvertData> GetParserXmlData(dynamic programmingXml)
        {
            List<IspConvertData> convertDataList = null;

            if (programmingXml is string)
            {
                convertDataList = IspParser.GetGraphicDataFromISPXml(programmingXml);
                ConvertPostProcess(convertDataList);
            }
            if (programmingXml != null && programmingXml is XElement)
            {
                IEnumerable list1 = programmingXml.Elements();
                foreach (var child in list1)
                {
                    XElement root = new XElement("Root");
                    root.Add(child);
                    XmlReader reader = root.CreateReader();
                    reader.MoveToContent();
                    string result = reader.ReadInnerXml();
                    if ((result) != "")
                    {
                        convertDataList = IspParser.GetGraphicDataFromISPXml(result);
                        ConvertPostProcess(convertDataList);
                    }
                }
            }
            return convertDataList;
        }
        /// <summary>
        /// Runs only the function-block and macro folding, so networks and their contents stay side
        /// by side at the top level and IsOutLink is not set. XElement input follows the same
        /// last-child-wins rule as GetParserXmlData.
        /// </summary>
        public List<IspConvertData> GetParserSingleXmlData(dynamic programmingXml)
        {
            List<IspConvertData> convertDataList = null;

            if (programmingXml is string)
            {
                convertDataList = IspParser.GetGraphicDataFromISPXml(programmingXml);
                IntegrateDataToFunctionBlock(convertDataList);
                IntegrateDataToMarco(convertDataList);
            }
            if (programmingXml != null && programmingXml is XElement)
            {

                IEnumerable list1 = programmingXml.Elements();
                foreach (var child in list1)
                {
                    XElement root = new XElement("Root");
                    root.Add(child);
                    XmlReader reader = root.CreateReader();
                    reader.MoveToContent();
                    string result = reader.ReadInnerXml();
                    if ((result) != "")
                    {
                        convertDataList = IspParser.GetGraphicDataFromISPXml(result);
                        IntegrateDataToFunctionBlock(convertDataList);
                        IntegrateDataToMarco(convertDataList);
                    }
                }
            }
            return convertDataList;
        }

        /// <summary>
        /// Same steps as the worksheet overload without the two saves, so results live only in the
        /// passed list.
        /// </summary>
        void ConvertPostProcess(List<IspConvertData> convertDataList)
        {
            //將含有線性訊息的objects  set property:IsOutLink
            SetOutLinkState(convertDataList);


            //先將function block的物件 integrate 到 function block物件
            IntegrateDataToFunctionBlock(convertDataList);
            //再將macro的物件 integrate 到 macro物件
            IntegrateDataToMarco(convertDataList);
            //再將所有物件 integrate 到 各自的 network物件 
            IntegrateDataToNetwork(convertDataList);
        }

        /// <summary>
        /// 將資料按照網路區域整理分區、將橫線、豎線部分也整理分區至网络階段
        /// </summary>
        /// <param name="sourceData"></param>
        void IntegrateDataToNetwork(List<IspConvertData> sourceData)
        {
            // 1. shift linedata(horizontal line/vertical line) to NetworkData
            int index = 0;
            List<IspConvertData> datalist = new List<IspConvertData>();
            // Walks backward, inserting each non-network item at the front of datalist so it keeps
            // its order; a NetWorkData receives everything gathered since the next network.
            // Example: [N1, a, b, N2, c] gives N2 the items [c] and N1 the items [a, b]; items
            // before the first network are gathered but never handed to any network.
            for (int i = sourceData.Count - 1; i >= 0; i--)
            {
                if (sourceData[i] is NetWorkData)
                {
                    if (datalist.Count > 0)
                        (sourceData[i] as NetWorkData).List.AddRange(datalist.ToArray());
                    datalist = new List<IspConvertData>();
                }
                else
                {
                    datalist.Insert(0, sourceData[i]);
                }
            }

            // 2. remove all data which not networkdata obj
            while (index < sourceData.Count)
            {
                // Advances only past networks and removes everything else in place, so the example
                // list becomes [N1, N2].
                if (sourceData[index] is NetWorkData)
                {
                    index++;
                }
                else
                    sourceData.RemoveAt(index);
            }
        }

        /// <summary>
        /// Each BranchData whose Type is "fb" takes the three items just before it as its single
        /// column, and two verticalLine spacers then follow it.
        /// </summary>
        void IntegrateDataToFunctionBlock(List<IspConvertData> sourceData)
        {
            for (int i = 0; i < sourceData.Count; i++)
            {
                IspConvertData element = sourceData.ElementAt(i);
                if (element is BranchData)
                {
                    if (element.Type == "fb")
                    {
                        int spanCount = 3;
                        List<IspConvertData> functionBlockData = new List<IspConvertData>();
                        // Example: [N, A, B, C, FB] with FB at 4 gives tmpIndex 1; A, B and C go
                        // into DataArray rows 0 to 2, FB moves to index 1 and the list ends as [N,
                        // FB, V, V]. GetRange throws ArgumentOutOfRangeException when fewer than
                        // three items come before the fb entry.
                        int tmpIndex = sourceData.IndexOf(element) - spanCount;
                        functionBlockData.AddRange(sourceData.GetRange(tmpIndex, spanCount).ToArray());
                        sourceData.RemoveRange(tmpIndex, spanCount);
                        string type = "";
                        for (int j = 0; j < spanCount; j++)
                        {
                            (element as BranchData).DataArray[j, 0] = functionBlockData[j];
                            // The two spacers get Type "Block" when any of the three items is a
                            // Block, and an empty Type otherwise.
                            if (functionBlockData[j] is Block)
                            {
                                type = "Block";
                                string tmp = functionBlockData[j].GlobalID;
                            }
                        }
                        // Resumes at the fb entry's new index; after the inserts i points at the
                        // last spacer, so the loop's i++ moves to the item that followed the fb
                        // entry.
                        i = tmpIndex;
                        for (int j = 0; j < spanCount - 1; j++)
                        {
                            sourceData.Insert(i + 1, new SpaceData() { Name = "verticalLine", Type = type });
                            i++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pads the list so each InVariablesMacro is followed by a Block and each Block by an
        /// OutVariablesMacro, inserting a placeholder Block named "???" or an empty
        /// OutVariablesMacro. Inserted items are visited next, so [InM, X] becomes [InM, Block
        /// "???", OutM, X].
        /// </summary>
        void PreCheckFBStruct(List<IspConvertData> sourceData)
        {
            for (int i = 0; i < sourceData.Count; i++)
            {
                IspConvertData element = sourceData.ElementAt(i);
                if (element is InVariablesMacro)
                {
                    if (sourceData.Count > i && !(sourceData.ElementAt(i + 1) is Block))
                        sourceData.Insert(i + 1, new Block() { Name = "???", TypeName = string.Empty });
                }
                if (element is Block)
                {
                    if (sourceData.Count > i && !(sourceData.ElementAt(i + 1) is OutVariablesMacro))
                        sourceData.Insert(i + 1, new OutVariablesMacro());
                }
            }
        }



        /// <summary>
        /// Gives every in or out variable of the macro the same GlobalID; data of any other kind is
        /// left unchanged.
        /// </summary>
        void SetBranchGuid(ref IspConvertData sourcedata, string BlockGuid)
        {
            if (sourcedata is InVariablesMacro)
            {
                foreach (InVariable item in (sourcedata as InVariablesMacro).GetInVariable())
                {
                    item.GlobalID = BlockGuid;
                }
            }
            else if (sourcedata is OutVariablesMacro)
            {
                foreach (OutVariable item in (sourcedata as OutVariablesMacro).GetOutVariable())
                {
                    item.GlobalID = BlockGuid;
                }
            }
        }

        /// <summary>
        /// 將marco的所有物件 包在 macro物件下
        /// </summary>
        /// <param name="sourceData"></param>
        void IntegrateDataToMarco(List<IspConvertData> sourceData)
        {
            for (int i = 0; i < sourceData.Count; i++)
            {
                IspConvertData element = sourceData.ElementAt(i);
                // Runs after the fb step, so a folded fb entry and its spacers count as ordinary
                // items and can be taken into an enclosing macro.
                if (element is BranchData)
                {
                    //整理發現有線性的物件
                    if (element.Type != "fb")
                    {
                        //設定要包起來的item count
                        int spanCount = (element as BranchData).RowCount * (element as BranchData).ColumnCount;
                        List<IspConvertData> branchData = new List<IspConvertData>();

                        //從intellidata中移除item
                        int tmpIndex = sourceData.IndexOf(element) - spanCount;
                        branchData.AddRange(sourceData.GetRange(tmpIndex, spanCount).ToArray());
                        sourceData.RemoveRange(tmpIndex, spanCount);

                        //將包起來的items 代入到element裡
                        for (int j = 0; j < (element as BranchData).RowCount; j++)
                        {
                            for (int k = 0; k < (element as BranchData).ColumnCount; k++)
                            {
                                (element as BranchData).DataArray[j, k] = branchData[j * (element as BranchData).ColumnCount + k];
                            }
                        }
                        // Same resume rule as the fb step: after the ColumnCount − 1 inserts, i
                        // points at the last spacer.
                        i = tmpIndex;
                        for (int j = 0; j < (element as BranchData).ColumnCount - 1; j++)
                        {
                            sourceData.Insert(i + 1, new SpaceData() { Name = "verticalLine" });
                            i++;
                        }
                    }
                }
            }

            // Row counts are taken only after all folding, so nested branches already hold their
            // items.
            SetBranchDataRowCountProperty(sourceData);
        }

        /// <summary>
        /// From the first LinkData on, that item and every later one get IsOutLink true, and
        /// earlier items get false; [a, L, b] gives false, true, true. The flag never resets
        /// between networks in the same list.
        /// </summary>
        void SetOutLinkState(List<IspConvertData> sourceData)
        {
            bool OutLinkState = false;
            foreach (var item in sourceData)
            {
                if (item is LinkData)
                {
                    OutLinkState = true;
                }
                item.IsOutLink = OutLinkState;
            }
        }

        /// <summary>
        /// Only top-level BranchData with Type "normal" start a count; nested branches of any Type
        /// are reached through recursion.
        /// </summary>
        void SetBranchDataRowCountProperty(List<IspConvertData> sourceData)
        {
            foreach (var item in sourceData)
            {
                if (item is BranchData)
                {
                    if (item.Type == "normal")
                    {
                        SetBranchDataProperty(item as BranchData);
                    }
                }
            }
        }
        /// <summary>
        /// Every cell that is not SpaceData adds one to its row's RowDataCount, a nested BranchData
        /// counting as one cell before its own rows are counted, and a null cell counts too. Counts
        /// add to what RowDataCount already holds; a row [Contact, SpaceData, Coil] adds 2.
        /// </summary>
        void SetBranchDataProperty(BranchData data)
        {
            var dataArray = data.DataArray;
            for (int rowIndex = 0; rowIndex < dataArray.GetLength(0); rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < dataArray.GetLength(1); columnIndex++)
                {
                    if (!(dataArray[rowIndex, columnIndex] is SpaceData))
                    {
                        data.RowDataCount[rowIndex]++;
                    }
                    if (dataArray[rowIndex, columnIndex] is BranchData)
                    {
                        SetBranchDataProperty(dataArray[rowIndex, columnIndex] as BranchData);
                    }
                }
            }
        }

        /// <summary>
        /// 將XML 做讀取與初步資料做分類，這次的修改方式為按  string → ExpandoObject (C# 4.0 New Dynamic)→  IspConvertData(object)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public IspConvertData GetConvertData(string str, ExpandoObject source, Block block = null)
        {
            // Parser callback: str is the element name and source holds its attributes and child
            // data by key; the result goes into the parser's flat list. Any exception, such as a
            // required key missing or a Parse call failing, returns null, and an unknown name
            // returns NoDefinedData.
            string tmpGuid = string.Empty;
            try
            {
                switch (str)
                {
                    case "ldNetwork":
                    case "leftPowerRail":
                        bool isFoldIn = false;
                        string label = "";
                        string labelId = string.Empty;
                        string comment = "";
                        string commentId = string.Empty;
                        string title = string.Empty;
                        bool isShowComment = false;
                        // y stays -1 when "Y" is absent, but an unparsable value gives 0, because
                        // TryParse sets its out argument to zero on failure.
                        double y = -1;
                        bool bookmark = false;

                        // Label, comment and their IDs are read only when the source has an
                        // "ldNetwork" entry; the "labelid" and "commentid" keys make
                        // GetSubItemValue return the global ID of the label or comment entry, not
                        // its text.
                        if ((source as IDictionary<string, object>).ContainsKey("ldNetwork"))
                        {
                            label = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, PLCopenXMLTag.Label);
                            labelId = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, "labelid");
                            comment = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, PLCopenXMLTag.Comment);
                            commentId = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, "commentid");
                        }

                        // bool.Parse accepts "true" or "false" in any letter case and throws on
                        // anything else, which ends the call with null.
                        if ((source as IDictionary<string, object>).ContainsKey("isFoldingIn"))
                        {
                            isFoldIn = bool.Parse((source as IDictionary<string, object>)["isFoldingIn"] as string);
                        }
                        if ((source as IDictionary<string, object>).ContainsKey("title"))
                        {
                            title = (source as IDictionary<string, object>)["title"] as string;
                        }
                        if ((source as IDictionary<string, object>).ContainsKey("IsShowComment"))
                        {
                            isShowComment = bool.Parse((source as IDictionary<string, object>)["IsShowComment"] as string);
                        }
                        if ((source as IDictionary<string, object>).ContainsKey("bookmark"))
                        {
                            bookmark = bool.Parse((source as IDictionary<string, object>)["bookmark"] as string);
                        }
                        if ((source as IDictionary<string, object>).ContainsKey("Y"))
                        {
                            double.TryParse((source as IDictionary<string, object>)["Y"] as string, out y);
                        }
                        tmpGuid = string.Empty;
                        // A missing globalId gets a fresh Guid, so the same XML read twice gives
                        // such objects different IDs.
                        if ((source as IDictionary<string, object>).ContainsKey("globalId"))
                        {
                            tmpGuid = (source as IDictionary<string, object>)["globalId"] as string;
                        }
                        else
                        {
                            tmpGuid = Convert.ToString(Guid.NewGuid());
                        }
                        // "active" is read without a check, so a network element without it yields
                        // null.
                        return new NetWorkData { Name = str, Y = y, IsFoldingIn = isFoldIn, Label = label, LabelId = labelId, Title = title, Active = bool.Parse((source as IDictionary<string, object>)["active"] as string), IsShowComment = isShowComment, Comment = comment, CommentId = commentId, BookMark = bookmark, GlobalID = tmpGuid };

                    case "marco":
                        string rowCount = string.Empty;
                        string type = string.Empty;
                        bool  isSpacialCase  = false;

                        if ((source as IDictionary<string, object>).ContainsKey("type"))
                        {
                            type = (source as IDictionary<string, object>)["type"] as string;
                        }
                        if ((source as IDictionary<string, object>).ContainsKey("rowCount"))
                        {
                            rowCount = (source as IDictionary<string, object>)["rowCount"] as string;
                        }
                        else
                        {
                            isSpacialCase = true;
                        }

                        // With Type "fb" and a block passed in, the macro's global ID becomes that
                        // block's NameId.
                        if (type == "fb" && block != null)
                        {
                            if ((source as IDictionary<string, object>).ContainsKey(PLCopenXMLTag.GlobalID))
                                block.NameId = (source as IDictionary<string, object>)[PLCopenXMLTag.GlobalID] as string;
                        }

                        // For "normal" and "mps" the rowCount attribute sets ColumnCount and
                        // columnCount sets RowCount: rowCount "3" with columnCount "2" gives 2
                        // rows of 3, so six preceding items are folded in. Without rowCount the
                        // size is fixed at 3 rows by 9 columns, 27 items. Any other Type, "fb"
                        // included, gets 3 rows by 1 column, matching the three items the fb step
                        // takes. A missing "type" ends in null, since each return reads it
                        // directly.
                        if (type == "normal" | type == "mps")
                        {
                            if (!isSpacialCase)
                                return new BranchData { Name = str, Type = (source as IDictionary<string, object>)["type"] as string, ColumnCount = int.Parse((source as IDictionary<string, object>)["rowCount"] as string), RowCount = int.Parse((source as IDictionary<string, object>)["columnCount"] as string) };
                            else
                                return new BranchData { isSpacialCase = true, Name = str, Type = (source as IDictionary<string, object>)["type"] as string, ColumnCount = 9, RowCount = 3 }; //case廣義的block

                        }
                        else
                            return new BranchData { Name = str, Type = (source as IDictionary<string, object>)["type"] as string, ColumnCount = 1, RowCount = 3, }; //case廣義的block


                    case "verticalLine":
                    case "emptyObject":
                        return new SpaceData() { Name = str };

                    // localId, negated and edge are read without checks, so a contact missing any
                    // of them yields null; Convert.ToBoolean gives false for a null value and
                    // reads "true" or "false" in any case.
                    case "contact": //輸入的開關
                        tmpGuid = string.Empty;
                        if ((source as IDictionary<string, object>).ContainsKey("globalId"))
                        {
                            tmpGuid = (source as IDictionary<string, object>)["globalId"] as string;
                        }
                        else
                        {
                            tmpGuid = Convert.ToString(Guid.NewGuid());
                        }
                        ContactData contactData = new ContactData();
                        contactData.Name = str;
                        contactData.LocalID = int.Parse((source as IDictionary<string, object>)["localId"] as string);
                        // Holds every refLocalId under connectionPointIn, or the single one under
                        // a connection entry; see GetRefLocalId.
                        contactData.ConnectionPointIn = GetRefLocalId((source as IDictionary<string, object>)[str] as ICollection<object>, new string[2] { "connectionPointIn", "connection" }, "refLocalId");
                        contactData.Variable = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, "variable");
                        contactData.Negated = Convert.ToBoolean((source as IDictionary<string, object>)["negated"]);
                        contactData.Edge = (source as IDictionary<string, object>)["edge"] as string;
                        contactData.GlobalID = tmpGuid;
                        contactData.ConvertedStatus = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedStatus");
                        contactData.LastValue = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "lastValue");
                        contactData.ConvertedErrorCode = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedErrorCode");
                        contactData.ConvertedRefColumnMsg = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedRefColumnMsg");
                        contactData.ConvertedUnSupportedAPIName = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedUnSupportedAPIName");
                        return contactData;
                    // As for contacts, but storage replaces negated and edge as the required keys.
                    case "coil":    //輸出的開關
                        tmpGuid = string.Empty;
                        if ((source as IDictionary<string, object>).ContainsKey("globalId"))
                        {
                            tmpGuid = (source as IDictionary<string, object>)["globalId"] as string;
                        }
                        else
                        {
                            tmpGuid = Convert.ToString(Guid.NewGuid());
                        }
                        CoilData coilData = new CoilData();
                        coilData.Name = str;
                        coilData.LocalID = int.Parse((source as IDictionary<string, object>)["localId"] as string);
                        coilData.ConnectionPointIn = GetRefLocalId((source as IDictionary<string, object>)[str] as ICollection<object>, new string[2] { "connectionPointIn", "connection" }, "refLocalId");
                        coilData.Variable = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, "variable");
                        coilData.Storage = (source as IDictionary<string, object>)["storage"] as string;
                        coilData.GlobalID = tmpGuid;
                        coilData.ConvertedStatus = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedStatus");
                        coilData.LastValue = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "lastValue");
                        coilData.ConvertedErrorCode = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedErrorCode");
                        coilData.ConvertedRefColumnMsg = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedRefColumnMsg");
                        coilData.ConvertedUnSupportedAPIName = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedUnSupportedAPIName");
                        return coilData;
                    case "regionLogicCommand":
                        string variable = "";
                        tmpGuid = string.Empty;
                        if ((source as IDictionary<string, object>).ContainsKey("globalId"))
                        {
                            tmpGuid = (source as IDictionary<string, object>)["globalId"] as string;
                        }
                        else
                        {
                            tmpGuid = Convert.ToString(Guid.NewGuid());
                        }
                        // variable stays empty when the element has no child collection;
                        // regionLogicCommandType must be present.
                        if ((source as IDictionary<string, object>).ContainsKey(str))
                        {
                            variable = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, "variable");
                        }
                        return new RegionLogicCommandData() { Name = str, RegionLogicCommandType = (source as IDictionary<string, object>)["regionLogicCommandType"] as string, Variable = variable, GlobalID = tmpGuid };


                    case "inVariablesMarco":    //marco將類似function block內的in junction包在一起，暫存

                        InVariablesMacro outIn = new InVariablesMacro() { Name = str };
                        // With a child collection under the element's own name, each entry adds
                        // one in-variable; otherwise the single "inVariable" entry is used and
                        // must exist.
                        if ((source as IDictionary<string, object>).ContainsKey(str))
                        {
                            ICollection inVariablesMarco = (source as IDictionary<string, object>)[str] as ICollection;
                            if (inVariablesMarco != null)
                            {
                                foreach (object inVariables in inVariablesMarco)
                                {
                                    outIn.AddInVariable(inVariables as ExpandoObject);
                                }
                            }
                        }
                        else
                            outIn.AddInVariable((source as IDictionary<string, object>)["inVariable"] as ExpandoObject);

                        return outIn;

                    case "outVariablesMarco":   //marco將類似function block內的out junction包在一起，暫存
                        OutVariablesMacro outOut = new OutVariablesMacro() { Name = str };
                        // Mirrors the in-variable case: one out-variable per child entry, or the
                        // single "outVariable" entry, which must exist.
                        if ((source as IDictionary<string, object>).ContainsKey(str))
                        {
                            ICollection outVariablesMarco = (source as IDictionary<string, object>)[str] as ICollection;
                            if (outVariablesMarco != null)
                            {
                                foreach (object outVariables in outVariablesMarco)
                                {
                                    outOut.AddOutVariable(outVariables as ExpandoObject);
                                }
                            }
                        }
                        else
                            outOut.AddOutVariable((source as IDictionary<string, object>)["outVariable"] as ExpandoObject);

                        return outOut;
                    case "block":
                        tmpGuid = string.Empty;
                        if ((source as IDictionary<string, object>).ContainsKey("globalId"))
                        {
                            tmpGuid = (source as IDictionary<string, object>)["globalId"] as string;
                        }
                        else
                        {
                            tmpGuid = Convert.ToString(Guid.NewGuid());
                        }
                        // Three outcomes: InlineBlockData when a child entry holds the STCode key;
                        // a plain Block with ApiNum when there is a child "block" collection but
                        // no instanceName; otherwise, through the bare braces below, a Block with
                        // instance name, EN/ENO flags and owner.
                        if ((source as IDictionary<string, object>).ContainsKey("block"))
                        {
                            if (GetSubItemKey((source as IDictionary<string, object>)[str] as ICollection<object>, PLCopenXMLTag.STCode) != string.Empty)
                            {
                                return new InlineBlockData() { Name = str, LocalID = int.Parse((source as IDictionary<string, object>)[PLCopenXMLTag.LocalID] as string), TypeName = (source as IDictionary<string, object>)[PLCopenXMLTag.TypeName] as string, STCode = GetSubItemValue((source as IDictionary<string, object>)[str] as ICollection<object>, PLCopenXMLTag.STCode), GlobalID = tmpGuid };
                            }
                            else if (!(source as IDictionary<string, object>).ContainsKey("instanceName"))
                            {
                                string apiNumber = "";
                                // The api number comes from the last child whose Name is "api";
                                // with none, apiNumber stays empty, int.Parse throws and the call
                                // returns null.
                                foreach (object blockItem in (source as IDictionary<string, object>)["block"] as ICollection)
                                {
                                    if ((blockItem as IDictionary<string, object>)["Name"] as string == "api")
                                        apiNumber = (blockItem as IDictionary<string, object>)["number"] as string;
                                }
                                Block blk = new Block() { Name = str, TypeName = (source as IDictionary<string, object>)["typeName"] as string, ApiNum = int.Parse(apiNumber), GlobalID = tmpGuid };
                                blk.ConvertedStatus = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedStatus");
                                blk.LastValue = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "lastValue");
                                blk.ConvertedErrorCode = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedErrorCode");
                                blk.ConvertedRefColumnMsg = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedRefColumnMsg");
                                blk.ConvertedUnSupportedAPIName = UpdateDeviceUtility.GetUpdateDeviceConvertedAttributeValue(source, "convertedUnSupportedAPIName");

                                return blk;
                            }
                        }
                        {
                            string instanceName = "";
                            if ((source as IDictionary<string, object>).ContainsKey("instanceName"))
                                instanceName = (source as IDictionary<string, object>)["instanceName"] as string;

                            // EN and ENO default to true and stay true only for "true" in any
                            // case; "False" or "0" gives false.
                            bool EN = true, ENO = true;
                            if ((source as IDictionary<string, object>).ContainsKey("EN"))
                                EN = ((source as IDictionary<string, object>)["EN"] as string).ToUpper() == "TRUE";
                            if ((source as IDictionary<string, object>).ContainsKey("ENO"))
                                ENO = ((source as IDictionary<string, object>)["ENO"] as string).ToUpper() == "TRUE";

                            string OwnerName = string.Empty;
                            if ((source as IDictionary<string, object>).ContainsKey("ownerName"))
                                OwnerName = (source as IDictionary<string, object>)["ownerName"] as string;

                            // InstanceId reuses the block's GlobalID only when there is an
                            // instance name, and is empty otherwise.
                            return new Block() { Name = str, TypeName = (source as IDictionary<string, object>)["typeName"] as string, InstanceName = instanceName, EN = EN, ENO = ENO, OwnerName = OwnerName, GlobalID = tmpGuid, InstanceId = instanceName != string.Empty ? tmpGuid : string.Empty };
                        }
                    // LinkData is the marker SetOutLinkState looks for.
                    case "outLink":
                        return new LinkData() { Name = str };
                    default:
                        return new NoDefinedData(); //不是其餘type時,避免錯誤,設為NoDefinedData
                }
            }
            catch (Exception ec)
            {
                return null;
            }
        }

        /// <summary>
        /// Used as a presence test: returns key itself when any dictionary in Source has it, else
        /// an empty string.
        /// </summary>
        private string GetSubItemKey(ICollection<object> Source, string key)
        {
            string value = string.Empty;
            for (int i = 0; i < Source.Count; i++)
            {
                foreach (KeyValuePair<string, object> item in Source.ElementAt(i) as IDictionary<string, object>)
                {
                    try
                    {
                        if (item.Key == key)
                        {
                            return (item.Key).ToString();
                        }

                    }
                    catch (Exception e)
                    {

                    }
                }

            }
            return value;
        }
        /// <summary>
        /// Scans the dictionaries in order and returns the first hit as a string, or empty when
        /// none matches. The literal key "comment" meeting a PLCopenXMLTag.Comment entry returns
        /// that entry's nested "content"; "labelid" and "commentid" return the globalID of the
        /// dictionary holding the label or comment, or keep searching when it has none. An error on
        /// one entry is swallowed and the scan goes on.
        /// </summary>
        private string GetSubItemValue(ICollection<object> Source, string key)
        {
            string value = string.Empty;
            for (int i = 0; i < Source.Count; i++)
            {
                foreach (KeyValuePair<string, object> item in Source.ElementAt(i) as IDictionary<string, object>)
                {
                    try
                    {
                        if (key == "comment" && item.Key == PLCopenXMLTag.Comment)
                        {
                            return GetSubItemValue(item.Value as ICollection<object>, "content");
                        }
                        else if ((key == "labelid" && item.Key == PLCopenXMLTag.Label) || (key == "commentid" && item.Key == PLCopenXMLTag.Comment))
                        {
                            var v2 = Source.ElementAt(i) as IDictionary<string, object>;
                            if (v2.ContainsKey(PLCopenXMLTag.GlobalID))
                                return v2[PLCopenXMLTag.GlobalID].ToString();
                        }
                        else if (item.Key == key)
                        {
                            return (item.Value).ToString();
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            return value;
        }
        /// <summary>
        /// A matching "connection" entry yields one refLocalId; any other match must be a
        /// List&lt;object&gt; of dictionaries and yields one per item, so two connections with
        /// refLocalId 3 and 5 give ["3", "5"]. break ends only the current dictionary, so a match
        /// in a later dictionary replaces an earlier one; no match returns null.
        /// </summary>
        private string[] GetRefLocalId(ICollection<object> Source, string[] key, string subKey)
        {
            string[] value = null;
            for (int i = 0; i < Source.Count; i++)
            {
                foreach (KeyValuePair<string, object> item in Source.ElementAt(i) as IDictionary<string, object>)
                {
                    if (key.Contains(item.Key))
                    {
                        if (item.Key == "connection")
                        {
                            value = new string[] { ((IDictionary<string, object>)item.Value)[subKey].ToString() };
                            break;
                        }
                        var items = (item.Value) as List<object>;
                        value = new string[items.Count];
                        for (int c = 0; c < items.Count; c++)
                        {

                            value[c] = ((IDictionary<string, object>)items[c])[subKey].ToString();
                        }
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Always clears the worksheet before parsing; unlike ReadLadderWorkSheet it neither checks
        /// IsReplace nor adds missing global IDs.
        /// </summary>
        public override void ReplaceLadderWorkSheet(object codeElement, LDWorkSheet ladderWorkSheet)
        {
            ladderWorkSheet.ProgrammingDataLoader.ClearLDWorkSheetData();
            ParserXmlData(codeElement, ladderWorkSheet);
        }
    }
}
