// Stand-in for DevExpress XtraRichEdit: the context menu of the editor and its command items.
using System.Linq;
using DevExpress.Utils.Menu;
using DevExpress.XtraRichEdit.Commands;

namespace DevExpress.XtraRichEdit.Menu
{
    public class RichEditMenuItem : DXMenuItem
    {
        public RichEditMenuItem(RichEditCommand command) : base(command.Caption, (s, e) => command.Execute())
        {
            Command = command;
        }

        public RichEditCommand Command { get; }
    }

    public class RichEditMenuItemCommandWinAdapter
    {
        readonly RichEditCommand command;

        public RichEditMenuItemCommandWinAdapter(RichEditCommand command)
        {
            this.command = command;
        }

        public DXMenuItem CreateMenuItem(DXMenuItemPriority priority) => new RichEditMenuItem(command);
    }

    public class RichEditPopupMenu : DXPopupMenu
    {
        public void RemoveMenuItem(RichEditCommandId id)
        {
            foreach (RichEditMenuItem item in Items.OfType<RichEditMenuItem>().Where(i => i.Command.Id == id).ToList()) Items.Remove(item);
        }
    }
}
