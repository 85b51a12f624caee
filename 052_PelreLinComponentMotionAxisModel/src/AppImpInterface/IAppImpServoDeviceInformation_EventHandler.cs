/*
 * Declares a Func-typed event that supplies servo devices; if several handlers subscribe, invoking
 * it yields only the last handler's result.
 */
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.AppImpInterface
{
    public interface IAppImpServoDeviceInformation_EventHandler
    {
        event Func<IEnumerable<IServoDevice>> GetServoDeviceIoMappingEvent;
    }
}
