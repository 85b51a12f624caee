/*
 * Declares three parameterless void delegate types for the starting, stopping and downloading of
 * online edits.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public delegate void ActionStartOnlineEditHandler();

    public delegate void ActionStopOnlineEditHandler();

    public delegate void ActionDownloadOnlineEditChangesHandler();
}
