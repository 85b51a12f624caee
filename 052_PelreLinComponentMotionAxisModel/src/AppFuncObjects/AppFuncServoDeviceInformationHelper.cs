/*
 * Exposes the servo device list through a public delegate field that the host sets. Asking for the
 * list before the field is assigned throws rather than returning an empty sequence.
 */
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.AppFuncObjects
{
    public class AppFuncServoDeviceInformationHelper
    {
        public Func<IEnumerable<IServoDevice>> GetServoDeviceIoMappingEvt;

        public IEnumerable<IServoDevice> GetServoeDeviceIoMapping()
        {
            if (GetServoDeviceIoMappingEvt == null)
                throw new Exception("There is no implementation (GetServoeDeviceIoMapping_EventHandler)!");

            return GetServoDeviceIoMappingEvt.Invoke();
        }
    }
}
