using System.Windows.Controls;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    /// <summary>
    /// Opens the editor of a function block instance: the FB's own editor, held apart from the
    /// POU editors of PouViewManager, so that tracing into an instance leaves the FB's editor as it is.
    /// </summary>
    public class FbInstanceViewManager : PouViewManager
    {
        public FbInstanceViewManager(ProgrammingProjectFunction programmingFunction, AddressFunction addressFunction, PlcSecurityData securityData, LibraryFunction libraryFunction, IntelliSenseFunction intelliSenseFunction, InstructionWizardManager instructionWizardManager)
            : base(programmingFunction, addressFunction, securityData, libraryFunction, intelliSenseFunction, instructionWizardManager)
        {
        }

        /// <summary>
        /// Shows the editor of the instance's function block; null when the instance has no FB.
        /// </summary>
        public UserControl OnProgrammingEditorInfo(FbInstance fbInstance, string fbName)
        {
            var pou = fbInstance?.FbPou;
            if (pou == null && !string.IsNullOrEmpty(fbName))
                programmingFunction.ProgrammingProject.TryGetPouByName(fbName, out pou);
            if (pou == null)
                return null;
            var view = GetProgrammingEditor(pou);
            UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
            return view;
        }

        public void OpenEditorAtProgramLocation(FbInstance fbInstance, ProgramLocation location)
        {
            var view = OnProgrammingEditorInfo(fbInstance, fbInstance?.FbType);
            if (view != null)
                OpenEditorAtProgramLocation(location);
        }
    }
}
