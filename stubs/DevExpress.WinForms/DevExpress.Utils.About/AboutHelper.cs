// Stand-in for DevExpress Utils.About: shows the product name of a control suite in a message box.
using System.Windows.Forms;

namespace DevExpress.Utils.About
{
    public enum ProductKind
    {
        DXperienceWin
    }

    public class ProductStringInfoWin
    {
        public ProductStringInfoWin(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; }
    }

    public static class AboutHelper
    {
        public static void Show(ProductKind kind, ProductStringInfoWin info)
        {
            MessageBox.Show(info.ProductName, "About");
        }
    }
}
