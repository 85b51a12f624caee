/*
 * Reads values from EDS and INI-style text files in two ways. ReadSection, ReadString and
 * ReadStringList first let SectionParser load one section of a file into IniCache, then copy keys
 * or values out of that cache. ReadMultiKey instead streams the file once to fetch several
 * section/key pairs without caching. SectionParser turns each raw value into a list of fields
 * through SplitValueByComments, which works on the shared StackA, StackB and Newstr fields. Other
 * methods match a file's Device keys against an XML list of files, and split EtherNet/IP link
 * paths into class, instance and attribute numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Core.IO
{
    /// <summary>
    /// Usually reached through GetInstance so that all callers share one cache; the default public
    /// constructor still allows separate instances.
    /// </summary>
    public class EdsParser
    {
        /// <summary>
        /// Maps a file path, compared exactly as given, to its parsed sections; holds at most
        /// CACHE_SIZE files, with eviction done in SectionParser.
        /// </summary>
        readonly Dictionary<string, IniFileData> IniCache = new Dictionary<string, IniFileData>();

        /// <summary>
        /// Per-pair progress in ReadMultiKey: NotOk until the pair's section header is seen, Find
        /// while inside that section, OK once its key is read or the section has ended.
        /// </summary>
        enum FoundResult
        { 
            NotOk = 0,
            Find = 1,
            OK = 2
        }

        /// <summary>
        /// Chooses how ReadMultiKey compares names and extracts values: CANopen and Ini compare
        /// case-insensitively and take the rest of the line, EtherNetIP compares exactly and
        /// gathers lines up to a ';'.
        /// </summary>
        enum Protocol
        { 
            CANopen = 0,
            EtherNetIP = 1,
            Ini = 2
        }

        /// <summary>
        /// Creates the shared instance on the first call and returns that same object afterwards.
        /// </summary>
        public static EdsParser GetInstance()
        {
            if (ObjInstance == null)
            { 
                ObjInstance = new EdsParser();
            }

            return ObjInstance;
        }

        /// <summary>
        /// Fills result with the section's key names in the dictionary's enumeration order; when
        /// the file or section is not found, result keeps whatever the caller passed.
        /// </summary>
        public void ReadSection(string edsFilePath, string section, ref List<string> result)
        { 
            SectionParser(edsFilePath, section);
            FindKeysInCache(edsFilePath, section, ref result);
        }

        /// <summary>
        /// Returns the key's fields joined with ','; a missing file, section or key, or a key with
        /// no fields, gives defaultValue. Example: fields ["1", "abc"] give "1,abc".
        /// </summary>
        public void ReadString(string edsFilePath, string section, string key, string defaultValue, out string result)
        {
            List<string> valueList = new List<string>();
            ReadStringList(edsFilePath, section, key, ref valueList);
            if (valueList != null && valueList.Count != 0)
            {
                result = string.Join(",", valueList);
            }
            else
            {
                result = defaultValue;
            }
        }

        /// <summary>
        /// result is replaced by a new list copied from the cache, so changing it does not alter
        /// the cache; when nothing is found it keeps the caller's list.
        /// </summary>
        public void ReadStringList(string edsFilePath, string section, string key, ref List<string> result)
        { 
            SectionParser(edsFilePath, section);
            FindValueInCache(edsFilePath, section, key, ref result);
        }

        /// <summary>
        /// The three public ReadMultiKey wrappers differ only in the Protocol value passed.
        /// </summary>
        public bool ReadMultiKeyInEip(string edsFilePath, ref List<string> section, ref List<string> key, ref List<string> value)
        {
            bool result = this.ReadMultiKey(edsFilePath, EdsParser.Protocol.EtherNetIP, ref section, ref key, ref value);
            return result;
        }

        public bool ReadMultiKeyInCANopen(string edsFilePath, ref List<string> section, ref List<string> key, ref List<string> value)
        {
            bool result = this.ReadMultiKey(edsFilePath, EdsParser.Protocol.CANopen, ref section, ref key, ref value);
            return result;
        }

        public bool ReadMultiKeyInIni(string edsFilePath, ref List<string> section, ref List<string> key, ref List<string> value)
        {
            bool result = this.ReadMultiKey(edsFilePath, EdsParser.Protocol.Ini, ref section, ref key, ref value);
            return result;
        }

        /// <summary>
        /// section[i] and key[i] form pair i, and value[i] receives its value; a pair whose section
        /// or key is never found keeps an empty string. Returns false only for a missing file or
        /// unequal section and key counts, so true does not mean any value was found. value's
        /// earlier contents are discarded.
        /// </summary>
        private bool ReadMultiKey(string edsFilePath, EdsParser.Protocol fieldbusType, ref List<string> section, ref List<string> key, ref List<string> value)
        { 
            bool bFindLine = false;
            if (!System.IO.File.Exists(edsFilePath))
            {
                bool result = bFindLine;
                return result;
            }
            // Pairs are matched by index, so the section and key lists must have the same length.
            if (section.Count != key.Count)
            {
                bool result = bFindLine;
                return result;
            }
            value.Clear();
            System.Collections.Generic.List<EdsParser.FoundResult> enumResult = new System.Collections.Generic.List<EdsParser.FoundResult>();
            int i;
            // Every pair starts as NotOk with an empty value, so value ends up with exactly one
            // slot per pair.
            for (i = 0; i < section.Count; i++)
            {
                value.Add(string.Empty);
                enumResult.Add(EdsParser.FoundResult.NotOk);
            }

            //文字判定用
            int OKCounter = 0;
            string sReadLine = string.Empty;
            string comparisonStr = string.Empty;

            //edsファイル開く
            System.IO.StreamReader sr = new System.IO.StreamReader(edsFilePath, Encoding.UTF8);
            // OKCounter counts pairs that reached OK; once it equals the pair count the loop
            // breaks without reading the rest of the file.
            while (!sr.EndOfStream)
            {
                if (OKCounter != section.Count)
                {
                    sReadLine = string.Empty;
                    comparisonStr = string.Empty;

                    sReadLine = sr.ReadLine();
                    comparisonStr = sReadLine;
                    // Comment and header tests use the trimmed line, while key and value
                    // extraction below works on the untrimmed sReadLine.
                    comparisonStr = comparisonStr.Trim();

                    //空白行とコメント行は無視
                    if (!string.IsNullOrEmpty(comparisonStr))
                    {
                        // After trimming, lines starting with ';', '#' or '$' are treated as
                        // comments.
                        if (!Regex.Match(comparisonStr, @"^(;|#|\$).*$").Success)
                        {
                            //セクション
                            if (Regex.Match(comparisonStr, @"^\[.*\]").Success)
                            {
                                // A new header ends every section being searched: a pair still in
                                // Find found its section but not its key, so it is closed as OK
                                // with its value left empty.
                                for (i = 0; i < section.Count; i++)
                                {
                                    if (FoundResult.Find == enumResult.ElementAt(i))
                                    {
                                        enumResult[i] = FoundResult.OK;
                                        OKCounter++;
                                    }
                                }
                                //[ ]を取る
                                comparisonStr = comparisonStr.Substring(1, comparisonStr.Length - 2);
                                //トリム
                                comparisonStr = comparisonStr.Trim();

                                //セクション比較
                                for (i = 0; i < section.Count; i++)
                                {
                                    // Only NotOk pairs can enter Find, so each pair is matched in
                                    // the first section with that name and later repeats of the
                                    // section are ignored for it; several pairs may enter Find on
                                    // the same header.
                                    if ((FoundResult.NotOk == enumResult[i])
                                        && (this.CompareEdsString(fieldbusType, section[i], comparisonStr)))
                                    {
                                        enumResult[i] = FoundResult.Find;
                                    }
                                }
                            }
                            //例外はKey = "Value" の形式なので、イコールが来たら必ずKey
                            else
                            {
                                int ii;
                                //セクション判定が行われてるかを確認
                                ii = 0;
                                // Key lines are examined only while at least one pair is in Find;
                                // otherwise the line belongs to a section nobody asked for.
                                for (; ii < section.Count; ii++)
                                {
                                    if (FoundResult.Find == enumResult[ii])
                                    {
                                        break;
                                    }
                                }

                                //セクション判定が終わってない時は実行しない
                                if (ii != section.Count)
                                {

                                    // The key is the text before the first '=', so '=' characters
                                    // later in the value do not affect the split.
                                    int firstEqual = sReadLine.IndexOf('=');
                                    //判定行の = を探す
                                    if (-1 != firstEqual)
                                    {
                                        //=の前のキーを取る
                                        comparisonStr = sReadLine.Substring(0, firstEqual);
                                        //トリム
                                        comparisonStr = comparisonStr.Trim();

                                        //比較する行にイコールがあること
                                        if (!string.IsNullOrEmpty(comparisonStr))
                                        {
                                            //キー比較
                                            int sEipKomaIndex = -1;
                                            string sEipKomaBeyondValue = string.Empty;

                                            ii = 0;
                                            for (; ii < section.Count; ii++)
                                            {
                                                // The loop does not stop at the first match, so
                                                // several pairs naming the same section and key all
                                                // receive the value.
                                                if ((FoundResult.Find == enumResult[ii])
                                                        && (this.CompareEdsString(fieldbusType, key[ii], comparisonStr)))
                                                {
                                                    //再度イコールを探して内容を更新
                                                    firstEqual = sReadLine.IndexOf('=');
                                                    //イコールを見つけたらそのあとから文字列を取る
                                                    if (-1 != firstEqual)
                                                    {
                                                        sEipKomaBeyondValue = string.Empty;
                                                        
                                                        //INI判定
                                                        if ((fieldbusType == Protocol.CANopen) || (fieldbusType == Protocol.Ini))
                                                        { 
                                                            // For CANopen and Ini the value is everything after
                                                            // the first '=', trimmed only at its ends, with any
                                                            // ';' or '$' text kept. Example: 'Count = 4 ; x'
                                                            // gives '4 ; x'.
                                                            sEipKomaBeyondValue = sReadLine.Substring(firstEqual + 1);

                                                            sEipKomaBeyondValue = sEipKomaBeyondValue.Trim();
                                                        }else if (fieldbusType == Protocol.EtherNetIP)
                                                        { 
                                                            // For EtherNetIP a value may span lines: each line
                                                            // without ';' is cleaned by GetEipEdsSingleValue and
                                                            // appended, further lines are read from the same
                                                            // reader until one contains ';', and that line is
                                                            // appended last, so the outer loop resumes after
                                                            // them. The ';' test looks at the raw line. Example:
                                                            // 'Param = "1",' followed by '"2";' gives '1,2'.
                                                            string sTemp = sReadLine.Substring(firstEqual + 1);
                                                            sEipKomaIndex = sTemp.IndexOf(';');

                                                            StringBuilder sb = new StringBuilder();
                                                            //存在しない場合はコメントや後続なしの可能性
                                                            while (sEipKomaIndex == -1)
                                                            {
                                                                sb.Append(GetEipEdsSingleValue(sTemp));

                                                                if (sEipKomaIndex == -1)
                                                                { 
                                                                    sTemp = sr.ReadLine();
                                                                    sEipKomaIndex = sTemp.IndexOf(';');
                                                                }
                                                            }

                                                            sb.Append(GetEipEdsSingleValue(sTemp));
                                                            sEipKomaBeyondValue = sb.ToString();
                                                        }

                                                        value[ii] = sEipKomaBeyondValue;

                                                        // Marking the pair OK counts it toward OKCounter so
                                                        // the scan can end once every pair is done.
                                                        enumResult[ii] = FoundResult.OK;
                                                        OKCounter++;
                                                    }
                                                }
                                            }

                                        }

                                    } //キーを選んだ後見つけたイコール位置-1でないかどうか判定

                                } //セクション判定しているかどうか

                            } //セクションでなかったら

                        } //コメントでなかったら

                    }

                }
                else
                { 
                    break;
                }
                
            }

            sr.Close();

            bFindLine = true;
            return true;
        }

        /// <summary>
        /// CANopen and Ini names compare with ordinal case-insensitive equality, EtherNetIP names
        /// with exact ordinal equality; ReadMultiKey uses this for both section and key names.
        /// </summary>
        bool CompareEdsString(EdsParser.Protocol fieldbusType, string first, string second)
        {
            bool result;
            if (fieldbusType == Protocol.CANopen || fieldbusType == Protocol.Ini)
            {
                result = string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
            }
            else
            { 
                result = (first == second);
            }

            return result;
        }

        /// <summary>
        /// Value="0"; --> Value が来て、--> 0 と取得 EIP用
        /// </summary>
        string GetEipEdsSingleValue(string linedata)
        {
            //ここでコメント削除してる
            int dollar = linedata.IndexOf('$');
            // Everything from the first '$' is dropped as comment; then the text is trimmed, every
            // double quote removed, and if any ';' remains the last character is cut off. Example:
            // '"0";  $ note' gives '0'.
            if (dollar != -1)
            { 
                linedata = linedata.Substring(0, dollar);
            }

            //トリム
            linedata = linedata.Trim();

            //空白削除用ルーチン "を消す
            //消さなくてもできるけど・・上手く一致しない可能性，例外が生じたらここを疑うと良い．
            int doubleQuat = linedata.IndexOf('"');
            while (doubleQuat != -1)
            {
                linedata = linedata.Remove(doubleQuat, 1);
                doubleQuat = linedata.IndexOf('"');
            }

            //末尾のセミコロンを取る
            if (linedata.IndexOf(';') != -1)
            {
                linedata = linedata.Substring(0, linedata.Length - 1);
            }

            return linedata;
        }

        /// <summary>
        /// Reads VendCode, ProdType and ProdName from the file's Device section, then looks under
        /// the XML root for element ProdVendor{VendCode} and its child ProdClass{ProdType}. Every
        /// child there whose ProdName attribute equals the file's ProdName adds its FileName mapped
        /// to 'MajRev.MinRev'. A missing vendor or class element gives an empty dictionary; a
        /// repeated FileName makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> GetAllEdsVersionFromXmlList(string edsFilePath, string edsXmlListPath)
        {
            // ファイルバージョンリスト
            Dictionary<string, string> fileVersionList = new Dictionary<string, string>();

            string VendCode = string.Empty;
            string ProdType = string.Empty;
            string ProdName = string.Empty;

            // 必要なキーを取り出す
            this.ReadString(edsFilePath, "Device", "VendCode", "", out VendCode);
            this.ReadString(edsFilePath, "Device", "ProdType", "", out ProdType);
            this.ReadString(edsFilePath, "Device", "ProdName", "", out ProdName);

            int tempValue;
            // Vendor and type are normalized to plain decimal text, so '0x0001' and '1' both build
            // the element name ProdVendor1; unparsable text becomes 0.
            this.IntTryParse(VendCode, out tempValue);

            int tempValue2;
            this.IntTryParse(ProdType, out tempValue2);

            VendCode = tempValue.ToString();
            ProdType = tempValue2.ToString();

            // EDS.xmlを読む
            XElement loadedData = XElement.Load(edsXmlListPath);

            // VendCodeを探す
            XElement VendorElement = loadedData.Element("ProdVendor" + VendCode);
            if (VendorElement != null)
            {
                // ProdTypeを探す
                XElement ProdTypeElement = VendorElement.Element("ProdClass" + ProdType);
                if (ProdTypeElement != null)
                {
                    // リストの中からProdNameが一致、存在しているXMLの探す
                    foreach (XElement fileNameElement in ProdTypeElement.Elements())
                    {
                        // ProdNameが一致していたら
                        if (fileNameElement.Attribute("ProdName").Value == ProdName)
                        {
                            // ファイル名を取り出す
                            string fileName = fileNameElement.Attribute("FileName").Value;
                            // ファイルバージョンを取り出し、入力ミスを防止。
                            string fileVersion = fileNameElement.Attribute("MajRev").Value + "." + long.Parse(fileNameElement.Attribute("MinRev").Value).ToString("D2");
                            // The version built just above parses MinRev as a long and pads it to
                            // two digits, so MajRev '2' and MinRev '5' give '2.05'; a MinRev that
                            // is not an integer makes long.Parse throw.
                            fileVersionList.Add(fileName, fileVersion);
                        }
                    }
                }
            }

            return fileVersionList;
        }

        /// <summary>
        /// Removes the child EdsName{file name without extension} from
        /// ProdVendor{VendCode}/ProdClass{ProdType} in the XML list and saves the list back to the
        /// same path. Returns false without saving when the vendor or class element is missing or a
        /// lookup throws; when only the EdsName child is missing, the list is still saved and true
        /// is returned.
        /// </summary>
        public bool RemoveEdsFromXmlList(string edsFilePath, string edsXmlListPath)
        {
            string VendCode = string.Empty;
            string ProdType = string.Empty;
            string ProdName = string.Empty;

            //必要なキーを取り出す
            this.ReadString(edsFilePath, "Device", "VendCode", "", out VendCode);
            this.ReadString(edsFilePath, "Device", "ProdType", "", out ProdType);
            this.ReadString(edsFilePath, "Device", "ProdName", "", out ProdName);

            int tempValue;
            this.IntTryParse(VendCode, out tempValue);

            int tempValue2;
            this.IntTryParse(ProdType, out tempValue2);

            VendCode = tempValue.ToString();
            ProdType = tempValue2.ToString();

            //EDS.xmlを読む
            XElement loadedData = XElement.Load(edsXmlListPath);

            XElement elem;
            // The element name is built from the EDS file name, so 'abc.eds' looks for EdsNameabc;
            // a name with characters not allowed in XML names makes Element throw, which the catch
            // turns into false.
            string tempChildName = System.IO.Path.GetFileNameWithoutExtension(edsFilePath);
            try
            {
                XElement tempVendor = loadedData.Element("ProdVendor" + VendCode);

                if (tempVendor != null)
                {
                    XElement tempProdType = tempVendor.Element("ProdClass" + ProdType);

                    if (tempProdType != null)
                    {
                        elem = tempProdType.Element("EdsName" + tempChildName);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            if (elem != null)
            {
                elem.Remove();
            }

            loadedData.Save(edsXmlListPath);
            
            return true;
        }

        /// <summary>
        /// 推定部分は取って終了
        /// </summary>
        public bool LinkPathComplement(ref string linkPath)
        {
            // Works on space-separated hex byte tokens and inserts a '00' token after each class,
            // instance or attribute tag whose id ParsePath reads as two or four tokens (21, 22,
            // 25, 26, 31, 32); tags 20, 24 and 30 are left alone. Example: '21 04 00 24 01 30 03'
            // becomes '21 00 04 00 24 01 30 03'. An unknown tag or a path too short to index
            // returns false with linkPath unchanged.
            try
            {
                List<string> sKomaSplit = linkPath.Split(' ').ToList();
                //ついでに分解しておく
                int index = 0;
                //clsID
                int clsInsertIndex;
                if (sKomaSplit[index] == "20")
                {
                    // Each branch sets the index of the next tag: tag plus one byte for 20, tag,
                    // pad and two bytes for 21, tag, pad and four bytes for 22.
                    clsInsertIndex = index + 2;
                }
                else if (sKomaSplit[index] == "21")
                {
                    sKomaSplit.Insert(index + 1, "00");
                    clsInsertIndex = index + 4;
                }
                else if (sKomaSplit[index] == "22")
                {
                    sKomaSplit.Insert(index + 1, "00");
                    clsInsertIndex = index + 6;
                }
                else
                {
                    return false;
                }
                //InsId
                int insInsertIndex;
                // The instance tag is read at the position just computed, which already counts the
                // inserted pad.
                if (sKomaSplit[clsInsertIndex] == "24")
                {
                    insInsertIndex = clsInsertIndex + 2;
                }
                else if (sKomaSplit[clsInsertIndex] == "25")
                {
                    sKomaSplit.Insert(clsInsertIndex + 1, "00");
                    insInsertIndex = clsInsertIndex + 4;
                }
                else if (sKomaSplit[clsInsertIndex] == "26")
                {
                    sKomaSplit.Insert(clsInsertIndex + 1, "00");
                    insInsertIndex = clsInsertIndex + 6;
                }
                else
                {
                    return false;
                }
                //AttrID
                if (sKomaSplit[insInsertIndex] != "30")
                {
                    // The attribute id is the last part, so no further index is needed and any
                    // tokens after it are kept as they are.
                    if (sKomaSplit[insInsertIndex] == "31")
                    {
                        sKomaSplit.Insert(insInsertIndex + 1, "00");
                    }
                    else if (sKomaSplit[insInsertIndex] == "32")
                    {
                        sKomaSplit.Insert(insInsertIndex + 1, "00");
                    }
                    else
                    {
                        return false;
                    }
                }

                linkPath = string.Join(" ", sKomaSplit);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Reads class, instance and attribute ids from the same token layout as
        /// LinkPathComplement. With afterComplement true the pad tokens must already be present;
        /// with false they are inserted into the local list here, leaving the caller's string
        /// unchanged. Multi-byte ids join their tokens in order and parse as hex, so '21 04 00'
        /// gives class 0x0400 = 1024. Example: '20 04 24 64 30 03' gives class 4, instance 100,
        /// attribute 3.
        /// </summary>
        public bool ParsePath(bool afterComplement, string linkPath, out int classId, out int intstanceId, out int attributeId)
        {
            try
            {
                //ファイルパスで使われている数字を見る
                List<string> sKomaSplit = linkPath.Split(' ').ToList();
                //ついでに分解しておく
                int index = 0;
                //clsID
                if (sKomaSplit[index] == "20")
                {
                    classId = int.Parse(sKomaSplit[index + 1], System.Globalization.NumberStyles.HexNumber);
                    index = index + 2;
                }
                else if (sKomaSplit[index] == "21")
                {
                    if (!afterComplement)
                    {
                        sKomaSplit.Insert(index + 1, "00");
                    }
                    classId = int.Parse(sKomaSplit[index + 2] + sKomaSplit[index + 3], System.Globalization.NumberStyles.HexNumber);
                    index = index + 4;
                }
                else if (sKomaSplit[index] == "22")
                {
                    if (!afterComplement)
                    {
                        sKomaSplit.Insert(index + 1, "00");
                    }
                    classId = int.Parse(sKomaSplit[index + 2] + sKomaSplit[index + 3] + sKomaSplit[index + 4] + sKomaSplit[index + 5], System.Globalization.NumberStyles.HexNumber);
                    index = index + 6;
                }
                else
                {
                    // An unknown class tag zeroes all three outputs; an unknown instance or
                    // attribute tag further down keeps the ids already parsed and zeroes only the
                    // rest.
                    classId = 0;
                    intstanceId = 0;
                    attributeId = 0;
                    return false;
                }
                //InsId
                if (sKomaSplit[index] == "24")
                {
                    intstanceId = int.Parse(sKomaSplit[index + 1], System.Globalization.NumberStyles.HexNumber);
                    index = index + 2;
                }
                else if (sKomaSplit[index] == "25")
                {
                    if (!afterComplement)
                    {
                        sKomaSplit.Insert(index + 1, "00");
                    }
                    intstanceId = int.Parse(sKomaSplit[index + 2] + sKomaSplit[index + 3], System.Globalization.NumberStyles.HexNumber);
                    index = index + 4;
                }
                else if (sKomaSplit[index] == "26")
                {
                    if (!afterComplement)
                    {
                        sKomaSplit.Insert(index + 1, "00");
                    }
                    intstanceId = int.Parse(sKomaSplit[index + 2] + sKomaSplit[index + 3] + sKomaSplit[index + 4] + sKomaSplit[index + 5], System.Globalization.NumberStyles.HexNumber);
                    index = index + 6;
                }
                else
                {
                    intstanceId = 0;
                    attributeId = 0;
                    return false;
                }
                //AttrID
                if (sKomaSplit[index] == "30")
                {
                    attributeId = int.Parse(sKomaSplit[index + 1], System.Globalization.NumberStyles.HexNumber);
                }
                else if (sKomaSplit[index] == "31")
                {
                    if (!afterComplement)
                    {
                        sKomaSplit.Insert(index + 1, "00");
                    }
                    attributeId = int.Parse(sKomaSplit[index + 2] + sKomaSplit[index + 3], System.Globalization.NumberStyles.HexNumber);
                }
                else if (sKomaSplit[index] == "32")
                {
                    if (!afterComplement)
                    {
                        sKomaSplit.Insert(index + 1, "00");
                    }
                    attributeId = int.Parse(sKomaSplit[index + 2] + sKomaSplit[index + 3] + sKomaSplit[index + 4] + sKomaSplit[index + 5], System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    attributeId = 0;
                    return false;
                }

                return true;
            }
            catch
            {
                // Any exception, such as an index past the last token or a token that is not hex,
                // zeroes all three ids and returns false.
                classId = 0;
                intstanceId = 0;
                attributeId = 0;
                return false;
            }
        }

        /// <summary>
        /// Drops every cached file, so the next read parses its section from disk again.
        /// </summary>
        public void ClearCache()
        {
            IniCache.Clear();
        }

        /// <summary>
        /// The shared instance handed out by GetInstance.
        /// </summary>
        static EdsParser ObjInstance;
        /// <summary>
        /// StackA holds the tokens of an open quoted string while SplitValueByComments runs; StackB
        /// collects the finished fields.
        /// </summary>
        List<string> StackA = new List<string>();
        List<string> StackB = new List<string>();
        /// <summary>
        /// When true, the next PushToB starts a new field instead of appending to the last one.
        /// </summary>
        bool Newstr = false;
        /// <summary>
        /// Taken by SectionParser around its work on IniCache and the shared stacks.
        /// </summary>
        Object Locker = new Object();


        /// <summary>
        /// Number of files IniCache keeps before the lowest-Count file is evicted.
        /// </summary>
        private const int CACHE_SIZE = 5;

       

        /// <summary>
        /// Loads one section of a file into IniCache unless that file and section are already
        /// cached. The section argument is used as a regular expression searched anywhere in each
        /// header line, so 'Param1' also matches '[Param10]', while the cache entry is stored under
        /// the section text as passed. A value ends at a line ending with ';', at the next key
        /// line, or at the end of the section.
        /// </summary>
        void SectionParser(string edsFilePath,string section)
        {
            if (!File.Exists(edsFilePath))
            {
                return;
            }

            lock(Locker)
            {
                if (HasSectionInCache(edsFilePath, section))
                {
                    return;
                }

                // Each parse starts with empty stacks and Newstr false, so fields from an earlier
                // parse are not carried into this one.
                Newstr = false;
                StackA.Clear();
                StackB.Clear();

                Newstr = false;
                StreamReader sr = new StreamReader(edsFilePath, System.Text.Encoding.UTF8);
                StringBuilder ValueBuilder = new StringBuilder();
                

                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    if (string.IsNullOrEmpty(line)) continue;
                    // Comment lines are recognized only when ';' or '#' is the very first
                    // character, since the line is not trimmed here.
                    if (Regex.Match(line, @"^(;|#).*$").Success) continue;
                    if (!Regex.Match(line, @"^\[.*\]").Success) continue;
                    if (!Regex.Match(line, section).Success) continue;

                    bool isAppendLine = false;
                    // The first line of the section is read raw; later lines pass through
                    // GetPureString.
                    line = sr.ReadLine();

                    var iniCacheItem = IniCache.FirstOrDefault(x => x.Key == edsFilePath);
                    IniFileData IniFileObj = iniCacheItem.Value;
                    if (IniFileObj == null)
                    {
                        //cacheoutの判定はここで行う
                        if (IniCache.Count >= CACHE_SIZE)
                        {
                            // With CACHE_SIZE files cached, the file with the smallest Count is
                            // evicted; on a tie the first one met in enumeration goes. Only counts
                            // strictly below uint.MaxValue are chosen, so when every entry sits at
                            // uint.MaxValue nothing is removed.
                            uint minNum = uint.MaxValue;
                            string targetToRemove = "";
                            foreach (KeyValuePair<string, IniFileData> pair in IniCache)
                            {
                                if (pair.Value.Count < minNum)
                                {
                                    minNum = pair.Value.Count;
                                    targetToRemove = pair.Key;
                                }
                            }

                            if (targetToRemove != "")
                            { 
                                IniCache.Remove(targetToRemove);
                            }
                        }


                        IniFileObj = new IniFileData();
                        IniCache.Add(edsFilePath, IniFileObj);
                    }

                    Section sectionObj = new Section();
                    // The section is registered before its keys are read, so HasSectionInCache
                    // reports it even when no keys are stored for it.
                    IniFileObj.SectionList.Add(section, sectionObj);
                    // Each newly parsed section raises the file's Count, which eviction treats as
                    // a usage score.
                    IniFileObj.Count++;

                    string Key = "";
                    // Reads until the next header line or the end of the file; ReadLine gives null
                    // at the end, which is why GetPureString passes null through.
                    while (line != null && !Regex.Match(line, @"^\[.*\]").Success)
                    {
                        // A key line arriving while a value is still open first closes that value;
                        // the line is not advanced, so the next pass handles the same line as a
                        // new key.
                        if (isAppendLine && IsKeyFormat(line))
                        {
                            //セミコロンでsplitしてvalueにはいる．
                            List<string> HitValue = SplitValueByComments(ValueBuilder.ToString());
                            //Key, valueを更新
                            sectionObj.KeyValue.Add(Key, HitValue);

                            ValueBuilder.Clear();

                            isAppendLine = false;
                        }
                        else
                        {
                            if (isAppendLine || IsKeyFormat(line))
                            {
                                // Only the first '=' splits the line, so 'K = a=b' gives key 'K'
                                // and value 'a=b'.
                                if (IsKeyFormat(line))
                                {
                                    //イコールで分割してKeyを取る
                                    var keyvalue = line.Split(new[] { '=' }, 2);
                                    Key = keyvalue[0].Trim();
                                    line = GetPureString(keyvalue[1]);
                                }


                                // An empty value after '=' leaves isAppendLine set with nothing
                                // buffered, so the next key line stores this key with an empty
                                // field list and ReadString falls back to its default.
                                if (line != "")
                                {
                                    // A value whose cleaned line ends with ';' is complete and
                                    // stored at once; otherwise later lines are appended until one
                                    // ends with ';' or a new key appears.
                                    ValueBuilder.Append(line);
                                    //最終行がセミコロンの時はaddline,しないのならisAppend
                                    //append lineはsplitbyValueに任せる
                                    if (GetPureString(line).Substring(line.Length - 1, 1) == ";")
                                    {
                                        //セミコロンでsplitしてvalueにはいる．
                                        List<string> HitValue = SplitValueByComments(ValueBuilder.ToString());
                                        //Key, valueを更新
                                        sectionObj.KeyValue.Add(Key, HitValue);

                                        ValueBuilder.Clear();

                                        // After storing, the next line is read here and the loop
                                        // continues at once, skipping the read at the bottom.
                                        line = sr.ReadLine();
                                        line = GetPureString(line);
                                        isAppendLine = false;

                                        continue;
                                    }
                                }

                                isAppendLine = true;

                            }

                            line = sr.ReadLine();
                            line = GetPureString(line);
                        }

                    }

                    //空の場合と，keyが未定義の場合は飛ばす．
                    if (ValueBuilder.Length == 0 || Key == "")
                    {
                        // The section ended with no pending value or no key, so scanning the file
                        // stops; otherwise the pending value is stored below and the scan goes on.
                        break;
                    }
                    else
                    {
                        //セミコロンでsplitしてvalueにはいる．
                        List<string> HitValue = SplitValueByComments(ValueBuilder.ToString());
                        //Key, valueを更新
                        sectionObj.KeyValue.Add(Key, HitValue);

                        ValueBuilder.Clear();
                    }


                }
                sr.Close();
            }
        }


        /// <summary>
        /// Copies the key's field list into result; Count is raised only when that list is
        /// non-empty, and result is left untouched when the file, section or key is absent.
        /// </summary>
        void FindValueInCache(string edsFilePath, string section, string key, ref List<string> result)
        {
            if (IniCache.ContainsKey(edsFilePath))
            {
                if (IniCache[edsFilePath].SectionList.ContainsKey(section))
                {
                    if (IniCache[edsFilePath].SectionList[section].KeyValue.ContainsKey(key))
                    { 
                        result = new List<string>(IniCache[edsFilePath].SectionList[section].KeyValue[key]);

                        if (result.Count != 0)
                        { 
                            IniCache[edsFilePath].Count++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike FindValueInCache, Count is raised even when the section holds no keys.
        /// </summary>
        void FindKeysInCache(string edsFilePath, string section, ref List<string> result)
        {
            if (IniCache.ContainsKey(edsFilePath))
            {
                if (IniCache[edsFilePath].SectionList.ContainsKey(section))
                {
                    result = new List<string>(IniCache[edsFilePath].SectionList[section].KeyValue.Keys.ToList());
                    IniCache[edsFilePath].Count++;
                }
            }
        }

        /// <summary>
        /// True when this exact section string is cached for the file, whether or not any keys were
        /// stored in it.
        /// </summary>
        bool HasSectionInCache(string edsFilePath, string section)
        {
            if (IniCache.ContainsKey(edsFilePath))
            {
                if (IniCache[edsFilePath].SectionList.ContainsKey(section))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Splits one raw value into fields. The value gets a closing ';' if it lacks one, each
        /// comma-separated piece is trimmed and cut at '$', and the text is tokenized into ';',
        /// ',', '"' and runs of other characters. Quoted text gathers in StackA and is pushed as
        /// one field when the quote closes; commas outside quotes start a new field, and ';'
        /// outside quotes ends parsing. Example: '1, "abc", 2' gives ["1", "abc", "2"].
        /// </summary>
        List<string> SplitValueByComments(string value)
        {
            //V1.0は1行対象なので最後がセミコロンじゃなかったら最後にセミコロンをつける
            //ただ，valueが空の場合と，セミコロンNGでもPushなないので

            int lem = value.Length - 1;
            // An empty value gets no ';', so it tokenizes to nothing and yields an empty list.
            if (lem >= 0 && value[lem] != ';')
            {
                value += ";";
            }

            //ここで列分解
            var valueSplit = value.Split(',').Select(x => GetPureString(x));
            value = string.Join(",", valueSplit);


           
            List<string> kanjiBroken = new List<string>();

            //トリムされた文字列のインデックスを作った．
            StringBuilder tempStr = new StringBuilder();
            foreach (char c in value)
            {
                // The pattern matches a single ';', ',' or '"', each of which becomes its own
                // token; since the value now ends with ';', the last run of other characters is
                // always flushed.
                if (Regex.Match(c.ToString(), @"^(;|,|"")").Success)
                {
                    if (tempStr.Length != 0)
                    {
                        kanjiBroken.Add(tempStr.ToString());
                        tempStr.Clear();
                    }

                    kanjiBroken.Add(c.ToString());
                    continue;
                }
                tempStr.Append(c.ToString());
            }

            string comparisonName = "";
            //一つ前の要素を取るのはStackbの位置とCommaの数と略語を文字列に
            //$は略語とコメントどっちに入る？上のページにある"$"の例(EIP SM-32)はコメントでない
            foreach (var item in kanjiBroken)
            {
                // A closing quote pops StackA back to the matching opening quote and pushes the
                // joined text; a quote with no open one on StackA opens a quoted string.
                if (item == "\"")
                {
                    if (StackA.Any(x => x == "\""))
                    {
                        tempStr.Clear();
                        for (int i = StackA.Count - 1; i >= 0; i--)
                        {
                            if (StackA[i] == "\"")
                            {
                                StackA.RemoveAt(i);
                                break;
                            }
                            tempStr.Insert(0, StackA[i]);
                            StackA.RemoveAt(i);
                        }
                        this.PushToB(tempStr.ToString());
                    }
                    else
                    {
                        StackA.Add("\"");
                    }
                }
                else if (item == ",")
                {
                    // A comma inside quotes is kept as text; outside quotes it makes the next push
                    // start a new field, and a comma straight after another comma first pushes an
                    // empty field. Example: 'A,,B;' gives ["A", "", "B"].
                    if (StackA.Any(x => x == "\""))
                    {
                        StackA.Add(",");
                    }
                    else if (comparisonName == ",")
                    {
                        //B,,,Dの時に，：27.Jun
                        PushToB("");
                        
                        Newstr = true;
                    }else
                    {
                        Newstr = true;
                    }
                }
                else if (item == ";")
                {
                    // A ';' right after a comma adds an empty last field, so 'A,B,;' gives ["A",
                    // "B", ""]; outside quotes ';' ends parsing, inside quotes it is kept as text.
                    if (comparisonName == ",")
                    {
                        //A,B;の時にAB; 
                        PushToB("");
                        break;
                    }

                    if (!StackA.Any(x => x == "\""))
                    {
                        break;
                    }

                    StackA.Add(item);
                }
                else
                {
                    // Plain text goes to StackA while a quoted string is open, otherwise straight
                    // into the current field, so 'A"b"' becomes the single field 'Ab'.
                    if (StackA.Count != 0)
                    { 
                        StackA.Add(item);
                    }
                    else
                    { 
                        PushToB(item);
                    }
                }
                comparisonName = item;
            }

            // The fields are copied out and StackB is cleared so the next value starts with no
            // fields.
            List<string> result = new List<string>();
            result.AddRange(StackB);

            StackB.Clear();
            return result;
        }

        /// <summary>
        /// A line counts as a key line when it has '=' and either no '"' or an '=' before the first
        /// '"'; 'Name = "a=b"' qualifies, '"x=1"' does not.
        /// </summary>
        bool IsKeyFormat(string str)
        {
            if (str.Contains("="))
            {
                if (str.Contains("\""))
                {
                    if (str.IndexOf("=", StringComparison.Ordinal) < str.IndexOf("\"", StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends str to the last field unless Newstr is set or no field exists yet; in that case
        /// str starts a new field and Newstr is cleared.
        /// </summary>
        private void PushToB(string str)
        {
            if (!Newstr && StackB.Count != 0)
            {
                StackB[StackB.Count - 1] += str;
            }
            else
            {
                StackB.Add(str);
                Newstr = false;
            }
        }

        /// <summary>
        /// Trims, cuts at the first '$' and trims again, so 'abc $ note' gives 'abc'; null comes
        /// back as null.
        /// </summary>
        private string GetPureString(string str)
        {
            //toStringが空白になるのを防止．　ヌルの場合を通す．
            if (str == null)
            {
                return null;
            }

            // 端っこの空白を削除
            str = str.Trim();
            // $からコメント区切り
            var split = str.Split('$');
            // 端っこの空白を削除して戻す
            return split[0].Trim();
        }

        /// <summary>
        /// Text containing '0x' or '0X' is parsed as hex, so '0x1A' gives 26; other text is parsed
        /// as decimal; either failure gives 0.
        /// </summary>
        private void IntTryParse(string s, out int result)
        {
            if (s.Contains("0x") || s.Contains("0X"))
            { 
                try
                {
                    result = Convert.ToInt32(s, 16);
                }
                catch
                { 
                    result = 0;
                }
            }
            else
            {
                int.TryParse(s, out result);
            }
        }

    }
}
