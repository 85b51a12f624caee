/*
 * Builds the project's program objects (POUs, methods, actions and transitions) around a Body
 * whose code worksheet is picked by programming language. Every object is built through GetBody,
 * which in turn calls GetCodeWorkSheet, so the choice of worksheet per language is made in one
 * switch. ApiManager and PouLibraryManager must be set before an LD body is requested, because
 * they are assigned to the LD worksheet when it is created; setting them later does not reach
 * worksheets already built.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;

namespace PelreLin.DranoVel.CornerProgramming.Project
{
    public class CornerProgrammingFactory : IProgrammingFactory
    {
        public Tag.Parser.VarTypeParser VarTypeParser { get; set; } = new Tag.Parser.VarTypeParser(80);

        public IApiManager ApiManager { get; set; }

        public IPouLibraryManager PouLibraryManager { get; set; }

        public SfcAction GetAction(string name, ProgrammingLanguage language)
        {
            return new SfcAction(name, GetBody(language));
        }

        /// <summary>
        /// SFC POUs get an action manager and a transition manager, and every other language gets a
        /// method manager instead; each POU gets its own new interface with a new local variable
        /// worksheet.
        /// </summary>
        public POU GetPOU(string name, PouType pouType, ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.SFC)
            {
                return new POU(name, pouType, GetBody(language), new PouInterface(new LocalVarWorkSheet()),
                    new ActionManager(), new TransitionManager());
            }
            else
            {
                return new POU(name, pouType, GetBody(language), new PouInterface(new LocalVarWorkSheet()), new MethodManager());
            }
        }

        public Transition GetTransition(string name, ProgrammingLanguage language)
        {
            return new Transition(name, GetBody(language));
        }

        public Body GetBody(ProgrammingLanguage lang)
        {
            return new Body(GetCodeWorkSheet(lang));
        }

        /// <summary>
        /// Any language not listed falls to the default case and yields null, so the Body built for
        /// it is handed a null worksheet.
        /// </summary>
        private ICodeWorkSheet GetCodeWorkSheet(ProgrammingLanguage lang)
        {
            ICodeWorkSheet codeWorkSheet;
            switch (lang)
            {
                // Only the LD worksheet receives the factory's API manager and POU library
                // manager; the other worksheets are created with their parameterless constructors.
                case ProgrammingLanguage.LD:
                    codeWorkSheet = new LDWorkSheet()
                    {
                        ApiManager = this.ApiManager,
                        PouLibraryManager = this.PouLibraryManager,
                    };
                    break;
                case ProgrammingLanguage.ST:
                    codeWorkSheet = new STWorkSheet();
                    break;
                case ProgrammingLanguage.IL:
                    codeWorkSheet = new ILWorkSheet();
                    break;
                case ProgrammingLanguage.FBD:
                    codeWorkSheet = new FBDWorkSheet();
                    break;
                case ProgrammingLanguage.SFC:
                    codeWorkSheet = new SFCWorkSheet();
                    break;
                case ProgrammingLanguage.CFC:
                    codeWorkSheet = new SolsaVel.Programming.CFC.CFCWorkSheetEx();
                    break;
                case ProgrammingLanguage.C:
                    codeWorkSheet = new CWorkSheet();
                    break;
                default:
                    codeWorkSheet = null;
                    break;
            }
            return codeWorkSheet;
        }

        /// <summary>
        /// For an ST method the body is pre-filled with a line that assigns FALSE to the method
        /// name, e.g. name "Reset" gives "Reset := FALSE;". This relies on the ST worksheet being a
        /// TextWorkSheet; other languages keep whatever the new worksheet holds.
        /// </summary>
        public Method GetMethod(string name, ProgrammingLanguage language)
        {
            var method = new Method(name, GetBody(language), new PouInterface(new LocalVarWorkSheet()));
            if (method.CodeLanguage == ProgrammingLanguage.ST)
            {
                ((method.CodeWorkSheet) as TextWorkSheet).Text = name + " := FALSE;";
            }
            return method;
        }
    }
}
