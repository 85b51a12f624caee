/*
 * Loads a product description into an XElement tree and serves version-specific views of its
 * sections. The path constructor reads a file whose first line selects a decoding routine, parses
 * the decoded text, and caches the tree per path in a static dictionary. GetVersionNodeContent
 * starts from a section's ORIGINAL_VERSION copy, layers later version entries up to the requested
 * firmware version, and rewrites Name-style attributes for the chosen language. Results go into
 * three static per-language caches, and the XPath helpers route section lookups through this
 * method. Status is reported as short codes, with negatives for failure.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public partial class Parser : IParser, IDisposable
    {
        #region Path

        private static readonly string KEY_DEVICEDATAPATH = "DeviceDataPath";
        private static readonly string REGISTRY_DEVICEDATA_PATH_64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Northwind Controls";
        private static readonly string REGISTRY_DEVICEDATA_PATH_32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Northwind Controls";
        private static readonly string DefaultImgPath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/noimg.png";

        #endregion Path

        #region 狀態碼

        /// <summary>
        /// 成功
        /// </summary>
        private static readonly short SUCCESS_RC = 1;

        /// <summary>
        /// 忙碌
        /// </summary>
        private static readonly short BUSY_RC = -1;

        /// <summary>
        /// 找不到檔案
        /// </summary>
        private static readonly short CANNOTFINDFILE_RC = -2;

        /// <summary>
        /// 載入檔案失敗
        /// </summary>
        private static readonly short LOADERROR_RC = -3;

        /// <summary>
        /// 檔案格式有誤
        /// </summary>
        private static readonly short STRUCTUREERROR_RC = -4;

        /// <summary>
        /// 未找到指定項目
        /// </summary>
        private static readonly short CANNOTFIND_RC = -5;

        /// <summary>
        /// 檔案版本有誤
        /// </summary>
        private static readonly short FILEVERERROR_RC = -6;

        /// <summary>
        /// 取得寄存器信息錯誤
        /// </summary>
        private static readonly short GETREGINFOERROR_RC = -8;

        /// <summary>
        /// 失敗
        /// </summary>
        private static readonly short ERROR_RC = -100;
        #endregion 狀態碼

        //最大字典數量
        public static readonly int MaxDictionaryCount = 200;
        //一次移除的字典數量
        public static readonly int RemoveDictionaryCount = 20;

        /// <summary>
        /// 主要版本檔緩存字典(英文)
        /// </summary>
        private static Dictionary<string, XElement> mainNodeDDFContenByVersion_ENG = new Dictionary<string, XElement>();

        /// <summary>
        /// 主要版本檔緩存字典(繁中)
        /// </summary>
        private static Dictionary<string, XElement> mainNodeDDFContenByVersion_CHT = new Dictionary<string, XElement>();

        /// <summary>
        /// 主要版本檔緩存字典(簡中)
        /// </summary>
        private static Dictionary<string, XElement> mainNodeDDFContenByVersion_CHS = new Dictionary<string, XElement>();

        /// <summary>
        /// 主要DDF檔緩存字典
        /// </summary>
        private static Dictionary<string, XElement> DDFCacheDict = new Dictionary<string, XElement>();
        
        /// <summary>
        /// 依照版本拆解後之元件(由Arrangement產生)
        /// </summary>
        private XElement xmlDDF;

        /// <summary>
        /// Part of every cache key built in FindMatchedContent. Only the path constructor sets it,
        /// so instances made from an XmlDocument use an empty path in their keys.
        /// </summary>
        private string DDFPath = string.Empty; //for cache use

        #region IDisposable Support

        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// 取得port list
        /// </summary>
        /// <param name="version">FW version</param>
        /// <param name="commInfo">CommunicationNode</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>回傳變數值</returns>
        public short GetCommunicationInfo(string version, out CommunicationInfo commInfo, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Reads the communication section through GetNodeContentByXpath and wraps it in
            // CommunicationInfo. A negative lookup code is returned while commInfo still holds
            // what was built; an exception gives a null commInfo and ERROR_RC.
            try
            {
                short returnRc = GetNodeContentByXpath(version, DDFDefine.COMMUNICATION_XPATH, out XElement comm, languageType);
                commInfo = new CommunicationInfo(comm);
                return returnRc >= 0 ? SUCCESS_RC : returnRc;
            }
            catch (Exception ex)
            {
                commInfo = null;
                return ERROR_RC;
            }
        }

        public static CommunicationInfo GetCommunicationInfoByNode(XElement communicationNode)
        {
            try
            {
                // Turns any exception from the CommunicationInfo constructor into a null result.
                return new CommunicationInfo(communicationNode);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 取得產品類別
        /// </summary>
        private string prodClass
        {
            get
            {
                // Read from the first identity element anywhere in the loaded document, not from a
                // version-merged section. The value is null when the document, the element or the
                // attribute is missing.
                return this.xmlDDF?.Descendants(DDFDefine.PRODUCT_IDENTITY)?.FirstOrDefault()?.Attribute(DDFDefine.PRODUCT_CLASS)?.Value;
            }
        }

        /// <summary>
        /// 取得產品型號
        /// </summary>
        private string prodType
        {
            get
            {
                // Uses the same lookup as prodClass, for the product type attribute, which forms
                // part of every cache key.
                return this.xmlDDF?.Descendants(DDFDefine.PRODUCT_IDENTITY)?.FirstOrDefault()?.Attribute(DDFDefine.PRODUCT_TYPE)?.Value;
            }
        }

        public Parser(XmlDocument templateDoc)
        {
            try
            {
                // A load failure is swallowed and leaves xmlDDF null. Later calls then fail inside
                // their own try blocks and return error codes.
                xmlDDF = XElement.Load(new XmlNodeReader(templateDoc));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 讀取DDF檔到Parser物件
        /// </summary>
        /// <param name="path">DDF路徑</param>
        public Parser(string path)
        {
            try
            {
                // Parsed trees are cached per path across all instances, so two Parser objects for
                // the same path share one XElement. Before a new path is added, a cache holding
                // more than MaxDictionaryCount entries loses RemoveDictionaryCount entries, chosen
                // by their position in the key enumeration.
                if (!DDFCacheDict.ContainsKey(path))
                {
                    if (DDFCacheDict.Count() > MaxDictionaryCount)
                    {
                        for (int i = 0; i < RemoveDictionaryCount; i++)
                        {
                            DDFCacheDict.Remove(DDFCacheDict.Keys.ElementAt(i));
                        }
                    }
                    // An unknown format or a bad payload yields the text Error, which
                    // XElement.Parse rejects. The exception is swallowed, xmlDDF stays null and
                    // nothing is cached for the path.
                    string translateStr = Decryption(path);
                    xmlDDF = XElement.Parse(translateStr);
                    DDFCacheDict.Add(path, xmlDDF);
                }
                else
                {
                    xmlDDF = DDFCacheDict[path];
                }
                // DDFPath is set only after a successful load or a cache hit.
                DDFPath = path;
            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// 清除緩存內容
        /// </summary>
        /// <param name="keys"></param>
        public void RefreshCachData(List<string> keys)
        {
            // Keys must be the full composite keys that FindMatchedContent builds; keys not
            // present are ignored, and a null list throws.
            foreach(string key in keys)
            {
                if (mainNodeDDFContenByVersion_ENG?.ContainsKey(key) ?? false)
                {
                    mainNodeDDFContenByVersion_ENG.Remove(key);
                }
                
                if (mainNodeDDFContenByVersion_CHT?.ContainsKey(key) ?? false)
                {
                    mainNodeDDFContenByVersion_CHT.Remove(key);
                }

                if (mainNodeDDFContenByVersion_CHS?.ContainsKey(key) ?? false)
                {
                    mainNodeDDFContenByVersion_CHS.Remove(key);
                }               
            }

            // The parsed-file cache is emptied completely, whatever keys were passed, so the next
            // path constructor re-reads and decodes its file.
            DDFCacheDict.Clear();
        }

        /// <summary>
        /// 取得已組合正確版本之DDF結構
        /// </summary>
        /// <param name="nodeName">節點名稱</param>
        /// <param name="version">所需版本</param>
        /// <param name="versionXml">傳回正確版本DDF</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>內部程式碼</returns>
        public short GetVersionNodeContent(string nodeName, string version, out XElement versionXml, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Returns a version-matched copy of one top-level section, or of a UserDefine sub-path
            // written as UserDefine/child, with the language applied; a cache hit returns early.
            // FILEVERERROR_RC comes back with a usable tree when the requested version is older
            // than every entry or the language step fails. Any exception gives null and ERROR_RC.
            try
            {
                versionXml = null;

                // This first call is only a lookup. versionXml is null, so it is filled only when
                // a cached tree exists.
                FindMatchedContent(nodeName, version, ref versionXml, languageType);

                if (versionXml != null)
                {
                    return SUCCESS_RC;
                }

                bool fileVer = true;
                IEnumerable<XElement> elementVersion = null;
                // For UserDefine paths, each segment after the first is followed with Element from
                // a copy of the UserDefine element. A single-segment path leaves versionXml and
                // elementVersion null, which throws below and ends in ERROR_RC.
                if (nodeName.Contains(DDFDefine.USER_DEFINE))
                {
                    var arr = nodeName.Split('/');
                    XElement ori = new XElement(xmlDDF.Elements(DDFDefine.USER_DEFINE).FirstOrDefault());

                    if (arr != null && arr.Length > 1)
                    {
                        for (int i = 1; i < arr.Length; i++) ori = ori.Element(arr[i]);


                        // The result starts with the node's original-version child plus its
                        // children whose names do not contain VERSION. The version entries are the
                        // children whose names do contain VERSION, sorted by FirmwareVersion.
                        versionXml = new XElement(ori.Name, new XElement(ori.Element(DDFDefine.ORIGINAL_VERSION)));
                        var unitValue = ori.Elements().Where(el => !el.Name.ToString().Contains(DDFDefine.VERSION));
                        if (unitValue != null && unitValue.Any())
                        {
                            foreach (var item in unitValue)
                            {
                                versionXml.Add(item);
                            }
                        }

                        elementVersion = ori.Elements().Where(el => el.Name.ToString().Contains(DDFDefine.VERSION)).Select(el => new { el, num_version = el.Attribute(DDFDefine.FIRMWARE_VERSION)?.Value }).OrderBy(pair => pair.num_version, Comparer<string>.Create(TypeHelper.CompareVersion)).Select(pair => pair.el);
                    }
                }
                else
                {
                    // For ordinary sections, the base is a copy of the section's ORIGINAL_VERSION
                    // child, and every child of the section, including that original, is a version
                    // entry. Each entry must carry FirmwareVersion, or reading it throws.
                    versionXml = new XElement(nodeName, new XElement(xmlDDF.Element(nodeName).Element(DDFDefine.ORIGINAL_VERSION)));
                    elementVersion = xmlDDF.Element(nodeName).Elements().Select(el => new { el, num_version = el.Attribute(DDFDefine.FIRMWARE_VERSION).Value }).OrderBy(pair => pair.num_version, Comparer<string>.Create(TypeHelper.CompareVersion)).Select(pair => pair.el);
                }

                // Picks the index of the version entry to build up to. Entries are sorted by
                // FirmwareVersion part by part, numerically, so "1.9" sorts before "1.10". An exact match
                // stops the search. Each lower entry moves the index forward. The first higher
                // entry steps back one. Example: entries 1.0, 1.2, 1.4 and a request for 1.3 give
                // who = 1 (1.2).
                int who = 0;
                //找目標版本，如果沒有找到
                for (int i = 0; i < elementVersion.Count(); i++)
                {
                    string eleVersion = elementVersion.ElementAt(i).Attribute(DDFDefine.FIRMWARE_VERSION).Value;
                    if (TypeHelper.CompareVersion(eleVersion, version) == 0)
                    {
                        who = i;
                        break;
                    }
                    else if (TypeHelper.CompareVersion(eleVersion, version) < 0)
                    {
                        who = i;
                    }
                    else
                    {
                        //從版本檔中最早版本開始比對，若第一個檔就錯誤則不用往下比對且為空
                        who = i - 1;
                        // The requested version is older than the lowest entry, so fileVer is
                        // cleared and index 0 is used. The caller gets the base tree together with
                        // FILEVERERROR_RC.
                        if (who < 0)
                        {

                            fileVer = false;
                            who = 0;
                            break;
                        }
                        break;
                    }
                }
                string matchedVersion = elementVersion.ElementAt(who).Attribute(DDFDefine.FIRMWARE_VERSION).Value;
                // When the chosen entry has the same FirmwareVersion as the original, no layering
                // is needed. The base is marked with the current version, translated, stored in
                // the cache and returned.
                if (versionXml.Element(DDFDefine.ORIGINAL_VERSION).Attribute(DDFDefine.FIRMWARE_VERSION).Value == matchedVersion)
                {
                    versionXml.XPathSelectElement("//" + DDFDefine.ORIGINAL_VERSION).SetAttributeValue(DDFDefine.CURRENT_FIRMWARE_VERSION, matchedVersion);
                    var onlyLanguageChange = XmlContentChangedLanguage(ref versionXml, languageType);

                    //Cache the data for the next time use if the content is unchanged.
                    FindMatchedContent(nodeName, version, ref versionXml, languageType);

                    // The non-short-circuit | evaluates both flags, and either one being false
                    // gives FILEVERERROR_RC. versionXml has already been set and cached at this
                    // point.
                    if (!fileVer | !onlyLanguageChange)
                    {
                        return FILEVERERROR_RC;
                    }
                    return SUCCESS_RC;
                }
                //第一版的要先放
                for (int i = 1; i <= who; i++)
                {
                    // Layering starts at index 1, so the lowest sorted entry is never merged; its
                    // content comes from the ORIGINAL_VERSION copy made above. Entries are applied
                    // in ascending version order, so a later entry overrides an earlier one.
                    XElement evsion = elementVersion.ElementAt(i);
                    // Every element below the version entry, at any depth, is merged on its own.
                    IEnumerable<XElement> subeleVersion = evsion.DescendantsAndSelf().Elements();
                    foreach (var item in subeleVersion)
                    {
                        IEnumerable<XElement> ancestors = item.AncestorsAndSelf();
                        string[] nodeAddressArrStr = new string[ancestors.Count()];
                        string strT = "";
                        string strE = "";
                        //先整理階層結構的被版本號分類的節點名稱
                        for (int an = 0; an < ancestors.Count(); an++)
                        {
                            // Ancestor names are collected from the element up to the root. Any
                            // ancestor named VERSION is replaced by ORIGINAL_VERSION so that the
                            // path points into the base tree.
                            if (ancestors.ElementAt(an).Name == DDFDefine.VERSION)//名稱取代
                            {
                                nodeAddressArrStr[an] = DDFDefine.ORIGINAL_VERSION;
                            }
                            else
                            {
                                nodeAddressArrStr[an] = ancestors.ElementAt(an).Name.ToString();
                            }
                        }

                        //讀入階套環境的節點名稱到xpath中
                        for (int an = ancestors.Count() - 3; an >= 0; an--)
                        {
                            // The two levels above the version entry are skipped. strT is the path
                            // to the element itself and strE the path to its parent: element B
                            // under A under the version entry gives strT //ORIGINAL_VERSION//A//B
                            // and strE //ORIGINAL_VERSION//A. Each '//' step matches at any depth,
                            // and XPathSelectElement returns the first hit in document order.
                            strT = strT + "//" + nodeAddressArrStr[an];
                            //確認緊鄰的下個節點是否是 Reg-Id
                            if (an != 0)
                            {
                                strE = strE + "//" + nodeAddressArrStr[an];
                            }
                        }
                        string xpathTS = "//" + DDFDefine.ORIGINAL_VERSION;
                        if (versionXml.XPathSelectElement(xpathTS) != null)
                        {
                            versionXml.XPathSelectElement(xpathTS).SetAttributeValue("CurrentFWVer", matchedVersion);
                        }
                        if (strT == "//" + DDFDefine.ORIGINAL_VERSION)
                        {
                            versionXml.XPathSelectElement(strT).SetAttributeValue("CurrentFWVer", matchedVersion);
                        }
                        else if (versionXml.XPathSelectElement(strT) != null)//有版本檔的話，則區段代替
                        {
                            // Attributes are merged with the version entry winning: overlapping
                            // names take the new values, new names are added and untouched ones
                            // are kept. A target with Max=10 Min=0 and an entry with Max=20 Unit=x
                            // give Max=20, Unit=x, Min=0. An element with no attributes changes
                            // nothing here.
                            if (item != null && item.Attributes()?.Count() > 0)
                            {
                                // The target's attributes are copied first because
                                // ReplaceAttributes removes them; the copy supplies the kept ones
                                // afterwards.
                                XElement tmpversionXml = new XElement(versionXml.XPathSelectElement(strT));
                                var replaceAttrs = item.Attributes()
                                    .Where(x => tmpversionXml.Attributes().Any(y => x.Name == y.Name));

                                var result = item.Attributes().Concat(tmpversionXml.Attributes()).Distinct()
                                    .Where(x => replaceAttrs.All(y => y.Name != x.Name));

                                versionXml.XPathSelectElement(strT).ReplaceAttributes(replaceAttrs);

                                versionXml.XPathSelectElement(strT).Add(result);
                            }

                        }
                        else if (versionXml.XPathSelectElement(strE) != null)//無版本檔(有可能為新增節點)，結構不對應
                        {
                            // When the element's own path is missing but its parent exists, the
                            // element is added as a new child together with its whole subtree.
                            versionXml.XPathSelectElement(strE).Add(item);
                        }
                        else
                        {
                            // When neither path exists, strE is walked backwards to the deepest
                            // existing ancestor, the missing levels are recreated below it as
                            // empty elements, and then the element is added. For strE
                            // //ORIGINAL_VERSION//A//B with A missing, A and then B are created
                            // under the original-version element.
                            List<string> xpathENodeName = strE.Split('/').ToList();
                            xpathENodeName.RemoveAll(x => String.IsNullOrEmpty(x));
                            //從後面開始往前找(找到確定存在的)
                            string xpathE = strE;
                            for (int anchor = xpathENodeName.Count() - 1; anchor >= 0; anchor--)
                            {
                                // Each step removes one '//name' from the end, which is the name's
                                // length plus the two slashes.
                                xpathE = xpathE.Substring(0, xpathE.Length - xpathENodeName[anchor].Length - 2);
                                if (!String.IsNullOrEmpty(xpathE) && versionXml.XPathSelectElement(xpathE) != null)
                                {
                                    //把不存在的結構從anchor後面補上去
                                    for (int fill = anchor; fill < xpathENodeName.Count(); fill++)
                                    {
                                        XElement newElement = new XElement(xpathENodeName[fill]);
                                        versionXml.XPathSelectElement(xpathE).Add(newElement);
                                        versionXml.XPathSelectElement(xpathE).Elements().OrderBy(x => x.Name);
                                        xpathE = xpathE + "//" + xpathENodeName[fill];
                                    }
                                    //把該填進去
                                    versionXml.XPathSelectElement(strE).Add(item);
                                    break;
                                }
                            }
                        }
                    }

                    // Stops as soon as the entry for the chosen version has been merged, so
                    // entries above it are never applied.
                    if (evsion.Attribute(DDFDefine.FIRMWARE_VERSION) != null && evsion.Attribute(DDFDefine.FIRMWARE_VERSION).Value == matchedVersion)
                    {
                        bool onlyLanguageChange = XmlContentChangedLanguage(ref versionXml, languageType);

                        //Cache the data for the next time use if the content is unchanged.
                        FindMatchedContent(nodeName, version, ref versionXml, languageType);

                        if (!fileVer | !onlyLanguageChange)
                        {
                            return FILEVERERROR_RC;
                        }
                        return SUCCESS_RC;
                    }
                }

                // Reached only when no merged entry carried the chosen version; the caller gets
                // null.
                versionXml = null;
                return FILEVERERROR_RC;
            }
            catch (Exception ex)
            {
                versionXml = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 獲取DDF檔指定部分指定attriubute之內容
        /// </summary>
        /// <param name="version">IDC版本號</param>
        /// <param name="xpath">條件</param>
        /// <param name="attribute">要取出的屬性</param>
        /// <param name="value">回傳結果</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetValueofAttrByXpath(string version, string xpath, string attribute, out string value, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Reads one attribute value. The path may use '/' or '\' separators, and segments are
            // trimmed. A segment naming a top-level section switches the lookup to that section's
            // version-merged tree, and every other non-empty segment, before or after it, joins
            // the XPath with '//'. Without a section name the XPath runs on the raw document. A
            // missing element or attribute gives null.
            try
            {
                XElement versionXml = null;

                short getResult = 0;

                string[] arrayXpath;

                if (xpath.Contains("/"))
                {
                    arrayXpath = xpath.Split('/').Select(item => item.Trim()).ToArray();
                }
                else
                {
                    arrayXpath = xpath.Split('\\').Select(item => item.Trim()).ToArray();
                }

                bool getOnlyOnceVersion = false;
                string getXpath = null;
                foreach (string node in arrayXpath)
                {
                    // When more than one section name appears, the last one's tree is used and its
                    // code is returned.
                    if (node == DDFDefine.PRODUCT || node == DDFDefine.PARAMETER || node == DDFDefine.COMMUNICATION || node == DDFDefine.REGISTER || node == DDFDefine.EXCEPTION)
                    {
                        getOnlyOnceVersion = true;
                        getResult = GetVersionNodeContent(node, version, out versionXml, languageType);
                    }
                    else if (getOnlyOnceVersion && !String.IsNullOrEmpty(node))
                    {
                        getXpath += "//" + node;
                    }
                    else if (!String.IsNullOrEmpty(node))
                    {
                        getXpath += "//" + node;
                    }
                }

                if (getOnlyOnceVersion)
                {
                    value = versionXml != null ? versionXml.XPathSelectElement(getXpath)?.Attribute(attribute.Trim())?.Value : null;
                }
                else
                {
                    value = xmlDDF?.XPathSelectElement(getXpath)?.Attribute(attribute.Trim())?.Value;
                }

                return getResult >= 0 ? SUCCESS_RC : getResult;
            }
            catch (Exception)
            {
                value = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 獲取指定部份匹配版本整理好之DDF
        /// </summary>
        /// <param name="version">IDC版本號</param>
        /// <param name="xpath">條件</param>
        /// <param name="nodeXML">回傳整理後的元素</param>
        /// <param name="languageType">0為英文，1為繁中, 2為簡中</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetNodeContentByXpath(string version, string xpath, out XElement nodeXML, DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Works like GetValueofAttrByXpath but returns an element, and its segments are not
            // trimmed. A bare section name returns the whole merged section, and a section plus
            // further segments returns the first match inside it. A path with no section name
            // returns a language-converted copy of the raw match, or null.
            try
            {
                XElement versionXml = null;

                string[] arrayXpath;
                if (xpath.Contains("/"))
                {
                    arrayXpath = xpath.Split('/');
                }
                else
                {
                    arrayXpath = xpath.Split('\\');
                }

                short getResult = 0;

                bool getOnlyOnceVersion = false;
                string getXpath = null;
                int getStartXpath = 0;
                foreach (string node in arrayXpath)
                {
                    if (node == DDFDefine.PRODUCT || node == DDFDefine.PARAMETER || node == DDFDefine.COMMUNICATION || node == DDFDefine.REGISTER || node == DDFDefine.EXCEPTION)
                    {
                        getOnlyOnceVersion = true;
                        getResult = GetVersionNodeContent(node, version, out versionXml, languageType);
                    }
                    else if (getOnlyOnceVersion && !String.IsNullOrEmpty(node))
                    {
                        getXpath += "//" + node;
                        getStartXpath++;
                    }
                    else if (!String.IsNullOrEmpty(node))
                    {
                        getXpath += "//" + node;
                    }
                }

                //外層更動語言
                if (getOnlyOnceVersion && getStartXpath == 0)
                {
                    nodeXML = versionXml;
                }
                //匹配版號整理過的xml結構中xpath内容
                else if (getOnlyOnceVersion)
                {
                    nodeXML = versionXml.XPathSelectElement(getXpath);
                }
                //指定匹配ddf結構之内容
                else
                {
                    if (xmlDDF.XPathSelectElement(getXpath) != null)
                    {
                        // Copying before translation keeps the raw document unchanged, since
                        // XmlContentChangedLanguage rewrites attribute values in place.
                        nodeXML = new XElement(xmlDDF.XPathSelectElement(getXpath));
                    }
                    else
                    {
                        nodeXML = null;
                    }

                    XmlContentChangedLanguage(ref nodeXML, languageType);
                }

                return getResult >= 0 ? SUCCESS_RC : getResult;
            }
            catch (Exception ex)
            {
                nodeXML = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// Cache the data for the next time use.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="version"></param>
        /// <param name="versionXml"></param>
        /// <param name="languageType"></param>
        /// <returns></returns>
        private short FindMatchedContent(string nodeName,
                                        string version,
                                        ref XElement versionXml,
                                        DescriptionFile.LanguageType languageType = DescriptionFile.LanguageType.EN_US)
        {
            // Serves as both lookup and store for the per-language caches. If the key holds a
            // tree, versionXml is replaced with a deep copy, so callers can change the result
            // without touching the cache. If the key is absent and versionXml is non-null, that
            // instance itself is stored, and a null entry is replaced the same way. Other language
            // values are not cached.
            try
            {
                //content version
                string targetXPath = "//File//Content//BuilderDescr";
                string matchedContentVersion = String.Empty;
                // DDFContentVer from the raw document's File/Content/BuilderDescr element is added
                // to the key when present, so a changed content version does not reuse an older
                // cached tree.
                GetValueofAttrByXpath(version, targetXPath, "DDFContentVer", out matchedContentVersion);

                string key = String.Empty;
                if (matchedContentVersion != null)
                {
                    key = $"{DDFPath}_{this.prodType}_{nodeName}_{version}_{matchedContentVersion}";
                }
                else
                {
                    key = $"{DDFPath}_{this.prodType}_{nodeName}_{version}";
                }

                switch (languageType)
                {
                    case DescriptionFile.LanguageType.EN_US:
                        {
                            if (mainNodeDDFContenByVersion_ENG.ContainsKey(key))
                            {
                                if (mainNodeDDFContenByVersion_ENG[key] != null)
                                {
                                    versionXml = new XElement(mainNodeDDFContenByVersion_ENG[key]);
                                }
                                else if (versionXml != null && mainNodeDDFContenByVersion_ENG[key] == null)
                                {
                                    mainNodeDDFContenByVersion_ENG.Remove(key);
                                    mainNodeDDFContenByVersion_ENG.Add(key, versionXml);
                                }
                            }
                            else if (versionXml != null)
                            {
                                mainNodeDDFContenByVersion_ENG.Add(key, versionXml);
                            }

                            // When a cache grows past MaxDictionaryCount, RemoveDictionaryCount
                            // entries are removed, chosen by their position in the key
                            // enumeration.
                            if (mainNodeDDFContenByVersion_ENG?.Count > MaxDictionaryCount)
                            {
                                for (int i = 0; i < RemoveDictionaryCount; i++)
                                {
                                    mainNodeDDFContenByVersion_ENG.Remove(mainNodeDDFContenByVersion_ENG.Keys.ElementAt(i));
                                }
                            }
                        }
                        break;

                    case DescriptionFile.LanguageType.ZH_TW:
                        {
                            if (mainNodeDDFContenByVersion_CHT.ContainsKey(key))
                            {
                                if (mainNodeDDFContenByVersion_CHT[key] != null)
                                {
                                    versionXml = new XElement(mainNodeDDFContenByVersion_CHT[key]);
                                }
                                else if (versionXml != null && mainNodeDDFContenByVersion_CHT[key] == null)
                                {
                                    mainNodeDDFContenByVersion_CHT.Remove(key);
                                    mainNodeDDFContenByVersion_CHT.Add(key, versionXml);
                                }
                            }
                            else if (versionXml != null)
                            {
                                mainNodeDDFContenByVersion_CHT.Add(key, versionXml);
                            }

                            if (mainNodeDDFContenByVersion_CHT?.Count > MaxDictionaryCount)
                            {
                                for (int i = 0; i < RemoveDictionaryCount; i++)
                                {
                                    mainNodeDDFContenByVersion_CHT.Remove(mainNodeDDFContenByVersion_CHT.Keys.ElementAt(i));
                                }
                            }
                        }
                        break;

                    case DescriptionFile.LanguageType.ZH_CN:
                        {
                            if (mainNodeDDFContenByVersion_CHS.ContainsKey(key))
                            {
                                if (mainNodeDDFContenByVersion_CHS[key] != null)
                                {
                                    versionXml = new XElement(mainNodeDDFContenByVersion_CHS[key]);
                                }
                                else if (versionXml != null && mainNodeDDFContenByVersion_CHS[key] == null)
                                {
                                    mainNodeDDFContenByVersion_CHS.Remove(key);
                                    mainNodeDDFContenByVersion_CHS.Add(key, versionXml);
                                }
                            }
                            else if (versionXml != null)
                            {
                                mainNodeDDFContenByVersion_CHS.Add(key, versionXml);
                            }


                            if (mainNodeDDFContenByVersion_CHS?.Count > MaxDictionaryCount)
                            {
                                for (int i = 0; i < RemoveDictionaryCount; i++)
                                {
                                    mainNodeDDFContenByVersion_CHS.Remove(mainNodeDDFContenByVersion_CHS.Keys.ElementAt(i));
                                }
                            }
                        }
                        break;
                }

                return SUCCESS_RC;
            }
            catch (Exception)
            {
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 取得此DDF存在的版號陣列
        /// </summary>
        /// <param name="versionList">版號陣列</param>
        /// <returns>常數已DdfPathRecordList.cs為準</returns>
        public short GetAllVersionList(out List<string> versionList)
        {
            // Collects FirmwareVersion from every grandchild of the root, which covers each
            // section's version entries. It removes duplicates and sorts the strings with the
            // default string comparer, so the order is textual and 1.10 comes before 1.9.
            try
            {
                versionList = new List<string>();
                foreach (XElement item in from XElement el in xmlDDF.Elements().Elements()
                                          select el)
                {
                    if (item.Attribute(DDFDefine.FIRMWARE_VERSION) != null)
                    {
                        versionList.Add(item.Attribute(DDFDefine.FIRMWARE_VERSION).Value);
                    }
                }

                versionList = versionList.Distinct().ToList();
                versionList = versionList.OrderBy(x => x).ToList();
                return SUCCESS_RC;
            }
            catch (Exception)
            {
                versionList = null;
                return ERROR_RC;
            }
        }

        /// <summary>
        /// 根据指定语言设置XML内容的文本属性ENG
        /// </summary>
        /// <param name="xElem">需要修改的XML元素</param>
        /// <param name="languageType">指定的语言类型</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool XmlContentChangedLanguage(ref XElement xElem, DescriptionFile.LanguageType languageType)
        {
            // Translates, in place, the attributes of every descendant of xElem (not xElem itself)
            // whose name ends in 'name', in any case. Each such attribute first gets an _ENG copy
            // of its trimmed value. For ZH_TW or ZH_CN, its value is then replaced by the sibling
            // _CHT or _CHS attribute when that exists and is non-empty. A null element returns
            // true unchanged; an exception returns false.
            try
            {
                if (xElem != null)
                {
                    // The Contains filter guarantees at least four characters, so the Substring
                    // that checks the last four cannot go out of range.
                    IEnumerable<XAttribute> NameAttr = xElem.Descendants().Attributes().Where(el => el.Name.ToString().ToLower().Contains("name"))
                                                                                       .Where(el => el.Name.ToString().Substring(el.Name.ToString().Length - 4, 4).ToLower() == "name");

                    switch (languageType)
                    {
                        case DescriptionFile.LanguageType.EN_US:
                            {
                                foreach (XAttribute attr in NameAttr)
                                {
                                    attr.Parent.SetAttributeValue(attr?.Name?.ToString() + "_ENG", attr?.Value?.Trim());
                                }
                            }
                            break;

                        case DescriptionFile.LanguageType.ZH_TW:
                            {
                                foreach (XAttribute attr in NameAttr)
                                {
                                    string value = attr.Parent?.Attribute(attr?.Name?.ToString() + "_CHT")?.Value;

                                    XElement parent = attr.Parent;
                                    parent.SetAttributeValue(attr?.Name?.ToString() + "_ENG", attr?.Value?.Trim());

                                    if (value != null)
                                    {
                                        // An empty translated value keeps the current text, so
                                        // Name falls back to the English value.
                                        attr.Value = value != "" ? value : attr.Value;
                                    }
                                }
                            }
                            break;

                        case DescriptionFile.LanguageType.ZH_CN:
                            {
                                foreach (XAttribute attr in NameAttr)
                                {
                                    XElement parent = attr.Parent;
                                    parent.SetAttributeValue(attr?.Name?.ToString() + "_ENG", attr?.Value?.Trim());

                                    string value = attr.Parent?.Attribute(attr?.Name?.ToString() + "_CHS")?.Value;

                                    if (value != null)
                                    {
                                        attr.Value = value != "" ? value : attr.Value;
                                    }
                                }
                            }
                            break;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 取得UserDefine角落的IIOTConfigComm的cornerId部分之值
        /// </summary>
        /// <param name="version">指定版號</param>
        /// <param name="cornerContent">cornerContent類別物件</param>
        /// <returns>常數已DDFDefine.cs為準</returns>
        public short GetUserDefineCorner(string version, out CornerContent cornerContent)
        {
            // Resolves a corner under the first child of UserDefine. It reads the version-merged
            // tree for that child and takes the CORNERID text under the first REF descendant. The
            // child of the first CORNER descendant whose ID matches becomes a CornerContent.
            // SUCCESS_RC is returned even when nothing matches, leaving cornerContent null;
            // exceptions give STRUCTUREERROR_RC.
            cornerContent = null;
            try
            {
                string xpath = DDFDefine.USER_DEFINE + "/" + xmlDDF?.Element(DDFDefine.USER_DEFINE)?.Elements()?.FirstOrDefault()?.Name?.ToString();
                // The lookup's return code is not used; a null tree simply yields no corner id.
                GetVersionNodeContent(xpath, version, out XElement messageVersion);
                string cornerIdStr = messageVersion?.Descendants(DDFDefine.REF)?.FirstOrDefault()?.Element(DDFDefine.CORNERID)?.Value?.Trim();

                if (!String.IsNullOrEmpty(cornerIdStr))
                {
                    var detail = messageVersion.Descendants(DDFDefine.CORNER).FirstOrDefault().Elements().Where(el => el?.Attribute(DDFDefine.ID)?.Value?.Trim() == cornerIdStr);
                    if (detail != null && detail.Any())
                    {
                        XElement detailResult = detail.FirstOrDefault();
                        {
                            cornerContent = new CornerContent(detailResult);
                        }
                    }
                }

                return SUCCESS_RC;
            }
            catch (Exception)
            {
                return STRUCTUREERROR_RC;
            }
        }

        /// <summary>
        /// DDF檔解析
        /// </summary>
        /// <param name="ddfPath"></param>
        /// <returns></returns>
        private string Decryption(string ddfPath)
        {
            //以下為解碼動作
            string version;
            string protecteddata;
            // The first line names the encoding format, and the rest of the file is the payload.
            using (StreamReader sr = new StreamReader(ddfPath))
            {
                version = sr.ReadLine();
                protecteddata = sr.ReadToEnd();
            }

            return GetOriginalCode(protecteddata, version);
        }

        /// <summary>
        /// 版本比對及轉換
        /// </summary>
        /// <param name="protectedXmlContent"></param>
        /// <param name="code_version"></param>
        /// <returns></returns>
        private static string GetOriginalCode(string protectedXmlContent, string code_version)
        {
            //原code:GetOriginalCode05、GetOriginalCode06

            if (code_version == "0.5")
                return GetOriginalCode05(protectedXmlContent);
            else if (code_version == "0.6")
                return GetOriginalCode06(protectedXmlContent);
            else
                return "Error";
        }

        private static string GetOriginalCode05(string protectedXmlContent)
        {
            try
            {
                // Counts the characters I, a and n in the payload. The decimal text of that count
                // is expected at that index and is removed before Base64 decoding. Digits are
                // never counted, so the marker itself does not change the count. With 12 such
                // characters, the text 12 must sit at index 12, and removing those two characters
                // leaves the Base64 string.
                int start_idx = 0;
                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                        start_idx += 1;
                }
                string str1 = protectedXmlContent.Substring(0, start_idx);
                string str2 = protectedXmlContent.Substring(start_idx + start_idx.ToString().Length);

                // A missing or wrong marker returns the text Error instead of throwing, as do bad
                // Base64 and any other exception.
                if (protectedXmlContent.Substring(start_idx, start_idx.ToString().Length) == start_idx.ToString())
                    protectedXmlContent = str1 + str2;
                else
                    return "Error";

                // The decoded bytes are read as UTF-8 XML text.
                byte[] outputb = Convert.FromBase64String(protectedXmlContent);
                return System.Text.Encoding.UTF8.GetString(outputb);
            }
            catch
            {
                return "Error";
            }
        }

        private static string GetOriginalCode06(string protectedXmlContent)
        {
            try
            {
                // Uses the same steps as GetOriginalCode05: count I, a and n, remove the count's
                // text at that index, then Base64-decode the rest as UTF-8.
                int start_idx = 0;
                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' || protectedXmlContent[i] == 'a' || protectedXmlContent[i] == 'n')
                        start_idx += 1;
                }
                string str1 = protectedXmlContent.Substring(0, start_idx);
                string str2 = protectedXmlContent.Substring(start_idx + start_idx.ToString().Length);

                if (protectedXmlContent.Substring(start_idx, start_idx.ToString().Length) == start_idx.ToString())
                    protectedXmlContent = str1 + str2;
                else
                    return "Error";

                byte[] outputb = Convert.FromBase64String(protectedXmlContent);
                return System.Text.Encoding.UTF8.GetString(outputb);
            }
            catch
            {
                return "Error";
            }
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only this instance's reference is dropped; a tree shared through DDFCacheDict
                // stays cached. Later calls on this instance fail inside their try blocks and
                // return error codes.
                xmlDDF = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
        }
        #endregion IDisposable Support
    }
}
