// Stand-in for DevExpress XtraEditors.Controls: an item of a list with an image; its value is what the list shows.
namespace DevExpress.XtraEditors.Controls
{
    public class ImageListBoxItem
    {
        public object Value { get; set; }

        public override string ToString() => Value?.ToString() ?? string.Empty;
    }
}
