/*
 * Plain data record for one monitor item: an index, a name and a unit.
 */
using System;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    public class DdfMonitorItem
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
    }
}
