/*
 * Supplies what an I/O mapping table needs about one module: the module, its product category, the
 * input and output register types, and XML elements describing inputs, outputs and registers.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Product.DescriptionFile;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.IOMappingTable
{
    public interface IIOMappingResource
    {
        Configuration.CommonModelQUAMEVIK.Definitions.IModule Module { get; }

        ProdCate ProductCategory { get; }

        string InputRegisterType { get; }

        string OutputRegisterType { get; }

        XElement InDescrXml { get; }

        XElement OutDescrXml { get; }

        XElement RegisterXml { get; }
    }
}
