/*
 * Contract for a host of set-register models: a wrapped model, online state with its change event,
 * and an event that carries a model.
 */
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public interface ISetRegisterable
    {
        SetRegisterWrappedModel SetRegisterWrappedModel { get; }

        bool IsOnline { get; }

        event EventHandler IsOnlineChanged;

        event Action<ISetRegisterModel> SetRegisterPaneEvent;
    }
}
