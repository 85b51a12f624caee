using System.Windows;
using PelreLin.DIAStudio.Plc.Object.Library;
using PelreLin.DIAStudio.Plc.Product;
using PelreLin.DIAStudio.Plc.UI.Option.Project;
using PelreLin.DIAStudio.Plc.UI.Project;
using PelreLin.DIAStudio.ProjectFile.Latest.Local.Xml;
using PelreLin.DIAStudio.Product;
using PelreLin.DIAStudio.Product.UI.ViewManager;
using PelreLin.DIAStudio.Programming.Compile.WarningTable;
using PelreLin.DIAStudio.Programming.Monitor;
using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Programming.Utility.Custom;
using PelreLin.DIAStudio.Programming.Utility.Debug;
using PelreLin.DIAStudio.Programming.Utility.EventArg;
using PelreLin.DIAStudio.Programming.Project.UI.ProjectExplorer;
using PelreLin.DIAStudio.Programming.Project.UI.Function;
using PelreLin.DIAStudio.Programming.Project.UI;
using PelreLin.DIAStudio.UIFramework.Modules.Layout;
using PelreLin.DIAStudio.Programming.Project;
using PelreLin.DIAStudio.Programming.Project.UI.ViewManager;
using PelreLin.DIAStudio.Interface;

namespace PelreLin.DIAStudio.Plc.Function.Programming
{
    /// <summary>
    /// Function of Plc Programming Project
    /// </summary>
    public class PlcProgrammingProjectFunction : PlcNodeBase, IReloadDocument
    {
        public PlcProgrammingProjectFunction(IPlcResource resource) : base(resource)
        { }

        /// <summary>
        /// Programming project function
        /// </summary>
        public ProgrammingProjectFunction ProgrammingProjectFunction { get; set; }

        /// <summary>
        /// Handles only ProgramReloadDocEventArgs; any other argument type leaves IsSuccess
        /// untouched and opens no editor.
        /// </summary>
        public void ReloadDocument(IReloadDocumentEventArgs args)
        {
            if (args is ProgramReloadDocEventArgs)
            {
                var arg = args as ProgramReloadDocEventArgs;

                ProgramLocation programLocation = new ProgramLocation(
                    arg.ContentID,
                    arg.MemberName,
                    arg.MainLocation,
                    arg.SubLocation);

                // An empty or null MemberName selects the POU editor; a named member selects the
                // SFC element editor with the same location.
                if (string.IsNullOrEmpty(arg.MemberName))
                {
                    // If the project function or a view manager is null, nothing opens and
                    // programLocation.IsSuccess keeps its initial value.
                    ProgrammingProjectFunction?.PouViewManager?.OpenEditorAtProgramLocation(programLocation);
                }
                else
                {
                    ProgrammingProjectFunction?.SfcElementViewManager?.OpenEditorAtProgramLocation(programLocation);
                }

                // The editor reports its result on programLocation, so the flag is copied back
                // only after the open call.
                arg.IsSuccess = programLocation.IsSuccess;
            }
        }
    }
}
