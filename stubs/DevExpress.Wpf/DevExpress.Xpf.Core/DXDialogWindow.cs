// Stand-in for DevExpress Xpf.Core: a dialog window with command buttons; ShowDialogWindow gives the command that closed it.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Core
{
    public class DXDialogWindow : Window
    {
        private readonly List<UICommand> commands;

        public DXDialogWindow(string title, IEnumerable<UICommand> commands)
        {
            Title = title;
            this.commands = commands.ToList();
        }

        /// <summary>Shows the dialog; OK runs the default command, anything else gives the cancel command.</summary>
        public UICommand ShowDialogWindow()
        {
            UICommand result = ShowDialog() == true ? commands.FirstOrDefault(c => c.IsDefault) : commands.FirstOrDefault(c => c.IsCancel);
            if (result?.Command != null && result.Command.CanExecute(null))
            {
                result.Command.Execute(null);
            }
            return result;
        }
    }
}
