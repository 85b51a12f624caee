// Stand-in for DevExpress XtraTreeList: a node's row number among the shown rows, the menu manager that
// the tree list's editors take their menus from, and the columns made from the data source's fields.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        public object MenuManager { get; set; }

        /// <summary>The row a node is shown in (0 for the first shown row); -1 for a hidden node.</summary>
        public int GetVisibleIndexByNode(Nodes.TreeListNode node) => GetVisibleNodes().IndexOf(node);

        /// <summary>
        /// One visible column a browsable field of the records, except the key and parent fields and
        /// the fields marked not to be generated; the caption is the field's display name.
        /// </summary>
        public void PopulateColumns()
        {
            foreach (PropertyDescriptor property in Data.GetFields())
            {
                if (!property.IsBrowsable || property.Name == KeyFieldName || property.Name == ParentFieldName) continue;
                var display = property.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
                if (display?.GetAutoGenerateField() == false) continue;
                string caption;
                try { caption = display?.GetName(); }
                catch (System.InvalidOperationException) { caption = null; }
                Columns.Add(new Columns.TreeListColumn { FieldName = property.Name, Caption = caption ?? property.DisplayName, Visible = true });
            }
        }
    }
}
