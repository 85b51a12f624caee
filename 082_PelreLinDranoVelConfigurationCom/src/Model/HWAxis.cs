/*
 * Represents one axis of a module, built from a fixed axis device description that the constructor
 * loads. The axis type is always REAL and the module type is always AXIS_MODULE. Description and
 * product name come from that description in the current UI language, falling back to
 * LanguageType.ab when no language manager exists. Clone gives a shallow copy, which
 * ModuleBase.Clone uses so that each cloned module has its own axes.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using System;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    public class HWAxis : IHWAxis, ICloneable
    {
        private readonly IDeviceDescription ddf;

        public string AxisDisplayName { get; set; }

        public string VarName { get; set; }

        public string VarType { get; set; }

        public HwAxesType AxisType => HwAxesType.REAL;

        public uint PositionCode { get; set; }

        public string ProductName { get; private set; }

        /// <summary>
        /// Empty rather than null when no description was loaded.
        /// </summary>
        public string QIPCode => ddf?.QIPCode ?? string.Empty;

        public ModuleType ModuleType => ModuleType.AXIS_MODULE;

        public IDeviceDescription DeviceDescription => ddf;

        public string ExtensionNo { get; }

        public string ModuleDescription { get; private set; }

        public string Comment { get; set; }

        public HWAxis()
        {
            ddf = PelreLin.DranoVel.Product.DDF.DeviceDescription.CreateDDFByFullProductCode("000A", "0x000006030000", "00.01.00");
            // If the description can't be created, ModuleDescription, ProductName and Comment stay
            // null.
            if (ddf is not null)
            {
                InitialAxis(ddf);
            }
        }

        private void InitialAxis(IDeviceDescription ddf)
        {
            var curCultureInfo = UIFramework.UIFrameworkManager.LanguageManager?.CurrentCulture;
            var lang = curCultureInfo is not null ? TypeHelper.ToLanguage(curCultureInfo.Name) : LanguageType.ab;

            Comment = string.Empty;
            ModuleDescription = ddf.Product.GetProdDescrName(lang);
            ProductName = ddf.Product.ProdType;
        }

        public object Clone()
        {
            // The clone shares the same description object but has its own PositionCode, so
            // renumbering one axis does not affect its copy.
            return (IHWAxis)MemberwiseClone();
        }
    }
}
