using PelreLin.DIAStudio.IntelliSense.Function;
using PelreLin.DIAStudio.Programming.Address.View.Function;
using PelreLin.DIAStudio.Programming.Library.Function;
using PelreLin.DIAStudio.Programming.LibraryUI.InstructionWizard;
using PelreLin.DIAStudio.Programming.Project.CodeWorkSheet;
using PelreLin.DIAStudio.Programming.Project.UI.Function;
using PelreLin.DIAStudio.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DIAStudio.Programming.Project.UI.ViewManager;
using PelreLin.DIAStudio.Programming.Project.VariableWorkSheet;
using PelreLin.DIAStudio.Security.Models;

namespace PelreLin.DIAStudio.IspProgramming.Project.UI
{
    /// <summary>
    /// Code view manager for drive projects. It adds only the IsVfdLibrary flag on top of
    /// PouViewManager.
    /// </summary>
    public class VfdPouViewManager : PouViewManager
    {
        /// <summary>
        /// It is set by callers after construction. Nothing in this class reads it, and it defaults
        /// to false.
        /// </summary>
        public bool IsVfdLibrary { get; set; }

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
