/*
 * Asks the user to confirm a change that resets I/O mapping items, using a DevExpress message box
 * with OK, Cancel and a "do not show again" checkbox. One shared instance is exposed through
 * Instance, and the suppression flag is static. Once the user ticks the checkbox, later calls in
 * the process return OK without showing the box. The Closed handler copies the checkbox state into
 * the flag through the ViewModel, and the Load handler sets the box's visibility from it. The
 * generic overload also runs a supplied function after OK.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DIAStudio.UIFramework;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
#pragma warning disable 1591
    public class IoMappingResetMessageBox : IIoMappingResetMessageBox
    {
        /// <summary>
        /// Shared by the whole process; only the ViewModel setter changes it.
        /// </summary>
        private static bool DoNotShowAgain = false;
        private static bool Showing = false; 
        /// <summary>
        /// The constructor is private, so this field is how callers reach the box.
        /// </summary>
        public static IoMappingResetMessageBox Instance = new IoMappingResetMessageBox();

        private IoMappingResetMessageBox()
        {
            Vm = new ViewModel();
        }

        private ViewModel Vm
        {
            get;
            set;
        }

        public DialogResult AskYesOrNo()
        {
            // With suppression on, no box appears and OK is returned straight away.
            if (DoNotShowAgain)
                return DialogResult.OK;

            var args = new XtraMessageBoxArgs() { };
            // Caption and text come from language resources, unlike the fixed strings in the
            // generic overload.
            args.Caption = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_IO_MAPPING_TABLE");
            args.Text = Message.ECAT_PDO_REMOVE_WARNING;
            args.Buttons = new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
            // Index 0 is OK in the button array, so OK is the default button.
            args.DefaultButtonIndex = 0;
            args.DoNotShowAgainCheckBoxText = UIFrameworkManager.LanguageManager.GetString("BOP_DO_NOT_SHOW_AGAIN"); ;
            args.DoNotShowAgainCheckBoxVisible = true;

            // Both handlers are attached before Show, so the checkbox state flows back into
            // DoNotShowAgain when the box closes.
            args.Load += IoMappingItemsModifiedMessageBoxArgs_Load;
            args.Closed += IoMappingItemsModifiedMessageBoxArgs_Closed;
            return DevExpress.XtraEditors.XtraMessageBox.Show(args);
        }

        /// <summary>
        /// Runs method only after OK; any exception from it is swallowed and result keeps its
        /// default. When suppression is on, method runs at once without showing the dialog.
        /// </summary>
        public DialogResult AskYesOrNo<T>(Func<T> method, out T result)
        {
            result = default;

            if (DoNotShowAgain)
            {
                if (method != null)
                {
                    try
                    {
                        result = method.Invoke();
                    }
                    catch { };
                }
                return DialogResult.OK;
            }

            var args = new XtraMessageBoxArgs();
            args.Caption = "I/O 映射表變更";
            args.Text = "此動作會連動以下項目:" + Environment.NewLine + "(1) 刪除對應的 I / O 映射項目" + Environment.NewLine + "(2) 如有對應的 EtherCAT 變數也會一併刪除 ";
            args.Buttons = new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
            args.DefaultButtonIndex = 0;
            args.DoNotShowAgainCheckBoxVisible = true;

            args.Load += IoMappingItemsModifiedMessageBoxArgs_Load;
            args.Closed += IoMappingItemsModifiedMessageBoxArgs_Closed;
            var dialogResult = DevExpress.XtraEditors.XtraMessageBox.Show(args);
            // After Cancel or any other close, method is not run and that result is returned
            // unchanged.
            if (dialogResult == DialogResult.OK)
            {
                if (method != null)
                {
                    try
                    {
                        result = method.Invoke();
                    }
                    catch { };
                }
            }
            return dialogResult;
        }

        private void IoMappingItemsModifiedMessageBoxArgs_Closed(object sender, XtraMessageBoxClosedArgs e)
        {
            // Visible is false when the user ticked the checkbox, which turns suppression on; the
            // flag is written whichever button closed the box.
            Vm.DoNotShowAgain = !e.Visible;
        }

        private void IoMappingItemsModifiedMessageBoxArgs_Load(object sender, XtraMessageBoxLoadArgs e)
        {
            // Hides the box when suppression is on; in that case OK is set as the result Show
            // returns.
            e.Visible = !Vm.DoNotShowAgain;
            if (DoNotShowAgain)
                e.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Wraps the static flag so that setting it raises PropertyChanged; every instance reads
        /// and writes the same value.
        /// </summary>
        private class ViewModel : PropertyObservable
        {
            public bool DoNotShowAgain
            {
                get
                {
                    return IoMappingResetMessageBox.DoNotShowAgain;
                }
                set
                {
                    if (IoMappingResetMessageBox.DoNotShowAgain == value)
                        return;
                    IoMappingResetMessageBox.DoNotShowAgain = value;
                    OnPropertyChanged(nameof(DoNotShowAgain));
                }
            }
        }
    }

#pragma warning restore 1591
}
