/*
 * Flags which of four identity attributes (vendor ID, device type, product code and revision) are
 * present.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class IdentityObjectExistence
    {
        public bool HasVendorID { get; set; }
        public bool HasDeviceType { get; set; }
        public bool HasProdcutCode { get; set; }
        public bool HasRevision { get; set; }

        public IdentityObjectExistence()
        {
            Reset();
        }

        /// <summary>
        /// Sets each flag on its own, for a case where only some attributes exist.
        /// </summary>
        public IdentityObjectExistence(bool vendorId, bool devicetype, bool productCode, bool revision)
        {
            HasVendorID = vendorId;
            HasDeviceType = devicetype;
            HasProdcutCode = productCode;
            HasRevision = revision;
        }

        /// <summary>
        /// Resetting sets every flag to true, not false, so a fresh or reset object reports all
        /// four attributes as present.
        /// </summary>
        public void Reset()
        {
            HasVendorID = true;
            HasDeviceType = true;
            HasProdcutCode = true;
            HasRevision = true;
        }
    }
}
