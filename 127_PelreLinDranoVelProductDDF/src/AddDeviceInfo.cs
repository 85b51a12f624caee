/*
 * Reads a device element's ProdType, ProdClassCode, ProdCode and LatestVer attributes into trimmed
 * strings. A missing attribute leaves its property null, but deviceElem itself must not be null.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    public class AddDeviceInfo
    {
        public string ProductType { get; private set; }

        public string ProductClassCode { get; private set; }

        public string ProductCode { get; private set; }

        public string LastestVersion { get; private set; }

        public AddDeviceInfo(XElement deviceElem)
        {
            this.ProductType = deviceElem.Attribute(NodeAttrName.Prodtype)?.Value?.Trim();
            this.ProductClassCode = deviceElem.Attribute(NodeAttrName.Prodclasscode)?.Value?.Trim();
            this.ProductCode = deviceElem.Attribute(NodeAttrName.Prodcode)?.Value?.Trim();
            this.LastestVersion = deviceElem.Attribute(NodeAttrName.Latestver)?.Value?.Trim();
        }
    }
}
