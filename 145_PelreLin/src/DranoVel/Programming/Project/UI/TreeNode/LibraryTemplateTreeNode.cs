/*
 * Builds a browsable tree of a programming library from its template layout XML. The constructor
 * parses the layout once. Virtual folders become FolderLayout nodes nested to match the XML. Every
 * other entry is looked up by name among the library's own items and wrapped in a
 * LibraryItemLayout; names that are not found are skipped, and so are items not marked public,
 * except global variables. Top-level entries go into Nodes and deeper ones into their parent
 * folder, and each LibraryItemLayout in turn adds layouts for its public child items.
 */
using System.Xml.Linq;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using System.Windows.Media;
using System;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class LibraryTemplateTreeNode: LibraryBase
    {
        /// <summary>
        /// The library whose TemplateLayout is parsed and whose Nodes supply the items matched by
        /// name.
        /// </summary>
        ProgrammingLibrary source;
        /// <summary>
        /// Top-level entries of the parsed layout only; nested entries are held by their
        /// FolderLayout parents.
        /// </summary>
        ObservableCollection<ILibraryItem> nodes = new ObservableCollection<ILibraryItem>();
        public LibraryTemplateTreeNode(ProgrammingLibrary source)
        {
            this.source = source;

            // The layout is parsed only here, so later changes to source.TemplateLayout are not
            // reflected in Nodes.
            SettingTemplateLayout();

            Name = source.Name;
        }

        public ObservableCollection<ILibraryItem> Nodes
        {
            get{
                return nodes;
            }
        }

        public ProgrammingLibrary library
        {
            get
            {
                return source;
            }
        }

        private void SettingTemplateLayout()
        {
            // A library without a template layout leaves Nodes empty.
            if(source.TemplateLayout != null)
            {
                PaserFolderLayoutXml(source.TemplateLayout, null);
            }
        }

        /// <summary>
        /// Linear, case-sensitive search that returns the first item whose name matches exactly, or
        /// null when none does, which makes the caller drop that entry.
        /// </summary>
        private ILibraryItem getLibraryItem(string name)
        {
            foreach(ILibraryItem item in source.Nodes)
            {
                if(item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }

        private void PaserFolderLayoutXml(XElement data, LibraryBase parent)
        {
            XElement VarNode = data.Element(XName.Get("VarNode"));
            XElement DutNode = data.Element(XName.Get("DutNode"));
            XElement FbNode = data.Element(XName.Get("FBNode"));
            // A layout is either grouped into VarNode, DutNode and FBNode sections or flat; a root
            // with none of the three is read as one flat list of entries.
            if (VarNode == null && DutNode == null && FbNode == null)
            {
                AddLibraryItem(data, parent);
            }
            else
            {
                // Sections are appended in the fixed order variables, data types, function blocks,
                // whatever their order in the XML, and an absent section is skipped by the null
                // check in AddLibraryItem.
                AddLibraryItem(VarNode, parent);
                AddLibraryItem(DutNode, parent);
                AddLibraryItem(FbNode, parent);
            }
        }

        private void AddLibraryItem(XElement data, LibraryBase parent)
        {
            if(data == null)
            {
                return;
            }
            // Only direct children are read here; deeper nesting is handled by the recursive call
            // made for folders.
            foreach(XElement element in data?.Elements())
            {
                if(element.Name.LocalName == "VirtualFolder")
                {
                    // Every entry is expected to carry a Name attribute, while a folder's GlobalID
                    // is optional.
                    string name = element.Attribute(XName.Get(PLCopenXMLTag.Name)).Value;
                    Guid id;
                    // A missing or unparsable GlobalID gives the folder a fresh random Guid, so
                    // its ContentId differs on every load.
                    if(element.Attribute(XName.Get(PLCopenXMLTag.GlobalID)) == null || !Guid.TryParse(element.Attribute(XName.Get(PLCopenXMLTag.GlobalID)).Value, out id))
                    {
                        id = Guid.NewGuid();
                    }
                    FolderLayout folder = new FolderLayout(id, name, null);
                    folder.Comment = element.Attribute(XName.Get(PLCopenXMLTag.Comment))?.Value;

                    // A null parent marks the top level of the tree.
                    if(parent == null)
                    {
                        nodes.Add(folder);
                    }
                    else
                    {
                        parent.AddNode(folder);
                    }

                    if(element.HasElements)
                    {
                        // Recurses with the new folder as parent so that nested XML folders become
                        // nested nodes.
                        AddLibraryItem(element, folder);
                    }
                }
                else if (element.Name.LocalName == "VirtualPou")
                {
                    string name = element.Attribute(XName.Get(PLCopenXMLTag.Name)).Value;
                    ILibraryItem item = getLibraryItem(name);
                    // Entries whose name matches no library item, or whose item is not public, are
                    // dropped without notice.
                    if (item != null && IsPublic(item))
                    {
                        LibraryItemLayout layout = new LibraryItemLayout(name, item);

                        if (parent == null)
                        {
                            nodes.Add(layout);
                        }
                        else
                        {
                            parent.AddNode(layout);
                        }
                    }
                }
                else if (element.Name.LocalName == "VirtualDut")
                {
                    string name = element.Attribute(XName.Get(PLCopenXMLTag.Name)).Value;
                    ILibraryItem item = getLibraryItem(name);
                    if (item != null && IsPublic(item))
                    {
                        LibraryItemLayout layout = new LibraryItemLayout(name, item);
                        if (parent == null)
                        {
                            nodes.Add(layout);
                        }
                        else
                        {
                            parent.AddNode(layout);
                        }
                    }
                }
                else if (element.Name.LocalName == "VirtualGlobalVar")
                {
                    string name = element.Attribute(XName.Get(PLCopenXMLTag.Name)).Value;
                    ILibraryItem item = getLibraryItem(name);
                    // Global variables are added without the IsPublic test.
                    if(item != null)
                    {
                        LibraryItemLayout layout = new LibraryItemLayout(name, item);
                        if (parent == null)
                        {
                            nodes.Add(layout);
                        }
                        else
                        {
                            parent.AddNode(layout);
                        }
                    }
                }
                else
                {
                    // Any other element name falls back to the same lookup and public filter that
                    // POUs use.
                    string name = element.Attribute(XName.Get(PLCopenXMLTag.Name)).Value;
                    ILibraryItem item = getLibraryItem(name);
                    if (item != null && IsPublic(item))
                    {
                        LibraryItemLayout layout = new LibraryItemLayout(name, item);
                        if (parent == null)
                        {
                            nodes.Add(layout);
                        }
                        else
                        {
                            parent.AddNode(layout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides only POU and data type contents whose access specifier is not PUBLIC; any other
        /// item, including one that is not a LibraryItem, counts as public.
        /// </summary>
        private bool IsPublic(ILibraryItem libraryItem)
        {
            bool result = true;
            if (libraryItem is LibraryItem && (libraryItem as LibraryItem).Content is POU
                && ((libraryItem as LibraryItem).Content as POU).AccessSpecifier != Utility.AccessSpecifier.PUBLIC)
            {
                result = false;
            }
            else if (libraryItem is LibraryItem && (libraryItem as LibraryItem).Content is Tag.DataType
              && ((libraryItem as LibraryItem).Content as Tag.DataType).AccessSpecifier != Utility.AccessSpecifier.PUBLIC)
            {
                result = false;
            }
            return result;
        }
    }

    public class FolderLayout : LibraryBase
    {
        public FolderLayout(Guid contentId, string name, ImageSource glyph)
        {
            this.contentId = contentId;
            Name = name;
            // Always shows the folder icon from folderIcon; field initialisers run before the
            // constructor body, so the icon is already loaded here.
            Glyph = folderIcon;
        }

        private string name;
        public override string Name { get => name; set
            {
                name = value;
                RaisePropertyChanged("Name");
            } }
        /// <summary>
        /// Pack URI pointing at an icon among the named assembly's resources; each folder creates
        /// its own BitmapImage.
        /// </summary>
        readonly BitmapImage folderIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Folder.ico"));

        private ImageSource glyph;
        public ImageSource Glyph
        {
            get { return glyph; }
            set
            {
                glyph = value;
                RaisePropertyChanged("Glyph");
            }
        }

        Guid contentId;
        public Guid ContentId { get { return contentId; } }
    }

    public class LibraryItemLayout : LibraryBase
    {
        public LibraryItemLayout(string name, ILibraryItem libraryItem)
        {
            Name = name;
            this.libraryItem = libraryItem;
            // Takes the item's own icon so the layout node looks like the library item it stands
            // for.
            Glyph = libraryItem?.Glyph;

            // Child layouts are built here, so the whole subtree exists once the constructor
            // returns.
            AddMethodNode();
        }

        private string name;
        public override string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        private ImageSource glyph;
        public ImageSource Glyph
        {
            get { return glyph; }
            set
            {
                glyph = value;
                RaisePropertyChanged("Glyph");
            }
        }

        Guid contentId;
        public Guid ContentId { get { return contentId; } }

        ILibraryItem libraryItem;
        public ILibraryItem LibraryItem { get { return libraryItem;  } }

        /// <summary>
        /// Adds a layout for each child LibraryItem whose content is non-null and PUBLIC, reading
        /// that content as a POU. Each new layout repeats this for its own children, so the filter
        /// applies at every depth.
        /// </summary>
        private void AddMethodNode()
        {
            foreach(ILibraryItem item in libraryItem.Nodes)
            {
                if(item is LibraryItem)
                {
                    object content = (item as LibraryItem).Content;
                    if (content != null && (content as POU).AccessSpecifier == Utility.AccessSpecifier.PUBLIC)
                    {
                        AddNode(new LibraryItemLayout(item.Name, item));
                    }
                }
            }
        }
    }
}
