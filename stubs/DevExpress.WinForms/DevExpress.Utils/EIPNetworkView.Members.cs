// Stand-in for DevExpress: what the EtherNet/IP network view uses besides the rest: borders and check-box places
// of bar items, the custom drawing of bar items, the editor link being edited, error icons and tool tips of the
// editors, the button click of button editors, check-box events of the tree list, the disabled-cell behavior of
// grids, system colours of a look-and-feel and the diagram's collapse and connection-change events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public enum CheckBoxVisibility { None, BeforeText, AfterText }

    public enum MenuDrawMode { Default, LargeImagesText, LargeImagesTextDescription, SmallImagesText }

    public partial class BarStaticItem
    {
        public BorderStyles Border { get; set; }
    }

    public partial class BarEditItem
    {
        public BorderStyles Border { get; set; }
    }

    public partial class BarCheckItem
    {
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
    }

    public partial class PopupMenu
    {
        public MenuDrawMode MenuDrawMode { get; set; }
    }

    /// <summary>The link of an editor item whose editor is open.</summary>
    public class BarEditItemLink : BarItemLink
    {
        public BarEditItemLink(BarEditItem item) : base(item, false) { }

        /// <summary>The stand-in's editors write their value at once, so there is nothing pending to post.</summary>
        public bool PostEditor() => true;
    }

    public partial class BarManager
    {
        /// <summary>The stand-in draws its items itself, so the event is never raised.</summary>
        public event BarItemCustomDrawEventHandler CustomDrawItem { add { } remove { } }

        /// <summary>The stand-in's bar editors are ordinary controls that hold their value, so no link is being edited.</summary>
        public BarEditItemLink ActiveEditItemLink => null;
    }
}

namespace DevExpress.XtraEditors
{
    public partial class TextEdit
    {
        /// <summary>The icon shown beside an error text.</summary>
        public Image ErrorIcon { get; set; }
    }

    public partial class SpinEdit
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private string _toolTipText;

        public Image ErrorIcon { get; set; }

        /// <summary>Set by the code that tracks the user's edits of the value.</summary>
        public bool IsModified { get; set; }

        public string ToolTip
        {
            get => _toolTipText;
            set { _toolTipText = value; _toolTip.SetToolTip(this, value); }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemButtonEdit
    {
        public event ButtonPressedEventHandler ButtonClick;

        /// <summary>Called by the editor when one of its buttons is clicked.</summary>
        public void RaiseButtonClick(object sender, EditorButton button) => ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(button));
    }

    public partial class RepositoryItemPictureEdit
    {
        public ContentAlignment PictureAlignment { get; set; } = ContentAlignment.MiddleCenter;
    }
}

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        public event CheckNodeEventHandler BeforeCheckNode;
        public event CustomDrawNodeCheckBoxEventHandler CustomDrawNodeCheckBox { add { } remove { } }

        /// <summary>Whether the node's check box may be changed, as the BeforeCheckNode handlers decide.</summary>
        public bool CanCheckNode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            var args = new CheckNodeEventArgs(node);
            BeforeCheckNode?.Invoke(this, args);
            return args.CanCheck;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public partial class GridHitInfo
    {
        public bool InColumn => RowHandle == GridControl.InvalidRowHandle && Column != null;
    }
}

namespace DevExpress.Utils.Behaviors
{
    /// <summary>One behavior attached to a control.</summary>
    public abstract class Behavior
    {
    }

    public partial class BehaviorManager
    {
        private readonly System.Collections.Generic.Dictionary<object, Behavior[]> _behaviors = new System.Collections.Generic.Dictionary<object, Behavior[]>();

        public void SetBehaviors(object target, Behavior[] behaviors) => _behaviors[target] = behaviors;

        public Behavior[] GetBehaviors(object target) => _behaviors.TryGetValue(target, out var behaviors) ? behaviors : new Behavior[0];
    }
}

namespace DevExpress.Utils.Behaviors.Common
{
    /// <summary>Greys the cells that the events' handlers disable.</summary>
    public sealed class DisabledCellBehavior : Behavior
    {
        private DisabledCellBehavior(Type sourceType, string fieldName, AppearanceObject appearance, DisabledCellEvents events)
        {
            SourceType = sourceType;
            FieldName = fieldName;
            Appearance = appearance;
            Events = events;
        }

        public Type SourceType { get; }
        public string FieldName { get; }
        public AppearanceObject Appearance { get; }
        public DisabledCellEvents Events { get; }

        public static DisabledCellBehavior Create(Type sourceType, string fieldName, AppearanceObject appearance, DisabledCellEvents events) =>
            new DisabledCellBehavior(sourceType, fieldName, appearance, events);
    }
}

namespace DevExpress.XtraGrid.Extensions
{
    /// <summary>Marks a grid view as the source of the disabled cells.</summary>
    public class GridViewDisabledCellSource
    {
    }
}

namespace DevExpress.LookAndFeel
{
    public static partial class LookAndFeelHelper
    {
        /// <summary>The stand-in paints with the system colours in every look-and-feel.</summary>
        public static Color GetSystemColor(UserLookAndFeel lookAndFeel, Color color) => color;
    }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl
    {
        /// <summary>The stand-in's containers cannot be collapsed, so these are never raised.</summary>
        public event EventHandler<DevExpress.Diagram.Core.DiagramContainerIsCollapsedChangedEventArgs> ContainerIsCollapsedChanged { add { } remove { } }
        public event EventHandler<DevExpress.Diagram.Core.DiagramContainerIsCollapsedChangingEventArgs> ContainerIsCollapsedChanging { add { } remove { } }

        /// <summary>The stand-in does not let the user drag connector ends, so this is never raised.</summary>
        public event EventHandler<DiagramConnectionChangingEventArgs> ConnectionChanging { add { } remove { } }
    }
}
