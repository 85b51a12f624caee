using System.Resources;

namespace IPManager.Language
{
    /// <summary>
    /// The program's texts, kept per section in MultiLanguage.resx under "section_key" and looked
    /// up in the current UI culture.
    /// </summary>
    public static class MultiLanguage
    {
        private static readonly ResourceManager resources = new ResourceManager(typeof(MultiLanguage));

        public static string GetString(string section, string key)
        {
            return resources.GetString(section + "_" + key);
        }
    }
}
