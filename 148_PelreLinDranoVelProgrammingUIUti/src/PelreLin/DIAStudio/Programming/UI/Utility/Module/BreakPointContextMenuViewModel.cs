/*
 * Builds the context menu for a single breakpoint item, offering Delete and ClearAll entries that
 * forward to that item's own commands. The constructor stores the item first, then copies the
 * entries produced by GetContextCommands into the base ContextMenuCommands collection.
 * GenerateCommand turns each display name, icon URI, command and key into a CommandViewModel.
 * Command handler lookup is left entirely to the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Programming.UI.Utility.Module;

namespace PelreLin.DIAStudio.Programming.UI.Utility.Module
{
    public class BreakPointContextMenuViewModel : ContextMenuViewModel
    {
        private readonly BreakPointItem breakPointItem;

        public BreakPointContextMenuViewModel(BreakPointItem breakPointItem)
            : base()
        {
            // Must be assigned before the loop below, since GetContextCommands reads both commands
            // from this item; a null item throws there.
            this.breakPointItem = breakPointItem;

            foreach (var item in GetContextCommands())
            {
                ContextMenuCommands.Add(item);
            }
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            var uriPath = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/";

            var clearThis = GenerateCommand(
                "Delete",
                new Uri(uriPath + "PRG_SetUnsetBreakPoint.ico"),
                breakPointItem.DeleteBreakPointCommand,
                "PRG_UnsetBreakPoint");
            clearThis.IsEnabled = true;
            clearThis.KeyGesture = new KeyGesture(System.Windows.Input.Key.Delete);

            // Unlike Delete, ClearAll gets no key gesture; both entries are enabled
            // unconditionally here.
            var clearAll = GenerateCommand("ClearAll", 
                new Uri(uriPath + "PRG_ClearAllBreakPoint.ico"),
                breakPointItem.ClearAllBreakPointCommand,
                "PRG_ClearAllBreakPoint");
            clearAll.IsEnabled = true;

            return new CommandViewModel[] {
               clearThis,
               clearAll
            };
        }

        /// <summary>
        /// Each call loads its icon as a new BitmapImage from the given pack URI, e.g. uriPath plus
        /// "PRG_ClearAllBreakPoint.ico" for ClearAll.
        /// </summary>
        private CommandViewModel GenerateCommand(string displayName, Uri glyph, ICommand command, string key = "")
        {
            return new CommandViewModel(displayName, command)
            {
                Key = key,
                Glyph = new BitmapImage(glyph)
            };
        }
    }
}
