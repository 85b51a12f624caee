/*
 * Contract for copying product-specific data from an XML element and writing it back using the old
 * device's info.
 */
using PelreLin.DranoVel.Product.DDF;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.Interface
{
    public interface IChangeProdType
    {
        XElement CloneSpecificData(XElement element);

        void RecoverSpecificData(OldDeviceInfo oldDeviceInfo, XElement element);
    }
}
