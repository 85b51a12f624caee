/*
 * Builds HTML help pages for programming-project items by writing HTML and Markdown fragments as
 * strings and passing each one through Markdig. GenerateLibItemHelp_POU and
 * GenerateLibItemHelp_Dut read project objects and copy their fields into the small string-holder
 * classes below. They then hand those holders to MarkdownGetLibItem or to one of the three type
 * renderers. The other MarkdownGet* methods are called directly with strings or a MarkdownPrjInfo.
 * MarkdownUtil holds no state: every method is static and returns a new string. Most page builders
 * wrap their output in an html, head and style prefix and a closing suffix, but the three type
 * renderers return bare fragments rendered with Markdig's default pipeline.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System;
using Markdig;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Localization.Resources;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public class MarkdownUtil
    {
        /// <summary>
        /// Holds one struct member's name, data type text and comment, as GenerateLibItemHelp_Dut
        /// copies them, for MarkdownGetStructType to turn into one table row.
        /// </summary>
        public class markdownStruct
        {
            public string strName;

            public string strDataType;

            public string strComment;

            public markdownStruct()
            {
            }
        }

        /// <summary>
        /// Holds one union member's name, data type text and comment, which MarkdownGetUnionType
        /// writes into one table row.
        /// </summary>
        public class markdownUnion
        {
            public string strName;

            public string strDataType;

            public string strComment;

            public markdownUnion()
            {
            }
        }

        /// <summary>
        /// Holds one enumerator's name and its value as text; MarkdownGetEnumType shows strItemVal
        /// in the column headed Initial.
        /// </summary>
        public class markdownEnum
        {
            public string strName;

            public string strItemVal;

            public markdownEnum()
            {
            }
        }

        /// <summary>
        /// One variable row for the POU and worksheet tables. In MarkdownGetLibItem, strClass
        /// decides whether the row is shown, and strComment is rendered as Markdown inside its own
        /// cell.
        /// </summary>
        public class MarkdownVarItem
        {
            public string strName;

            public string strClass;

            public string strDataType;

            public string strAddr;

            public string strInit;

            public string strComment;

            public MarkdownVarItem()
            {
            }
        }

        /// <summary>
        /// Page kinds the help renderers know. Only PROGRAM, FUNCTION_BLOCK, FUNCTION and METHOD
        /// have a case in GenerateLibItemHelp_POU, MarkdownGetLibItem and
        /// MarkdownGetLibItemApiWizard; the other values reach the default branches of those
        /// switches and throw.
        /// </summary>
        public enum PouType : int
        {
            PROGRAM,
            FUNCTION_BLOCK,
            FUNCTION,
            CLASS,
            C_RESOURCE,
            C_ADDRESS_MAP,
            INLINE_BLOCK,
            FOLDER,
            METHOD
        }

        /// <summary>
        /// Builds the help page for one POU. It maps the project POU kind onto the local PouType,
        /// copies every worksheet variable into a MarkdownVarItem, blanks one stock comment text
        /// and hands all of it to MarkdownGetLibItem.
        /// </summary>
        public static string GenerateLibItemHelp_POU(POU pou)
        {
            PouType pouType;
            string returnType = "";
            // Only four project kinds are accepted; any other kind throws an Exception with the
            // message NotSupportPouType before any variable is read.
            switch (pou.PouType)
            {
                case Project.Type.PouType.PROGRAM:
                    pouType = PouType.PROGRAM;
                    break;

                case Project.Type.PouType.FUNCTION:
                    pouType = PouType.FUNCTION;
                    // Only functions and methods carry a return type, and a null one prints as
                    // None. Programs and function blocks keep the empty string, which
                    // MarkdownGetLibItem never shows for them.
                    returnType = (pou.ReturnType == null) ? "None" : pou.ReturnType.ToString();
                    break;

                case Project.Type.PouType.FUNCTION_BLOCK:
                    pouType = PouType.FUNCTION_BLOCK;
                    break;

                case Project.Type.PouType.METHOD:
                    pouType = PouType.METHOD;
                    returnType = (pou.ReturnType == null) ? "None" : pou.ReturnType.ToString();
                    break;

                default:
                    throw new Exception("NotSupportPouType");
            }

            #region VariableWorkSheet
            ObservableCollection<Variable> VariableWorkSheet;
            // Every worksheet entry is copied here, whatever its class; MarkdownGetLibItem later
            // drops the rows whose class text is VAR.
            VariableWorkSheet = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
            ObservableCollection<MarkdownVarItem> varItem = new ObservableCollection<MarkdownVarItem>();
            if (VariableWorkSheet.Count() > 0)
            {
                // Rows keep the worksheet order, so the help table lists variables as they appear
                // in the worksheet.
                for (int i = 0; i < VariableWorkSheet.Count; i++)
                {
                    // DataType and InitialValue are turned into text with ToString, so each
                    // variable needs both set. Name, Address and Comment are copied as they are
                    // and may be null; MarkdownGetLibItem maps a null comment to an empty string
                    // before rendering it.
                    MarkdownVarItem item = new MarkdownVarItem()
                    {
                        strName = VariableWorkSheet[i].Name,
                        strClass = VariableWorkSheet[i].ShowVarClassString,
                        strDataType = VariableWorkSheet[i].DataType.ToString(),
                        strAddr = VariableWorkSheet[i].Address,
                        strInit = VariableWorkSheet[i].InitialValue.ToString(),
                        strComment = VariableWorkSheet[i].Comment
                    };

                    varItem.Add(item);

                }
            }


            #endregion

            string strMd;
            // This exact comment text is treated as no description. Any other value, null
            // included, is passed on. MarkdownGetLibItem repeats the same check and also maps null
            // to an empty string.
            if (pou.Comment == "Instance could be re-used")
                strMd = "";
            else
                strMd = pou.Comment;

            // pouType is always one of the four kinds MarkdownGetLibItem handles, so its default
            // branch cannot be reached from this call.
            return MarkdownGetLibItem(pouType, pou.Name, returnType, strMd, varItem);
        }


        /// <summary>
        /// Builds the help fragment for a data unit type and picks the table layout from the
        /// runtime class of its BaseType.
        /// </summary>
        public static string GenerateLibItemHelp_Dut(ProgrammingProject programmingPrj,
            DataType dataType,
            Checker.Dut.DutBuilder dutBuilder
            )
        {
            // Without a builder nothing is rendered, even when the type itself could be shown.
            if (dutBuilder == null) return "";

            // When a project is given, the type is built first: IsValid is cleared before BuildDut
            // is called, so the builder receives the type in its not-valid state. With a null
            // project the type is described as it stands.
            if (programmingPrj != null)
            {
                dataType.IsValid = false;
                dutBuilder.BuildDut(programmingPrj, dataType);
            }

            string strHead = "";

            strHead = string.Format("<H1>{0}({1})</H1><br>Type {0} : {1}<br>Description for the {0} datatype<br>", dataType.Name, dataType.BaseType.ToString());

            // Struct, union and enum types each get a member table, and any other base type gives
            // an empty string. The checks run in this order, so a base type that matched more than
            // one class would take the first matching branch.
            if (dataType.BaseType is StructType)
            {

                ObservableCollection<markdownStruct> structItems = new ObservableCollection<markdownStruct>();

                // Each struct member becomes one row in StructBody order. DataType.ToString()
                // needs every member's DataType to be set.
                foreach (var variable in (dataType.BaseType as StructType).StructBody)
                {
                    markdownStruct item = new markdownStruct()
                    {
                        strName = variable.Name,
                        strDataType = variable.DataType.ToString(),
                        strComment = variable.Comment
                    };
                    structItems.Add(item);
                }

                // The renderer receives the name, the base type text and the comment, and it maps
                // a null comment to an empty string itself.
                return MarkdownGetStructType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, structItems);
            }
            else if (dataType.BaseType is UnionType)
            {
                ObservableCollection<markdownUnion> unionItems = new ObservableCollection<markdownUnion>();

                // Each union member becomes one row in UnionBody order, with the same three fields
                // as a struct member.
                foreach (var variable in (dataType.BaseType as UnionType).UnionBody)
                {
                    markdownUnion item = new markdownUnion()
                    {
                        strName = variable.Name,
                        strDataType = variable.DataType.ToString(),
                        strComment = variable.Comment
                    };
                    unionItems.Add(item);
                }

                return MarkdownGetUnionType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, unionItems);


            }
            else if (dataType.BaseType is EnumType)
            {
                ObservableCollection<markdownEnum> enumItems = new ObservableCollection<markdownEnum>();

                // Enumerators are read as EnumValue and their ItemValue is turned into text. No
                // comment is carried, because the enum table leaves that column blank.
                foreach (EnumValue item in (dataType.BaseType as EnumType).EnumBody)
                {
                    markdownEnum enumItem = new markdownEnum()
                    {
                        strName = item.Name,
                        strItemVal = item.ItemValue.ToString()
                    };

                    enumItems.Add(enumItem);
                }

                // Unlike the page builders, the result has no html or style wrapper, because
                // MarkdownGetEnumType and the other two type renderers add none.
                return MarkdownGetEnumType(dataType.Name, dataType.BaseType.ToString(), dataType.Comment, enumItems);
            }
            else
                return "";
        }

        /// <summary>
        /// Wraps caller-supplied Markdown in the shared HTML prefix and suffix. Each of the three
        /// parts is rendered by its own ToHtml call, so Markdown in content cannot merge with the
        /// prefix. The prefix and suffix are raw HTML blocks, and Markdig outputs them as they are.
        /// </summary>
        static public string MarkdownGetPropertiesName(string content)
        {
            // The doubled braces are string.Format escapes, so {{border: 1px solid black;}} comes
            // out as {border: 1px solid black;} in the style block. With no placeholders present,
            // Format only does this unescaping.
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");


            // Advanced extensions let content use pipe tables and other extended syntax. A new
            // pipeline is built on every call.
            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            string htmlBehind = Markdig.Markdown.ToHtml(strHead, pipeline) +
                                        Markdig.Markdown.ToHtml(content, pipeline) +
                                        Markdig.Markdown.ToHtml(strTale, pipeline);

            return htmlBehind;
        }

        /// <summary>
        /// Builds the project properties page. It shows labelled lines for company, title, a
        /// four-part version, an optional namespace, an optional placeholder and the author, then a
        /// Comments label followed by the project comment rendered as Markdown.
        /// </summary>
        static public string MarkdownGetProjectInfo(MarkdownUtil.MarkdownPrjInfo prjInfo, bool IsCollapsedNameSpace)
        {
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");

            string strBody;

            // The namespace line appears only when IsDummyNameSpace rejects the namespace and the
            // caller has not asked for it to be collapsed; non-empty placeholder text adds its own
            // line. The four branches cover the combinations of these two choices.
            if (!DummyNameSpace.IsDummyNameSpace(prjInfo.strNameSpace)&&(!IsCollapsedNameSpace))
            {
                if (string.IsNullOrEmpty(prjInfo.strplaceHolder))
                {
                    // Each label is bold Markdown followed by HTML values separated by br tags.
                    // Company, title, placeholder and author pass through
                    // ExtRegexClass.EscapeCharactersForRegEx, while the version parts and the
                    // namespace go in as given. The version parts join with dots, so parts 1, 2, 0
                    // and 5 read 1.2.0.5.
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}.{6}.{7}.{8}<br><br>" +
                                    @"**{9}**<br>{10}<br><br>" +
                                    @"**{11}**<br>{12}<br><br>" +
                                    @"**{13}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, prjInfo.strVersion1, prjInfo.strVersion2, prjInfo.strVersion3, prjInfo.strVersion4,
                                    UIFrameworkManager.LanguageManager.GetString("LIB_Property_NameSpace"), prjInfo.strNameSpace,
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
                else
                {
                    // Here the placeholder takes {11} and {12}, which pushes the author to {13}
                    // and {14} and the Comments label to {15}. Adding a line means renumbering
                    // every later index and keeping the argument list in the same order.
                    strBody = string.Format(
                                     @"**{0}**<br>{1}<br><br>" +
                                     @"**{2}**<br>{3}<br><br>" +
                                     @"**{4}**<br>{5}.{6}.{7}.{8}<br><br>" +
                                     @"**{9}**<br>{10}<br><br>" +
                                     @"**{11}**<br>{12}<br><br>" +
                                     @"**{13}**<br>{14}<br><br>" +
                                     @"**{15}**",
                                     Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                     Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                     Language.BOP_ABOUT_VERSION, prjInfo.strVersion1, prjInfo.strVersion2, prjInfo.strVersion3, prjInfo.strVersion4,
                                     UIFrameworkManager.LanguageManager.GetString("LIB_Property_NameSpace"), prjInfo.strNameSpace,
                                     UIFrameworkManager.LanguageManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY"), ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strplaceHolder),
                                     Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                     Language.BOP_Comments);
                }
            }
            else
            {
                // With no namespace line the author moves up to {9} and {10}, and the Comments
                // label becomes {11}.
                if (string.IsNullOrEmpty(prjInfo.strplaceHolder))
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}.{6}.{7}.{8}<br><br>" +
                                    @"**{9}**<br>{10}<br><br>" +
                                    @"**{11}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, prjInfo.strVersion1, prjInfo.strVersion2, prjInfo.strVersion3, prjInfo.strVersion4,
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
                else
                {
                    // Placeholder without namespace: the placeholder sits at {9} and {10}, the
                    // author at {11} and {12}, and the Comments label at {13}.
                    strBody = string.Format(
                                     @"**{0}**<br>{1}<br><br>" +
                                     @"**{2}**<br>{3}<br><br>" +
                                     @"**{4}**<br>{5}.{6}.{7}.{8}<br><br>" +
                                     @"**{9}**<br>{10}<br><br>" +
                                     @"**{11}**<br>{12}<br><br>" +
                                     @"**{13}**",
                                     Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                     Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                     Language.BOP_ABOUT_VERSION, prjInfo.strVersion1, prjInfo.strVersion2, prjInfo.strVersion3, prjInfo.strVersion4,
                                     UIFrameworkManager.LanguageManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY"), ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strplaceHolder),
                                     Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                     Language.BOP_Comments);
                }
            }

            // A fresh pipeline with advanced extensions renders every part of this page.
            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            // The five parts are rendered separately and joined. The project comment is its own
            // Markdown document, so its formatting cannot run into the Comments label above it.
            string htmlBehind = Markdig.Markdown.ToHtml(strHead, pipeline) +
                                        Markdig.Markdown.ToHtml(strBody, pipeline) +
                                        Markdig.Markdown.ToHtml(prjInfo.strComment, pipeline) +
                                        Markdig.Markdown.ToHtml(strTale, pipeline);

            return htmlBehind;
        }

        /// <summary>
        /// Plain field bag for the property pages. As a struct it is passed by value, so each
        /// renderer works on its own copy. strVersion1 to strVersion4 are used only by
        /// MarkdownGetProjectInfo; the library pages take a single version string instead.
        /// </summary>
        public struct MarkdownPrjInfo
        {
            public string strCompany;
            public string strTitle;
            public string strVersion1;
            public string strVersion2;
            public string strVersion3;
            public string strVersion4;

            /// <summary>
            /// The namespace line is shown only when DummyNameSpace.IsDummyNameSpace returns false
            /// for this value.
            /// </summary>
            public string strNameSpace;

            // ReSharper disable once StringLiteralTypo
            public string strplaceHolder;
            public string strPrjAuthor;

            /// <summary>
            /// The project and library pages render this comment as Markdown after the body, below
            /// the Comments label.
            /// </summary>
            public string strComment;
        }


        /// <summary>
        /// Builds the library documentation page: a heading with libName, labelled lines that show
        /// libVersion as a single value, then the project comment. Unlike MarkdownGetProjectInfo
        /// there is no collapse flag, so only IsDummyNameSpace decides whether the namespace line
        /// appears.
        /// </summary>
        static public string MarkdownGetLibInfo(string libName, string libVersion, MarkdownUtil.MarkdownPrjInfo prjInfo)
        {
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");


            // libName goes into the heading as given, without the escaping applied to company,
            // title, placeholder and author.
            string strHeadBehind = string.Format(@"<H1>{0} Library Documentation</H1><br>", libName);
            string strBody;

            if (!DummyNameSpace.IsDummyNameSpace(prjInfo.strNameSpace))
            {
                if (string.IsNullOrEmpty(prjInfo.strplaceHolder))
                {
                    // Indices run from {0} to {10} here. With the placeholder line added in the
                    // next branch they run to {12}.
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**<br>{9}<br><br>" +
                                    @"**{10}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    UIFrameworkManager.LanguageManager.GetString("LIB_Property_NameSpace"), prjInfo.strNameSpace,
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
                else
                {                   
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**<br>{9}<br><br>" +
                                    @"**{10}**<br>{11}<br><br>" +
                                    @"**{12}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    UIFrameworkManager.LanguageManager.GetString("LIB_Property_NameSpace"), prjInfo.strNameSpace,
                                    UIFrameworkManager.LanguageManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY"), ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strplaceHolder),
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
            }
            else
            {
                // With a dummy namespace the body drops to company, title, version, author and the
                // Comments label.
                if (string.IsNullOrEmpty(prjInfo.strplaceHolder))
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
                else
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**<br>{9}<br><br>" +
                                    @"**{10}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    UIFrameworkManager.LanguageManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY"), ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strplaceHolder),
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
            }


            // A new pipeline with advanced extensions is built for each call and renders all five
            // parts.
            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();


            // Same order as the project page, with the library heading rendered between the HTML
            // prefix and the body.
            string htmlBehind = Markdig.Markdown.ToHtml(strHead, pipeline) +
                                        Markdig.Markdown.ToHtml(strHeadBehind, pipeline) +
                                        Markdig.Markdown.ToHtml(strBody, pipeline) +
                                        Markdig.Markdown.ToHtml(prjInfo.strComment, pipeline) +
                                        Markdig.Markdown.ToHtml(strTale, pipeline);

            return htmlBehind;
        }

        /// <summary>
        /// Returns the same HTML as MarkdownGetLibInfo for the same arguments. The two bodies match
        /// line for line, so any layout change has to be made in both.
        /// </summary>
        static public string MarkdownGetLib(string libName, string libVersion, MarkdownUtil.MarkdownPrjInfo prjInfo)
        {
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");


            string strHeadBehind = string.Format(@"<H1>{0} Library Documentation</H1><br>", libName);
            string strBody;

            // The namespace and placeholder branches mirror MarkdownGetLibInfo, so the format
            // indices match there as well.
            if (!DummyNameSpace.IsDummyNameSpace(prjInfo.strNameSpace))
            {
                if (string.IsNullOrEmpty(prjInfo.strplaceHolder))
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**<br>{9}<br><br>" +
                                    @"**{10}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    UIFrameworkManager.LanguageManager.GetString("LIB_Property_NameSpace"), prjInfo.strNameSpace,
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
                else
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**<br>{9}<br><br>" +
                                    @"**{10}**<br>{11}<br><br>" +
                                    @"**{12}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    UIFrameworkManager.LanguageManager.GetString("LIB_Property_NameSpace"), prjInfo.strNameSpace,
                                    UIFrameworkManager.LanguageManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY"), ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strplaceHolder),
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }

            }
            else
            {

                if (string.IsNullOrEmpty(prjInfo.strplaceHolder))
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
                else
                {
                    strBody = string.Format(
                                    @"**{0}**<br>{1}<br><br>" +
                                    @"**{2}**<br>{3}<br><br>" +
                                    @"**{4}**<br>{5}<br><br>" +
                                    @"**{6}**<br>{7}<br><br>" +
                                    @"**{8}**<br>{9}<br><br>" +
                                    @"**{10}**",
                                    Language.BOP_ProjectCompany, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strCompany),
                                    Language.PRG_Title, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strTitle),
                                    Language.BOP_ABOUT_VERSION, libVersion,
                                    UIFrameworkManager.LanguageManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY"), ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strplaceHolder),
                                    Language.BOP_ProjectAuthor, ExtRegexClass.EscapeCharactersForRegEx(prjInfo.strPrjAuthor),
                                    Language.BOP_Comments);
                }
            }


            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            string htmlBehind = Markdig.Markdown.ToHtml(strHead, pipeline) +
                                        Markdig.Markdown.ToHtml(strHeadBehind, pipeline) +
                                        Markdig.Markdown.ToHtml(strBody, pipeline) +
                                        Markdig.Markdown.ToHtml(prjInfo.strComment, pipeline) +
                                        Markdig.Markdown.ToHtml(strTale, pipeline);

            return htmlBehind;
        }

        /// <summary>
        /// Renders a union type as a heading, a description and a member table. The result is an
        /// HTML fragment without the html and style wrapper that the page builders add.
        /// </summary>
        static public string MarkdownGetUnionType(string strName, string strType, string strCmt, ObservableCollection<MarkdownUtil.markdownUnion> Items)
        {
            // A missing comment becomes an empty string before it is rendered.
            if (strCmt == null)
                strCmt = "";

            string strHead;

            // For strName A and strType B this produces the heading A(B), the line Type A : B and
            // a Description heading.
            strHead = string.Format("<H1>{0}({1})</H1><br>Type {0} : {1}<br><H4>Description:</H4><br>", strName, strType);

            string Itemstr = "";
            // The InOut heading and a three-column header start the table; member rows are
            // appended below and the table is closed afterwards.
            Itemstr = string.Format("<H4>InOut:</H4><Table border=\"1\"><tr><td><b>Name</b></td><td><b>type</b></td><td><b>Comment</b></td></tr>");

            foreach (MarkdownUtil.markdownUnion item in Items)
            {
                // Member names, types and comments go into the cells as given; the comment is not
                // rendered as Markdown here, unlike in the variable tables.
                Itemstr += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", item.strName, item.strDataType, item.strComment);
            }

            Itemstr += "</Table>";

            // A null pipeline gives Markdig's default settings, so advanced syntax such as pipe
            // tables is not recognised in strCmt.
            return Markdig.Markdown.ToHtml(strHead, (Markdig.MarkdownPipeline)null) +
                        Markdig.Markdown.ToHtml(strCmt, (Markdig.MarkdownPipeline)null) +
                        Markdig.Markdown.ToHtml(Itemstr, (Markdig.MarkdownPipeline)null);


        }

        /// <summary>
        /// Renders a struct type with the same heading, description and three-column member table
        /// as MarkdownGetUnionType.
        /// </summary>
        static public string MarkdownGetStructType(string strName, string strType, string strCmt, ObservableCollection<MarkdownUtil.markdownStruct> Items)
        {
            // A missing comment becomes an empty string before it is rendered.
            if (strCmt == null)
                strCmt = "";

            string strHead;

            strHead = string.Format("<H1>{0}({1})</H1><br>Type {0} : {1}<br><H4>Description:</H4><br>", strName, strType);

            string Itemstr = "";
            Itemstr = string.Format("<H4>InOut:</H4><Table border=\"1\"><tr><td><b>Name</b></td><td><b>type</b></td><td><b>Comment</b></td></tr>");

            foreach (MarkdownUtil.markdownStruct item in Items)
            {
                // Adds one row per member in collection order. An empty collection leaves a table
                // that has only the header row.
                Itemstr += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", item.strName, item.strDataType, item.strComment);
            }


            Itemstr += "</Table>";

            return Markdig.Markdown.ToHtml(strHead, (Markdig.MarkdownPipeline)null) +
                        Markdig.Markdown.ToHtml(strCmt, (Markdig.MarkdownPipeline)null) +
                        Markdig.Markdown.ToHtml(Itemstr, (Markdig.MarkdownPipeline)null);


        }

        /// <summary>
        /// Renders an enum type with the same heading and description as the struct and union
        /// renderers, but its table lists enumerator values.
        /// </summary>
        static public string MarkdownGetEnumType(string strName, string strType, string strCmt, ObservableCollection<MarkdownUtil.markdownEnum> Items)
        {
            if (strCmt == null)
                strCmt = "";

            string strHead;

            strHead = string.Format("<H1>{0}({1})</H1><br>Type {0} : {1}<br><H4>Description:</H4><br>", strName, strType);

            string Itemstr = "";
            // The second column is titled Initial and holds each enumerator's strItemVal.
            Itemstr = string.Format("<H4>InOut:</H4><Table border=\"1\"><tr><td><b>Name</b></td><td><b>Initial</b></td><td><b>Comment</b></td></tr>");

            foreach (MarkdownUtil.markdownEnum item in Items)
            {
                // The Comment cell is always empty, because markdownEnum has no comment field.
                Itemstr += string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", item.strName, item.strItemVal, "");
            }


            Itemstr += "</Table>";

            return Markdig.Markdown.ToHtml(strHead, (Markdig.MarkdownPipeline)null) +
                        Markdig.Markdown.ToHtml(strCmt, (Markdig.MarkdownPipeline)null) +
                        Markdig.Markdown.ToHtml(Itemstr, (Markdig.MarkdownPipeline)null);


        }

        /// <summary>
        /// Builds a page for a global variable worksheet: a heading, a parameter table when there
        /// are variables, then a Description heading and the worksheet comment.
        /// </summary>
        static public string MarkdownGetGlobalVarWorksheetItem(string strWorkSheetName, string strCmt, ObservableCollection<MarkdownUtil.MarkdownVarItem> varItems)
        {
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");

            string strName = "";
            strName = string.Format("<H1>{0}</H1><br>", strWorkSheetName);

            string varItemStr = "";

            // The pipeline is created before the loop because each row's comment is rendered with
            // it, as well as the page parts.
            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            // With no variables varItemStr stays empty, so neither the Parameters heading nor the
            // table is produced.
            if (varItems.Count() > 0)
            {
                varItemStr = string.Format("<H2>Parameters:</H2><br><Table border=\"1\"><tr><td align=\"center\"><b>Identifier</b></td><td align=\"center\"><b>Class</b></td><td align=\"center\"><b>Data type</b></td><td align=\"center\"><b>Address</b></td><td align=\"center\"><b>Initial</b></td><td align=\"center\"><b>Description</b></td></tr>");

                // Every variable is listed whatever its class; only MarkdownGetLibItem skips VAR
                // rows.
                for (int i = 0; i < varItems.Count; i++)
                {
                    // Each comment is rendered to HTML on its own, with null treated as empty, and
                    // placed in the last cell; the other five fields go in as given. The finished
                    // table, with these cells inside, is later passed through ToHtml again along
                    // with the rest of the page.
                    varItemStr += string.Format("<tr><td align=\"center\">{0}</td><td align=\"center\">{1}</td><td align=\"center\">{2}</td><td align=\"center\">{3}</td><td align=\"center\">{4}</td><td>{5}</td></tr>",
                        varItems[i].strName, varItems[i].strClass, varItems[i].strDataType, varItems[i].strAddr, varItems[i].strInit,
                        (Markdig.Markdown.ToHtml(varItems[i].strComment ?? "", pipeline)));
                }
                varItemStr += "</Table>";
            }

            if (strCmt == null)
                strCmt = "";

            // The Description heading is always emitted here, even for an empty comment;
            // MarkdownGetLibItem leaves it out in that case.
            return Markdig.Markdown.ToHtml(strHead, pipeline) +
                        Markdig.Markdown.ToHtml(strName, pipeline) +
                        Markdig.Markdown.ToHtml(varItemStr, pipeline) +
                        Markdig.Markdown.ToHtml("<H2>Description:</H2><br>", pipeline) +
                        Markdig.Markdown.ToHtml(strCmt, pipeline) +
                        Markdig.Markdown.ToHtml(strTale, pipeline);


        }

        /// <summary>
        /// Builds the help page for one POU from prepared rows: a heading whose text depends on
        /// eType, a parameter table, and a description when one is present.
        /// </summary>
        static public string MarkdownGetLibItem(MarkdownUtil.PouType eType, string strPouName, string strReturnType, string strCmt, ObservableCollection<MarkdownUtil.MarkdownVarItem> varItems)
        {
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");

            string strHeadBehind = "";

            // Functions and methods also show strReturnType in an H2 heading, while programs and
            // function blocks ignore it. Any other eType throws an Exception with the message
            // NotSupportPouType.
            switch (eType)
            {
                case MarkdownUtil.PouType.PROGRAM:
                    strHeadBehind = string.Format("<H1>{0} (PROGRAM)</H1><br>", strPouName);
                    break;

                case MarkdownUtil.PouType.FUNCTION:
                    strHeadBehind = string.Format("<H1>{0} (FUNCTION)</H1><br><H2>Return Type : {1}</H2><br>", strPouName, strReturnType);
                    break;

                case MarkdownUtil.PouType.FUNCTION_BLOCK:
                    strHeadBehind = string.Format("<H1>{0} (FB)</H1><br>", strPouName);
                    break;

                case MarkdownUtil.PouType.METHOD:
                    strHeadBehind = string.Format("<H1>{0} (METHOD)</H1><br><H2> Return Type: {1}</H2><br> ", strPouName, strReturnType);
                    break;

                default:
                    throw new Exception("NotSupportPouType");
            }


            string varItemStr = "";

            // The pipeline is created before the loop because it renders each row's comment as
            // well as the page parts.
            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            // The table header is written whenever the list is non-empty, even if every item has
            // class VAR and no data row follows.
            if (varItems.Count() > 0)
            {
                varItemStr = string.Format("<H2>Parameters:</H2><br><Table border=\"1\"><tr><td align=\"center\"><b>Identifier</b></td><td align=\"center\"><b>Class</b></td><td align=\"center\"><b>Data type</b></td><td align=\"center\"><b>Address</b></td><td align=\"center\"><b>Initial</b></td><td align=\"center\"><b>Description</b></td></tr>");


                for (int i = 0; i < varItems.Count; i++)
                {
                    // Rows whose class text is exactly VAR are left out; the comparison is ordinal
                    // and case-sensitive. For example, items with classes VAR, X and Y produce the
                    // header plus two rows.
                    if (varItems[i].strClass != "VAR")
                    {
                        varItemStr += string.Format("<tr><td align=\"center\">{0}</td><td align=\"center\">{1}</td><td align=\"center\">{2}</td><td align=\"center\">{3}</td><td align=\"center\">{4}</td><td>{5}</td></tr>",
                        varItems[i].strName, varItems[i].strClass, varItems[i].strDataType, varItems[i].strAddr, varItems[i].strInit,
                            (Markdig.Markdown.ToHtml(varItems[i].strComment ?? "", pipeline)));
                    }
                }
                varItemStr += "</Table>";
            }

            string strMd;
            // The stock comment is dropped here as well, so callers other than
            // GenerateLibItemHelp_POU get the same treatment, and null becomes empty.
            if (strCmt == "Instance could be re-used")
                strMd = "";
            else
                strMd = strCmt ?? "";


            // An empty or missing description leaves out both the Description heading and its
            // body. Any other text takes the second branch.
            return strMd == "" ? Markdig.Markdown.ToHtml(strHead, pipeline) +
                        Markdig.Markdown.ToHtml(strHeadBehind, pipeline) +
                        Markdig.Markdown.ToHtml(varItemStr, pipeline) +
                        Markdig.Markdown.ToHtml(strTale, pipeline) :
                        Markdig.Markdown.ToHtml(strHead, pipeline) +
                        Markdig.Markdown.ToHtml(strHeadBehind, pipeline) +
                        Markdig.Markdown.ToHtml(varItemStr, pipeline) +
                        Markdig.Markdown.ToHtml("<H2>Description:</H2><br>", pipeline) +
                        Markdig.Markdown.ToHtml(strMd, pipeline) +
                        Markdig.Markdown.ToHtml(strTale, pipeline);

        }

        /// <summary>
        /// Returns its argument unchanged; no conversion is done.
        /// </summary>
        static public string ToUtf8(string str)
        {
            return str;
        }

        /// <summary>
        /// Builds a compact parameter page: a two-column table of variable names and their
        /// comments, with column titles supplied by the caller.
        /// </summary>
        static public string MarkdownGetLibItemApiWizard(MarkdownUtil.PouType eType, string strPouName, string strReturnType, string strCmt, ObservableCollection<MarkdownUtil.MarkdownVarItem> varItems, string strParaNameHead, string strParaCmtHead)
        {
            string strHead = string.Format(@"<html><head> <meta charset=""utf-8""></head><style> table, td, th {{border: 1px solid black;}} table {{ border-collapse: collapse;  font-size:16px;}}</style><body>");
            string strTale = string.Format(@"</body></html>");

            // An eType outside the four handled kinds throws an Exception with the message
            // NotSupportPouType before any table is built.
            switch (eType)
            {
                case MarkdownUtil.PouType.PROGRAM:
                    string.Format("<H1>{0} (PROGRAM)</H1><br>", strPouName);
                    break;

                case MarkdownUtil.PouType.FUNCTION:
                    string.Format("<H1>{0} (FUNCTION)</H1><br><H2>Return Type : {1}</H2><br>", strPouName, strReturnType);
                    break;

                case MarkdownUtil.PouType.FUNCTION_BLOCK:
                    string.Format("<H1>{0} (FB)</H1><br>", strPouName);
                    break;

                case MarkdownUtil.PouType.METHOD:
                    string.Format("<H1>{0} (METHOD)</H1><br><H2> Return Type: {1}</H2><br> ", strPouName, strReturnType);
                    break;

                default:
                    throw new Exception("NotSupportPouType");
            }


            string varItemStr = "";

            // The pipeline is created before the loop because each comment cell is rendered with
            // it.
            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            // With no variables varItemStr stays empty, so the page holds only the HTML prefix and
            // suffix.
            if (varItems.Count() > 0)
            {
                varItemStr = string.Format("<Table border=\"1\"><tr><td align=\"center\"><b>{0}</b></td><td align=\"center\"><b>{1}</b></td></tr>", strParaNameHead, strParaCmtHead);

                string comment = "";
                // Unlike MarkdownGetLibItem, this loop lists every variable, VAR ones included,
                // and shows only name and comment.
                for (int i = 0; i < varItems.Count; i++)
                {
                    // A null comment is replaced by an empty string before it is rendered into the
                    // cell.
                    if (varItems[i].strComment == null)
                        comment = "";
                    else
                        comment = varItems[i].strComment;

                    varItemStr += string.Format("<tr><td align=\"center\">{0}</td><td align=\"center\">{1}</td></tr>",
                        varItems[i].strName, (Markdig.Markdown.ToHtml(comment, pipeline)));
                }
                varItemStr += "</Table>";
            }


            // The page consists of the HTML prefix, the table and the suffix, rendered in that
            // order.
            return Markdig.Markdown.ToHtml(strHead, pipeline) +
                        Markdig.Markdown.ToHtml(varItemStr, pipeline) +
                        Markdig.Markdown.ToHtml(strTale, pipeline);

        }

        /// <summary>
        /// Wraps a folder comment in a minimal HTML page. This prefix has no style block, so tables
        /// in the comment get no borders from it.
        /// </summary>
        static public string MarkdownGetLibFolder(string strCmt)
        {
            string strHead = string.Format(@"<html><head><title></title><meta charset=""utf-8""></head><body>");
            string strTale = string.Format(@"</body></html>");

            var pipeline = new Markdig.MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

            // The comment is rendered with advanced extensions, so pipe tables and similar syntax
            // in it are converted to HTML.
            return Markdig.Markdown.ToHtml(strHead, pipeline) +
                        Markdig.Markdown.ToHtml(strCmt, pipeline) +
                        Markdig.Markdown.ToHtml(strTale, pipeline);


        }



    }
}
