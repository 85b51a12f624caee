/*
 * Holds the identification of one network device, built either from explicit values or from a
 * parsed CipIdentity. Both constructors derive an EDS file name and a version string from the same
 * fields in the same way. Equality compares all ten properties and the hash code combines the same
 * ten, so two equal nodes give the same hash.
 */
using System;
using Conv = System.Convert;

namespace PelreLin.DranoVel.Communication.Protocol.EthenetIP
{
    using CIP;

    public class EipNode : IEquatable<EipNode>, IEipNodeInfo
    {
        #region Public Properties

        public String ProductName { get; protected set; }

        public ushort VendorCode { get; protected set; }

        public ushort ProductType { get; protected set; }

        public ushort ProductCode { get; protected set; }

        public byte MajorRevision { get; protected set; }

        public byte MinorRevision { get; protected set; }

        public String DeviceIP { get; protected set; }

        public String EdsFileName { get; protected set; }

        public String Version { get; protected set; }

        public String SerialNumber { get; protected set; }

        #endregion Public Properties

        #region CTOR

        public EipNode
        (
            string productName,
            ushort vendorCode,
            ushort productType,
            ushort productCode,
            byte majorRevision,
            byte minorRevision,
            string deviceIp
        )
        {
            ProductName = productName;
            VendorCode = vendorCode;
            ProductType = productType;
            ProductCode = productCode;
            MajorRevision = majorRevision;
            MinorRevision = minorRevision;
            DeviceIP = deviceIp;

            // Every part is padded to four hex digits, bytes included, giving a 20-character name:
            // vendor 0x0001, type 0x000C, code 0x0042 and revision 2.16 give
            // "0001000C004200020010".
            EdsFileName = VendorCode.ToString("X4")
                + ProductType.ToString("X4")
                + ProductCode.ToString("X4")
                + MajorRevision.ToString("X4")
                + MinorRevision.ToString("X4");
            // Conv is System.Convert here; the minor revision is printed in decimal with two
            // digits, so revision 2.16 gives "2.16" and 1.5 gives "1.05".
            Version = Conv.ToInt32(MajorRevision).ToString() + "." + Conv.ToInt32(MinorRevision).ToString("00");

            // SerialNumber is set to an empty string so that Equals can compare it and GetHashCode
            // can call GetHashCode on it.
            SerialNumber = "";
        }

        /// <summary>
        /// Revision and SinAddress of the identity are indexed directly, so the identity must come
        /// from a successful load; a CipIdentity whose length checks failed leaves both arrays
        /// null.
        /// </summary>
        public EipNode(CipIdentity cipIdentity, string deviceIp = null)
        {
            ProductName = cipIdentity.ProductName;
            VendorCode = cipIdentity.VendorId;
            ProductType = cipIdentity.DeviceType;
            ProductCode = cipIdentity.ProductCode;
            MajorRevision = cipIdentity.Revision[0];
            MinorRevision = cipIdentity.Revision[1];

            // Without an explicit address, the IP is built from the four SinAddress bytes in array
            // order, each written in decimal and joined with dots.
            if (deviceIp == null)
            {
                DeviceIP = cipIdentity.SinAddress[0].ToString() + "."
                    + cipIdentity.SinAddress[1].ToString() + "."
                    + cipIdentity.SinAddress[2].ToString() + "."
                    + cipIdentity.SinAddress[3].ToString();
            }
            else
            {
                DeviceIP = deviceIp;
            }

            EdsFileName = VendorCode.ToString("X4")
                + ProductType.ToString("X4")
                + ProductCode.ToString("X4")
                + MajorRevision.ToString("X4")
                + MinorRevision.ToString("X4");
            Version = Conv.ToInt32(MajorRevision).ToString() + "." + Conv.ToInt32(MinorRevision).ToString("00");

            SerialNumber = cipIdentity.SerialNumber;
        }

        #endregion CTOR

        #region IEquatable implementation

        public bool Equals(EipNode that)
        {
            if (that == null) return false;
            return (
                ProductName == that.ProductName
                && DeviceIP == that.DeviceIP
                && EdsFileName == that.EdsFileName
                && MajorRevision == that.MajorRevision
                && MinorRevision == that.MinorRevision
                && ProductCode == that.ProductCode
                && ProductType == that.ProductType
                && SerialNumber == that.SerialNumber
                && VendorCode == that.VendorCode
                && Version == that.Version
            );
        }

        public override bool Equals(object that)
        {
            // Any object that is not an EipNode becomes null through the as cast, so the typed
            // Equals returns false for it.
            return this.Equals(that as EipNode);
        }

        public override int GetHashCode()
        {
            return  MajorRevision ^ MinorRevision ^ ProductCode ^ ProductType ^ VendorCode
                    ^ ProductName.GetHashCode() ^ EdsFileName.GetHashCode()
                    ^ SerialNumber.GetHashCode() ^ Version.GetHashCode() ^ DeviceIP.GetHashCode();
        }

        #endregion
    }
}
