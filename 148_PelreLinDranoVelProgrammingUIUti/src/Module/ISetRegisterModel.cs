/*
 * Model for setting a register: bit width, display and default format, present value, register,
 * display and symbol names, and base type. DeepCopy returns a model, while Copy takes one.
 */
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public interface ISetRegisterModel
    {
        DisplayBit DisplayBit { get; set; }

        DisplayFormat DisplayFormat { get; set; }

        DisplayFormat DefaultDisplayFormat { get; set; } 

        string PresentValue { get; set; }

        string RegisterName { get; set; }

        string RegisterDisplayName { get; set; }

        string SymbolName { get; set; }

        BaseType VarBaseType { get; set; }


        ISetRegisterModel DeepCopy();

        void Copy(ISetRegisterModel model);
    };
}
