using System;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// The toolbar above a device's parameter view; the view releases it with Dispose.
    /// </summary>
    public class ParameterCustomToolbar : UserControl, IDisposable
    {
        public void Dispose()
        {
            DataContext = null;
        }
    }
}
