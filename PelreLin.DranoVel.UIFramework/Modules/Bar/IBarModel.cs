using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.UIFramework.Modules.Bar
{
    /// <summary>A menu bar or toolbar with its commands.</summary>
    public interface IBarModel : IDisplayModel
    {
        IList<ICommandModel> Commands { get; }

        bool IsMainMenu { get; set; }
    }

    public interface IToolbarModel : IBarModel
    {
    }

    public interface IMenuBarModel : IBarModel
    {
    }

    /// <summary>A caption entry of a bar, shown with the normal item template.</summary>
    public interface INormalBarModel
    {
    }

    /// <summary>A check entry that belongs to a group of which one entry is selected.</summary>
    public interface IBarGroupItem
    {
        int GroupIndex { get; }

        bool IsSelected { get; set; }
    }

    /// <summary>
    /// A check entry of a group (GroupIndex); the bar shows the entries of one group as check
    /// items of which one is selected, and AllowUncheckInGroup lets the selected one be cleared.
    /// </summary>
    public class BarGroupItem : CommandViewModel, IBarGroupItem
    {
        private bool isSelected;

        public BarGroupItem(int groupIndex)
        {
            GroupIndex = groupIndex;
            Owner = this;
        }

        public int GroupIndex { get; }

        public bool AllowUncheckInGroup { get; set; }

        public virtual bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }
    }

    public interface IBarManager
    {
        void Refresh();

        // members BarManager has and the shell (182) calls through the interface
        IEnumerable<IBarModel> Bars { get; }

        IBarModel MenuBar { get; }

        IEnumerable<IBarModel> ToolBars { get; }

        IEnumerable<IMenuBarModel> MenuBarExs { get; }

        IList<ICommandModel> DefaultMenuBarCommand { get; set; }

        IList<IBarModel> DefaultToolBarCommand { get; set; }

        void ReloadToolBar();

        void ExtendToolBars(IEnumerable<IBarModel> extensions);
    }
}
