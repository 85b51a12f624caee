using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Product.DDF;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions
{
    /// <summary>
    /// Module
    /// </summary>
    public interface IModule : ICloneable, IDisposable
    {
        /// <summary>
        /// Gets or sets the Guild ID.
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// Gets the device description.
        /// </summary>
        /// <value>
        /// The device description.
        /// </value>
        IDeviceDescription DeviceDescription { get; }

        /// <summary>
        /// Gets or sets the posistion code.
        /// </summary>
        /// <value>
        /// The posistion code.
        /// </value>
        uint? PosistionCode { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        uint Index { get; set; }

        /// <summary>
        /// Gets the extension number.
        /// </summary>
        /// <value>
        /// The extension number.
        /// </value>
        string ExtensionNo { get; }

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        /// <value>
        /// The name of the variable.
        /// </value>
        string VarName { get; set; }

        /// <summary>
        /// Gets or sets the axis variable name of other add built-in on this module.
        /// </summary>
        List<string> BuildInAxisVarNames { get; set; }

        /// <summary>
        /// Gets or sets the type of the module.
        /// </summary>
        /// <value>
        /// The type of the module.
        /// </value>
        ModuleType ModuleType { get; set; }

        /// <summary>
        /// Gets the name of the module type.
        /// </summary>
        string ModuleTypeName { get; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        string ProductName { get; }

        /// <summary>
        /// Gets the DDF version.
        /// </summary>
        /// <value>
        /// The DDF version.
        /// </value>
        string DDFVersion { get; }

        /// <summary>
        /// Gets the module description for product.
        /// </summary>
        /// <value>
        /// The product description for product.
        /// </value>
        string ModuleDescription { get; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        string Comment { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is dummy module.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dummy module; otherwise, <c>false</c>.
        /// </value>
        bool IsDummyModule { get; set; }

        /// <summary>
        /// Gets the power comsumption.
        /// </summary>
        uint PowerComsumption { get; }

        /// <summary>
        /// Gets the slot occupy.
        /// </summary>
        uint SlotOccupy { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is support axis.
        /// </summary>
        bool IsSupportAxis { get; }

        /// <summary>
        /// Gets the axis count.
        /// </summary>
        int AxisCount { get; }

        /// <summary>
        /// Gets the axis list.
        /// </summary>
        IList<IHWAxis> AxisList { get; }

        /// <summary>
        /// Gets the VA Volt Phase.
        /// </summary>
        uint VoltPhase { get; }

        /// <summary>
        /// Gets or sets the transparency.
        /// </summary>
        double Transparency { get; set; }

        /// <summary>
        /// Gets or sets the input address start.
        /// </summary>
        int RegInputAddressStart { get; set; }

        /// <summary>
        /// Gets or sets the input address length.
        /// </summary>
        int RegInputAddressLength { get; set; }

        /// <summary>
        /// Gets the input address end.
        /// </summary>
        int RegInputAddressEnd { get; set; }

        /// <summary>
        /// Gets the reg do input range.
        /// </summary>
        string RegInputAddressRange { get; set; }

        /// <summary>
        /// Gets the register output de type.
        /// </summary>
        RegisterType RegOutputType { get; }

        /// <summary>
        /// Gets or sets the output address start.
        /// </summary>
        int RegOutputAddressStart { get; set; }

        /// <summary>
        /// Gets or sets the output address length.
        /// </summary>
        int RegOutputAddressLength { get; set; }

        /// <summary>
        /// Gets the output address end.
        /// </summary>

        int RegOutputAddressEnd { get; set; }

        /// <summary>
        /// Gets the reg do output range.
        /// </summary>
        string RegOutputAddressRange { get; set; }

        /// <summary>
        /// Gets or sets the get io mapping XML.
        /// </summary>
        /// <value>
        /// The get io mapping XML.
        /// </value>
        Func<XElement> GetIOMappingXML { get; set; }

        /// <summary>
        /// Gets or sets the get parameter XML.
        /// </summary>
        /// <value>
        /// The get parameter XML.
        /// </value>
        Func<XElement> GetParameterXML { get; set; }

        /// <summary>
        /// Gets or sets the double click.
        /// </summary>
        /// <value>
        /// The double click.
        /// </value>
        Action DoubleClick { get; set; }
    }
}
