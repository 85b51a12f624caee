using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Content of the "paste networks continuously" dialog: how many times to paste and the address
    /// offset of each pasted copy, bound to its view model.
    /// </summary>
    public class NetworkContinuousPasteView : UserControl
    {
        public NetworkContinuousPasteView(object viewModel)
        {
            DataContext = viewModel;
            var panel = new StackPanel();
            var times = new TextBox();
            times.SetBinding(TextBox.TextProperty, new Binding("PastingTimes") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var offset = new TextBox();
            offset.SetBinding(TextBox.TextProperty, new Binding("BatchOffset") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var offsets = new DataGrid();
            offsets.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ParamOffsets"));
            panel.Children.Add(times);
            panel.Children.Add(offset);
            panel.Children.Add(offsets);
            Content = panel;
        }
    }
}
