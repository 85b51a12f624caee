/*
 * Carries the ErrorListType that ShowLayout(ErrorListType) passes to ActivateLayout handlers, read
 * back through CompilerType.
 */
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    public class ErrorListEventArgs : EventArgs
    {
        public ErrorListType CompilerType { get; }

        public ErrorListEventArgs(ErrorListType compilerType)
        {
            this.CompilerType = compilerType;
        }
    }
}
