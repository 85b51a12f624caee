using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>The place under a device's parameter view that holds the parameter table for printing.</summary>
    public class ParameterPrintTable : UserControl
    {
    }
}
