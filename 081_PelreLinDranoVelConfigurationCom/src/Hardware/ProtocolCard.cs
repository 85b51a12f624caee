/*
 * Holds a protocol card's serial number and a dotted firmware version string.
 */
using System;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class ProtocolCard
    {
        public UInt16 SerialNumber { get; set; }

        public String FWVersion { get; set; }

        public ProtocolCard(UInt16 serialNumber, UInt16 fwver)
        {
            this.SerialNumber = serialNumber;
            // Pads to six digits and inserts dots after the second and fourth digits, e.g. 10203
            // becomes 010203, then 01.02.03.
            string _fwver = fwver.ToString("D6");
            int idx = 2;
            _fwver = _fwver.Insert(idx, ".");
            idx += 3;
            _fwver = _fwver.Insert(idx, ".");
            this.FWVersion = _fwver;
        }
    }
}
