/*
 * Disposable view model contract that can set focus for a given error item.
 */
using System;
using PelreLin.Component.Common.Utils.Error;

namespace PelreLin.Component.Common.UI
{
    public interface IViewModel : IDisposable
    {        
        void SetFocusOnError(IErrorItem error);
    }
}
