/*
 * Groups the IntelliSense function, the POU and DUT managers, a POU id and a search-logic type
 * into one object for the wizard's IntelliSense. Every property has a private setter and only the
 * constructor assigns them, so the values stay as passed for the object's lifetime.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    public class IntelliSenseSettings
    {
        public IntelliSenseFunction IntelliSenseFunction { get; private set; }

        public PouManager PouManager { get; private set; }
        public DutManager DutManager { get; private set; }

        public System.Guid PouId { get; private set; }


        public SearchLogicType SearchLogicType { get; private set; }

        /// <summary>
        /// searchLogicType defaults to IspGraphicLang when omitted; arguments are stored as given without
        /// null checks.
        /// </summary>
        public IntelliSenseSettings(IntelliSenseFunction intelliSenseFunction, PouManager pouManager, DutManager dutManager, System.Guid pouId, SearchLogicType searchLogicType = SearchLogicType.IspGraphicLang)
        {
            this.IntelliSenseFunction = intelliSenseFunction;
            this.PouManager = pouManager;
            this.DutManager = dutManager;
            this.PouId = pouId;
            this.SearchLogicType = searchLogicType;
        }
    }
}
