// Stand-in for the CAEX class model: a CAEX (AutomationML) file, read from and saved to disk.
using System.Xml;

namespace CAEX_ClassModel
{
    public class CAEXDocument
    {
        private readonly XmlDocument document;

        private CAEXDocument(XmlDocument document)
        {
            this.document = document;
            CAEXFile = new CAEXFileType(document.DocumentElement);
        }

        public CAEXFileType CAEXFile { get; }

        /// <summary>A document holding only the CAEXFile root.</summary>
        public static CAEXDocument New_CAEXDocument()
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("CAEXFile");
            root.SetAttribute("SchemaVersion", "2.15");
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            document.AppendChild(root);
            return new CAEXDocument(document);
        }

        public static CAEXDocument LoadFromFile(string filePath)
        {
            var document = new XmlDocument();
            document.Load(filePath);
            return new CAEXDocument(document);
        }

        public void SaveToFile(string filePath, bool prettyPrint)
        {
            var settings = new XmlWriterSettings { Indent = prettyPrint };
            using (XmlWriter writer = XmlWriter.Create(filePath, settings))
            {
                document.Save(writer);
            }
        }
    }
}
