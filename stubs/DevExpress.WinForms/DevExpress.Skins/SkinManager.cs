// Stand-in for DevExpress Skins: the elements of a skin, found by product and name; each keeps its own margins.
using System.Collections.Generic;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    public enum SkinProductId
    {
        Common,
        Docking
    }

    public class SkinElement
    {
        public SkinElement(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public SkinPaddingEdges ContentMargins { get; } = new SkinPaddingEdges();

        /// <summary>The element's properties; its custom values (a font index) lie in a non-public table.</summary>
        public SkinProperties Properties { get; } = new SkinProperties();
    }

    public class SkinProperties
    {
        internal System.Collections.Hashtable CustomProperties { get; } = new System.Collections.Hashtable();
    }

    public class SkinPaddingEdges
    {
        public SkinPaddingEdges()
        {
        }

        public SkinPaddingEdges(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int All { get; set; }

        public int Left { get; set; }

        public int Right { get; set; }

        public int Top { get; set; }

        public int Bottom { get; set; }

        public void Assign(SkinPaddingEdges edges)
        {
            All = edges.All;
            Left = edges.Left;
            Right = edges.Right;
            Top = edges.Top;
            Bottom = edges.Bottom;
        }
    }

    public static class SkinManager
    {
        static readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

        /// <summary>The element of the look-and-feel's skin for the product; the same object on each call.</summary>
        public static SkinElement GetSkinElement(SkinProductId product, UserLookAndFeel lookAndFeel, string elementName)
        {
            string key = lookAndFeel.SkinName + "/" + product + "/" + elementName;
            SkinElement element;
            if (!elements.TryGetValue(key, out element)) elements[key] = element = new SkinElement(elementName);
            return element;
        }
    }
}
