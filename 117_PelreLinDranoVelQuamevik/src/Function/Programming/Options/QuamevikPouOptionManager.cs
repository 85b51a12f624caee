using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Options
{
    /// <summary>
    /// Implement of IPouOptionManager
    /// </summary>
    [Export(typeof(QuamevikPouOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class QuamevikPouOptionManager : IPouOptionManager
    {
        /// <summary>
        /// These lists are static and shared by every instance, and the getters return them
        /// directly, so a change made through one manager shows in all of them.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> programLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.LD,
            ProgrammingLanguage.ST,
        };

        private static ObservableCollection<ProgrammingLanguage> fbLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.LD,
            ProgrammingLanguage.ST,
        };

        private static ObservableCollection<ProgrammingLanguage> functionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.LD,
            ProgrammingLanguage.ST,
        };

        private static ObservableCollection<PouType> pouTypeSupportList = new ObservableCollection<PouType>()
        {
            PouType.PROGRAM,
            PouType.FUNCTION_BLOCK,
            PouType.FUNCTION,
        };

        /// <summary>
        /// Left empty, so no language is offered for actions.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> actionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
        };

        /// <summary>
        /// Left empty, so no language is offered for transitions.
        /// </summary>
        private static ObservableCollection<ProgrammingLanguage> transitionLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
        };

        private static ObservableCollection<ProgrammingLanguage> methodLanguageSupportList = new ObservableCollection<ProgrammingLanguage>()
        {
            ProgrammingLanguage.LD,
            ProgrammingLanguage.ST,
        };

        /// <summary>
        /// Left empty, so no action qualifiers are offered.
        /// </summary>
        private static ObservableCollection<ActionQualifier> actionQualifierList = new ObservableCollection<ActionQualifier>()
        {
        };

        public QuamevikPouOptionManager()
        {
        }

        /// <summary>
        /// Gets the program language support list.
        /// </summary>
        /// <value>
        /// The program language support list.
        /// </value>
        public ObservableCollection<ProgrammingLanguage> ProgramLanguageSupportList
        {
            get
            {
                return programLanguageSupportList;
            }
        }

        /// <summary>
        /// Gets the FB language support list.
        /// </summary>
        /// <value>
        /// The FB language support list.
        /// </value>
        public ObservableCollection<ProgrammingLanguage> FbLanguageSupportList
        {
            get
            {
                return fbLanguageSupportList;
            }
        }

        /// <summary>
        /// Gets the function language support list.
        /// </summary>
        /// <value>
        /// The function language support list.
        /// </value>
        public ObservableCollection<ProgrammingLanguage> FunctionLanguageSupportList
        {
            get
            {
                return functionLanguageSupportList;
            }
        }

        /// <summary>
        /// Gets the pou type support list.
        /// </summary>
        /// <value>
        /// The pou type support list.
        /// </value>
        public ObservableCollection<PouType> PouTypeSupportList
        {
            get
            {
                return pouTypeSupportList;
            }
        }

        /// <summary>
        /// Gets the action language support list.
        /// </summary>
        /// <value>
        /// The action language support list.
        /// </value>
        public ObservableCollection<ProgrammingLanguage> ActionLanguageSupportList
        {
            get
            {
                return actionLanguageSupportList;
            }
        }

        /// <summary>
        /// Gets the action qualifier list.
        /// </summary>
        /// <value>
        /// The action qualifier list.
        /// </value>
        public ObservableCollection<ActionQualifier> ActionQualifierList
        {
            get
            {
                return actionQualifierList;
            }
        }

        /// <summary>
        /// Gets the transition language support list.
        /// </summary>
        /// <value>
        /// The transition language support list.
        /// </value>
        public ObservableCollection<ProgrammingLanguage> TransitionLanguageSupportList
        {
            get
            {
                return transitionLanguageSupportList;
            }
        }

        /// <summary>
        /// Gets the method language support list.
        /// </summary>
        /// <value>
        /// The method language support list.
        /// </value>
        public ObservableCollection<ProgrammingLanguage> MethodLanguageSupportList
        {
            get
            {
                return methodLanguageSupportList;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is support oop].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is support oop]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSupportOOP
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the produce language support.
        /// </summary>
        /// <param name="pouType">Type of the pou.</param>
        /// <returns></returns>
        public ObservableCollection<ProgrammingLanguage> GetPouLanguageSupport(PouType pouType)
        {
            // Program, FunctionBlock, Function and Method return the shared static lists, so
            // callers must not change them.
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
            else if (pouType == PouType.METHOD)
            {
                return methodLanguageSupportList;
            }

            // Every other POU type gets a new empty list, which means no language is supported for
            // it.
            return new ObservableCollection<ProgrammingLanguage>();
        }

        /// <summary>
        /// A new list is built on each call. FunctionBlock allows Public and Private, Method allows
        /// all four, and every other type gets an empty list.
        /// </summary>
        public ObservableCollection<AccessSpecifier> GetAccessSpecifierSupport(PouType pouType)
        {
            ObservableCollection<AccessSpecifier> accessSpecifierSupportList = new ObservableCollection<AccessSpecifier>();
            switch (pouType)
            {
                case PouType.FUNCTION_BLOCK:
                    accessSpecifierSupportList.Add(AccessSpecifier.PUBLIC);
                    accessSpecifierSupportList.Add(AccessSpecifier.PRIVATE);
                    break;
                case PouType.METHOD:
                    accessSpecifierSupportList.Add(AccessSpecifier.PUBLIC);
                    accessSpecifierSupportList.Add(AccessSpecifier.PROTECTED);
                    accessSpecifierSupportList.Add(AccessSpecifier.INTERNAL);
                    accessSpecifierSupportList.Add(AccessSpecifier.PRIVATE);
                    break;
            }

            return accessSpecifierSupportList;
        }
    }
}
