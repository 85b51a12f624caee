/*
 * Defines the context-menu commands for the motion view and the handlers that carry them out. Each
 * command subclass reports the group "MOT" and sets its key when the base class calls its
 * initialisation hook. It also locks its key gesture and loads its icon from a pack resource. Each
 * handler holds an IContextMenu given at construction. Its Run calls the matching action on that
 * object, and its Update copies the matching CanX answer into the command's IsEnabled. Commands
 * and handlers share no state; they are tied together only outside this code.
 */
using System;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Motion;
using PelreLin.DranoVel.Core;

namespace PelreLin.DranoVel.Quamevik.Function.Motion
{
    /// <summary>
    /// Holds no members and does nothing beyond construction.
    /// </summary>
    public class ContextMenuCommandType
    {
        public ContextMenuCommandType()
        {
        }
    }
    /// <summary>
    /// Describes the "add" entry. The other command classes here follow the same pattern and differ
    /// only in key and icon.
    /// </summary>
    public class AddCommand: CommandBases
    {
        /// <summary>
        /// Every command in this file returns the same group key, so all of them belong to one
        /// group.
        /// </summary>
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public AddCommand() : base() { }

        /// <summary>
        /// Runs base.OnInitializeCommand first, so the key, gesture flag and glyph set afterwards
        /// overwrite any defaults the base assigns.
        /// </summary>
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "BOP_ADD";
            // Fixes the key gesture so it cannot be rebound for this command; each command here
            // sets the same flag.
            this.IsCanChangeKeyGesture = false;
            // Pack URI into the PelreLin.DranoVel.PI assembly; BitmapImage loads it when
            // constructed, so a renamed or missing resource fails here during command
            // initialisation.
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }

    /// <summary>
    /// Describes the "remove" entry. It loads the platform delete icon rather than a
    /// programming-area image.
    /// </summary>
    public class RemoveCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public RemoveCommand() : base() { }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "BOP_REMOVE";
            this.IsCanChangeKeyGesture = false;
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Delete.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }
    public class ImportCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public ImportCommand() : base() { }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            // Unlike the other keys in this file, this one is mixed case. It is kept exactly as
            // written.
            this.Key = "BOP_Import";
            this.IsCanChangeKeyGesture = false;
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Import.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }
    public class ExportCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public ExportCommand() : base() { }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "BOP_EXPORT";
            this.IsCanChangeKeyGesture = false;
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Export.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }

    /// <summary>
    /// Describes the entry that opens properties. Its glyph is the property-window icon.
    /// </summary>
    public class PropertyCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public PropertyCommand() : base() { }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "BOP_PROPERTIES";
            this.IsCanChangeKeyGesture = false;
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PropertyWindow.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }

    public class EnableCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public EnableCommand() : base() { }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "BOP_ENABLE";
            this.IsCanChangeKeyGesture = false;
            // Uses the same property-window icon as PropertyCommand. DisableCommand uses it too,
            // so these three entries look alike in the menu.
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PropertyWindow.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }
    public class DisableCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "MOT";
            }
        }
        public DisableCommand() : base() { }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            this.Key = "BOP_DISABLE";
            this.IsCanChangeKeyGesture = false;
            string iconpath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PropertyWindow.ico";
            base.Glyph = new BitmapImage(new Uri(iconpath));
        }
    }

    /// <summary>
    /// Holds no members; the handlers below do the work.
    /// </summary>
    public class QuamevikMotionCommandHandler
    {
        public QuamevikMotionCommandHandler()
        {
        }
    }
    /// <summary>
    /// Links the add command to the view model. Like each handler here, it checks nothing, so a
    /// null IContextMenu only fails with a NullReferenceException on the first Run or Update.
    /// </summary>
    public class AddCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Stores the reference given to the constructor; the handler never replaces it.
        /// </summary>
        private IContextMenu vm;
        public AddCommandHandler(IContextMenu vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// Passes the call on to vm.Add and ignores the command argument.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            vm.Add();
        }

        public void Update(CommandViewModel command)
        {
            // Sets the command's enabled state from vm.CanAdd. If that returns false, IsEnabled is
            // false; the next call reads it again, so it is never cached.
            command.IsEnabled = vm.CanAdd();
        }
    }
    /// <summary>
    /// Works like AddCommandHandler but calls Import and CanImport.
    /// </summary>
    public class ImportCommandHandler : ICommandHandler
    {
        private IContextMenu vm;
        public ImportCommandHandler(IContextMenu vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.Import();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CanImport();
        }
    }
    /// <summary>
    /// Works like AddCommandHandler but calls Export and CanExport.
    /// </summary>
    public class ExportCommandHandler : ICommandHandler
    {
        private IContextMenu vm;
        public ExportCommandHandler(IContextMenu vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.Export();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CanExport();
        }
    }
    /// <summary>
    /// Pairs with PropertyCommand and calls ShowProperty and CanShowProperty.
    /// </summary>
    public class ShowPropertyCommandHandler : ICommandHandler
    {
        private IContextMenu vm;
        public ShowPropertyCommandHandler(IContextMenu vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.ShowProperty();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CanShowProperty();
        }
    }

    /// <summary>
    /// Works like AddCommandHandler but calls Enable and CanEnable.
    /// </summary>
    public class EnableCommandHandler : ICommandHandler
    {
        private IContextMenu vm;
        public EnableCommandHandler(IContextMenu vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.Enable();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CanEnable();
        }
    }
    /// <summary>
    /// Works like AddCommandHandler but calls Disable and CanDisable. The enable and disable checks
    /// come from separate methods, so both entries can be enabled at once.
    /// </summary>
    public class DisableCommandHandler : ICommandHandler
    {
        private IContextMenu vm;
        public DisableCommandHandler(IContextMenu vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.Disable();
        }

        public void Update(CommandViewModel command)
        {
            // Like every Update here, this runs whatever the command argument holds. It changes
            // only IsEnabled and leaves the command's other fields alone.
            command.IsEnabled = vm.CanDisable();
        }
    }
}
