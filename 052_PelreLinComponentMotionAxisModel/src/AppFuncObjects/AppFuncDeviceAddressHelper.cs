/*
 * Lets the host plug in device checks as delegates. Each method forwards to its delegate and, when
 * none is assigned, returns false or null instead of throwing.
 */
using System;

namespace PelreLin.Component.Motion.Axis.Model.AppFuncObjects
{ 
    public class AppFuncDeviceAddressHelper
    {
        public Func<string, bool> IsDeviceValidEvt { get; set; }
        public Func<string, string[]> GetDeviceRangeEvt { get; set; }
        public bool IsDeviceValid(string device)
        {
            if (this.IsDeviceValidEvt == null)
                return false;

            return IsDeviceValidEvt.Invoke(device);
        }

        /// <summary>
        /// Callers must handle null, which means either that no delegate is set or that the
        /// delegate itself returned null.
        /// </summary>
        public string[] GetDeviceRange(string deviceName)
        {
            if (this.GetDeviceRangeEvt == null)
                return null;

            return GetDeviceRangeEvt.Invoke(deviceName);
        }
    }
}
