using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The sizes of the parts of a network: head with its number, body, label, title and comment
    /// with their editors, folding marks and spaces between them.
    /// </summary>
    public static class NetworkSize
    {
        public static Size SIZE = new Size(GraphicSize.SIZE.Width, 100);
        public static Size HEAD_SIZE = new Size(40, 100);
        public static Size BODY_SIZE = new Size(GraphicSize.SIZE.Width - 40, 100);
        public static Size PADDING_SIZE = new Size(5, 5);
        public static Size LABEL_SIZE = new Size(120, 20);
        public static Size TITLE_SIZE = new Size(80, 20);
        public static Size TITLE_EDITOR_SIZE = new Size(600, 20);
        public static Size COMMENT_SIZE = new Size(80, 20);
        public static Size COMMENT_EDITOR_SIZE = new Size(600, 40);
        public static Size FOLDING_SIZE = new Size(10, 10);
        public static Size FOLDING_PADDING = new Size(3, 3);
        /// <summary>The bookmark mark stands at the left of the head.</summary>
        public static Rect BOOKMARK_AREA = new Rect(0, 0, 16, 16);

        public static double COMMENT_SPACE = 5;
        public static double LABEL_TITLE_HORIZENTAL_SPACE = 10;
        public static double NETWORK_HEIGHT = 100;
        public static double NETWORK_BOTTOM_SPACE = 10;
    }
}
