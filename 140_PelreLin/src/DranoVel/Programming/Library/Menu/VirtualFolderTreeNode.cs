/*
 * A library tree node for a user-made folder. It shows a closed or open folder icon that follows
 * IsExpanded, accepts drops but cannot be dragged, can be renamed, and carries a context menu tied
 * to its library and to itself.
 */
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    public class VirtualFolderTreeNode : PLCLibraryItem
    {
        /// <summary>
        /// These are instance fields, so each node loads its own pair of icon images when
        /// constructed.
        /// </summary>
        private readonly ImageSource folderClosingIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/folder_closing.png"));
        private readonly ImageSource folderOpeningIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/folder_opening.png"));

        private ILibraryNodeItem library;

        public VirtualFolderTreeNode(string newItemName,ILibraryNodeItem library)
        {
            this.DisplayName = newItemName;
            this.library = library;
            // Init runs before the subscription, so changes Init makes trigger no icon update.
            Init();
            this.PropertyChanged += VirtualFolderTreeNode_PropertyChanged;
        }

        private void VirtualFolderTreeNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsExpanded changes swap the icon; every other property change is ignored.
            if (e.PropertyName == nameof(IsExpanded))
            {
                if (IsExpanded)
                {
                    Glyph = folderOpeningIcon;
                }
                else
                {
                    Glyph = folderClosingIcon;
                }
            }
        }

        /// <summary>
        /// Protected and virtual so a subclass can override it; it is called from the base
        /// constructor, before any subclass constructor body runs.
        /// </summary>
        protected virtual void Init()
        {
            Glyph = folderClosingIcon;
            AllowDrop = true;
            AllowDrag = false;
            IsEnableRename = true;
            // The menu is given both the library and this node.
            ContextMenuViewModel = new VirtualDirectoryContextMenuViewModel(library, this);
        }
    }
}
