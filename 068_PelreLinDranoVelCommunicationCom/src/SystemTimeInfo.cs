using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// The controller's clock. Year to Day are what is set (Year in two digits, Day the day of the
    /// week with Sunday 0); PackDate, PackClock and PackDay what was read back, as text.
    /// </summary>
    public class SystemTimeInfo
    {
        public int Year { get; set; }

        public int Month { get; set; }

        public int Date { get; set; }

        public int Hour { get; set; }

        public int Minute { get; set; }

        public int Second { get; set; }

        public int Day { get; set; }

        /// <summary>
        /// "yyyy-MM-dd".
        /// </summary>
        public string PackDate { get; set; } = string.Empty;

        /// <summary>
        /// "HH:mm:ss".
        /// </summary>
        public string PackClock { get; set; } = string.Empty;

        public DayOfWeek PackDay { get; set; }

        /// <summary>
        /// The date from the controller's BCD bytes (two-digit year).
        /// </summary>
        public string CombineDate(byte year, byte month, byte date)
        {
            return BcdTime.Date(year, month, date);
        }

        public string CombineClock(byte hour, byte minute, byte second)
        {
            return BcdTime.Clock(hour, minute, second);
        }

        /// <summary>
        /// The day of the week from its BCD byte, Sunday 0.
        /// </summary>
        public DayOfWeek ParseDayInformation(byte day)
        {
            return (DayOfWeek)(BcdTime.FromBcd(day) % 7);
        }
    }

    /// <summary>
    /// Dates and times of the controller, whose fields are BCD bytes.
    /// </summary>
    internal static class BcdTime
    {
        internal static int FromBcd(byte value) => (value >> 4) * 10 + (value & 0x0F);

        internal static string Date(byte year, byte month, byte date)
            => string.Format("{0:0000}-{1:00}-{2:00}", 2000 + FromBcd(year), FromBcd(month), FromBcd(date));

        internal static string Clock(byte hour, byte minute, byte second)
            => string.Format("{0:00}:{1:00}:{2:00}", FromBcd(hour), FromBcd(minute), FromBcd(second));
    }
}
