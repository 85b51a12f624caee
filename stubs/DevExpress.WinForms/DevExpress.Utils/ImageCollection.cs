// Stand-in for DevExpress Utils: a list of images, each under a key.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils
{
    public class ImageCollection : System.ComponentModel.Component
    {
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();
        public Size ImageSize { get; set; } = new Size(16, 16);
        public void Clear() => Images.Clear();
    }

    public class ImageCollectionImages : List<Image>
    {
        public List<string> Keys { get; } = new List<string>();
        public void Add(Image image, string key) { Add(image); Keys.Add(key); }
        public new void Add(Image image) { base.Add(image); if (Keys.Count < Count) Keys.Add(string.Empty); }
        public new void Clear() { base.Clear(); Keys.Clear(); }
        public Image this[string key] { get { int i = Keys.IndexOf(key); return i < 0 ? null : this[i]; } }
    }
}
