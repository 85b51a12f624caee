/*
 * Supplies the programming languages, POU types and action qualifiers that a DVP device project
 * may use, read through IPouOptionManager. The constructor stores product type and series, then
 * rebuilds both the program list and the function block list, each gaining IL just before ST when
 * those strings name an ES3 series device. All lists are static fields, so every instance hands
 * out the same collection objects, and a newly built instance rewrites the two rebuilt lists for
 * holders of earlier references. Action, transition and qualifier lists come from fixed
 * initializers, while the function and method lists stay empty.
 */
using System.Collections.ObjectModel;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Plc.Devices.DVP.Options
{
    /// <summary>
    /// Exported as a shared part under its own class type, so the container hands out one instance;
    /// the static lists are shared by any other instance built with the constructor as well.
    /// </summary>
    [Export(typeof(DvpPouOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DvpPouOptionManager : IPouOptionManager
    {
        /// <summary>
        /// Read only through IsES3Series, together with productSeries.
        /// </summary>
        private readonly string productType;
        private readonly string productSeries;

        /// <summary>
        /// The assignments come first because both Init methods read IsES3Series, which reads these
        /// fields. The two Init calls do not depend on each other; each clears and refills only its
        /// own static list.
        /// </summary>
        public DvpPouOptionManager(string productType, string productSeries)
        {
            this.productType = productType;
            this.productSeries = productSeries;

            InitProgramLanguageSupportList();
            InitFbLanguageSupportList();
        }

        /// <summary>
        /// Evaluated on every read, so it runs twice during construction, once per Init method.
        /// </summary>
        public bool IsES3Series
        {
            get
            {
                return DeviceOption.IsDvpEs3Series(productType, productSeries);
            }
        }

        /// <summary>
        /// 初始化程序編輯語言支援清單
        /// </summary>
        private void InitProgramLanguageSupportList()
        {
            /* 不支援 Function Block Diagram (FBD)
                Compiler 對 FBD 相關支援尚未就緒，不能開放使用                  */
            programLanguageSupportList.Clear();
            // Clearing first means a second construction replaces the entries instead of appending
            // duplicates, and views bound to the same collection see the change. The result is
            // InLineST, LD, SFC, IL (ES3 only), ST: 5 entries on an ES3 device, 4 otherwise.
            programLanguageSupportList.Add(ProgrammingLanguage.InLineST);
            programLanguageSupportList.Add(ProgrammingLanguage.LD);
            programLanguageSupportList.Add(ProgrammingLanguage.SFC);

            if (IsES3Series)
            {
                programLanguageSupportList.Add(ProgrammingLanguage.IL);
            }

            programLanguageSupportList.Add(ProgrammingLanguage.ST);
        }

        /// <summary>
        /// 初始化函式區塊編輯語言支援清單
        /// </summary>
        private void InitFbLanguageSupportList()
        {
            fbLanguageSupportList.Clear();
            // Same pattern as the program list without SFC: InLineST, LD, IL (ES3 only), ST,
            // giving 4 entries on an ES3 device and 3 otherwise.
            fbLanguageSupportList.Add(ProgrammingLanguage.InLineST);
            fbLanguageSupportList.Add(ProgrammingLanguage.LD);

            if (IsES3Series)
            {
                fbLanguageSupportList.Add(ProgrammingLanguage.IL);
            }

            fbLanguageSupportList.Add(ProgrammingLanguage.ST);
        }

        /// <summary>
        /// Returns the static collection itself, so edits made by a caller reach every instance.
        /// </summary>
        public ObservableCollection<ProgrammingLanguage> ProgramLanguageSupportList
        {
            get
            {
                return programLanguageSupportList;
            }
        }

        public ObservableCollection<ProgrammingLanguage> FbLanguageSupportList
        {
            get
            {
                return fbLanguageSupportList;
            }
        }

        public ObservableCollection<ProgrammingLanguage> FunctionLanguageSupportList
        {
            get
            {
                return functionLanguageSupportList;
            }
        }

        /// <summary>
        /// Offers PROGRAM and FUNCTION_BLOCK only; FUNCTION is absent even though
        /// GetPouLanguageSupport handles it.
        /// </summary>
        public ObservableCollection<PouType> PouTypeSupportList
        {
            get
            {
                return pouTypeSupportList;
            }
        }

        public ObservableCollection<ProgrammingLanguage> ActionLanguageSupportList
        {
            get
            {
                return actionLanguageSupportList;
            }
        }

        /// <summary>
        /// All eleven qualifiers, None first, regardless of series.
        /// </summary>
        public ObservableCollection<ActionQualifier> ActionQualifierList
        {
            get
            {
                return actionQualifierList;
            }
        }

        public ObservableCollection<ProgrammingLanguage> TransitionLanguageSupportList
        {
            get
            {
                return transitionLanguageSupportList;
            }
        }

        public ObservableCollection<ProgrammingLanguage> MethodLanguageSupportList
        {
            get
            {
                return methodLanguageSupportList;
            }
        }

        /// <summary>
        /// Always false here, and methodLanguageSupportList likewise remains empty.
        /// </summary>
        public bool IsSupportOOP
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// PROGRAM and FUNCTION_BLOCK return the shared lists built in the constructor, FUNCTION
        /// returns the always-empty function list, and any other value gets a new empty collection
        /// per call.
        /// </summary>
        public ObservableCollection<ProgrammingLanguage> GetPouLanguageSupport(PouType pouType)
        {
            if (pouType == PouType.PROGRAM)
            {
                return programLanguageSupportList;
            }
            else if (pouType == PouType.FUNCTION_BLOCK)
            {
                return fbLanguageSupportList;
            }
            else if (pouType == PouType.FUNCTION)
            {
                return functionLanguageSupportList;
            }
            else
            {
                return new ObservableCollection<ProgrammingLanguage>();
            }
        }

        /// <summary>
        /// pouType is not consulted; every call returns a new empty collection.
        /// </summary>
        public ObservableCollection<AccessSpecifier> GetAccessSpecifierSupport(PouType pouType)
        {
            return new ObservableCollection<AccessSpecifier>();
        }

        private static ObservableCollection<ProgrammingLanguage> programLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();
        /// <summary>
        /// Empty until the first constructor call fills it; unlike the one in
        /// DvpLibPouOptionManager, it has no initializer entries.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> fbLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();
        private static ObservableCollection<ProgrammingLanguage> functionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();
        private static ObservableCollection<PouType> pouTypeSupportList = new ObservableCollection<PouType>()
        {
            PouType.PROGRAM,
            PouType.FUNCTION_BLOCK
        };
        /// <summary>
        /// Action and transition bodies offer the same two languages, InLineST and LD, fixed for
        /// all series.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> actionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.InLineST,
            ProgrammingLanguage.LD,
        };
        private static ObservableCollection<ProgrammingLanguage> transitionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.InLineST,
            ProgrammingLanguage.LD,
        };
        private static ObservableCollection<ProgrammingLanguage> methodLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();
        private static ObservableCollection<ActionQualifier> actionQualifierList = new ObservableCollection<ActionQualifier>()
        {
            ActionQualifier.None,
            ActionQualifier.N,
            ActionQualifier.R,
            ActionQualifier.S,
            ActionQualifier.L,
            ActionQualifier.D,
            ActionQualifier.P,
            ActionQualifier.P0,
            ActionQualifier.P1,
            ActionQualifier.SD,
            ActionQualifier.P1R
        };
    }
}
