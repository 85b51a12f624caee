/*
 * Converts each child of an action-list XML element into an action on a POU. ParsingActionList
 * reads each action's name and language and skips, with a warning in the build error list, any
 * language the option manager does not allow. Otherwise the factory builds the action and each
 * ACTDATA child is handed to CodeBodyParser to fill its worksheet. The optional reset flag and
 * bookmark lines are then copied, and the action is appended to the POU's action list. The caller
 * sets PouOptionManager and DeviceName before parsing, and DeviceName only labels the warnings.
 */
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(ActionListParser))]
    public class ActionListParser
    {
        private CodeBodyParser codeBodyParser;
        public IspProgrammingFactory actionFactory;
        public IPouOptionManager PouOptionManager { get; set; }
        public string DeviceName { get; set; } = "";

        [ImportingConstructor]
        public ActionListParser(CodeBodyParser codeBodyParser, IspProgrammingFactory actionFactory)
        {
            this.codeBodyParser = codeBodyParser;
            this.actionFactory = actionFactory;
        }

        public void ParsingActionList(XElement actionListElement, POU pou)
        {
            foreach (var eleAction in actionListElement.Elements())
            {
                var actionName = eleAction.Attribute("ACT_NAME").Value;
                // The ACT_LANG text is looked up in the fixed language mapping table, and both
                // ACT_NAME and ACT_LANG must be present on every action element.
                ProgrammingLanguage language = PouLangEnumMapping.LanguageEnumMapping[(eleAction.Attribute("ACT_LANG").Value)];
                
                if (IsLanguageSupportAction(language) == false)
                {
                    AddActionMigrateError(pou, actionName, language);
                    continue;
                }

                var action = this.actionFactory.GetAction(actionName, language);
                ParsingCodeBody(eleAction, action.CodeWorkSheet);
                // The reset flag is optional, and when it is absent the action keeps the factory's
                // default. Convert.ToBoolean accepts "true" or "false" in any letter case.
                if (eleAction.Attribute("ACT_DISABLED_RESET_FUNCTION") != null)
                {
                    action.ResetDisable = Convert.ToBoolean(eleAction.Attribute("ACT_DISABLED_RESET_FUNCTION").Value);
                }
                // Only the first BOOKMARK_MAP is used. Trim drops surrounding whitespace, and
                // StringSplitOptions.None keeps blank lines, so "a\n\nb" gives three entries: "a",
                // "" and "b".
                if (eleAction.Descendants("BOOKMARK_MAP").Any() && !string.IsNullOrEmpty(eleAction.Descendants("BOOKMARK_MAP")?.First().Value))
                {
                    action.BookmarkInfo = eleAction.Descendants("BOOKMARK_MAP").First().Value.Trim().Split(new[] { "\n" }, StringSplitOptions.None).ToArray();
                }
                // The action is added before the LD error check, so an action whose networks
                // failed to parse is still kept and is only reported.
                pou.ActionManager.ActionList.Add(action);

                if (action.CodeWorkSheet is LDWorkSheet && ((action.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.IsNetworkParserError == true))
                {
                    (action.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ShowErrorMessage(actionName);
                }
            }
        }

        private void ParsingCodeBody(XElement actionListElement, ICodeWorkSheet codeWorkSheet)
        {
            // Each ACTDATA child is dispatched by its tag name, and the same worksheet receives
            // every block in document order.
            foreach (var element in actionListElement.Element("ACTDATA").Elements())
            {
                codeBodyParser.ParsingCodeBody(element, codeWorkSheet);
            }
        }

        private void AddActionMigrateError(POU pouInfo, string actionName, ProgrammingLanguage actionlanguage)
        {
            // The resource key is the enum name with a PRG_ prefix, so ST gives "PRG_ST".
            string languageLable = "PRG_" + actionlanguage.ToString();
            string error = UIFrameworkManager.LanguageManager.GetString(languageLable) + " " + UIFrameworkManager.LanguageManager.GetString("PRG_IS_NOT_SUPPORTED_BY_CURRENT_VERSION") +
                        UIFrameworkManager.LanguageManager.GetString("PRG_POU") + " : " + actionName;
            var pouLable = EnumHelper.GetKey(pouInfo.PouType);
            UIFrameworkManager.LanguageManager.GetString(pouLable);
            var location = UIFrameworkManager.LanguageManager.GetString("BOP_MigrateProject") + "[" + UIFrameworkManager.LanguageManager.GetString("PRG_Actions") + "]";
            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning, error, location, this.DeviceName, string.Empty);
        }

        private bool IsLanguageSupportAction(ProgrammingLanguage progLang)
        {
            // With no option manager set, every language is accepted and no warning is raised.
            if (this.PouOptionManager == null)
            {
                return true;
            }
            return this.PouOptionManager.ActionLanguageSupportList.Contains(progLang);
        }
    }
}
