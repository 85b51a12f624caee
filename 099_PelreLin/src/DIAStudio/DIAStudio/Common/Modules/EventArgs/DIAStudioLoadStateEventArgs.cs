/*
 * Builds the framework's LoadStateEventArgs from a LoadState and a LoadType.
 */
using System;
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs
{
    public class DIAStudioLoadStateEventArgs : LoadStateEventArgs
    {
        /// <summary>
        /// The LoadType goes to the base as the string from GetKey, not as the enum value.
        /// </summary>
        public DIAStudioLoadStateEventArgs(LoadState state, LoadType loadType)
          : base(state, loadType.GetKey())
        {

        }
    }
}
