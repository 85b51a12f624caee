/*
 * Specializes PouViewManager. It hands all six construction dependencies unchanged to the base
 * class and adds one settable flag, IsVfdLibrary, with no logic of its own.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Security.Models;

namespace PelreLin.DranoVel.IspProgramming.Project.UI
{
    public class VfdPouViewManager : PouViewManager
    {
        /// <summary>
        /// Plain auto-property; it stays false until a caller sets it, and nothing shown here reads
        /// it.
        /// </summary>
        public bool IsVfdLibrary { get; set; }

        /// <summary>
        /// Performs no work of its own; the arguments reach the base constructor in the same order
        /// they are declared.
        /// </summary>
        public VfdPouViewManager(
            ProgrammingProjectFunction programmingFunction,
            AddressFunction addressFunction,
            PlcSecurityData securityData,
            LibraryFunction libraryFunction,
            IntelliSenseFunction intelliSenseFunction,
            InstructionWizardManager instructionWizardManager) : base(programmingFunction, addressFunction, securityData, libraryFunction, intelliSenseFunction, instructionWizardManager)
        { }
    }
}
