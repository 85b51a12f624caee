using System;

using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions
{
    /// <summary>
    /// HW Axis
    /// </summary>
    public interface IHWAxis : ICloneable
    {
        /// <summary>
        /// Gets the device description.
        /// </summary>
        IDeviceDescription DeviceDescription { get; }

        /// <summary>
        /// Gets the type of the axis.
        /// </summary>
        HwAxesType AxisType { get; }

        /// <summary>
        /// Gets the QIP code.
        /// </summary>
        string QIPCode { get; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// Gets or sets the axis display name.
        /// </summary>
        string AxisDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the position code.
        /// </summary>
        uint PositionCode { get; set; }

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        string VarName { get; set; }

        /// <summary>
        /// Gets or sets the type of the variable.
        /// </summary>
        string VarType { get; set; }

        /// <summary>
        /// Gets the extension number.
        /// </summary>
        string ExtensionNo { get; }

        /// <summary>
        /// Gets the type of the module.
        /// </summary>
        ModuleType ModuleType { get; }

        /// <summary>
        /// Gets the module description.
        /// </summary>
        string ModuleDescription { get; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        string Comment { get; set; }
    }
}
