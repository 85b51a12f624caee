using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Model of the dialog shown when an imported item's name is taken: rename the incoming item,
    /// replace the existing one, or skip it; the choice may apply to the items that follow.
    /// </summary>
    public abstract class WarningDuplicatedNameViewModel : ViewModelBase
    {
        private ICommand confirmCommand;

        private ICommand cancelCommand;

        private ICommand skipCommand;

        /// <summary>
        /// Raised on OK with the choice and whether it applies to the following items.
        /// </summary>
        public event Action<WarningDuplicatedNameEnum, bool> ApplyToFollowingTargets;

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public event EventHandler Skip;

        public string TargetText
        {
            get { return GetProperty(() => TargetText); }
            set { SetProperty(() => TargetText, value); }
        }

        public WarningDuplicatedNameEnum SelectedOption
        {
            get { return GetProperty(() => SelectedOption); }
            set { SetProperty(() => SelectedOption, value); }
        }

        public bool IsApplyToFollowing
        {
            get { return GetProperty(() => IsApplyToFollowing); }
            set { SetProperty(() => IsApplyToFollowing, value); }
        }

        public ICommand ConfirmCommand
        {
            get { return confirmCommand = confirmCommand ?? DelegateCommandFactory.Create(OnConfirm); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand = cancelCommand ?? DelegateCommandFactory.Create(OnCancel); }
        }

        public ICommand SkipCommand
        {
            get { return skipCommand = skipCommand ?? DelegateCommandFactory.Create(OnSkip); }
        }

        public void OnConfirm()
        {
            ApplyToFollowingTargets?.Invoke(SelectedOption, IsApplyToFollowing);
            if (SelectedOption == WarningDuplicatedNameEnum.Rename)
            {
                Rename();
            }
            else if (SelectedOption == WarningDuplicatedNameEnum.Replace)
            {
                Replace();
            }
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        public void OnSkip()
        {
            ApplyToFollowingTargets?.Invoke(WarningDuplicatedNameEnum.None, IsApplyToFollowing);
            Skip?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The incoming item takes the first free name "name_n".
        /// </summary>
        protected abstract void Rename();

        /// <summary>
        /// The existing item gives way to the incoming one.
        /// </summary>
        protected abstract void Replace();

        protected static string FreeName(string name, Func<string, bool> isTaken)
        {
            int num = 1;
            while (isTaken(name + "_" + num))
            {
                num++;
            }
            return name + "_" + num;
        }
    }

    /// <summary>
    /// Imported global variables whose names are taken. The caller adds them after OK.
    /// </summary>
    public class WarningDuplicatedVariableNameViewModel : WarningDuplicatedNameViewModel
    {
        private readonly GlobalVarManager globalVarManager;

        private readonly List<Variable> duplicatedVarList;

        public WarningDuplicatedVariableNameViewModel(GlobalVarManager globalVarManager, List<Variable> duplicatedVarList)
        {
            this.globalVarManager = globalVarManager;
            this.duplicatedVarList = duplicatedVarList;
        }

        protected override void Rename()
        {
            foreach (var variable in duplicatedVarList)
            {
                variable.Name = FreeName(variable.Name, globalVarManager.CheckNameDuplicated);
            }
        }

        protected override void Replace()
        {
            foreach (var variable in duplicatedVarList)
            {
                if (globalVarManager.TryGetVariableByName(variable.Name, out Variable existing))
                {
                    var sheet = globalVarManager.GlobalVarWorkSheetList.FirstOrDefault(s => s.Name == existing.VarWorkSheetName);
                    sheet?.VariableWorkSheet.Remove(existing);
                }
            }
        }
    }

    /// <summary>
    /// An imported POU whose name is taken; OK puts it into the project under the choice.
    /// </summary>
    public class WarningDuplicatedPouNameViewModel : WarningDuplicatedNameViewModel
    {
        private readonly PouManager pouManager;

        private readonly POU pou;

        public WarningDuplicatedPouNameViewModel(PouManager pouManager, POU pou)
        {
            this.pouManager = pouManager;
            this.pou = pou;
        }

        protected override void Rename()
        {
            pou.Name = FreeName(pou.Name, pouManager.IsPouExist);
            pouManager.AddPou(pou);
        }

        protected override void Replace()
        {
            if (pouManager.TryGetPouByName(pou.Name, out POU current))
            {
                pouManager.RemovePou(current);
                pouManager.AddPou(pou);
            }
        }
    }

    /// <summary>
    /// An imported DUT whose name is taken; OK puts a copy into the project under the choice.
    /// </summary>
    public class WarningDuplicatedDutNameViewModel : WarningDuplicatedNameViewModel
    {
        private readonly DutManager dutManager;

        private readonly DataType dut;

        public WarningDuplicatedDutNameViewModel(DutManager dutManager, DataType dut)
        {
            this.dutManager = dutManager;
            this.dut = dut;
        }

        protected override void Rename()
        {
            dut.Name = FreeName(dut.Name, dutManager.IsDutExist);
            new DutNameRewriter().ReplaceDutNameInCode(dut);
            dutManager.AddDataType(dut.DeepCopy());
        }

        protected override void Replace()
        {
            if (dutManager.TryGetDut(dut.Name, out DataType current))
            {
                dutManager.RemoveDataType(current);
                new DutNameRewriter().ReplaceDutNameInCode(dut);
                dutManager.AddDataType(dut.DeepCopy());
            }
        }
    }
}
