/*
 * Holds up to three WPF bitmap views of a product as public fields; the empty constructor sets
 * none of them.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser {
    using System.Windows.Media.Imaging;
    using System.Xml.Serialization;

    public class ProdImage
    {
        // Constructor
        public ProdImage()
        {
        }

        // Fields
        public System.Windows.Media.Imaging.BitmapImage SchematicView;

        public System.Windows.Media.Imaging.BitmapImage FrontView;

        /// <summary>
        /// Like the other two views, this stays null unless a caller assigns it.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage SideView;
    }
}
