/*
 * Declares an event an object raises to ask whoever hosts it to close it.
 */
using System;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    interface ICloseable
    {
        event EventHandler<EventArgs> RequestClose;
    }
}
