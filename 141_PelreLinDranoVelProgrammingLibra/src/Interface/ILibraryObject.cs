using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    /// <summary>
    /// Represents Library
    /// - Library Dependency
    /// - Library Information
    /// </summary>
    public interface ILibraryObject : ILibraryItem, IComment, ILibraryInformation, INotifyPropertyChanged
    {
        /// <summary>
        /// Redeclared with new, so implementations may need to implement both this event and the
        /// one from ILibraryItem.
        /// </summary>
        new event System.EventHandler<LibraryModifiedEventArgs> DataModified;

        /// <summary>
        /// The libraries this one depends on, kept in their own manager.
        /// </summary>
        ILibraryManager DependentLibraries { get; }
        ReadOnlyObservableCollection<ILibraryObject> LibraryNode { get; }
        ILibraryInformation Information { get; }

        /// <summary>The library is used by the project (listed among its user libraries).</summary>
        bool IsEnabled { get; set; }

        void AddLibraryNode(ILibraryObject node);

        void RemoveLibraryNode(ILibraryObject node);

        /// <summary>
        /// Hides the ILibraryInformation version; calls through either interface can reach
        /// different implementations.
        /// </summary>
        new bool ParseXml(XElement xml);

        new XElement GenerateXml();
    }
}
