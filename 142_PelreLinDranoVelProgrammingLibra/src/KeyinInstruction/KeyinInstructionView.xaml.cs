/*
 * Hosts the instruction editor and makes the view model, built from the given POU, IntelliSense
 * data and wizard manager, its data context. Enter and Escape pressed in the editor go to the view
 * model's confirm and cancel methods. Arrow and page keys are marked handled by the editor first,
 * so they skip the handler here. Dispose detaches these handlers and then disposes both the editor
 * and the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.LibraryUI.KeyinInstruction
{
    /// <summary>
    /// KeyinInstructionView.xaml 的互動邏輯
    /// </summary>
    public partial class KeyinInstructionView : UserControl, IDisposable
    {
        /// <summary>VM</summary>
        private KeyinInstructionViewModel vm;

        /// <summary>ViewModel</summary>
        public KeyinInstructionViewModel ViewModel
        {
            get
            {
                return this.vm;
            }
        }

        /// <summary>Constructor </summary>
        public KeyinInstructionView(POU pou, IntelliSenseFunction intelliSenseFunction, InstructionWizardManager instructionWizardManager)
        {
            this.InitializeComponent();

            this.vm = new KeyinInstructionViewModel(pou, intelliSenseFunction, instructionWizardManager);
            this.DataContext = this.vm;

            this.InsEditor.PreviewKeyDown += this.InsEditor_PreviewKeyDownHandler;
            this.InsEditor.GotFocus += this.InsEditor_GotFocus;
        }

        /// <summary>初始化事件</summary>
        /// <param name="e">EventArgs</param>
        protected override void OnInitialized(System.EventArgs e)
        {
            // 將焦點放到編輯器
            base.OnInitialized(e);

            // Focus is set once initialization is done, so typing starts in the editor right away.
            this.InsEditor.Focus();
        }

        /// <summary>Dispose</summary>
        public void Dispose()
        {
            // The handlers are removed before the editor and view model are disposed, so no key or
            // focus event reaches a disposed view model.
            this.InsEditor.PreviewKeyDown -= this.InsEditor_PreviewKeyDownHandler;
            this.InsEditor.GotFocus -= this.InsEditor_GotFocus;

            this.InsEditor.Dispose();
            this.vm.Dispose();
        }

        /// <summary>InsEditor_PreviewKeyDownHandler</summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void InsEditor_PreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter share one enum value. The current editor text is passed so
            // that a non-empty text replaces the stored instruction value before confirming.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                (this.DataContext as KeyinInstructionViewModel).OnConfirm(this.InsEditor.Text);
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Escape)
            {
                (this.DataContext as KeyinInstructionViewModel).OnCancel();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 如果使用者鍵入ESC/Enter關閉指令編輯視窗後, 在短時間內又打開指令編輯視窗時會把焦點放InstructionWizard的Button
        /// 會導致使用者接續輸入的Key會觸發InstructionWizard的Button, 
        /// 此時做一個限制性的規範就是: 若指令編輯器有字串時, 進入指令編輯視窗會自動游標會放到最後一個字並不反白
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e</param>
        private void InsEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.InsEditor.IsVisible)
            {
                // Places the caret after the last character with nothing selected; for text of 5
                // characters this is Select(5, 0).
                this.InsEditor.Select(this.InsEditor.Text.Length, 0);
            }
        }
    }
}
