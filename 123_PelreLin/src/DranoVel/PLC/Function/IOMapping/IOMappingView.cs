using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Plc.Function.IOMapping
{
    /// <summary>
    /// The EtherCAT I/O mapping page (its designer page is not in the tree): the entries of the
    /// view model in a list.
    /// </summary>
    public class IOMappingView : UserControl
    {
        public IOMappingView()
        {
            var list = new ListView();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(IOMappingViewModel.DeviceIOMapItemList)));
            Content = list;
        }

        public void SetDataContext(IOMappingViewModel viewModel)
        {
            DataContext = viewModel;
        }
    }
}
