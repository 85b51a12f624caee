/*
 * Takes a stack trace with file information to read the caller's method name and line number, and
 * builds a text naming that function.
 */
using System.Reflection;
using System.Windows;

using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public static class UtilityMsg
    {
        public static void PrintWithFunName(string format, params object[] args)
        {
            System.Diagnostics.StackTrace ss = new System.Diagnostics.StackTrace(true);
            // Frame 0 is this method itself, so frame 1 is its caller.
            string name = ss.GetFrame(1).GetMethod().Name;
            int line = ss.GetFrame(1).GetFileLineNumber();
            string msg = @", function: " + name;
        }


    }
}
