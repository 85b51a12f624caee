using System.Xml;

namespace PelreLin.Component.Common.Utils.Interface
{
    /// <summary>
    /// Data written to and read back from the source-code XML of a project.
    /// </summary>
    public interface ISourceCodeXmlData
    {
        XmlElement ToXmlElement(XmlDocument document);

        void FromXmlElement(XmlElement element);
    }

    public interface IFileWriter
    {
        byte[] CreateFileData();
    }

    public interface IFileReader
    {
        void RestoreFileData(byte[] data);
    }
}
