using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.Programming.Project.UI.Option
{
    /// <summary>
    /// the interface of POU option manager.
    /// </summary>
    public interface IPouOptionManager
    {
        /// <summary>
        /// Gets the support language collection of Program pou.
        /// </summary>
        ObservableCollection<ProgrammingLanguage> ProgramLanguageSupportList { get; }

        /// <summary>
        /// Gets the support language collection of Function block pou.
        /// </summary>
        ObservableCollection<ProgrammingLanguage> FbLanguageSupportList { get; }

        /// <summary>
        /// Gets the support language collection of Function pou.
        /// </summary>
        ObservableCollection<ProgrammingLanguage> FunctionLanguageSupportList { get; }

        /// <summary>
        /// Gets the support language collection of Action pou.
        /// </summary>
        ObservableCollection<ProgrammingLanguage> ActionLanguageSupportList { get; }

        /// <summary>
        /// Gets the support action qualifier collection of Action step.
        /// </summary>
        ObservableCollection<ActionQualifier> ActionQualifierList { get; }

        /// <summary>
        /// Gets the support language collection of transition.
        /// </summary>
        ObservableCollection<ProgrammingLanguage> TransitionLanguageSupportList { get; }

        /// <summary>
        /// Gets the support language collection of method.
        /// </summary>
        ObservableCollection<ProgrammingLanguage> MethodLanguageSupportList { get; }

        /// <summary>
        /// Gets the support pou type collection.
        /// </summary>
        ObservableCollection<PouType> PouTypeSupportList { get; }

        /// <summary>
        /// Gets a value indicating whether support OOP for reference data type local variables.
        /// </summary>
        bool IsSupportOOP { get; }

        /// <summary>
        /// Gets the support language collection of the giving pou type.
        /// </summary>
        /// <param name="pouType">Indicates the giving POU type.</param>
        /// <returns>Returns the support language collection.</returns>
        ObservableCollection<ProgrammingLanguage> GetPouLanguageSupport(PouType pouType);

        /// <summary>
        /// Gets the support access specifier collection of the giving pou type.
        /// </summary>
        /// <param name="pouType">Indicates the giving POU type.</param>
        /// <returns>Returns the support access specifier collection.</returns>
        ObservableCollection<AccessSpecifier> GetAccessSpecifierSupport(PouType pouType);
    }
}
