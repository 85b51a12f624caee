/*
 * Lets a PLC node reload a document by opening an editor at a program location. ReloadDocument
 * builds a ProgramLocation from the content ID, member name, main location and sub location. It
 * sends that location to the POU view manager when there is no member name and to the SFC element
 * view manager otherwise. It then copies the location's success flag back onto the arguments for
 * the caller.
 */
using System.Windows;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Plc.Function;

namespace PelreLin.DranoVel.Plc.Function.Programming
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

        public void ReloadDocument(IReloadDocumentEventArgs args)
        {
            // Arguments of any other type are ignored, and their success flag is left untouched.
            if (args is ProgramReloadDocEventArgs)
            {
                var arg = args as ProgramReloadDocEventArgs;

                ProgramLocation programLocation = new ProgramLocation(
                    arg.ContentID,
                    arg.MemberName,
                    arg.MainLocation,
                    arg.SubLocation);

                if (string.IsNullOrEmpty(arg.MemberName))
                {
                    // Because of the null-conditional calls, no editor opens when the project
                    // function or the view manager is unset. IsSuccess is still copied from a
                    // location that no editor has handled.
                    ProgrammingProjectFunction?.PouViewManager?.OpenEditorAtProgramLocation(programLocation);
                }
                else
                {
                    ProgrammingProjectFunction?.SfcElementViewManager?.OpenEditorAtProgramLocation(programLocation);
                }

                arg.IsSuccess = programLocation.IsSuccess;
            }
        }
    }
}
