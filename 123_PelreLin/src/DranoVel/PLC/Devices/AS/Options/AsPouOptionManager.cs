/*
 * Gives the same kind of language, unit-type and action-qualifier lists as the library option
 * manager above. The one difference in content is that function blocks may also use flowchart. The
 * class is exported to MEF as a shared part, so the container hands every importer one instance.
 * The lists are static ObservableCollections either way, so a change made through any getter
 * reaches every caller and every bound view. GetPouLanguageSupport selects one of these lists by
 * unit type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;


namespace PelreLin.DranoVel.Plc.Devices.AS.Options
{
    /// <summary>
    /// Exported under its concrete type, not IPouOptionManager, so an import must ask for
    /// AsPouOptionManager. CreationPolicy.Shared makes the container reuse one instance for all
    /// imports.
    /// </summary>
    [Export(typeof(AsPouOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AsPouOptionManager : IPouOptionManager
    {

        #region IPouOptionManager 成员

        /// <summary>
        /// Five languages for programs; returned as the same object by GetPouLanguageSupport for
        /// PROGRAM.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> programLanguageSupportList = new ObservableCollection<ProgrammingLanguage>(
          new List<ProgrammingLanguage>()
          {
                ProgrammingLanguage.LADDER,
                ProgrammingLanguage.ST,
                ProgrammingLanguage.SFC,
                ProgrammingLanguage.FLOWCHART,
                ProgrammingLanguage.CFC,
         });

        /// <summary>
        /// Four languages for function blocks; only SFC is missing from the program list.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> fbLanguageSupportList = new ObservableCollection<ProgrammingLanguage>(
           new List<ProgrammingLanguage>()
           {
                ProgrammingLanguage.LADDER,
                ProgrammingLanguage.ST,
                ProgrammingLanguage.FLOWCHART,
                ProgrammingLanguage.CFC,
         });

        /// <summary>
        /// Empty, so a FUNCTION unit has no language to choose, and FUNCTION is not offered as a
        /// unit type.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> functionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();

        /// <summary>
        /// Only programs and function blocks can be created.
        /// </summary>
        private static ObservableCollection<PouType> pouTypeSupportList = new ObservableCollection<PouType>(
           new List<PouType>()
            {
              PouType.PROGRAM,
              PouType.FUNCTION_BLOCK,
           });

        /// <summary>
        /// Actions and transitions allow the same two languages, but each list is a separate
        /// collection, so changing one leaves the other as it is.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> actionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>(
             new List<ProgrammingLanguage>()
            {
              ProgrammingLanguage.LADDER,
              ProgrammingLanguage.ST,
             });

        private static ObservableCollection<ProgrammingLanguage> transitionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>(
           new List<ProgrammingLanguage>()
           {
                ProgrammingLanguage.LADDER,
                ProgrammingLanguage.ST,
         });

        /// <summary>
        /// Kept empty because IsSupportOOP is false.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> methodLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();

        /// <summary>
        /// Eleven qualifiers in the order the UI lists them; the trailing comments show each one's
        /// text.
        /// </summary>
        private static ObservableCollection<ActionQualifier> actionQualifierList = new ObservableCollection<ActionQualifier>(new List<ActionQualifier>()
            {
                ActionQualifier.None,				// ""
                ActionQualifier.N,           // "N"
                ActionQualifier.R,               // "R"
                ActionQualifier.S,               // "S"
                ActionQualifier.P,               // "P"
                ActionQualifier.L,               // "L"
                ActionQualifier.D,               // "D"
                ActionQualifier.P0,              // "P0"
                ActionQualifier.P1,             // "P1"
                ActionQualifier.LD,             // "LD"
                ActionQualifier.SL               // "SL"
            });

        public ObservableCollection<ProgrammingLanguage> ProgramLanguageSupportList
        {
            get { return programLanguageSupportList; }
        }

        public ObservableCollection<ProgrammingLanguage> FbLanguageSupportList
        {
            get { return fbLanguageSupportList; }
        }
        public ObservableCollection<ProgrammingLanguage> FunctionLanguageSupportList
        {
            get { return functionLanguageSupportList; }
        }

        public ObservableCollection<PouType> PouTypeSupportList
        {
            get { return pouTypeSupportList; }
        }

        public ObservableCollection<ProgrammingLanguage> ActionLanguageSupportList
        {
            get { return actionLanguageSupportList; }
        }

        public ObservableCollection<ActionQualifier> ActionQualifierList
        {
            get { return actionQualifierList; }
        }

        public ObservableCollection<ProgrammingLanguage> TransitionLanguageSupportList
        {
            get { return transitionLanguageSupportList; }
        }

        public ObservableCollection<ProgrammingLanguage> MethodLanguageSupportList
        {
            get { return methodLanguageSupportList; }
        }

        /// <summary>
        /// A fixed false, so method and access-specifier options stay unused for this device.
        /// </summary>
        public bool IsSupportOOP
        {
            get { return false; }
        }

        /// <summary>
        /// PROGRAM, FUNCTION_BLOCK and FUNCTION get the shared static lists, with FUNCTION getting
        /// the empty one. Any other unit type gets a fresh empty collection per call, and nothing
        /// added to it carries over to later calls.
        /// </summary>
        public ObservableCollection<ProgrammingLanguage> GetPouLanguageSupport(PouType pouType)
        {
            if (pouType == PouType.PROGRAM)
                return programLanguageSupportList;
            else if (pouType == PouType.FUNCTION_BLOCK)
                return fbLanguageSupportList;
            else if (pouType == PouType.FUNCTION)
                return functionLanguageSupportList;
            else
                return new ObservableCollection<ProgrammingLanguage>();
        }

        /// <summary>
        /// Returns a new empty collection for every unit type, so no access specifier can be
        /// chosen.
        /// </summary>
        public ObservableCollection<AccessSpecifier> GetAccessSpecifierSupport(PouType pouType)
        {
            return new ObservableCollection<AccessSpecifier>();
        }

        #endregion
    }
}
