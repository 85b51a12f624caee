// Stand-in for DevExpress XtraEditors.Controls: an item of a list with an image; its value is what the list shows.
namespace DevExpress.XtraEditors.Controls
{
    public class ImageListBoxItem
    {
        public ImageListBoxItem() { }

        public ImageListBoxItem(object value, string description, ImageListBoxItemImageOptions imageOptions, object tag = null)
        {
            Value = value;
            Description = description;
            ImageOptions = imageOptions ?? new ImageListBoxItemImageOptions();
            Tag = tag;
        }

        public object Value { get; set; }

        public string Description { get; set; }

        public ImageListBoxItemImageOptions ImageOptions { get; } = new ImageListBoxItemImageOptions();

        public System.Drawing.Image Image => ImageOptions.Image;

        public object Tag { get; set; }

        public override string ToString() => Value?.ToString() ?? string.Empty;
    }
}
