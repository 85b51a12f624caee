/*
 * Builds the project objects used during ISP conversion: actions, POUs and transitions. Each is
 * wrapped around a new Body whose worksheet class depends on the programming language. Every call
 * creates a fresh worksheet, so no two bodies share one. The Shared creation policy means MEF
 * hands out one factory instance per container.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Language;
using SolsaVel.Programming.CFC;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IspConverterProgrammingFactory))]
    public class IspConverterProgrammingFactory
    {
        private CompositionContainer mefContainer;

        [ImportingConstructor]
        public IspConverterProgrammingFactory(CompositionContainer mefContainer)
        {
            this.mefContainer = mefContainer;
        }

        public SfcAction GetAction(string name, ProgrammingLanguage language)
        {
            // The action's body comes from GetBody, so an action's worksheet follows the same
            // language mapping as POUs and transitions.
            var action = new SfcAction(name, GetBody(language));
            return action;
        }

        public POU GetPOU(string name, PouType pouType, ProgrammingLanguage language)
        {
            POU pou;

            // Only SFC POUs are given an ActionManager and a TransitionManager, and every other
            // language uses the constructor without them.
            if (language == ProgrammingLanguage.SFC)
            {
                pou = new POU(name, pouType, GetBody(language), new PouInterface(new LocalVarWorkSheet()), new ActionManager(), new TransitionManager());
            }
            else
            {
                pou = new POU(name, pouType, GetBody(language), new PouInterface(new LocalVarWorkSheet()));
            }

            return pou;
        }

        public Transition GetTransition(string name, ProgrammingLanguage language)
        {
            var transition = new Transition(name, GetBody(language));
            return transition;
        }

        public Body GetBody(ProgrammingLanguage lang)
        {
            return new Body(GetCodeWorkSheet(lang));
        }

        /// <summary>
        /// Maps each of the seven languages to its worksheet class, with LD getting the
        /// ISP-specific IspLDWorkSheet. Any other enum value falls through and returns null, which
        /// GetBody passes straight to the Body constructor.
        /// </summary>
        private ICodeWorkSheet GetCodeWorkSheet(ProgrammingLanguage lang)
        {
            switch (lang)
            {
                case ProgrammingLanguage.LD:
                    return new IspLDWorkSheet();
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
            }
            return null;
        }
    }
}
