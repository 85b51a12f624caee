/*
 * Carries a device's type text, its product, revision and serial numbers, and the Check rule
 * applied to each number.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DeviceType : IDeviceType
    {
        public DeviceType()
        {
            // These defaults remain unless a reader sets the properties: product code EQ, revision
            // number EQ_OR_G and serial number NONE.
            CheckProductCode = CheckProductCode.EQ;
            CheckRevisionNo = CheckRevisionNo.EQ_OR_G;
            CheckSerialNo = CheckSerialNo.NONE;
        }

        public string Value { get; set; }
        public uint? ProductCode { get; set; }
        public uint? RevisionNo { get; set; }
        public uint? SerialNo { get; set; }

        public CheckProductCode CheckProductCode { get; set; }
        public CheckRevisionNo CheckRevisionNo { get; set; }
        public CheckSerialNo CheckSerialNo { get; set; }

        public string TcSmClass { get; set; }
        public bool? TcCfgModeSafeOp { get; set; }

        public bool? UseLrdLwr { get; set; }
        public int ModulePdoGroup { get; set; }
        public bool? DownloadModuleList { get; set; }
    }
}
