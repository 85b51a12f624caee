using System.Windows;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    /// <summary>
    /// Base of the boxes drawn in the text while online (value and read-only boxes): a position
    /// inside the element and the font its subclasses draw their text with; a change repaints.
    /// </summary>
    public class ObjSettingBase : FrameworkElement
    {
        private double x;
        private double y;
        private double fontSize = 12;
        private FontWeight fontWeight = FontWeights.Normal;

        public double X
        {
            get { return x; }
            set { x = value; InvalidateVisual(); }
        }

        public double Y
        {
            get { return y; }
            set { y = value; InvalidateVisual(); }
        }

        public double FontSize
        {
            get { return fontSize; }
            set { fontSize = value; InvalidateVisual(); }
        }

        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set { fontWeight = value; InvalidateVisual(); }
        }
    }
}
