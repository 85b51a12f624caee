/*
 * Declares library metadata with change notification: identity, author, namespace settings, file
 * path, series, device type, and flags for compiled, uninstallable and default state. It also
 * round-trips to XML: ParseXml reads an element and reports success, and GenerateXml builds one.
 */
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibraryInformation : IComment, INotifyPropertyChanged
    {
        string Company { get; set; }
        string Title { get; set; }
        string Version { get; set; }
        string Author { get; set; }
        string PlaceHolder { get; set; }
        string NameSpace { get; set; }
        string DefaultNameSpace { get; set; }
        bool IsCompiled { get; set; }
        string FilePath { get; set; }
        string Series { get; set; }
        bool CanNotUninstall { get; set; }
        bool IsSupportNameSpace { get; set; }
        bool IsDefault { get; set; }
        string DeviceType {get; set;}

        bool ParseXml(XElement xml);
        XElement GenerateXml();
    }
}
