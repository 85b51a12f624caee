/*
 * BarModel is a bar view model that holds a command list, display flags and visibility.
 * MenuBarModel and ToolbarModel fix IsMainMenu to true and false, so BarTemplateSelector always
 * picks the menu or toolbar template for them.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.UIFramework.Modules.Bar
{
    public class BarModel : UIViewModelBase, IBarModel
    {
        /// <summary>
        /// Returns the list given to the constructor, or a new ObservableCollection when none was
        /// given; there is no setter to replace it.
        /// </summary>
        public System.Collections.Generic.IList<ICommandModel> Commands
        {
            get { return commands; }
        }

        private System.Collections.Generic.IList<ICommandModel> commands;

        public virtual bool IsMainMenu { get; set; }

        public virtual bool ShowDragWidget { get; set; }

        public bool IsVisible
        {
            get { return this.GetProperty<bool>(() => IsVisible); }
            set { this.SetProperty<bool>(() => IsVisible, value); }
        }

        public bool AllowShowPopupMenu
        {
            get { return this.GetProperty<bool>(() => AllowShowPopupMenu); }
            set { this.SetProperty<bool>(() => AllowShowPopupMenu, value); }
        }

        /// <summary>
        /// Init runs after the list is stored, so a supplied list is kept as it is and only a null
        /// one is replaced; every new bar starts visible with its drag widget shown.
        /// </summary>
        public BarModel(System.Collections.Generic.IList<ICommandModel> commands = null)
        {
            this.commands = commands;
            this.Init();
        }

        public BarModel(string displayName, System.Collections.Generic.IList<ICommandModel> commands = null)
            : this(commands)
        {
            this.DisplayName = displayName;
        }

        private void Init()
        {
            if (commands == null)
            {
                commands = new System.Collections.ObjectModel.ObservableCollection<ICommandModel>();
            }

            ShowDragWidget = true;
            IsVisible = true;
        }
    }

    public class MenuBarModel : BarModel, IMenuBarModel
    {
        public override bool IsMainMenu
        {
            get { return true; }
            // The setter ignores assignments, so writing IsMainMenu = false has no effect.
            set { }
        }

        public MenuBarModel()
            : base(null)
        {
        }
    }

    public class ToolbarModel : BarModel, IToolbarModel
    {
        public override bool IsMainMenu
        {
            get { return false; }
            set { }
        }

        public ToolbarModel()
            : base(null)
        {
        }
    }
}
