/*
 * Declares a factory contract whose four creation methods each take a name and a programming
 * language, with POU creation also needing a POU type, alongside a shared variable type parser.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag.Parser;

namespace PelreLin.DranoVel.Programming.Project
{
    /// <summary>
    /// Creates program units and SFC parts in a given language.
    /// </summary>
    public interface IProgrammingFactory
    {
        /// <summary>
        /// Read-only, so callers use the parser the factory supplies and cannot replace it.
        /// </summary>
        VarTypeParser VarTypeParser { get; }

        POU GetPOU(string name, PouType pouType, ProgrammingLanguage language);
        SfcAction GetAction(string name, ProgrammingLanguage language);
        Transition GetTransition(string name, ProgrammingLanguage language);
        Method GetMethod(string name, ProgrammingLanguage language);
    }
}
