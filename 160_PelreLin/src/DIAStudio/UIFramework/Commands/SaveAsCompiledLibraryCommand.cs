/*
 * Defines the save-as-compiled-library command. Its enabled state comes from a handler found
 * through the main window each time it is queried, not from a stored flag.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class SaveAsCompiledLibraryCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_SaveAsCompiledLibrary";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_SaveAsProject.ico"));
        }

        /// <summary>
        /// Returns false when no main window or handler is found. Otherwise the handler's Update
        /// sets IsEnabled on this command, and that value is returned.
        /// </summary>
        protected override bool CanExecute(object parameter)
        {
            bool result = false;
            var handler = GetHandler();
            if (handler != null)
            {
                handler.Update(this);
                result = IsEnabled;
            }
            return result;
        }

        private ICommandHandler GetHandler()
        {
            return Caliburn.Micro.IoC.Get<IMainWindow>()
                ?.GetCommandHandlerMethod(this);
        }
    }
}
