/*
 * Read-only description of the device's axis capabilities, with axis types listed as integer and
 * string pairs.
 */
using System;
using System.Collections.Generic;
namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisProperties
    {
        String DeviceName { get; }
        Boolean IsSupportAddAxis { get; }
        Int32 SupportMaxGroupNumber { get; }

        IEnumerable<System.Tuple<int, string>> GetAxisTypes();
    }
}
