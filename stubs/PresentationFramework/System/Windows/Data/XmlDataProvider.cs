// Stand-in for WPF's XML data source (PresentationFramework), at run time under Mono only: it keeps
// the document and XPath that the add-device dialog's catalogue is given; no binding reads it here.
namespace System.Windows.Data
{
    public class DataSourceProvider
    {
        public void Refresh() { }
    }

    public class XmlDataProvider : DataSourceProvider
    {
        public Xml.XmlDocument Document { get; set; }
        public string XPath { get; set; }
    }
}
