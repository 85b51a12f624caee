// Stand-in for DevExpress XtraBars Ribbon: the groups and items of a ribbon gallery.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars.Ribbon
{
    public class GalleryItem
    {
    }

    public class GalleryItemGroup
    {
        public GalleryItemCollection Items { get; } = new GalleryItemCollection();
    }

    public class GalleryItemCollection : Collection<GalleryItem>
    {
        public void AddRange(GalleryItem[] items)
        {
            foreach (GalleryItem item in items) Add(item);
        }
    }

    public class GalleryItemGroupCollection : Collection<GalleryItemGroup>
    {
        public void AddRange(GalleryItemGroup[] groups)
        {
            foreach (GalleryItemGroup group in groups) Add(group);
        }
    }

    public class RibbonGalleryBarItemGallery
    {
        public GalleryItemGroupCollection Groups { get; } = new GalleryItemGroupCollection();
    }
}
