/*
 * Disposable view model contract that raises one event on confirm and another on cancel.
 */
using System;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    #region Plc Parameter Setting's FunctionView
    public interface IShowSettingViewModel : IDisposable
    {
        event EventHandler Confirmed;

        event EventHandler Canceled;
    }

    #endregion Plc Parameter Setting's FunctionView
}
