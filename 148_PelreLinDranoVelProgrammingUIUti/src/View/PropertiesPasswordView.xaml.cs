/*
 * Code-behind for a password properties control that only builds its XAML-defined layout; it has
 * no event handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// PropertiesPasswordView
    /// </summary>
    public partial class PropertiesPasswordView : UserControl
    {
        #region 建構子
        /// <summary>
        /// PropertiesPasswordView建構子
        /// </summary>
        public PropertiesPasswordView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
