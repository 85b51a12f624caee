/*
 * Declares a node in a library tree with a name, a display name, a glyph, a read-only Guid and a
 * parent link. Child nodes are read through a read-only collection and changed through AddNode and
 * RemoveNode, with an event for data changes.
 */
using System;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibraryItem : IComment
    {
        event EventHandler<LibraryModifiedEventArgs> DataModified;

        string Name { get; set; }
        string DisplayName { get; set; }
        Guid Id { get; }
        ImageSource Glyph { get; set; }

        ILibraryItem Parent { get; set; }

        ReadOnlyObservableCollection<ILibraryItem> Nodes { get; }
        void AddNode(ILibraryItem node);
        void RemoveNode(ILibraryItem node);
    }
}
