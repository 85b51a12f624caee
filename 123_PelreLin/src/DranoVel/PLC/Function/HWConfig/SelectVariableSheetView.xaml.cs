/*
 * Hosts a control that receives an IOMappingTableViewModel through its constructor and exposes it
 * as the read-only ViewModel property.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// SelectVariableSheetView.xaml 的互動邏輯
    /// </summary>
    public partial class SelectVariableSheetView : UserControl
    {
        public IOMappingTableViewModel ViewModel { get; }

        public SelectVariableSheetView(IOMappingTableViewModel viewModel)
        {
            // Assigned before InitializeComponent, so ViewModel is already set while the
            // XAML-defined content is created.
            this.ViewModel = viewModel;
            InitializeComponent();
        }
    }
}
