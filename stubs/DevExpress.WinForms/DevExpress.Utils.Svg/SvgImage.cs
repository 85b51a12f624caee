// Stand-in for DevExpress Utils.Svg: a vector image; the library's built-in images are not available, so an image
// here only carries the name it was asked for and is not drawn.
namespace DevExpress.Utils.Svg
{
    public class SvgImage
    {
        public SvgImage(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class CommonSvgImages
    {
        public enum Column
        {
            OpenedBuiltIn,
            ClosedBuiltIn
        }

        public static SvgImage Get(Column image) => new SvgImage("Column." + image);
    }
}
