/*
 * Loads one XML language file whose path joins a static root folder, a language name and a
 * per-file sub-path. Every instance shares the root folder, and each constructor loads the file at
 * once through Load.
 */
using PelreLin.DranoVel.IO;
using System.Xml;

namespace PelreLin.DranoVel.Product.DDF
{
    public class LanguageFile
    {
        private static string rootFolder;
        private string language;
        private string fileSubPath;
        private string fileName;
        private XmlDocument xmlDoc = new XmlDocument();

        public string FilePath
        {
            get
            {
                // No separators are added: root C:\lang\, language EN and sub-path \menu.xml give
                // C:\lang\EN\menu.xml.
                return rootFolder + language + fileSubPath;
            }
        }
        public static string RootFolder
        {
            get
            {
                return rootFolder;
            }
            set
            {
                if (System.IO.Directory.Exists(value) == false)
                {
                    System.IO.Directory.CreateDirectory(value);
                }
                rootFolder = value;
            }
        }

        public LanguageFile(string fileSubPath, string language, string rootFolder)
        {
            // Assigning the field directly skips the RootFolder setter, so no directory is
            // created, and the new root applies to all instances.
            LanguageFile.rootFolder = rootFolder;
            this.fileSubPath = fileSubPath;
            string[] temp = fileSubPath.Split('\\');
            fileName = temp[temp.Length - 1];
            Load(language);
        }

        public LanguageFile(string fileSubPath, string language)
            : this(fileSubPath, language, rootFolder)
        {
        }

        public LanguageFile(string fileSubPath) : this(fileSubPath, string.Empty, rootFolder)
        {
        }
        public bool IsExist(string language)
        {
            bool result = System.IO.File.Exists(rootFolder + language + fileSubPath);
            return result;
        }

        public void Load(string language)
        {
            string filePath = rootFolder + language + fileSubPath;
            xmlDoc.Load(filePath);
            // Set only after the load succeeds, so a missing file throws and the previous language
            // is kept.
            this.language = language;
        }
    }
}
