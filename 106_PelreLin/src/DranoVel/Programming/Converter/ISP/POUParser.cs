/*
 * Builds POU objects from the POU elements of an imported project. GetBasicPOU reads the header
 * attributes (name, version, EN/ENO, type and language codes, active flag, security and library
 * flag) into a POU created by the injected factory. Each ParsingPOU overload then walks the child
 * elements and passes variables to LocalVarParser, code bodies to CodeBodyParser, and actions and
 * transitions to their parsers. Variables with invalid names accumulate in InvalidVarPOUList
 * across calls on the same instance. DeviceName and PouOptionManager are forwarded to the action
 * and transition parsers when set; they also feed the migration warnings and the language check
 * here.
 */
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(POUParser))]
    public class POUParser
    {
        private CodeBodyParser codeBodyParser;
        private LocalVarParser localVarParser;
        public ActionListParser actionListParser;
        public TransitionListParser transitionListParser;
        public IspProgrammingFactory pouFactory;
        /// <summary>
        /// Filled by every overload that parses LOCAL_VAR; nothing in this class clears it, so
        /// entries from earlier calls remain.
        /// </summary>
        private List<InvalidVarPOU> invalidVarPOUList;
        

        private string _deviceName = "";
        /// <summary>
        /// The setter pushes the value to actionListParser and transitionListParser; writing
        /// _deviceName directly would leave them out of step. The value is attached as the device
        /// to migration warnings.
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value;
                actionListParser.DeviceName = value;
                transitionListParser.DeviceName = value;
            }
        }

        private IPouOptionManager _pouOptionManager;
        /// <summary>
        /// Null turns off the language-support check in IsLanguageSupportPouType; the setter also
        /// forwards the manager to the action and transition parsers.
        /// </summary>
        public IPouOptionManager PouOptionManager
        {
            get { return _pouOptionManager; }
            set { 
                _pouOptionManager = value;
                actionListParser.PouOptionManager = value;
                transitionListParser.PouOptionManager = value;
            }
        }

        /// <summary>
        /// Stored on LocalVarParser rather than here, so variable validation uses whichever manager
        /// was set last.
        /// </summary>
        public KeyWordManager KeyWordManager
        {
            get
            {
                return localVarParser.KeyWordManager;
            }
            set
            {
                localVarParser.KeyWordManager = value;
            }
        }

        /// <summary>
        /// Maps the P_type attribute code to PouType; any other code throws KeyNotFoundException in
        /// GetBasicPOU.
        /// </summary>
        private readonly Dictionary<String, PouType> pouTypeEnumMapping = new Dictionary<String, PouType>() 
        {
            {"0", PouType.FUNCTION},
            {"1", PouType.FUNCTION_BLOCK},
            {"2", PouType.PROGRAM},
            {"5", PouType.DATATYPE}
        };

        [ImportingConstructor]
        public POUParser(LocalVarParser localVarParser, CodeBodyParser codeBodyParser, IspProgrammingFactory pouFactory, ActionListParser actionListParser, TransitionListParser transitionListParser)
        {
            this.localVarParser = localVarParser;
            this.codeBodyParser = codeBodyParser;
            this.pouFactory = pouFactory;
            this.actionListParser = actionListParser;
            this.transitionListParser = transitionListParser;
            invalidVarPOUList = new List<InvalidVarPOU>();
        }

        public List<InvalidVarPOU> InvalidVarPOUList { get { return invalidVarPOUList; } }

        /// <summary>
        /// Full import path: rejected POUs raise a warning and are not added to pouManager, while
        /// accepted ones are parsed completely and added only after every child element is
        /// processed.
        /// </summary>
        public void ParsingPOU(XElement pouElement, PouManager pouManager)
        {
            POU pou = GetBasicPOU(pouElement);

            // SFC || ST
            if (pou.CodeLanguage == ProgrammingLanguage.SFC
                || pou.CodeLanguage == ProgrammingLanguage.ST
                || !IsLanguageSupportPouType(pou.CodeLanguage, pou.PouType))
            {
                // SFC and ST are always rejected, as is any language the option manager disallows
                // for this POU type; the POU keeps only its header fields.
                AddPouMigrateError(pou);
                return;
            }

            foreach (var element in pouElement.Elements())
            {
                switch (element.Name.LocalName)
                {
                    //pouNode
                    case "LOCAL_VAR":
                        List<Variable> invlidLocalVarList;
                        // LocalVarParser always assigns the out list, so Count can be read; a POU
                        // is recorded only when at least one name failed.
                        localVarParser.ParsingLocalVars(element, pou, out invlidLocalVarList);
                        if (invlidLocalVarList.Count > 0)
                        {
                            invalidVarPOUList.Add(new InvalidVarPOU(pou, invlidLocalVarList));
                        }
                        break;
                    //codeSheet
                    case "IL_ST_CODE":
                    case "B_NETWORK":
                        //networkList
                    case "NODE_DATA":
                    case "CAVCanvas":
                        // All four code-body element kinds go to the same parser, which writes
                        // into the worksheet the factory created for the POU's language.
                        codeBodyParser.ParsingCodeBody(element, pou.CodeWorkSheet);
                        break;
                    //grafcetSheet
                    case "ACT_LIST":
                        //actionList
                        actionListParser.ParsingActionList(element, pou);
                        break;
                    case "TRANS_LIST":
                        //transitionList
                        transitionListParser.ParsingTransitionList(element, pou);
                        break;
                    case "Comment":
                        pou.Comment = FilePreprocessor.EscapeDecode(element.Value);
                        break;
                    case "BOOKMARK_MAP":
                        // Trims the value, then keeps one entry per line; e.g. "\na\nb\n" becomes
                        // a, b, and an empty value gives a single empty entry.
                        pou.BookmarkInfo = element.Value.Trim().Split(new string[] { "\n" }, StringSplitOptions.None).ToArray();
                        break;
                    default:
                        break;
                }
            }

            // Network parse errors collected by the LD loader are reported once for the POU, after
            // all children are parsed.
            if (pou.CodeWorkSheet is LDWorkSheet && (pou.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.IsNetworkParserError)
            {
                (pou.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ShowErrorMessage(pou.Name);
            }

            // Added last, so the manager only receives POUs that passed the language check.
            pouManager.AddPou(pou);

        }

        /// <summary>
        /// Same checks and dispatch as the overload above, but the POU is returned instead of
        /// added, and the LD network error check is not run. A rejected POU is still returned, with
        /// a warning logged and no children parsed.
        /// </summary>
        public POU ParsingPOU(XElement pouElement)
        {
            POU pou = GetBasicPOU(pouElement);

            // SFC || ST
            if (pou.CodeLanguage == ProgrammingLanguage.SFC
                || pou.CodeLanguage == ProgrammingLanguage.ST
                || !IsLanguageSupportPouType(pou.CodeLanguage, pou.PouType))
            {
                AddPouMigrateError(pou);
                return pou;
            }

            foreach (var element in pouElement.Elements())
            {
                switch (element.Name.LocalName)
                {
                    //pouNode
                    case "LOCAL_VAR":
                        List<Variable> invlidLocalVarList;
                        localVarParser.ParsingLocalVars(element, pou, out invlidLocalVarList);
                        if (invlidLocalVarList.Count > 0)
                        {
                            invalidVarPOUList.Add(new InvalidVarPOU(pou, invlidLocalVarList));
                        }
                        break;
                    //codeSheet
                    case "IL_ST_CODE":
                    case "B_NETWORK":
                        //networkList
                    case "NODE_DATA":
                    case "CAVCanvas":
                        codeBodyParser.ParsingCodeBody(element, pou.CodeWorkSheet);
                        break;
                    //grafcetSheet
                    case "ACT_LIST":
                        //actionList
                        actionListParser.ParsingActionList(element, pou);
                        break;
                    case "TRANS_LIST":
                        //transitionList
                        transitionListParser.ParsingTransitionList(element, pou);
                        break;
                    case "Comment":
                        pou.Comment = FilePreprocessor.EscapeDecode(element.Value);
                        break;
                    case "BOOKMARK_MAP":
                        pou.BookmarkInfo = element.Value.Trim().Split(new string[] { "\n" }, StringSplitOptions.None).ToArray();
                        break;
                    default:
                        break;
                }
            }

            return pou;
        }

        /// <summary>
        /// Skips the language check and adds the POU to pouManager before its children are parsed,
        /// except C POUs, which are parsed but never added. CAVCanvas, Comment and BOOKMARK_MAP
        /// children are not read here.
        /// </summary>
        public void ParsingPOU(XElement pouElement, PouManager pouManager, Dictionary<string, List<RenameVariable>> invalidVarDic)
        {
            POU pou = GetBasicPOU(pouElement);

            if (pou.CodeLanguage != ProgrammingLanguage.C)
            {
                pouManager.AddPou(pou);
            }



            foreach (var element in pouElement.Elements())
            {
                switch (element.Name.LocalName)
                {
                    //pouNode
                    case "LOCAL_VAR":
                        List<Variable> invlidLocalVarList;
                        localVarParser.ParsingLocalVars(element, pou, out invlidLocalVarList);
                        if (invlidLocalVarList.Count > 0)
                        {
                            invalidVarPOUList.Add(new InvalidVarPOU(pou, invlidLocalVarList));
                        }
                        break;
                    //codeSheet
                    case "IL_ST_CODE":
                    case "B_NETWORK":
                        //networkList
                    case "NODE_DATA":
                        codeBodyParser.ParsingCodeBody(element, pou.CodeWorkSheet);
                        break;
                    //grafcetSheet
                    case "ACT_LIST":
                        //actionList
                        actionListParser.ParsingActionList(element, pou);
                        break;
                    case "TRANS_LIST":
                        //transitionList
                        transitionListParser.ParsingTransitionList(element, pou);
                        break;
                    case "Comment":
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Every attribute read here must exist: a missing one makes .Value throw
        /// NullReferenceException, and an unknown type or language code throws KeyNotFoundException
        /// from the mapping lookups.
        /// </summary>
        private POU GetBasicPOU(XElement pouNode)
        {
            string pouName = pouNode.Attribute("P_Name").Value;
            string pouVersion = pouNode.Attribute(PLCopenXMLTag.P_Version).Value;
            string pouEnEno = pouNode.Attribute(PLCopenXMLTag.P_En_Eno).Value;
            string pou_type = pouNode.Attribute("P_type").Value;
            string codeLanguage = pouNode.Attribute("P_Lang").Value;

            POU pou = pouFactory.GetPOU(pouName,pouTypeEnumMapping[pou_type],PouLangEnumMapping.LanguageEnumMapping[codeLanguage]);
            pou.Version = pouVersion;
            // Convert.ToBoolean accepts "True" or "False" in any case, with surrounding
            // whitespace, and throws FormatException for other text.
            pou.EnEno = Convert.ToBoolean(pouEnEno);
            var pouActive = pouNode.Attribute("P_Active").Value;
            // Case-insensitive: "true" or "True" activates the POU, and any other text, including
            // empty, leaves it inactive.
            if (pouActive.ToUpper() == "TRUE")
            {
                pou.Active = true;
            }
            else
            {
                pou.Active = false;
            }

            string pouKey = pouNode.Attribute("P_Security").Value;
            // An empty P_Security means no protection; one fixed marker value means a permanent
            // lock, and any other value is stored as the POU's password.
            if (!string.IsNullOrEmpty(pouKey))
            {
                if (pouKey == "FOREVER_LOCK_PASSWORD_PLACEHOLDER")
                {
                    pou.ForeverLock = true;
                }
                else
                {
                    pou.SecurityInfo.HasPassword = true;
                    pou.SecurityInfo.Password = pouKey;
                }
            }

            // A TRUE P_DeltaFB flag locks the POU permanently, blocks renaming and sets
            // IsDeltaLib, whatever P_Security held.
            if (pouNode.Attribute("P_DeltaFB").Value.ToUpper() == "TRUE") //舊的ISP 刪除預設的Function
            {
                pou.ForeverLock = true;
                pou.IsEnableRename = false;
                pou.IsDeltaLib = true;
            }

            return pou;
        }
        
        /// <summary>
        /// The message joins the localized language name (key "PRG_" plus the enum name, e.g.
        /// PRG_SFC), the not-supported text, the POU label and the name; the item path is the
        /// migration label followed by the localized POU type in brackets.
        /// </summary>
        private void AddPouMigrateError(POU pouInfo)
        {
            string lang = "PRG_" + pouInfo.CodeLanguage.ToString();

            string errorMessage = UIFrameworkManager.LanguageManager.GetString(lang)
                + @" " + UIFrameworkManager.LanguageManager.GetString("PRG_IS_NOT_SUPPORTED_BY_CURRENT_VERSION")
                + UIFrameworkManager.LanguageManager.GetString("PRG_POU") + @" : " + pouInfo.Name;

            string key = EnumHelper.GetKey(pouInfo.PouType);
            string PouType = UIFrameworkManager.LanguageManager.GetString(key);

            string itemPath = UIFrameworkManager.LanguageManager.GetString("BOP_MigrateProject") + @"[" + PouType + @"]";
            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning, errorMessage, itemPath, _deviceName, string.Empty);
        }

        /// <summary>
        /// Returns true when no option manager is set or the type is ordered after PROGRAM in
        /// PouType; only types up to PROGRAM are checked against GetPouLanguageSupport.
        /// </summary>
        private bool IsLanguageSupportPouType(ProgrammingLanguage progLang, PouType pouType)
        {
            var isSupported = true;
            if (_pouOptionManager != null && pouType <= PouType.PROGRAM)
            {
                isSupported = _pouOptionManager.GetPouLanguageSupport(pouType).Contains(progLang);
            }
            return isSupported;
        }
    }
}
