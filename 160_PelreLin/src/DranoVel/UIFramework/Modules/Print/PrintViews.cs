using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.Print
{
    /// <summary>The print dialog's view; its DataContext is the dialog's PrinterViewModel (the page's markup is not in the tree).</summary>
    public class PrinterView : UserControl
    {
        public PrinterView()
        {
            DataContext = new PrinterViewModel();
        }
    }

    /// <summary>The print preview's view, on a PrintPreviewModel.</summary>
    public class PrintPreview : UserControl
    {
        public PrintPreview()
        {
            DataContext = new PrintPreviewModel();
        }
    }
}
