/*
 * Device-info resource for a module that can also read its parameter data as XML.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
  public interface IModuleResource
    : IVfdDeviceInfo
  {
    XElement ReadParameterData();
  }
}
