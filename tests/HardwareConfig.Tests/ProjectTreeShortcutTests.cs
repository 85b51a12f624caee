using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// A keyboard shortcut of a project tree node's menu (035's ProjectTreeCustomNodeBase).
    /// </summary>
    public class ProjectTreeShortcutTests
    {
        /// <summary>Delete in a closed menu, an item made by the untagged helper, and Delete in the open menu.</summary>
        private sealed class Node : ProjectTreeCustomNodeBase
        {
            public int Deleted;

            public Node() : base(Guid.Empty, "Node") { }

            protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
            {
                var closed = AddButtonItemToPopupMenuWithTag("Delete", (s, e) => { }, new Bar { Visible = false });
                AddButtonItemToPopupMenu("Rename", (s, e) => { });
                var open = AddButtonItemToPopupMenuWithTag("Delete", (s, e) => Deleted++, new Bar { Visible = true });
                closed.ItemShortcut = open.ItemShortcut = new BarShortcut(Keys.Delete);
                return _barItemLinks;
            }
        }

        private sealed class KeyForm : Form
        {
            public void Press(Keys keys) => OnKeyDown(new KeyEventArgs(keys));
        }

        [Fact]
        public void TheOpenMenusItemAnswersItsShortcutPastAnUntaggedItem()
        {
            var node = new Node();
            using (var form = new KeyForm())
            using (var manager = new BarManager { Form = form })
            {
                // The manager holds the menu's items, as it does once the menu is shown.
                manager.Items.AddRange(node.GetBarItemLinkCollection(manager, UiState.Edit).Select(x => x.Item).ToArray());

                form.Press(Keys.Delete);

                Assert.Equal(1, node.Deleted);
            }
        }
    }
}
