using System;
using System.IO;
using EdsParser;
using SolsaVel.Common.Utility.Extension;

namespace ServoAutoGainTuning
{
    /// <summary>
    /// The settings of one A2 drive's tuning: its parameter description and values (ServoA2.eds
    /// beside the program), the motion of the tuning runs, and whether the control panel is open.
    /// </summary>
    public class AsdaServoA2TuningManager
    {
        public AsdaServoA2TuningManager()
        {
            EdsDataLoader.LoadObjectsFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServoA2.eds"));
        }

        public EdsDataLoader EdsDataLoader { get; } = new EdsDataLoader();

        /// <summary>
        /// True while the gain tuning control is open (the drive in PR mode).
        /// </summary>
        public bool IsEnableControlPanel { get; set; }

        /// <summary>
        /// The speed loop bandwidth shown for the P2-04 that was read, in Hz.
        /// </summary>
        public string ReadBandWidthStr { get; set; } = string.Empty;

        /// <summary>Acceleration time to 3000 r/min, ms.</summary>
        public int AccTo3000Time { get; set; } = 200;

        /// <summary>Deceleration time to 0 r/min, ms.</summary>
        public int DecTo0Time { get; set; } = 200;

        /// <summary>S-curve time, ms.</summary>
        public int SCurve { get; set; } = 8;

        /// <summary>Jog speed, r/min.</summary>
        public int JogSpeed { get; set; } = 20;

        /// <summary>The two positions the tuning run moves between, pulses.</summary>
        public int Position1 { get; set; } = 100000;

        public int Position2 { get; set; } = -100000;

        /// <summary>The dwell at each position, ms.</summary>
        public int IntervalTime { get; set; } = 500;

        /// <summary>
        /// P2-04 (speed control gain, rad/s) as the bandwidth it gives, in Hz.
        /// </summary>
        public string ComputeBandWidthByP2_04(string p2_04)
        {
            return (double.Parse(p2_04) / (2 * Math.PI)).ToString("0");
        }

        /// <summary>
        /// The device type (object 0x1000) read from the connected drive; 0 before it is read.
        /// </summary>
        public uint GetDeviceType()
        {
            string value = EdsDataLoader.GetParameterByIndex(0x1000, 0xFF).CommValue;
            return value == string.Empty ? 0 : value.ConvertHexStringToUInt32();
        }
    }
}
