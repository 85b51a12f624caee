/*
 * Describes a card by ID, type and device description, and writes itself into or reads itself from
 * an XElement.
 */
using PelreLin.DranoVel.Product.DDF;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Device.Module
{
  public interface IVfdCard
  {
    object ID { get; }

    string Type { get; }

    IDeviceDescription DeviceDescription { get; }

    void AppendXml(XElement source);

    void ParserXml(XElement source);
  }
}
