/*
 * Lists which programming languages, POU types and action qualifiers a library project for a DVP
 * device may use, for screens that read them through IPouOptionManager. The constructor stores the
 * product type and series, then rebuilds the program-language list, whose IL entry depends on
 * whether those two strings name an ES3 series device. Every list lives in a static field, so all
 * instances return the same collection objects, and building a new instance rewrites the program
 * list that earlier instances also hand out. The other lists are fixed by their initializers, and
 * no member of this class changes them.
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
    /// Exported under the DvpLibPouOptionManager contract as a shared part, so the container hands out
    /// one instance; the lists it fills are static and shared by every instance of this class.
    /// </summary>
    [Export(typeof(DvpLibPouOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DvpLibPouOptionManager : IPouOptionManager
    {
        /// <summary>
        /// Read only by IsES3Series, which passes it with productSeries to
        /// DeviceOption.IsDvpEs3Series.
        /// </summary>
        private readonly string productType;
        private readonly string productSeries;

        /// <summary>
        /// The fields must be assigned before InitProgramLanguageSupportList runs, because that
        /// method reads IsES3Series, which reads both fields. Static field initializers have
        /// already run by then, so the list it clears exists.
        /// </summary>
        public DvpLibPouOptionManager(string productType, string productSeries)
        {
            this.productType = productType;
            this.productSeries = productSeries;

            InitProgramLanguageSupportList();
        }

        /// <summary>
        /// Computed on every read rather than cached; in this class only the constructor's list
        /// building uses it.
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
            /* Library 開發不支援 Function Block Diagram (FBD)
                Compiler 對 FBD 相關支援尚未就緒，不能開放使用      */
            programLanguageSupportList.Clear();
            // Clearing first means a second construction replaces the entries instead of appending
            // duplicates. The resulting order is InLineST, LD, SFC, then IL only for ES3, then ST:
            // an ES3 device gets 5 entries with ST at index 4, any other gets 4 with ST at index
            // 3.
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
        /// Returns the shared static collection itself, not a copy, so a caller that edits it
        /// changes what every instance reports, and it also sees any rebuild by a newer instance.
        /// </summary>
        public ObservableCollection<ProgrammingLanguage> ProgramLanguageSupportList
        {
            get
            {
                return programLanguageSupportList;
            }
        }

        /// <summary>
        /// Unlike the program list, this one is never rebuilt: it is always InLineST, LD, ST, with
        /// no IL even for ES3 devices.
        /// </summary>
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
        /// Only PROGRAM and FUNCTION_BLOCK are offered, so FUNCTION is not listed here even though
        /// GetPouLanguageSupport has a branch for it.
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
        /// Eleven qualifiers, starting with None, the same for every product type and series.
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

        /// <summary>
        /// Stays empty, since nothing in this class adds to it.
        /// </summary>
        public ObservableCollection<ProgrammingLanguage> MethodLanguageSupportList
        {
            get
            {
                return methodLanguageSupportList;
            }
        }

        /// <summary>
        /// Constant false regardless of product type or series.
        /// </summary>
        public bool IsSupportOOP
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// PROGRAM and FUNCTION_BLOCK map to their shared lists and FUNCTION to the empty function
        /// list; any other type gets a fresh empty collection on each call, so only the first three
        /// results are shared objects.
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
        /// Ignores pouType and returns a new empty collection on every call.
        /// </summary>
        public ObservableCollection<AccessSpecifier> GetAccessSpecifierSupport(PouType pouType)
        {
            return new ObservableCollection<AccessSpecifier>();
        }

        /// <summary>
        /// Has no initializer entries; filled only by InitProgramLanguageSupportList, so it is
        /// empty until the first instance is built.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> programLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();
        private static ObservableCollection<ProgrammingLanguage> fbLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.InLineST,
            ProgrammingLanguage.LD,
            ProgrammingLanguage.ST
        };
        private static ObservableCollection<ProgrammingLanguage> functionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();
        private static ObservableCollection<PouType> pouTypeSupportList = new ObservableCollection<PouType>()
        {
            PouType.PROGRAM,
            PouType.FUNCTION_BLOCK
        };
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
