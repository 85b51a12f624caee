// Stand-in for DevExpress Utils.Design: the designer's converter for image list properties; the plain reference converter.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.Design
{
    public class ImageCollectionImagesConverter : ReferenceConverter
    {
        public ImageCollectionImagesConverter() : base(typeof(ImageList)) { }
    }
}
