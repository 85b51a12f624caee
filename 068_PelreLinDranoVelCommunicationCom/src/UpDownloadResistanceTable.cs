using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// One temperature/resistance table of a module: the first temperature, the step between
    /// temperatures, how many there are, and the resistance at each.
    /// </summary>
    public class UpDownloadResistanceTable
    {
        public byte ModuleNum { get; set; }

        public int TableIndex { get; set; }

        public double OriTemperature { get; set; }

        public double TemperatureGap { get; set; }

        public short TemperatureCount { get; set; }

        public List<float> Resistance { get; set; } = new List<float>();
    }
}
