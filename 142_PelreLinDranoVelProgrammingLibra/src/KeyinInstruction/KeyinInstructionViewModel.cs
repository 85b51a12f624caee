/*
 * Holds the state behind the instruction input view: the typed instruction value and the commands
 * that confirm, cancel or open an instruction wizard. Confirm and cancel end in the Confirmed and
 * Canceled events. Opening the wizard is refused with a warning while the device is online.
 * Otherwise a wizard is built on demand for the POU's language; its Confirmed result is forwarded
 * through this class, and its Canceled event unbinds these handlers. The wizard field is cleared
 * after ShowWindow returns, so each opening builds a new wizard.
 */
using System;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.LibraryUI.KeyinInstruction
{
    /// <summary>輸入指令ViewModel</summary>
    public class KeyinInstructionViewModel : NotifyPropertyChangedModel, IDisposable
    {
        /// <summary>POU</summary>
        private POU pou;

        /// <summary>指令提示資料物件</summary>
        private IntelliSenseFunction intelliSenseFunction;

        /// <summary>指令嚮導管理器</summary>
        private InstructionWizardManager instructionWizardManager;

        /// <summary>指令嚮導</summary>
        private InstructionWizard.InstructionWizardView instructionWizard;

        /// <summary>開啟指令嚮導</summary>
        private ICommand showInstructionWizardCommand;

        /// <summary>按鍵切換指令嚮導命令</summary>
        public ICommand ShowInstructionWizardCommand
        {
            // Each command is created on first read and reused after that.
            get { return this.showInstructionWizardCommand ?? (this.showInstructionWizardCommand = DelegateCommandFactory.Create(this.OnShowInstructionWizard, true)); }
        }

        /// <summary>OnShowInstructionWizard</summary>
        private void OnShowInstructionWizard()
        {
            // A missing DeviceInfoObject counts as offline, so the wizard is allowed.
            if (this.instructionWizardManager.DeviceInfoObject?.IsOnline ?? false)
            {
                var languageManager = UIFramework.UIFrameworkManager.LanguageManager;
                UIFramework.Modules.MessageBox.MessageBoxService.Show(languageManager.GetString("PRG_W_Online_Cannot_Invoke_InstructionWizard"), languageManager.GetString("BOP_Warning"), null,
                                                                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            this.SetInstructionWizard();
            // The wizard starts from the text currently held in InstructionValue.
            this.InstructionWizard.ShowWindow(this.InstructionValue);
            // Clearing the field makes the next call to SetInstructionWizard build a fresh wizard.
            this.instructionWizard = null;
        }

        /// <summary>取消</summary>
        private ICommand cancelCommand;

        /// <summary>取消命令</summary>
        public ICommand CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true)); }
        }

        /// <summary>OnCancel Wizrard</summary>
        public void OnCancel()
        {
            // Raises Canceled with no other effect; the stored value is kept.
            this.Canceled?.Invoke();
        }

        /// <summary>確認</summary>
        private ICommand confirmCommand;

        /// <summary>確認命令</summary>
        public ICommand ConfirmCommand
        {
            get { return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, true)); }
        }

        /// <summary>OnConfirm</summary>
        /// <param name="instructionValue">指令值</param>
        public void OnConfirm(string instructionValue)
        {
            // An empty argument keeps the current value: OnConfirm("") with InstructionValue "ABC"
            // confirms "ABC", while OnConfirm("XYZ") first stores "XYZ" and then confirms it. Null
            // is not equal to the empty string here, so null is stored and then stops at the check
            // below.
            if (instructionValue != string.Empty)
            {
                this.InstructionValue = instructionValue;
            }

            // Nothing is raised when no instruction has been entered.
            if (string.IsNullOrEmpty(this.InstructionValue))
            {
                return;
            }

            this.Confirmed?.Invoke(this.InstructionValue);
        }

        /// <summary>已執行取消事件</summary>
        public event Action Canceled;

        /// <summary>已執行新增事件</summary>
        public event Action<string> Confirmed;

        /// <summary>指令值</summary>
        public string InstructionValue
        {
            get { return this.GetProperty(() => this.InstructionValue); }
            set { this.SetProperty(() => this.InstructionValue, value); }
        }

        /// <summary>指令嚮導按鈕可視性</summary>
        public Visibility InstructionWizardOperationVisible
        {
            get { return this.GetProperty(() => this.InstructionWizardOperationVisible); }
            set { this.SetProperty(() => this.InstructionWizardOperationVisible, value); }
        }

        /// <summary>取得指令嚮導</summary>
        public InstructionWizardView InstructionWizard
        {
            get
            {
                return this.instructionWizard;
            }
        }

        /// <summary>設定指令嚮導</summary>
        private void SetInstructionWizard()
        {
            // A wizard is built only when none exists and the manager, the POU and the
            // IntelliSense data are all present; otherwise the field is left as it was.
            if (this.instructionWizard == null && this.instructionWizardManager != null && this.pou != null && this.intelliSenseFunction != null)
            {
                this.instructionWizard = new InstructionWizardView(this.instructionWizardManager, this.pou.CodeLanguage);
                // The pin-information search depends on the language: FBD and LD share the graphic
                // search logic, ST uses the structured-text one, and any other language gets none.
                if (this.pou.CodeLanguage == Utility.Language.ProgrammingLanguage.FBD ||
                    this.pou.CodeLanguage == Utility.Language.ProgrammingLanguage.LD)
                {
                    SearchLogicBase intelliSenseSearchLogic = new IspGraphicLanguageSearchLogic(this.intelliSenseFunction, this.pou.GlobalId);
                    this.instructionWizard.SetPinInfoSearchLogic(intelliSenseSearchLogic);
                }
                else if (this.pou.CodeLanguage == Utility.Language.ProgrammingLanguage.ST)
                {
                    SearchLogicBase intelliSenseSearchLogic = new StructTextSearchLogic(this.intelliSenseFunction, this.pou.GlobalId);
                    this.instructionWizard.SetPinInfoSearchLogic(intelliSenseSearchLogic);
                }

                // The function block instance search is set for every language.
                SearchLogicBase fbSearchLogic = new FunctionBlockInstanceSearchLogic(this.intelliSenseFunction, this.pou.GlobalId);
                this.instructionWizard.SetFbInstanceSearchLogic(fbSearchLogic);
                this.instructionWizard.POU = this.pou;
                this.BindingInstructionWizardEvents();
            }
        }

        /// <summary>Constructor </summary>
        public KeyinInstructionViewModel(POU pou, IntelliSenseFunction intelliSenseFunction, InstructionWizardManager instructionWizardManager)
        {
            this.pou = pou;
            this.intelliSenseFunction = intelliSenseFunction;
            this.instructionWizardManager = instructionWizardManager;
        }

        /// <summary>OnInstructionWizardConfirmed</summary>
        /// <param name="value">指令值</param>
        private void OnInstructionWizardConfirmed(string value)
        {
            // Stores the wizard's result before forwarding it, so InstructionValue matches what
            // was confirmed.
            this.InstructionValue = value;
            this.Confirmed?.Invoke(value);
        }

        /// <summary>BindingInstructionWizardEvents</summary>
        private void BindingInstructionWizardEvents()
        {
            if (this.instructionWizard != null)
            {
                this.instructionWizard.Confirmed += this.OnInstructionWizardConfirmed;
                // Cancelling the wizard calls Dispose, which removes both handlers added here.
                this.instructionWizard.Canceled += this.Dispose;
            }
        }

        /// <summary>UnBindingInstructionWizardEvents</summary>
        private void UnBindingInstructionWizardEvents()
        {
            if (this.instructionWizard != null)
            {
                this.instructionWizard.Confirmed -= this.OnInstructionWizardConfirmed;
                this.instructionWizard.Canceled -= this.Dispose;
            }
        }

        /// <summary>Dispose</summary>
        public void Dispose()
        {
            // Only the wizard event handlers are released; the view model holds no other
            // subscription to undo.
            this.UnBindingInstructionWizardEvents();
        }

        /// <summary>OnConfirm</summary>
        private void OnConfirm()
        {
            // Used by ConfirmCommand. Passing an empty string confirms whatever InstructionValue
            // already holds.
            this.OnConfirm(string.Empty);
        }
    }
}
