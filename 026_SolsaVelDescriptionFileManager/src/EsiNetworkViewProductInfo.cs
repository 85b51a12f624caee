/*
 * Carries one product entry for a network view, combining vendor, group and product identity,
 * revision, pictures and text, and implements IEsiNetworkViewProductInfo so it can be handed on
 * through that interface. Every property is a plain settable value, and both flags start false.
 */
using SolsaVel.Common.Interface.ProductList;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    public class EsiNetworkViewProductInfo : IEsiNetworkViewProductInfo
    {
        #region Property
        public int DiaDeviceId { get; set; }
        public string GroupName { get; set; }
        public Image GroupImage { get; set; }
        public bool IsHideType { get; set; }
        public string Physics { get; set; }
        public uint ProductCode { get; set; }
        public string ProductDescription { get; set; }
        public Image ProductImage { get; set; }
        public string ProductName { get; set; }
        public uint ProductRevisionNo { get; set; }
        public uint VendorId { get; set; }
        public Image VendorImage { get; set; }
        public string VendorName { get; set; }
        public bool HasSubDevice { get; set; } = false;
        #endregion
    }
}
