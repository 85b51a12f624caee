using System;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// Base of the ISP devices' compilation managers (the VFD one derives from it): compiles the
    /// project and keeps its compile files under a temp path that can be changed.
    /// </summary>
    public abstract class IspCompilationManager
    {
        /// <summary>The folder the compile files are written to.</summary>
        public string TempFilePath { get; protected set; }

        public abstract void Compile(Action continueWith);

        public virtual void ChangeTempFilePath(string tempFilePath)
        {
            this.TempFilePath = tempFilePath;
        }
    }
}
