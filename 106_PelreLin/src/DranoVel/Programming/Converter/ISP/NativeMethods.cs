using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
  internal static class NativeMethods
  {
    #region UnzipConverter
    /// <summary>
    /// Strings are marshalled as UTF-16, as 221's UnZip passes them to the same entry; BestFitMapping off with ThrowOnUnmappableChar makes paths
    /// with unmappable characters throw instead of silently changing.
    /// </summary>
    [DllImport("ISPProjectUnZipper.dll", EntryPoint = "UnZipISPProject", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, ThrowOnUnmappableChar = true, BestFitMapping = false)]
    public static extern void UnZipISPProject(string inputFileName, string outputFileName);
    #endregion UnzipConverter
  }
}
