using System;

namespace PelreLin.DranoVel.Plc.Function.Calendar
{
    /// <summary>
    /// PLC(date and time setting model)
    /// </summary>
    public class PlcCalendarModel
    {
        /// <summary>
        /// PLC date like 2019/09/05
        /// </summary>
        public string PlcDate { get; set; }

        /// <summary>
        /// PLC time like 18:12:12:000
        /// </summary>
        public string PlcClock { get; set; }

        /// <summary>
        /// PLC week day like Thursday
        /// </summary>
        public string PlcDay { get; set; }

        /// <summary>
        /// Computer date like 2019/09/05
        /// </summary>
        public string ComputerDate { get; set; }

        /// <summary>
        /// Computer time like 18:12:12:000
        /// </summary>
        public string ComputerClock { get; set; }

        /// <summary>
        /// Computer week day like Thursday
        /// </summary>
        public string ComputerDay { get; set; }

        /// <summary>
        /// Custom date like 2019/09/05
        /// </summary>
        public DateTime CustomDate { get; set; }

        /// <summary>
        /// Custkom time like 18:12:12:000
        /// </summary>
        public DateTime CustomClock { get; set; }

        /// <summary>
        /// Custom week day like Thursday
        /// </summary>
        public string CustomDay { get; set; }

        /// <summary>
        /// Writing status
        /// </summary>
        public string WriteStatus { get; set; }
    }
}
