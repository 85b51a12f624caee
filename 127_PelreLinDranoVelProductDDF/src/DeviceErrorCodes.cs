/*
 * Holds a product type and its error-code XML element.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    public class DeviceErrorCodes
    {
        public string ProductType { get; internal set; }

        public XElement ErrorCodeXml { get; internal set; }
    }
}
