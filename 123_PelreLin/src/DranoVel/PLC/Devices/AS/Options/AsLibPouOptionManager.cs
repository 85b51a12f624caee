/*
 * Lists which programming languages, unit types and action qualifiers the project UI may offer.
 * Every list is held in a static ObservableCollection, so all instances hand out the same
 * collection objects. Adding or removing an item through any getter changes it for every instance
 * and raises change events to every bound view. GetPouLanguageSupport picks one of these lists by
 * unit type. Object-oriented features and access specifiers are reported as unsupported.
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
    public class AsLibPouOptionManager : IPouOptionManager
    {
        /// <summary>
        /// Does nothing; all state is in the static fields, which are ready before any instance
        /// exists.
        /// </summary>
        public AsLibPouOptionManager()
        {
        }

        /// <summary>
        /// A program may use any of five languages: ladder, ST, SFC, flowchart and CFC.
        /// GetPouLanguageSupport returns this same object for PROGRAM.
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
        /// A function block may use three languages. It omits SFC and flowchart, which the program
        /// list allows.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> fbLanguageSupportList = new ObservableCollection<ProgrammingLanguage>(
           new List<ProgrammingLanguage>()
           {
                ProgrammingLanguage.LADDER,
                ProgrammingLanguage.ST,
                ProgrammingLanguage.CFC,
         });

        /// <summary>
        /// Empty, so a FUNCTION unit gets no selectable language. FUNCTION is also absent from the
        /// unit-type list below.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> functionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();

        /// <summary>
        /// Only these two unit types are offered for creation.
        /// </summary>
        private static ObservableCollection<PouType> pouTypeSupportList = new ObservableCollection<PouType>(
           new List<PouType>()
            {
              PouType.PROGRAM,
              PouType.FUNCTION_BLOCK,
           });

        /// <summary>
        /// This list holds the same two languages as the transition list, but it is a separate
        /// collection, so editing one does not change the other.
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
        /// Left empty, which matches IsSupportOOP returning false.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> methodLanguageSupportList = new ObservableCollection<ProgrammingLanguage>();

        /// <summary>
        /// Eleven qualifiers in display order; the trailing comments give the text shown for each.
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

        #region IPouOptionManager 成员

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
        /// A constant false, so callers should not offer methods or other object-oriented features
        /// for this device.
        /// </summary>
        public bool IsSupportOOP
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the shared static list for PROGRAM, FUNCTION_BLOCK and FUNCTION. FUNCTION gets
        /// the empty list. Any other unit type gets a new empty collection on each call, so items
        /// added to that result are not kept.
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
        /// Ignores the unit type and returns a new empty collection each time, so no access
        /// specifier is ever offered.
        /// </summary>
        public ObservableCollection<AccessSpecifier> GetAccessSpecifierSupport(PouType pouType)
        {
            return new ObservableCollection<AccessSpecifier>();
        }    
        #endregion
    }
}
