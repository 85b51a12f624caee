/*
 * Per-cam transfer settings: the FR area range, servo number and range, a PLC sync flag and a
 * transfer area number, plus a reference to the owning cam. With the default FR start and end of
 * 0, the decoder computes (0 - 0 + 1) / 2 = 0 points.
 */
using System;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    public class ECamTransferConfigAS
    {       
        public ECamTransferConfigAS(ECamDataAS camAS)
        {
            FRChecked = true;
            FRStartPos = 0;
            FREndPos = 0;
            ServoNum = 1;
            ServoStartPos = 0;
            ServoEndPos = 0;
            IsSyncToPLC = false;
            TransAreaNum = 0;
            CamData = camAS;
        }
       
        public bool FRChecked { get; set; }
        public UInt32 FRStartPos { get; set; }
        public UInt32 FREndPos { get; set; }

        public UInt16 ServoNum { get; set; }
        public UInt32 ServoStartPos { get; set; }
        public UInt32 ServoEndPos { get; set; }
        public bool IsSyncToPLC { get; set; }
        public UInt32 TransAreaNum { get; set; }
        
        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public ECamDataAS CamData { get; private set; }                
    }
}
