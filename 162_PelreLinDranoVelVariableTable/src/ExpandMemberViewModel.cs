using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// The dialog that shows the members of a structured or array variable (its child items) with
    /// their comments. The table that opens it stores the comments when it is confirmed.
    /// </summary>
    public class ExpandMemberViewModel : ViewModelBase
    {
        private ICommand confirmCommand;
        private ICommand cancelCommand;

        public ExpandMemberViewModel(VariableModel variableModel, VarSubCmtManager varSubCmtManager)
        {
            VariableModel = variableModel;
            VarSubCmtManager = varSubCmtManager;
        }

        public VariableModel VariableModel { get; }

        public VarSubCmtManager VarSubCmtManager { get; }

        /// <summary>The members shown: the variable's child items.</summary>
        public ObservableCollection<VariableModel> Members => VariableModel?.ChildItems;

        /// <summary>Whether the address column is shown.</summary>
        public bool CanExpMemColShowAddress { get; set; }

        /// <summary>Whether the member comments may be edited.</summary>
        public bool CanExpMemColEditComment { get; set; }

        public event Action Confirmed;

        public event EventHandler Cancel;

        /// <summary>Escape cancels the dialog and Return confirms it.</summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Cancel?.Invoke(this, EventArgs.Empty);
            }
            else if (e.Key == Key.Return)
            {
                Confirmed?.Invoke();
            }
        }

        public ICommand ConfirmCommand
        {
            get { return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(() => Confirmed?.Invoke())); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty))); }
        }
    }
}
