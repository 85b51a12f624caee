/*
 * Code-behind for a WPF resource dictionary; its constructor loads the matching XAML through
 * InitializeComponent.
 */
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare.Themes
{
    /// <summary>
    /// ColorBrushs.xaml 的交互逻辑
    /// </summary>
    public partial class ColorBrushs : ResourceDictionary
    {
        public ColorBrushs()
        {
            InitializeComponent();
        }
    }
}
