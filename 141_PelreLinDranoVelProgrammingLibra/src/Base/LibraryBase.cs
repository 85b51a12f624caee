/*
 * Base node for a library tree, with change-notifying properties for WPF binding and a child list
 * of ILibraryItem. Children live in a private collection and are exposed only through a read-only
 * wrapper, so AddNode and RemoveNode are the way to change them, and both keep each child's Parent
 * in step. Every instance gets a fresh Guid as its Id, which only subclasses can replace.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    public class LibraryBase : ObservableObject, ILibraryItem, IComment
    {
        public LibraryBase()
        {
            // Field initializers run before this body, so nodes already exists when the wrapper is
            // created around it; the wrapper then tracks all later changes.
            readOnlyNodes = new ReadOnlyObservableCollection<ILibraryItem>(nodes);
        }

        private string name = string.Empty;
        private string displayName = string.Empty;
        private Guid id = Guid.NewGuid();
        private ILibraryItem parent;
        private string comment = string.Empty;
        private ImageSource glyph;
        private ReadOnlyObservableCollection<ILibraryItem> readOnlyNodes;
        private ObservableCollection<ILibraryItem> nodes = new ObservableCollection<ILibraryItem>();

        public event EventHandler<LibraryModifiedEventArgs> DataModified;

        public ImageSource Glyph
        {
            get
            {
                return glyph;
            }
            set
            {
                glyph = value;
                // These setters raise PropertyChanged on every assignment, even when the value is
                // unchanged.
                RaisePropertyChanged("Glyph");
            }
        }

        public virtual string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                RaisePropertyChanged("Comment");
            }
        }
        public Guid Id
        {
            get
            {
                return id;
            }
            protected set
            {
                // Set raises PropertyChanged only when the new Guid differs from the stored one.
                Set("Id", ref id, value);
            }
        }
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }
        public virtual string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public ReadOnlyObservableCollection<ILibraryItem> Nodes
        {
            get
            {
                return readOnlyNodes;
            }
        }

        public ILibraryItem Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
                RaisePropertyChanged("Parent");
            }
        }

        public void AddNode(ILibraryItem node)
        {
            nodes.Add(node);
            // Parent is set after the add, so handlers reacting to the collection change still see
            // the old Parent.
            node.Parent = this;
        }
        public void RemoveNode(ILibraryItem node)
        {
            nodes.Remove(node);
            // Parent is cleared even if the node was not in this list and nothing was removed.
            node.Parent = null;
        }

        public void Clear()
        {
            // Unlike RemoveNode, this leaves the Parent of each removed child pointing at this
            // node.
            nodes.Clear();
        }
    }
}
