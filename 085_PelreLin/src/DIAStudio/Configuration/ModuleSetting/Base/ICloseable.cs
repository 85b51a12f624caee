/*
 * Lets a view model ask its hosting window to close.
 */
using System;

namespace PelreLin.DIAStudio.Configuration.ModuleSetting.Base
{
    internal interface ICloseable
    {
        event EventHandler<EventArgs> RequestClose;
    }
}
