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
    }

    public class SkinPaddingEdges
    {
        public int All { get; set; }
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
