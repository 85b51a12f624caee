using PelreLin.DranoVel.CommonComponentAdapter;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    /// <summary>
    /// The host's edit commands on the EtherCAT view: each command follows the button status of the view it is bound
    /// to, and does nothing while unbound.
    /// </summary>
    internal class EditAdapter : IEdit
    {
        internal class EditCommand
        {
            public Obledex.Diagram.Shared.UiButtonStatus ButtonStatus { get; set; }

            public bool CanExecute() => ButtonStatus?.Enabled == true;

            public void Execute()
            {
                if (CanExecute())
                    ButtonStatus.PerformClick?.Invoke();
            }
        }

        public EditCommand CopyCommand { get; } = new EditCommand();

        public EditCommand CutCommand { get; } = new EditCommand();

        public EditCommand DeleteCommand { get; } = new EditCommand();

        public EditCommand PasteCommand { get; } = new EditCommand();

        public bool CanCopy() => CopyCommand.CanExecute();

        public void Copy() => CopyCommand.Execute();

        public bool CanDelete() => DeleteCommand.CanExecute();

        public void Delete() => DeleteCommand.Execute();

        public bool CanCut() => CutCommand.CanExecute();

        public void Cut() => CutCommand.Execute();

        public bool CanPaste() => PasteCommand.CanExecute();

        public void Paste() => PasteCommand.Execute();
    }
}
