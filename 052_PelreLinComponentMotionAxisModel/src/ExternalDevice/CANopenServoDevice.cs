/*
 * ServoDevice subtype that adds nothing and passes identifier name, device name and GUID to the
 * base constructor.
 */
using PelreLin.Component.Motion.Axis.Model;
using System;

namespace PelreLin.Component.Motion.Axis.Model.ExternalDevice
{
    public class CANopenServoDevice : ServoDevice
    {
        public CANopenServoDevice(string identifierName, string deviceName, Guid guidCode) : base(identifierName, deviceName, guidCode)
        {

        }
    }
}
