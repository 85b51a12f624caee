using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Trace lines of the layout calculation: which method ran, and timing marks. They go to the
    /// debugger's output only.
    /// </summary>
    internal static class Debug
    {
        public static void LogF([CallerMemberName] string memberName = "")
        {
            System.Diagnostics.Debug.WriteLine(memberName);
        }

        public static void LogPerformance(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
