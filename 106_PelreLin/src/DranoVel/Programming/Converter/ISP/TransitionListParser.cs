/*
 * Builds the SFC transitions of a POU from XML. Each child element supplies a name (TRANS_NAME)
 * and a language (TRANS_LANG). Transitions in unsupported languages are reported to the build
 * error list and skipped. The rest are created through the ISP factory, have their TRANSDATA
 * bodies parsed into the code worksheet, get a coil when they are LD, restore their bookmarks, and
 * are appended to the POU's transition list. LD network parser errors are then shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// TransitionList Parser
    /// </summary>
    [Export(typeof(TransitionListParser))]
    public class TransitionListParser
    {
        private CodeBodyParser codeBodyParser;
        public IspProgrammingFactory transitionFactory;
        /// <summary>
        /// When PouOptionManager is left null, every language is accepted for transitions.
        /// </summary>
        public IPouOptionManager PouOptionManager { get; set; }

        /// <summary>
        /// TransitionListParser
        /// </summary>
        /// <param name="codeBodyParser"></param>
        /// <param name="transitionFactory"></param>
        [ImportingConstructor]
        public TransitionListParser(CodeBodyParser codeBodyParser,IspProgrammingFactory transitionFactory)
        {
            this.codeBodyParser = codeBodyParser;
            this.transitionFactory =transitionFactory;
        }

        /// <summary>
        /// Parse Transition List
        /// </summary>
        ///<param name="transitionListElement"></param>
        /// <param name="pou"></param>
        public void ParsingTransitionList(XElement transitionListElement, POU pou)
        {
            foreach (XElement xElement in transitionListElement.Elements())
            {
                // A missing TRANS_NAME or TRANS_LANG attribute throws a NullReferenceException.
                // Language text not found in LanguageEnumMapping throws a KeyNotFoundException.
                var transName = xElement.Attribute("TRANS_NAME").Value;
                var transitionLanglage = PouLangEnumMapping.LanguageEnumMapping[xElement.Attribute("TRANS_LANG").Value];

                // Skipped transitions are never added to the POU, but parsing continues with the
                // next element.
                if (!IsLanguageSupportTransition(transitionLanglage))
                {
                    this.AddTransitionMigrateError(pou, transName, transitionLanglage);
                    continue;
                }

                var transition = transitionFactory.GetTransition(transName, transitionLanglage);

                ParsingCodeBody(xElement, transition.CodeWorkSheet);

                //依照XMl內容解析BookmarkInfo
                if (xElement.Descendants("BOOKMARK_MAP").Any())
                {
                    // Bookmarks come from the first BOOKMARK_MAP descendant. Its text is trimmed
                    // and split on "\n", keeping empty entries, so "a\nb\n" becomes ["a", "b"].
                    // Empty text leaves BookmarkInfo unchanged.
                    if (!string.IsNullOrEmpty(xElement.Descendants("BOOKMARK_MAP")
                        .First()?.Value))
                        transition.BookmarkInfo = xElement.Descendants("BOOKMARK_MAP")
                            .First()?.Value.Trim().Split(new string[] { "\n" }, StringSplitOptions.None).ToArray();
                }

                pou.TransitionManager.TransitionList.Add(transition);

                // The error check runs after the transition is added, so a transition with LD
                // parser errors stays in the list while the message is shown.
                if (transition.CodeWorkSheet is LDWorkSheet && (transition.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.IsNetworkParserError)
                    (transition.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ShowErrorMessage(transName);
            }
        }

        /// <summary>
        /// Transition CodeBody Parser
        /// </summary>
        /// <param name="transitionListElement"></param>
        /// <param name="codeWorkSheet"></param>
        private void ParsingCodeBody(XElement transitionListElement, ICodeWorkSheet codeWorkSheet)
        {
            // The TRANSDATA child must exist, or Element returns null and the loop throws. The
            // coil step runs once after each body element is parsed.
            foreach (XElement xElement in transitionListElement.Element("TRANSDATA").Elements())
            {
                codeBodyParser.ParsingCodeBody(xElement, codeWorkSheet);
                this.AddTransitionCoil(transitionListElement, codeWorkSheet);
            }
        }

        /// <summary>
        /// LD Transition has Output, Parse has lost this output
        /// </summary>
        /// <param name="transitionListElement"></param>
        /// <param name="codeWorkSheet"></param>
        private void AddTransitionCoil(XElement transitionListElement, ICodeWorkSheet codeWorkSheet)
        {
            var transitionAttribute = transitionListElement.Attribute("TRANS_NAME");
            // A coil named after the transition is added only for LD worksheets, and only when the
            // element has a TRANS_NAME attribute.
            if (transitionAttribute != null && codeWorkSheet is LDWorkSheet)
            {
                (codeWorkSheet as LDWorkSheet).AddTransitionCoil(transitionAttribute.Value);
            }
        }

        /// <summary>
        /// Add Transition Migrate Error To Error List Manage
        /// </summary>
        /// <param name="pouInfo">The pouInfo failed in migrating, include POU, subPOU, method, actioin, transition.</param>
        /// <param name="transitionName"></param>
        private void AddTransitionMigrateError(POU pouInfo, string transitionName, ProgrammingLanguage transitionlanguage)
        {
            //提示PouLanguage不支持遷移
            string transitionLanguageKey = "PRG_" + transitionlanguage.ToString();
            // The language key is "PRG_" followed by the enum value's name.
            string transitionLanguageText = UIFrameworkManager.LanguageManager.GetString(transitionLanguageKey);
            string warningMessage = transitionLanguageText + " " +
                                         UIFrameworkManager.LanguageManager.GetString("PRG_IS_NOT_SUPPORTED_BY_CURRENT_VERSION")
                                         + UIFrameworkManager.LanguageManager.GetString("PRG_POU") +" : " + transitionName;


            string pouTypeKey = pouInfo.PouType.GetKey();
            string pouTypeString = UIFrameworkManager.LanguageManager.GetString(pouTypeKey);

            string headerString = UIFrameworkManager.LanguageManager.GetString("BOP_MigrateProject")
                + "[" + UIFrameworkManager.LanguageManager.GetString("PRG_Transitions") + "]";

            // The message is added to the Build list as an Error, with DeviceName as the device
            // argument.
            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build,
                ErrorListItemType.Error,
                warningMessage,
                headerString,
                this.DeviceName,
                String.Empty,
                null,
                null,
                null,
                null);
        }

        /// <summary>
        /// Is Language Support Transition
        /// </summary>
        /// <param name="progLang"></param>
        /// <returns></returns>
        private bool IsLanguageSupportTransition(ProgrammingLanguage progLang)
        {
            // Accepts the language when no option manager is set, or when it appears in
            // TransitionLanguageSupportList.
            return this.PouOptionManager==null || this.PouOptionManager.TransitionLanguageSupportList.Contains(progLang);
        }

        /// <summary>
        /// Defaults to empty until a caller sets it. It is passed along with migration errors.
        /// </summary>
        public string DeviceName { get; set; } = string.Empty;
    }
}
