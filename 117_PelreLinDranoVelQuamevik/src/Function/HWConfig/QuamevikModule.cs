/*
 * Wraps an IModule as a Quamevik module and carries an optional parameter setting. It answers
 * every descriptor and register member of the I/O mapping resource with null or the default
 * category. The constructor points the module's I/O mapping and parameter XML callbacks at
 * handlers that return empty root elements.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter;
using PelreLin.DranoVel.Quamevik.Function.HWConfig.IOMappingTable;
using PelreLin.DranoVel.Product.DescriptionFile;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public class QuamevikModule : IQuamevikModule, IIOMappingResource
    {
        readonly IModule module;
        readonly IQuamevikParameterSetting parameterSetting;

        public XElement InDescrXml => null;

        public string InputRegisterType => null;

        public IModule Module => module;

        public IQuamevikParameterSetting ParameterSetting => parameterSetting;

        public XElement OutDescrXml => null;

        public string OutputRegisterType => null;

        public ProdCate ProductCategory => default(ProdCate);

        public XElement RegisterXml => null;


        public QuamevikModule(IModule module, IQuamevikParameterSetting quamevikParamterSetting = null)
        {
            this.module = module;

            // When no setting is passed, the field keeps its default of null, so ParameterSetting
            // returns null.
            if (quamevikParamterSetting != null)
            {
                this.parameterSetting = quamevikParamterSetting;
            }

            // Each callback returns a new, childless element on every call.
            module.GetIOMappingXML = Module_GetIOMappingXML;
            module.GetParameterXML = Module_GetParameterXML;
        }

        private XElement Module_GetParameterXML()
        {
            return new XElement("ParameterEditor");
        } // Module_GetParameterXML

        private XElement Module_GetIOMappingXML()
        {
            return new XElement("IOMapping");
        } // Module_GetIOMappingXML
    } // QuamevikModule
} // PelreLin.DranoVel.Quamevik.Function.HWConfig
