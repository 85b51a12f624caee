using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    /// <summary>
    /// A toolbox tab that shows its entries as a tree: the tab's key names it, the nodes are the
    /// toolbox items, and the tree view set as Content is what the tab displays.
    /// </summary>
    public class ToolBoxUseTreeStruct : DIATreeViewModel<IToolBoxItem>, IToolBoxTabItemViewModel
    {
        public ToolBoxUseTreeStruct(string key) : base(key)
        {
        }

        public object DisplayContent
        {
            get { return Content; }
        }

        public object ContentId
        {
            get { return Key; }
        }

        /// <summary>
        /// The text last searched for; empty shows the tree as it is.
        /// </summary>
        public string SearchText { get; private set; } = string.Empty;

        public virtual void CurrentDocumentChanged(IDocumentPanel document)
        {
        }

        /// <summary>
        /// Expands the branches that hold an entry whose name contains the text.
        /// </summary>
        public virtual void SearchTextChange(string searchText)
        {
            SearchText = searchText ?? string.Empty;
            if (SearchText.Length == 0)
            {
                return;
            }
            foreach (IToolBoxItem item in Items)
            {
                ExpandMatches(item);
            }
        }

        private bool ExpandMatches(IDIATreeNodeItem node)
        {
            bool found = node.DisplayName != null && node.DisplayName.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0;
            bool childFound = false;
            foreach (IDIATreeNodeItem child in node.Nodes ?? Enumerable.Empty<IDIATreeNodeItem>())
            {
                childFound |= ExpandMatches(child);
            }
            if (childFound)
            {
                node.IsExpanded = true;
            }
            return found || childFound;
        }
    }
}
