/*
 * Plain data record with settable key, name, image, fallback and file-filter properties, and no
 * logic.
 */
namespace DraneZa.Language
{
    public class MelmeBexItem
    {
        public uint Key { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public uint FallBack { get; set; }
        public string FileFilter { get; set; }
    }
}
