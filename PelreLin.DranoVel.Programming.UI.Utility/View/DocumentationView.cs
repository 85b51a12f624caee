using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// The documentation pane of a library item: the item's comment (DocumentationViewModel.Comment).
    /// </summary>
    public class DocumentationView : UserControl
    {
        public DocumentationView()
        {
            var text = new TextBox { IsReadOnly = true, TextWrapping = System.Windows.TextWrapping.Wrap };
            text.SetBinding(TextBox.TextProperty, new Binding("Comment") { Mode = BindingMode.OneWay });
            Content = text;
        }
    }
}
