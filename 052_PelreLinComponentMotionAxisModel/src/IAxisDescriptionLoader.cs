/*
 * Takes a DDF file name through a write-only property and returns the parameter list from that
 * DDF.
 */
using SolsaVel.Common.Interface.DeviceBase;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model
{
    public interface IAxisDescriptionLoader
    {
        string DdfFileName { set; }

        IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf();
    }
}
