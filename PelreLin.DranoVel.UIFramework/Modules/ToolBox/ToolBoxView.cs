using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    /// <summary>
    /// The toolbox panel: a search box over the content of the selected toolbox tab.
    /// </summary>
    public class ToolBoxView : UserControl
    {
        public ToolBoxView(ToolBoxViewModel viewModel)
        {
            DataContext = viewModel;
            DockPanel panel = new DockPanel();
            TextBox search = new TextBox();
            search.SetBinding(TextBox.TextProperty, new Binding("SearchedText") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            search.SetBinding(TextBox.MaxLengthProperty, new Binding("SearchTextMaxLength"));
            DockPanel.SetDock(search, Dock.Top);
            panel.Children.Add(search);
            ContentControl content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding("ToolBoxTabItem.Content"));
            panel.Children.Add(content);
            panel.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnable"));
            Content = panel;
        }

        /// <summary>
        /// Whether the preview of the selected entry is shown.
        /// </summary>
        public bool IsToolboxPreviewVisible { get; set; }

        /// <summary>
        /// Whether the page of the selected entry (TheUrl) is shown.
        /// </summary>
        public bool IsWebBrowserVisible { get; set; }
    }
}
