/*
 * One decoded cam table entry: the cam id plus the header and raw data checksums used to spot
 * changed cams. The decoder leaves ECamName unset.
 */
using System;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class ECamVarTableC2000
    {
        internal ECamVarTableC2000()
        { }

        public UInt32 HeaderCheckSum
        {
            get;
            set;
        }

        public UInt32 RawDataCheckSum
        {
            get;
            set;
        }
        public String ECamName
        {
            get;
            set;
        }
        public Int32 ECamId
        {
            get;
            set;
        }
    }
}
