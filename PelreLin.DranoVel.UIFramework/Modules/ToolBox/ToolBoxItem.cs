using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.ToolBox
{
    /// <summary>
    /// A toolbox entry: a tree node with a description; groups hold their entries as child nodes.
    /// </summary>
    public class ToolBoxItem : DIATreeNodeItem, IToolBoxItem
    {
        public virtual string Description
        {
            get { return GetProperty(() => Description); }
            set { SetProperty(() => Description, value); }
        }

        public IToolBoxItem GetChildItem(int index)
        {
            return Nodes.ElementAtOrDefault(index) as IToolBoxItem;
        }
    }
}
