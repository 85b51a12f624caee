/*
 * Creates the project objects (POUs, SFC actions, transitions and methods), each around a new code
 * body for a chosen language. Every creator calls GetBody, which hands GetCodeWorkSheet's
 * language-specific worksheet to a new Body, so a subclass can change the worksheet for all object
 * kinds by overriding GetCodeWorkSheet alone. ApiManager is read at the moment a worksheet is
 * made, so it should be set before LD bodies are requested.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Language;
using SolsaVel.Programming.CFC;
using PelreLin.DranoVel.Tag.Parser;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    /// <summary>
    /// With the NonShared policy, each import through MEF receives its own new instance rather than
    /// a shared one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IspProgrammingFactory))]
    public class IspProgrammingFactory : IProgrammingFactory, System.IDisposable
    {
        private bool _isDisposed;

        [ImportingConstructor]
        public IspProgrammingFactory()
        { }

        /// <summary>
        /// The finalizer goes through the same path with disposing set to false.
        /// </summary>
        ~IspProgrammingFactory()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only sets the disposed flag the first time; a second call returns early, and no
        /// resources are released here.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            this._isDisposed = true;
        }

        public VarTypeParser VarTypeParser { get; set; }

        /// <summary>
        /// Passed only into LD worksheets; other languages ignore it.
        /// </summary>
        public IApiManager ApiManager { get; set; }

        public virtual PelreLin.DranoVel.Programming.Project.Type.SfcAction GetAction(
            string name, ProgrammingLanguage language)
        {
            return new PelreLin.DranoVel.Programming.Project.Type.SfcAction(name, this.GetBody(language));
        }

        /// <summary>
        /// SFC POUs also get an action manager and a transition manager; for other languages, a
        /// PROGRAM gets ForeverLock set, while SFC programs are left unlocked.
        /// </summary>
        public virtual POU GetPOU(string name, PouType pouType, ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.SFC)
            {
                return new POU(
                    name,
                    pouType,
                    this.GetBody(language),
                    new PouInterface(new LocalVarWorkSheet()),
                    new ActionManager(),
                    new TransitionManager());
            }
            else
            {
                POU program = new POU(name, pouType, this.GetBody(language), new PouInterface(new LocalVarWorkSheet()));
                if (pouType == PouType.PROGRAM)
                {
                    program.ForeverLock = true;
                }

                return program;
            }
        }

        /// <summary>
        /// ST transitions are seeded with text assigning FALSE to their own name, for example "T1"
        /// gives "T1 := FALSE;".
        /// </summary>
        public virtual Transition GetTransition(string name, ProgrammingLanguage language)
        {
            Transition t = new Transition(name, this.GetBody(language));
            if (t.CodeLanguage == ProgrammingLanguage.ST)
            {
                (t.CodeWorkSheet as TextWorkSheet).Text = name + " := FALSE;";
            }

            return t;
        }

        /// <summary>
        /// Seeds ST methods the same way as transitions, with the name assigned FALSE.
        /// </summary>
        public virtual Method GetMethod(string name, ProgrammingLanguage language)
        {

            Method t = new Method(name, this.GetBody(language), new PouInterface(new LocalVarWorkSheet()));

            if (t.CodeLanguage == ProgrammingLanguage.ST)
            {
                (t.CodeWorkSheet as TextWorkSheet).Text = name + " := FALSE;";
            }

            return t;
        }
        public virtual Body GetBody(ProgrammingLanguage lang)
        {
            return new Body(this.GetCodeWorkSheet(lang));
        }

        /// <summary>
        /// Languages not listed here yield null, which GetBody still wraps in a Body.
        /// </summary>
        protected virtual ICodeWorkSheet GetCodeWorkSheet(ProgrammingLanguage lang)
        {
            switch (lang)
            {
                case ProgrammingLanguage.LD:
                    return new LDWorkSheet() { ApiManager = this.ApiManager };
                case ProgrammingLanguage.ST:
                    return new STWorkSheet();
                case ProgrammingLanguage.IL:
                    return new ILWorkSheet();
                case ProgrammingLanguage.FBD:
                    return new FBDWorkSheet();
                case ProgrammingLanguage.SFC:
                    return new SFCWorkSheet();
                case ProgrammingLanguage.CFC:
                    return new CFCWorkSheetEx();
                case ProgrammingLanguage.C:
                    return new CWorkSheet();
                default:
                    return null;
            }
        }
    }
}
