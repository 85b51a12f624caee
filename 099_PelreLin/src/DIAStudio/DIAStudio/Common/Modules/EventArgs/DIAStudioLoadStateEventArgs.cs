using System;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.Enum;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DIAStudio.UIFramework.Helpers;

namespace PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs
{
    /// <summary>
    /// Passes the LoadType on as its key string from GetKey rather than as the enum value.
    /// </summary>
    public class DIAStudioLoadStateEventArgs : LoadStateEventArgs
    {
        public DIAStudioLoadStateEventArgs(LoadState state, LoadType loadType)
          : base(state, loadType.GetKey())
        {

        }
    }
}
