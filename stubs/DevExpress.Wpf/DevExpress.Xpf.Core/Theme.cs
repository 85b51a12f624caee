// Stand-in for DevExpress Xpf.Core themes: the registered themes by name, and the application's theme name.
using System.Collections.Generic;

namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        private static readonly List<Theme> themes = new List<Theme>();

        public Theme(string name, string fullName, string category)
        {
            Name = name;
            FullName = fullName;
            Category = category;
        }

        public string Name { get; }

        public string FullName { get; }

        public string Category { get; }

        public string AssemblyName { get; set; }

        public static IList<Theme> Themes => themes.AsReadOnly();

        public static void RegisterTheme(Theme theme)
        {
            themes.RemoveAll(t => t.Name == theme.Name);
            themes.Add(theme);
        }
    }

    public static class ApplicationThemeHelper
    {
        /// <summary>The theme of the whole application (ThemeManager's application theme).</summary>
        public static string ApplicationThemeName
        {
            get { return ThemeManager.ActualApplicationThemeName; }
            set { ThemeManager.ActualApplicationThemeName = value; }
        }
    }
}
