/*
 * Turns the line-based text of an ISP project into a list of strings that, joined, read as XML
 * under an <ISPProject> root. Both public entry points wrap the same dispatcher,
 * HandlePreProcessedString. It reads one line at a time, and on an exact section marker it hands
 * the shared TextReader and output list to a section handler. Each handler consumes lines up to
 * its own end marker and appends start tags, attributes, CDATA blocks or comment elements. Lines
 * that start no section go through ReplaceMatchLineWithTags, which rewrites bracketed and
 * underscore-suffixed markers into elements prefixed B_. Because every handler advances the one
 * reader, each section must be closed by its end marker for dispatch to resume at the right line.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Linq;
using System.IO;
using System.ComponentModel.Composition;
using System.Security;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// 用于处理ISP工程文件的预处理类
    /// </summary>
    [Export(typeof(FilePreprocessor))]
    public class FilePreprocessor
    {
        #region Public Methods

        /// <summary>
        /// 得到经过预处理的字符串集合
        /// </summary>
        /// <param name="fileName">ISP工程文件的名称</param>
        /// <returns>预处理后的字符串列表</returns>
        public List<string> GetPreProcessedStringListFromFile(string fileName)
        {
            // The root element is opened before any input is read and closed after, so everything
            // the handlers emit sits inside one <ISPProject> element.
            List<string> projDataList = new List<string>();
            projDataList.Add("<ISPProject>");
            // File.OpenRead throws if the file is missing or unreadable, before any dispatch
            // happens. The nested using blocks dispose the reader and the stream even when a
            // handler throws. StreamReader honours a byte order mark and otherwise decodes UTF-8.
            using (FileStream fileStream = File.OpenRead(fileName))
            {
                using (TextReader reader = new StreamReader(fileStream))
                {
                    HandlePreProcessedString(reader, projDataList);
                }
            }
            projDataList.Add("</ISPProject>");
            return projDataList;
        }

        /// <summary>
        /// Gives the same result as the file overload for text already in memory. A StringReader
        /// yields the same lines, so identical text produces identical output on both paths.
        /// </summary>
        public List<string> GetPreProcessedStringListFromString(string unicodeString)
        {
            List<string> projDataList = new List<string>();
            projDataList.Add("<ISPProject>");
            using (TextReader reader = new StringReader(unicodeString))
            {
                HandlePreProcessedString(reader, projDataList);
            }
            projDataList.Add("</ISPProject>");
            return projDataList;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Compares each whole line, untrimmed, against the section markers and lets the matching
        /// handler consume the rest of that section from the same reader. When a handler returns,
        /// this loop resumes at the first line after the section, and output stays in input order.
        /// </summary>
        private void HandlePreProcessedString(TextReader reader,List<string> strList)
        {
            // Peek returns -1 once the reader is exhausted, which ends the loop. Handlers that
            // read past the end get null from ReadLine instead.
            while (reader.Peek() > -1)
            {
                string lineStr = reader.ReadLine();
                // Matching is exact, so a marker with leading spaces or trailing text falls
                // through to ReplaceMatchLineWithTags instead of reaching its handler.
                if (lineStr ==("[TASK_S]"))
                {
                    PreProcessTask(strList, reader);
                }
                else if (lineStr == ("<PROJECT>"))
                {
                    PreProcessHeader(strList, reader);
                }
                else if (lineStr == ("<POU>"))
                {
                    PreProcessPOU(strList, reader);
                }
                else if (lineStr == ("<DUT_NODE>"))
                {
                    // Only the first body line is joined to the opening CDATA here, e.g.
                    // "<DUT_NODE>", "TYPE A" gives "<DUT_NODE><![CDATA[TYPE A". Later body lines
                    // go back through this loop's normal dispatch until the "</DUT_NODE>" branch
                    // below closes the CDATA.
                    lineStr = reader.ReadLine();
                    if (lineStr == ("</DUT_NODE>"))
                    {
                        // An empty block becomes the single entry
                        // "<DUT_NODE><![CDATA[]]></DUT_NODE>", so no separate close is expected.
                        strList.Add("<DUT_NODE>"+"<![CDATA[]]>" + lineStr);
                    }
                    else
                    {
                        strList.Add("<DUT_NODE>"+"<![CDATA[" + lineStr);
                    }
                }
                else if (lineStr == ("</DUT_NODE>"))
                {
                    // Closes the CDATA opened by the DUT_NODE branch above; the closing tag itself
                    // is kept after "]]>".
                    strList.Add("]]>" + lineStr);
                }
                else if (lineStr == ("<IL_ST_CODE>"))
                {
                    // Unlike DUT_NODE, the whole code body is consumed here verbatim.
                    // "<IL_ST_CODE>", "LD X0", "OUT Y0", "</IL_ST_CODE>" becomes
                    // "<IL_ST_CODE><![CDATA[LD X0", "OUT Y0", "]]></IL_ST_CODE>", so characters
                    // like < and & in code need no escaping.
                    lineStr = reader.ReadLine();
                    if (lineStr == ("</IL_ST_CODE>"))
                    {
                        strList.Add("<IL_ST_CODE>" + "<![CDATA[]]>" + lineStr);
                    }
                    else
                    {
                        strList.Add("<IL_ST_CODE>" + "<![CDATA[" + lineStr);
                        lineStr = reader.ReadLine();
                        // Body lines are not checked against any other marker, so a marker-like
                        // line inside code stays code; only the exact closing tag ends the block.
                        while (lineStr != ("</IL_ST_CODE>"))
                        {
                            strList.Add(lineStr);
                            lineStr = reader.ReadLine();
                        }
                        strList.Add("]]>" + lineStr);
                    }
                }
                else if (lineStr == ("</IL_ST_CODE>"))
                {
                    // Reached for a closing tag outside the block above. For example, an indented
                    // "<IL_ST_CODE>" line is opened by ReplaceMatchLineWithTags with a separate
                    // "<![CDATA[" entry and is then closed here.
                    strList.Add("]]>" + lineStr);
                }
                else if (lineStr == ("[LD_NODE]"))
                {
                    PreProcessLDNode(strList, reader);
                }
                else if (lineStr == ("[SFC_NODE]"))
                {
                    PreProcessSFCNode(strList, reader);
                }
                else if (lineStr == ("<ACT>"))
                {
                    PreProcessActionNode(strList, reader);
                }
                else if (lineStr == ("<TRANS>"))
                {
                    PreProcessTransitionNode(strList, reader);
                }
                else if (lineStr == ("<PROPERTIES_START>"))
                {
                    PreProcessNetworkProperties(strList, reader);
                }
                else if (lineStr == ("[MONITOR_START]"))
                {
                    PreProcessMonitorTable(strList, reader);
                }
                else if (lineStr == "[BIT_RANGE]")
                {
                    // The range name passed in is both the wrapper element name and the stem of
                    // the end marker "[/NAME]" the handler waits for.
                    PreProcessSystemVariableRangeNode(strList, "BIT_RANGE",reader);
                }
                else if (lineStr == "[WORD_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "WORD_RANGE",reader);
                }
                else if (lineStr == "[M_DEVICE_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "M_DEVICE_RANGE",reader);
                }
                else if (lineStr == "[D_DEVICE_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "D_DEVICE_RANGE",reader);
                }
                else if(lineStr=="[LABEL_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "LABEL_RANGE",reader);
                }
                else if (lineStr == "[STEP_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "STEP_RANGE",reader);
                }
                else if (lineStr == "[TIMER_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "TIMER_RANGE",reader);
                }
                else if (lineStr == "[COUNTER_RANGE]")
                {
                    PreProcessSystemVariableRangeNode(strList, "COUNTER_RANGE",reader);
                }
                else if (lineStr == "<CAVCanvas>")
                {
                    // The whole canvas is collected and added as one list entry containing newline
                    // characters.
                    PreProcessCAV(strList, reader);
                }
                else if (lineStr == "(*")
                {
                    // A comment standing alone at top level is kept as "(*" ... "*)" with an
                    // escaped body, not turned into a Comment element. PreProcessComment does that
                    // only for comments inside headers, POUs, properties and SFC nodes.
                    PreProcessCommentContent(strList, reader);
                }
                else
                {
                    // Anything else expands to one or two entries, depending on which pattern
                    // ReplaceMatchLineWithTags matched.
                    var strArray = ReplaceMatchLineWithTags(lineStr);
                    foreach (var str in strArray)
                    {
                        strList.Add(str);
                    }
                }
            }
        }

        #region Comment

        /// <summary>
        /// The markers are written back around the body, and each body line is entity-escaped, e.g.
        /// "a&lt;b" becomes "a&amp;lt;b". The comment text therefore survives XML parsing as plain
        /// text.
        /// </summary>
        private void PreProcessCommentContent(List<string> strList, TextReader reader)
        {
            //"(*"已经读过了
            strList.Add("(*");
            string lineStr=reader.ReadLine();
         
            List<string> commentLines = new List<string>();
            while (lineStr != "*)")
            {
                string resultStr = lineStr;
                // The out parameter overwrites resultStr on every call; it equals the line itself
                // when nothing needed escaping.
                TryEscapeSpecialOperator(lineStr, out resultStr);
                commentLines.Add(resultStr);
                lineStr = reader.ReadLine();
            }
            foreach (var str in commentLines)
            {
               strList.Add(str);
            }
            //"*)"已经读过了
            strList.Add("*)");
        }

        #endregion

        #region Tag Replace

        /// <summary>
        /// All matches are computed up front, then the if-chain takes the first one that succeeded,
        /// so branch order decides the result. Patterns are unanchored, so a match anywhere in the
        /// line counts. For the B_ and unknown_element branches the whole line is replaced by the
        /// generated tag and the rest is dropped.
        /// </summary>
        private string[] ReplaceMatchLineWithTags(string line)
        {
            List<string> retStrList = new List<string>();
            // \w+ also matches underscores and backtracks to the last position followed by
            // "_START" or "_S", and the lookahead keeps that suffix out of the match. So
            // "[MAIN_START]" gives "[MAIN", emitted as "<B_MAIN>", and "[A_B_S]" gives "[A_B".
            // Only "_S" is required, so "[A_SIZE]" also matches.
            var leftBrace_SE = Regex.Match(line, @"\[\w+(?=_(START|S))");
            // This is the same for ends: "[MAIN_END]" yields "</B_MAIN>". It is only used when no
            // start pattern matched, so "[A_S_END]" opens "<B_A>" instead.
            var rihtBrace_SE = Regex.Match(line, @"\[\w+(?=_(END|E))");

            //正则表达式："<"或"</"+空白+">"
            var unknownTag = Regex.Match(line, @"</?\s*>");
     
            // These two and the ARY_VAR pair match the tag anywhere in the line. The line itself
            // is kept and a CDATA opener or closer is added as a separate entry, so the body lines
            // between them need no escaping.
            var ILStartRegexMatch = Regex.Match(line, @"<IL_ST_CODE>");
            var ILEndRegexMatch = Regex.Match(line, @"</IL_ST_CODE>");

            //正则表达式:"<"+"\w+_(START|S)"+">"
            var newSEStartTag_SE = Regex.Match(line, @"<\w+(?=_(START|S)>)");
            // Unlike the bracket patterns, the angle forms require ">" right after the suffix.
            // "<DATA_E>" gives "</B_DATA>", but "<DATA_SIZE>" matches neither form. Closing tags
            // such as "</POU>" never match, because \w cannot match "/".
            var newSEEndTag_SE = Regex.Match(line, @"<\w+(?=_(END|E)>)");

            //数组变量开始匹配正则表达式
            var varArrayStartTag = Regex.Match(line, @"<ARY_VAR>");
            var varArrayEndTag = Regex.Match(line, @"</ARY_VAR>");

            // The chain stops at the first success. The bracket forms come first, so they win over
            // every angle-bracket form.
            if (leftBrace_SE.Success)
            {
                retStrList.Add("<B_" + leftBrace_SE.Value.Substring(1, leftBrace_SE.Value.Length - 1) + ">");         
            }
            else if (rihtBrace_SE.Success)
            {
                retStrList.Add("</B_" + rihtBrace_SE.Value.Substring(1, rihtBrace_SE.Value.Length - 1) + ">");
            }

            else if (unknownTag.Success)
            {
                // An empty tag such as "<>" or "</ >" is replaced by an empty unknown_element,
                // discarding the rest of the line.
                retStrList.Add("<unknown_element>");
                retStrList.Add("</unknown_element>");
            }
            else if (ILStartRegexMatch.Success|| varArrayStartTag.Success)
            {
                retStrList.Add(line);
                retStrList.Add("<![CDATA[");
            }
            else if (ILEndRegexMatch.Success|| varArrayEndTag.Success)
            {
                retStrList.Add("]]>");
                retStrList.Add(line);
            }

            else if (newSEStartTag_SE.Success)
            {
                retStrList.Add("<B_" + newSEStartTag_SE.Value.Substring(1, newSEStartTag_SE.Value.Length - 1) + ">");
            }
            else if (newSEEndTag_SE.Success)
            {
                retStrList.Add("</B_" + newSEEndTag_SE.Value.Substring(1, newSEEndTag_SE.Value.Length - 1) + ">");
            }
         
            else if (line == "[LD_NODE]")
            {
                retStrList.Add("<LDNode>");
            }
            else if (line == "[END_LD_NODE]")
            {
                retStrList.Add("</LDNode>");
            }
            else
            {
                // Lines matching nothing, including ordinary closing tags and plain text, are
                // copied unchanged.
                retStrList.Add(line);
            }
          
            return retStrList.ToArray();
        }

        #endregion

        #region Process Tasks

        /// <summary>
        /// Gathers key=value lines into attributes of a TaskItem start tag. The tag is emitted when
        /// the first T_PName line arrives, or at the end if none does, so attributes must come before any T_PName. Each
        /// T_PName becomes a child element.
        /// </summary>
        private void PreProcessTask(List<string> strList, TextReader reader)
        {
            // Values are copied without entity escaping. Split('=') keeps only the text between
            // the first and second "=", so "Cond=A=B" becomes Cond="A".
            StringBuilder taskTotalProxy = new StringBuilder();
            taskTotalProxy.Append("<TaskItem ");
            // firstRun turns true once the start tag has been written; later key=value lines still
            // go into the builder but are never emitted.
            bool firstRun = false;
            string currentStr = reader.ReadLine();

            while ( currentStr!= ("[TASK_E]"))
            {
                // This is a Contains check, not a prefix check, so any line holding "T_PName="
                // becomes a child. Example: "Name=T1", "T_PName=MAIN", "T_PName=SUB" gives
                // "<TaskItem Name="T1" >", "<T_PName>MAIN</T_PName>", "<T_PName>SUB</T_PName>",
                // then "</TaskItem>".
                if (currentStr.Contains("T_PName="))
                {
                    if (!firstRun)
                    {
                        taskTotalProxy.Append(">");
                        strList.Add(taskTotalProxy.ToString());
                        firstRun = true;
                    }
                    var assignArr = currentStr.Split('=');
                    strList.Add("<T_PName>" + assignArr[1] + "</T_PName>");
                }
                else
                {
                    var assignArr = currentStr.Split('=');
                    taskTotalProxy.Append(assignArr[0]);
                    taskTotalProxy.Append("=\"");
                    taskTotalProxy.Append(assignArr[1]);
                    taskTotalProxy.Append("\" ");
                }
                currentStr = reader.ReadLine();
            }
            // With no T_PName lines the start tag is written here, e.g. "<TaskItem Name="T1" >"
            // directly followed by "</TaskItem>".
            if (!firstRun)
            {
                taskTotalProxy.Append(">");
                strList.Add(taskTotalProxy.ToString());
            }
            strList.Add("</TaskItem>");
        }

        #endregion

        #region Project

        /// <summary>
        /// Reads the lines after "&lt;PROJECT&gt;" up to "&lt;/PROJECT&gt;", escaping assignment
        /// values through TryReadOneAssignment and skipping lines without "=". The start tag is
        /// written only when a "(*" line arrives, so header attributes must precede the comment,
        /// which becomes a Comment child.
        /// </summary>
        private void PreProcessHeader(List<string> strList,TextReader reader)
        {
            StringBuilder headerProxy = new StringBuilder();
            headerProxy.Append("<PROJECT ");
            string currentStr = reader.ReadLine();
            while(currentStr!= ("</PROJECT>"))
            {
                if ((currentStr) == ("(*"))
                {
                    headerProxy.Append(">");
                    strList.Add(headerProxy.ToString());
                    // PreProcessComment consumes everything through "*)", so the next ReadLine
                    // returns the line after the comment.
                    PreProcessComment(strList, reader);
                }
                else
                {
                    TryReadOneAssignment(headerProxy, currentStr);
                }
                currentStr = reader.ReadLine();
            }
            strList.Add("</PROJECT>");
        }

        //result == true: succeed in reading this line
        //result == false: fail to read this line
        private bool TryReadOneAssignment(StringBuilder builder, string line)
        {
            // With a null builder or a line without "=", nothing is appended and false is
            // returned. Only the value is escaped; the key is written as is. Text after a second
            // "=" is dropped, so "Title=a<b=c" appends Title="a&lt;b" plus a space.
            if (builder != null)
            {
                if (line.Contains("="))
                {
                    var arr = line.Split('=');
                    builder.Append(arr[0]);
                    builder.Append("=\"");
                    string resultStr=arr[1];
                    TryEscapeSpecialOperator(arr[1],out resultStr);
                    builder.Append(resultStr);
                    builder.Append("\" ");
                    return true;
                }
            }
            return false;
        }

        //result == true: succeed in reading this line
        //result == false: fail to read this line
        private bool TryReadOneAssignment(string line,out string xmlAssignment)
        {
            // Performs the same conversion as the builder overload but returns a string.
            // xmlAssignment stays empty when the line has no "="; for "Mode=1" it is Mode="1"
            // followed by a space.
            xmlAssignment = string.Empty;
            if (line.Contains("="))
            {
                StringBuilder attrBuilder = new StringBuilder();
                var arr = line.Split('=');
                attrBuilder.Append(arr[0]);
                attrBuilder.Append("=\"");
                string resultStr = arr[1];
                TryEscapeSpecialOperator(arr[1], out resultStr);
                attrBuilder.Append(resultStr);
                attrBuilder.Append("\" ");
                xmlAssignment = attrBuilder.ToString();
                return true;
            }
            return false;
        }

        //过滤字符串，使其能用于XMLDataModel的解析
        //result == true: conversion occured
        //result == false: no special character exists
        private bool TryEscapeSpecialOperator(string sourceString, out string convertString)
        {
            // Null or empty input comes back unchanged with false. Otherwise the five XML special
            // characters become entities, and the result only reports whether anything changed:
            // "x>0" yields "x&gt;0" and true, while "abc" yields "abc" and false.
            bool result = false;
            string tempStr = sourceString;
            if (!string.IsNullOrEmpty(tempStr))
            {
                // "&" must be replaced first. Otherwise the "&" in entities produced by later
                // replacements would be escaped again. For example, "<" would end up as
                // "&amp;lt;".
                tempStr = tempStr.Replace("&", "&amp;");
                tempStr = tempStr.Replace("'", "&apos;");
                tempStr = tempStr.Replace("\"", "&quot;");
                tempStr = tempStr.Replace(">", "&gt;");
                tempStr = tempStr.Replace("<", "&lt;");
                if (sourceString!=tempStr)
                {
                    result = true;
                }
            }
            convertString = tempStr;
            return result;
        }

        //使原来浅解析过后的字符串变回原来的样子
        public static string EscapeDecode(string value)
        {
            // Undoes the five entities produced by TryEscapeSpecialOperator, so text escaped once
            // decodes back: "a&lt;b &amp; c" becomes "a<b & c". Null and empty strings are
            // returned as given.
            string resultStr = value;
            if (!string.IsNullOrEmpty(value))
            {
                resultStr = value.Replace("&amp;", "&").Replace("&apos;", "'").
                   Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<");
            }
            return resultStr;
        }

        #endregion

        #region POU

        /// <summary>
        /// Gathers the lines after "&lt;POU&gt;" into attributes through TryReadOneAssignment and
        /// writes the start tag once the "(*" comment begins. No closing tag is written here; the
        /// element is closed by a later line such as "&lt;/POU&gt;", which ReplaceMatchLineWithTags
        /// passes through unchanged.
        /// </summary>
        private void PreProcessPOU(List<string> strList, TextReader reader)
        {
            StringBuilder pouNodeProxy = new StringBuilder();
            pouNodeProxy.Append("<POU ");
            string currenStr = reader.ReadLine();
            while (currenStr != "*)")
            {
                if ((currenStr) == ("(*"))
                {
                    pouNodeProxy.Append(">");
                    strList.Add(pouNodeProxy.ToString());
                    PreProcessComment(strList, reader);
                    // Returning right after the comment leaves the reader just past "*)", so the
                    // POU's remaining lines go through the main dispatch.
                    return;
                }
                // Lines without "=" are skipped, since TryReadOneAssignment then appends nothing.
                TryReadOneAssignment(pouNodeProxy, currenStr);
                currenStr = reader.ReadLine();
            }
        }

        #endregion

        #region SE Node

        #region Comment
        /// <summary>
        /// Precondition: the caller has already read "(*". This method consumes everything up to
        /// and including "*)". Body lines are escaped. The tags are joined onto the first and
        /// last lines, so a one-line comment "x" becomes "&lt;Comment&gt;x&lt;/Comment&gt;".
        /// </summary>
        private void PreProcessComment(List<string> strList, TextReader reader)
        {
            //"(*"已经读过了
            string lineStr = reader.ReadLine();

            // Comment lines are collected first so the tags can be attached to the first and last
            // entries before anything is written.
            List<string> commentLines = new List<string>();
            while (lineStr != "*)")
            {
                string resultStr;
                TryEscapeSpecialOperator(lineStr, out resultStr);
                commentLines.Add(resultStr);
                lineStr = reader.ReadLine();
            }

            // A three-line comment "a", "b", "c" becomes the entries "<Comment>a", "b",
            // "c</Comment>".
            if (commentLines.Count != 0)
            {
                //处理第一行，加上"<Comment>"
                commentLines[0] = ("<Comment>") + commentLines[0];
                //处理最后一行，加上"</Comment>"
                commentLines[commentLines.Count - 1] += ("</Comment>");
            }
            else
            {
                //空注释特殊处理，避免最后的结果存在“ ”部分
                commentLines.Add("<Comment>"); commentLines.Add("</Comment>");
            }

            foreach (var str in commentLines)
            {
                strList.Add(str);
            }

            //"*)"已经读过了
        }
        #endregion

        #region Network Properties
        /// <summary>
        /// Follows the header's pattern: attribute lines run until "&lt;PROPERTIES_END&gt;", the
        /// start tag is written at "(*" with the comment as child, and "&lt;/PROPERTIES&gt;" closes
        /// the element. Values are not escaped. Each non-comment line needs an "=", since arr[1] is
        /// read unconditionally and throws IndexOutOfRangeException otherwise.
        /// </summary>
        private void PreProcessNetworkProperties(List<string> strList,TextReader reader)
        {
            StringBuilder propertiesProxy = new StringBuilder();
            propertiesProxy.Append("<PROPERTIES ");
            string lineStr = reader.ReadLine();
            while (lineStr != ("<PROPERTIES_END>"))
            {
                if ((lineStr) == ("(*"))
                {
                    propertiesProxy.Append(">");
                    strList.Add(propertiesProxy.ToString());
                    PreProcessComment(strList, reader);
                }
                else
                {
                    var arr = lineStr.Split('=');
                    propertiesProxy.Append(arr[0]);
                    propertiesProxy.Append("=\"");
                    propertiesProxy.Append(arr[1]);
                    propertiesProxy.Append("\" ");
                }
                lineStr = reader.ReadLine();
            }
            strList.Add("</PROPERTIES>");
        }
        #endregion

        #region LD_NODE

        /// <summary>
        /// Turns each name=value line up to "[END_LD_NODE]" into one element named by the key, with
        /// the value in CDATA; lines without "=" are dropped.
        /// </summary>
        private void PreProcessLDNode(List<string> strList, TextReader reader)
        {
            strList.Add("<LDNode>");
            string currentStr = reader.ReadLine();
            while (currentStr != ("[END_LD_NODE]"))
            {
                if (currentStr.Contains("="))
                {
                    //Only ["A"="B=C"]
                    int index = currentStr.IndexOf("=");
                    string name = currentStr.Substring(0, index);
                    // Length - 1 - name.Length is the number of characters after the first "=", so
                    // later "=" signs stay in the value. For "Expr=A=B", index is 4, name is
                    // "Expr", Substring(5, 3) gives "A=B", and the emitted line is
                    // "<Expr><![CDATA[A=B]]></Expr>".
                    string nextStr = currentStr.Substring(index + 1, currentStr.Length - 1 - name.Length);
                    string leftStr = "<" + name + ">" + "<![CDATA[";
                    string rightStr = "]]>" + "</" + name + ">";
                    strList.Add(leftStr + nextStr + rightStr);
                }
                currentStr = reader.ReadLine();
            }
            strList.Add(("</LDNode>"));
        }

        #endregion

        #region SFC_NODE

        /// <summary>
        /// Attribute lines run until the node end, a comment or an action-list marker. Which one
        /// stopped the loop decides whether the node gets children or closes itself with "/&gt;".
        /// </summary>
        private void PreProcessSFCNode(List<string> strList, TextReader reader)
        {
            // Values are copied unescaped, and each attribute line needs an "=". Example: "ID=1",
            // "NAME=S0", then "[END_SFC_NODE]" gives "<SFC_NODE ID="1" NAME="S0" />".
            StringBuilder nodeTotalProxy = new StringBuilder();
            nodeTotalProxy.Append("<SFC_NODE ");
            string currentStr = reader.ReadLine();
            while ((currentStr != ("[END_SFC_NODE]"))&&(currentStr!="[SFC_NODE_ACT_LIST]")&&(currentStr!="(*"))
            {
                var arr = currentStr.Split('=');
                nodeTotalProxy.Append(arr[0]);
                nodeTotalProxy.Append("=\"");
                nodeTotalProxy.Append(arr[1]);
                nodeTotalProxy.Append("\" ");
                currentStr = reader.ReadLine();
            }
            if (currentStr == "[SFC_NODE_ACT_LIST]")
            {
                nodeTotalProxy.Append(">");
                strList.Add(nodeTotalProxy.ToString());
                strList.Add("<SFC_NODE_ACT_LIST>");
                // This line is the first action's opening marker and is not checked;
                // PreProcessSFCAction starts reading after it. Each call returns after its
                // "[END_NODE_ACT]", and the next ReadLine fetches either the next action's marker
                // or "[END_SFC_NODE_ACT_LIST]".
                currentStr = reader.ReadLine();
                while (currentStr != ("[END_SFC_NODE_ACT_LIST]"))
                {

                    PreProcessSFCAction(strList, reader);
                    currentStr = reader.ReadLine();
                }

                strList.Add("</SFC_NODE_ACT_LIST>");

                // After the action list, one more line decides the ending: a "(*" adds a Comment
                // child before the node closes.
                currentStr = reader.ReadLine();
                if (currentStr == ("(*"))
                {
                     PreProcessComment(strList, reader);
                     strList.Add("</SFC_NODE>");
                     // Discards the line after the comment, where the node's end marker is
                     // expected, so the main loop does not see it.
                     reader.ReadLine();
                }
                else
                {
           
                    // The line just read is the node's end marker, so it is consumed without a
                    // further read.
                    strList.Add("</SFC_NODE>");
                }
            }
            else
            {
                if (currentStr == ("(*"))
                {
                    // The comment ends the attribute list, so the tag is closed with ">", and the
                    // ReadLine below skips the end marker after "*)".
                    nodeTotalProxy.Append(">");
                    strList.Add(nodeTotalProxy.ToString());
                    PreProcessComment(strList, reader);
                    strList.Add("</SFC_NODE>");
                    reader.ReadLine();
                }
                else
                {
                    // The loop stopped at "[END_SFC_NODE]", which is already consumed, so the node
                    // closes itself.
                    nodeTotalProxy.Append("/>");
                    strList.Add(nodeTotalProxy.ToString());
                }
            }
            
        }

        /// <summary>
        /// Precondition: the caller has already read the action's opening line. Every line up to
        /// "[END_NODE_ACT]" becomes an unescaped attribute, and the action is written as one
        /// self-closing element such as "&lt;NODE_ACT NAME="A1" QUAL="N" /&gt;".
        /// </summary>
        private void PreProcessSFCAction(List<string> strList, TextReader reader)
        {
            StringBuilder actProxy = new StringBuilder();
            actProxy.Append("<NODE_ACT ");
            string currentStr = reader.ReadLine();

            while (currentStr != "[END_NODE_ACT]")
            {
                var arr = currentStr.Split('=');
                actProxy.Append(arr[0]);
                actProxy.Append("=\"");
                actProxy.Append(arr[1]);
                actProxy.Append("\" ");
                currentStr=reader.ReadLine();
            }
            actProxy.Append("/>");
            strList.Add(actProxy.ToString());
        }
        #endregion

        #region ACT
        /// <summary>
        /// Builds the ACT start tag from the lines before "&lt;ACTDATA&gt;", then handles the body
        /// until "&lt;/ACT&gt;" the way the main loop handles code, LD nodes and properties.
        /// </summary>
        private void PreProcessActionNode(List<string> strList, TextReader reader)
        {
            StringBuilder actProxy = new StringBuilder();
            actProxy.Append("<ACT ");
            string currentStr = reader.ReadLine();
            // Every line before "<ACTDATA>" needs an "=", since arr[1] is read without a check.
            while ((currentStr) != ("<ACTDATA>"))
            {
                var arr = currentStr.Split('=');
                actProxy.Append(arr[0]);
                actProxy.Append("=\"");
                actProxy.Append(arr[1]);
                actProxy.Append("\" ");
                currentStr = reader.ReadLine();
            }
            actProxy.Append(">");//Start Tag Complete
            strList.Add(actProxy.ToString());
            // The "<ACTDATA>" line ended the attribute loop without being written, so it is added
            // here.
            strList.Add("<ACTDATA>");
            // The condition is tested before the read, so the "</ACT>" line is read inside the
            // body, passes through ReplaceMatchLineWithTags unchanged and is written before the
            // loop ends. "</ACTDATA>" passes through the same way.
            while ((currentStr) != ("</ACT>"))
            {
                currentStr = reader.ReadLine();
                // Repeats the IL_ST_CODE handling of the main loop, because this loop reads the
                // ACT body itself.
                if (currentStr == ("<IL_ST_CODE>"))
                {
                    currentStr = reader.ReadLine();
                    if (currentStr == ("</IL_ST_CODE>"))
                    {
                        strList.Add("<IL_ST_CODE>" + "<![CDATA[]]>" + currentStr);
                    }
                    else
                    {
                        strList.Add("<IL_ST_CODE>" + "<![CDATA[" + currentStr);
                        currentStr = (reader.ReadLine());
                        while (currentStr != ("</IL_ST_CODE>"))
                        {
                            strList.Add(currentStr);
                            currentStr = reader.ReadLine();
                        }
                        strList.Add("]]>" + currentStr);
                    }
                }
                else if (currentStr == ("</IL_ST_CODE>"))
                {
                    strList.Add("]]>" + currentStr);
                }
                else if (currentStr == ("[LD_NODE]"))
                {
                    PreProcessLDNode(strList, reader);
                }
                else if (currentStr == ("<PROPERTIES_START>"))
                {
                    PreProcessNetworkProperties(strList, reader);
                }
                else
                {
                    var strArray = ReplaceMatchLineWithTags(currentStr);
                    foreach (var str in strArray)
                    {
                        strList.Add(str);
                    }
                }
            }
        }
        #endregion

        #region TRANS Node
        /// <summary>
        /// Mirrors PreProcessActionNode with TRANS and TRANSDATA: the start tag comes from the
        /// lines before "&lt;TRANSDATA&gt;", and the body runs until a "&lt;/TRANS&gt;" line. That
        /// line, like "&lt;/TRANSDATA&gt;", is read inside the loop and written unchanged.
        /// </summary>
        private void PreProcessTransitionNode(List<string> strList, TextReader reader)
        {
            StringBuilder transProxy = new StringBuilder();
            transProxy.Append("<TRANS ");
            string currentStr = reader.ReadLine();
            while ((currentStr) != ("<TRANSDATA>"))
            {
                var arr = currentStr.Split('=');
                transProxy.Append(arr[0]);
                transProxy.Append("=\"");
                transProxy.Append(arr[1]);
                transProxy.Append("\" ");
                currentStr = reader.ReadLine();
            }
            transProxy.Append(">");//Start Tag Complete
            strList.Add(transProxy.ToString());
            strList.Add("<TRANSDATA>");

            while ((currentStr) != ("</TRANS>"))
            {
                currentStr = reader.ReadLine();
                if (currentStr == ("<IL_ST_CODE>"))
                {
                    currentStr = reader.ReadLine();
                    if (currentStr == ("</IL_ST_CODE>"))
                    {
                        strList.Add("<IL_ST_CODE>" + "<![CDATA[]]>" + currentStr);
                    }
                    else
                    {
                        strList.Add("<IL_ST_CODE>" + "<![CDATA[" + currentStr);
                        currentStr = reader.ReadLine();
                        while (currentStr != ("</IL_ST_CODE>"))
                        {
                            strList.Add(currentStr);
                            currentStr = reader.ReadLine();
                        }
                        strList.Add("]]>" + currentStr);
                    }
                }
                else if (currentStr == ("</IL_ST_CODE>"))
                {
                    strList.Add("]]>" + currentStr);
                }
                else if (currentStr == ("[LD_NODE]"))
                {
                    PreProcessLDNode(strList, reader);
                }
                else if (currentStr == ("<PROPERTIES_START>"))
                {
                    PreProcessNetworkProperties(strList, reader);
                }
                else
                {
                    var strArray = ReplaceMatchLineWithTags(currentStr);
                    foreach (var str in strArray)
                    {
                        strList.Add(str);
                    }
                }
            }
        }
        #endregion

        #region Monitor Table
        /// <summary>
        /// Builds a MonitorTable element whose attributes are the lines before the first
        /// "&lt;DEV_ITEM&gt;" or "[MONITOR_END]". Each DEV_ITEM block becomes one self-closing
        /// child. Lines between items are skipped, and either "[MONITOR_END]" or the end of input
        /// ends the table.
        /// </summary>
        private void PreProcessMonitorTable(List<string> strList, TextReader reader)
        {
            StringBuilder builder = new StringBuilder();
            string currentStr = reader.ReadLine();
            builder.Append("<MonitorTable ");
            // If "[MONITOR_END]" comes first, the table is still opened and closed, with no items.
            while (currentStr != ("<DEV_ITEM>") && currentStr != ("[MONITOR_END]"))
            {
                // All spaces are removed before splitting, including those inside values: "NAME =
                // Table 1" becomes NAME="Table1".
                var arr = currentStr.Replace(" ", "").Split('=');
                builder.Append(arr[0]);
                builder.Append("=\"");
                builder.Append(arr[1]);
                builder.Append("\" ");
                currentStr = reader.ReadLine();              
            }

            builder.Append(">");
            strList.Add(builder.ToString());
            while (currentStr != null && currentStr != ("[MONITOR_END]"))
            {
                if (currentStr == ("<DEV_ITEM>"))
                {
                    currentStr = reader.ReadLine();
                    builder.Clear();
                    builder.Append("<DEV_ITEM ");
                    while (currentStr != ("</DEV_ITEM>"))
                    {
                        // These five keys become attributes. The check runs on the raw line, so
                        // the key must be directly followed by "=", and the value loses all its
                        // spaces: "DEVNAME=Start Button" gives DEVNAME="StartButton".
                        if (currentStr.Contains("OBJNAME=") || currentStr.Contains("VARNAME=") ||
                            currentStr.Contains("DEVNAME=") || currentStr.Contains("DEVTYPE=") || currentStr.Contains("DEVRAD="))
                        {
                            var arr = currentStr.Replace(" ", "").Split('=');
                            builder.Append(arr[0]);
                            builder.Append("=\"");
                            builder.Append(arr[1]);
                            builder.Append("\" ");
                        }
                        else
                        {
                            // Comment marker lines are skipped. Only the first other free-text
                            // line is kept, escaped, as the COMMENT attribute; later ones are
                            // ignored because the builder already contains COMMENT=".
                            if (currentStr.Contains(("(*")) || currentStr.Contains(("*)")))
                            {
                                currentStr = reader.ReadLine();
                                continue;
                            }
                            if (!builder.ToString().Contains("COMMENT=\""))
                            {   
                                builder.Append("COMMENT"); builder.Append("=\""); TryEscapeSpecialOperator(currentStr, out currentStr); builder.Append(currentStr); builder.Append("\" ");
                            }
                        }
                        currentStr = reader.ReadLine();
                    }
                    // Each item is written as one entry such as "<DEV_ITEM OBJNAME="X0"
                    // COMMENT="start" />", and the builder is then cleared and reused for the next
                    // item.
                    builder.Append("/>");
                    strList.Add(builder.ToString());
                    // Reads the line after "</DEV_ITEM>" so the outer loop sees the next item or
                    // the end marker.
                    currentStr = reader.ReadLine();
                }
                else
                {
                    currentStr = reader.ReadLine();
                }
            }
            strList.Add("</MonitorTable>");
        }

        #endregion

        #region System Variables
        /// <summary>
        /// Wraps the lines up to "[/RangeType]" in a RangeType element and closes each line's own
        /// element. The closing name is the text before the line's first "&gt;" with "&lt;"
        /// removed, so "&lt;M0&gt;100" becomes "&lt;M0&gt;100&lt;/M0&gt;". The end marker is
        /// consumed, not written.
        /// </summary>
        private void PreProcessSystemVariableRangeNode(List<string>strList,string RangeType,TextReader reader)
        {
            strList.Add("<"+RangeType+">");

            string currentStr = reader.ReadLine();

            while ((currentStr) != ("[/" + RangeType + "]"))
            {
                string rightStr = currentStr.Split('>').First().Replace("<", "");
                strList.Add( currentStr+ "</" + rightStr + ">");
                currentStr = reader.ReadLine();
            }
            strList.Add("</" + RangeType + ">");
        }


        #endregion

        #region CAV
        /// <summary>
        /// Serializes a CAV canvas into one string. Each recognized element line opens a start tag
        /// left open for attributes. The next non-tag line sets isRecordingPropertyStr, and the
        /// following tag line closes the pending start tag with "&gt;" before writing its own.
        /// tagStack records which elements are open so property lines can tell whether they sit
        /// inside a CAVCommentGraphic.
        /// </summary>
        private void PreProcessCAV(List<string> strList, TextReader reader)
        {
            //"<CAVCanvas>"
            StringBuilder cavProxy = new StringBuilder();
            Stack<string> tagStack = new Stack<string>();
            cavProxy.Append("<CAVCanvas>");
            string currentStr = reader.ReadLine();
            //标签属性解析的过程中标记
            bool isRecordingPropertyStr = false;
            //这俩变量专门是用来解析comment类型元素的
            string commentFullStr=string.Empty;
            bool commentElementFlag = false;

            // Element markers are matched after Trim, so indentation is allowed here, unlike in
            // the main loop. The loop's end marker "</CAVCanvas>" must match exactly, untrimmed.
            while ((currentStr) != ("</CAVCanvas>"))
            {
                string readStr = currentStr.Trim();
                if (readStr.Equals("<CAVContainerGraphic>"))
                {
                    // A start tag still collecting attributes is closed before the new element
                    // opens, so a child begins after its parent's ">".
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n<CAVContainerGraphic ");
                    tagStack.Push("<CAVContainerGraphic>");
                }
                else if (readStr.Equals("</CAVContainerGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n</CAVContainerGraphic>");
                    // An end tag pops the stack only if the top is the same element; otherwise the
                    // stack is left as it is.
                    if (tagStack.Peek().Equals("<CAVContainerGraphic>"))
                    {
                        tagStack.Pop();
                    }
                }
                else if (readStr.Equals("<CAVFBGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n<CAVFBGraphic ");
                    tagStack.Push("<CAVFBGraphic>");
                }
                else if (readStr.Equals("</CAVFBGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n</CAVFBGraphic>");
                    if (tagStack.Peek().Equals("<CAVFBGraphic>"))
                    {
                        tagStack.Pop();
                    }
                }      
                else if(readStr.Equals("<CAVInPinGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n<CAVInPinGraphic ");
                    tagStack.Push("<CAVInPinGraphic>");
                }
                else if (readStr.Equals("</CAVInPinGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n</CAVInPinGraphic>");
                    if (tagStack.Peek().Equals("<CAVInPinGraphic>"))
                    {
                        tagStack.Pop();
                    }
                }
                else if (readStr.Equals("<CAVOutPinGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n<CAVOutPinGraphic ");
                    tagStack.Push("<CAVOutPinGraphic>");
                }
                else if (readStr.Equals("</CAVOutPinGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n</CAVOutPinGraphic>");
                    if (tagStack.Peek().Equals("<CAVOutPinGraphic>"))
                    {
                        tagStack.Pop();
                    }
                }
                else if(readStr.Equals("<CAVVariableGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n<CAVVariableGraphic ");
                    tagStack.Push("<CAVVariableGraphic>");
                }
                else if (readStr.Equals("</CAVVariableGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n</CAVVariableGraphic>");
                    if (tagStack.Peek().Equals("<CAVVariableGraphic>"))
                    {
                        tagStack.Pop();
                    }
                }
                else if (readStr.Equals("<CAVCommentGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    cavProxy.Append("\n<CAVCommentGraphic ");
                    tagStack.Push("<CAVCommentGraphic>");

                }
                else if (readStr.Equals("</CAVCommentGraphic>"))
                {
                    if (isRecordingPropertyStr)
                    {
                        isRecordingPropertyStr = false;
                        cavProxy.Append(">");
                    }
                    //释放跳过“comment属性读取”的flag
                    commentElementFlag = false;
                    //记得补完<content>没有完成的操作
                    if (!string.IsNullOrEmpty(commentFullStr))
                    {
                        // The collected Text lines go out as a content child in CDATA, after the
                        // start tag was closed above, so they need no escaping. The string is then
                        // cleared for the next comment graphic.
                        cavProxy.Append("\n<content><![CDATA[" + commentFullStr + "]]></content>");
                        commentFullStr = string.Empty;
                    }
                    cavProxy.Append("\n</CAVCommentGraphic>");
                    if (tagStack.Peek().Equals("<CAVCommentGraphic>"))
                    {
                        tagStack.Pop();
                    }
                }
                else
                {
                    // Any line that is not an element marker counts as property text, so the next
                    // marker closes the current start tag. Such lines must sit inside an element,
                    // because tagStack.Peek below throws InvalidOperationException on an empty
                    // stack.
                    isRecordingPropertyStr = true;

                    //comment元素特殊处理
                    if (tagStack.Peek().Equals("<CAVCommentGraphic>")&&currentStr.Contains("Text="))
                    {
                        //开启comment多行记录
                        commentElementFlag = true;
                        // Only the text between the first and second "=" is kept: "Text=Hello"
                        // starts commentFullStr as "Hello". Following lines without "=" are
                        // appended until a line with "=" ends the text.
                        var arr = currentStr.Split('=');
                        commentFullStr += arr[1];
                    }
                    else
                    {
                        if (readStr.Contains("="))
                        {
                            //结束comment多行记录
                            commentElementFlag = false;
                            if (cavProxy != null)
                            {
                                int index = readStr.IndexOf("=");
                                string name = readStr.Substring(0, index);
                                // Uses the same first-"=" split as PreProcessLDNode, applied to
                                // the trimmed line, and escapes the value: "Name=a<b" appends
                                // Name="a&lt;b" plus a space.
                                string nextStr = readStr.Substring(index + 1, readStr.Length - 1 - name.Length);
                                cavProxy.Append(name);
                                cavProxy.Append("=\"");
                                string resultStr;
                                TryEscapeSpecialOperator(nextStr, out resultStr);
                                cavProxy.Append(resultStr);
                                cavProxy.Append("\" ");
                            }
                        }
                        else if (commentElementFlag)
                        {
                            // Continuation lines of a comment text are trimmed and joined with a
                            // newline and a space, so "Hello" then "World" gives "Hello\n World".
                            commentFullStr = commentFullStr + "\n " + readStr;
                        }
                        else
                        {
                            // Other lines without "=" outside a comment text are copied trimmed,
                            // followed by a newline, at the current position in the output.
                            cavProxy.Append(readStr + "\n");
                        }
                    }
                }
                currentStr=reader.ReadLine();
            }
            cavProxy.Append("\n</CAVCanvas>");

            // The canvas is added as a single entry, so consumers of the list see it as one string
            // with embedded newlines.
            strList.Add(cavProxy.ToString());
        }
        #endregion

        #endregion


        #endregion

    }
}
