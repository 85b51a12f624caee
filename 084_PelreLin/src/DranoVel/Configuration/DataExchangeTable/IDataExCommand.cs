/*
 * Exposes seven grid-editing actions (add, delete, cut, copy, paste, move up, move down) as
 * read-only ICommand properties for binding.
 */
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public interface IDataExCommand
    {
        ICommand AddCommand { get; }

        ICommand DeleteCommand { get; }

        ICommand CutCommand { get; }

        ICommand CopyCommand { get; }

        ICommand PasteCommand { get; }

        ICommand UpCommand { get; }

        ICommand DownCommand { get; }
    }
}
