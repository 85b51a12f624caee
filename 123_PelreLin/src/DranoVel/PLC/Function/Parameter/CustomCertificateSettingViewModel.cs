/*
 * Lets the user pick a certificate or key file for one PLC parameter, export the file contents the
 * parameter already stores, or reset the parameter to its default, and reports the outcome through
 * Confirmed or Canceled. The constructor binds to the parameter at the given index and builds the
 * four commands. Import only records the chosen path and name, and nothing is written to the
 * parameter until OK. On OK, import mode reads the file into the parameter's byte array and its
 * name into the buffer text, while reset mode restores the default.
 */
using System;
using System.Windows.Input;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Forms;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    internal class CustomCertificateSettingViewModel : ViewModelBase, IShowSettingViewModel
    {
        /// <summary>
        /// The parameter this dialog edits; its BufferValueText holds the file name and, when it is
        /// a PlcParameter, FileContentByteArray holds the file bytes.
        /// </summary>
        private readonly IParameterItem _certificateParam;

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        /// <summary>
        /// Limit checked when a file is chosen: 10 × 1024 × 1024 = 10485760 bytes.
        /// </summary>
        private readonly long UPLOAD_FILE_MAX_SIZE = 10L * 1024L * 1024L;  //10MB，此处不使用 1048576L， 方便客户理解,  bytes to mb(1024 * 1024)

        /// <summary>
        /// Full path from the last successful import; it stays null until then, which keeps OK
        /// disabled in import mode.
        /// </summary>
        private string _filePath;

        public CustomCertificateSettingViewModel(string id, int idx, PlcParameterGroup parameterGroup)
        {
            _certificateParam = parameterGroup.Parameters[idx];
            SelectedMode = true;
            FileName = _certificateParam.BufferValueText;
            // Computed once here and get-only, so Export availability reflects the state when the
            // dialog opened, not a file picked during it.
            IsCertificateImported = !string.IsNullOrWhiteSpace(_certificateParam.BufferValueText);

            ImportCommand = DelegateCommandFactory.Create(OnImport, CanImportExecute);
            ExportCommand = DelegateCommandFactory.Create(OnExport, CanExportExecute);
            OKCommand = DelegateCommandFactory.Create(OnOK, CanOkExecute);
            CancelCommand = DelegateCommandFactory.Create(OnCancel);
        }

        public bool SelectedMode
        {
            get { return GetProperty(() => this.SelectedMode); }
            set { SetProperty(() => this.SelectedMode, value); }
        }

        public string FileName
        {
            get { return GetProperty(() => this.FileName); }
            set { SetProperty(() => this.FileName, value); }
        }

        public bool IsCertificateImported { get; }

        #region Command

        public ICommand ImportCommand { get; }
        public ICommand ExportCommand { get; }
        public ICommand OKCommand { get; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Method
        public void Dispose()
        {
            // Clears all subscribers so no later raise reaches the handlers of the previous owner.
            this.Confirmed = null;
            this.Canceled = null;
        }

        private bool CanImportExecute()
        {
            return SelectedMode;
        }

        private void OnImport()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Privacy Enhanced Mail file (*.pem;*.crt;*.cer;*.cert;*.key)|*.pem;*.crt;*.cer;*.cert;*.key";
            // FileOk runs before the dialog closes; setting e.Cancel keeps it open so the user can
            // pick another file instead of returning OK.
            openFileDialog.FileOk += (s, e) =>
            {
                // Compares the file name with its extension, not the full path, against the
                // parameter's Size, since only the name is stored in BufferValueText.
                if(Path.GetFileName(openFileDialog.FileName).Length > _certificateParam.Size)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_1_PROJECT_DIRECTORY_ROOT_PATH_IS_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                    string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    e.Cancel = true;
                    // Returning here skips the size check once the name has been rejected.
                    return;
                }
                FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                // Example: a 15728640-byte file exceeds 10485760, and the message shows "15 MB"
                // against "10 MB".
                if (fileInfo.Length > UPLOAD_FILE_MAX_SIZE)
                {
                    MessageBoxService.Show(string.Format(UIFrameworkManager.LanguageManager.GetString("BOP_USER_FEEDBACK_ATTACH_GREATER_LIMIT"), LongToAbbreviationString(fileInfo.Length), LongToAbbreviationString(UPLOAD_FILE_MAX_SIZE)),
                         UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    e.Cancel = true;
                }
            };
            // Only an OK result stores the path, so cancelling the dialog keeps the previous
            // selection.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                _filePath = openFileDialog.FileName;
                FileName = Path.GetFileName(openFileDialog.FileName);
            }
        }

        private bool CanExportExecute()
        {
            return IsCertificateImported;
        }

        private void OnExport()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Example: buffer text "ca.pem" proposes "ca.pem" as the name and "File|*.pem" as the
            // filter.
            saveFileDialog.FileName = Path.GetFileName(_certificateParam.BufferValueText);
            saveFileDialog.Filter = "File|*" + Path.GetExtension(_certificateParam.BufferValueText);
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Only a PlcParameter carries file bytes; other parameter types get an error
                // message instead.
                var item = _certificateParam as PlcParameter;
                if (item != null)
                {
                    try
                    {
                        // IO and access failures surface as a message instead of propagating out
                        // of the command.
                        File.WriteAllBytes(saveFileDialog.FileName, item.FileContentByteArray);
                    }
                    catch (SystemException e)
                    {
                        MessageBoxService.Show(e.Message, UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                            string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }

                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_FILE_CAN_NOT_BE_EXPORTED"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                        string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        private bool CanOkExecute()
        {
            // Reset mode allows OK at any time; import mode allows it only after a file has been
            // chosen in this dialog.
            return !SelectedMode || !string.IsNullOrWhiteSpace(_filePath);
        }

        private void OnOK()
        {
            if (SelectedMode)
            {
                // The file may have been moved or deleted after it was selected, so it is checked
                // again before reading.
                if (!File.Exists(_filePath))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_FILE_NOT_EXIT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                         string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return;
                }

                var item = _certificateParam as PlcParameter;
                if (item != null)
                {
                    // The bytes are read before the buffer text changes, so a read failure leaves
                    // the parameter as it was.
                    var bytes = File.ReadAllBytes(_filePath);
                    // Only the name is stored; the path is not kept on the parameter.
                    _certificateParam.BufferValueText = FileName;
                    item.FileContentByteArray = bytes;
                }
            }
            else
            {
                // Reset mode restores the default text and drops any stored bytes.
                _certificateParam.BufferValueText = _certificateParam.DefaultValueText;
                var item = _certificateParam as PlcParameter;
                if (item != null)
                {
                    item.FileContentByteArray = null;
                }
            }

            // Copying the handler to a local before the null check keeps a concurrent unsubscribe
            // from causing a null call.
            var confirmed = Confirmed;
            confirmed?.Invoke(this, EventArgs.Empty);
        }

        private void OnCancel()
        {
            EventHandler canceled = Canceled;
            canceled?.Invoke(this, EventArgs.Empty);
        }

        private string LongToAbbreviationString(in long value, int decimalPlaces = 0)  //bytes转化为易读的样子
        {
            string[] sizes = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            // The index is the whole number of 1024 steps, and Max turns the negative or infinite
            // logarithm of values below 1 into 0, so 0 gives "0 Bytes". Example: 1536 bytes gives
            // a log of about 1.06, so index 1 and 1536 / 1024 = 1.5, which rounds to "2 KB".
            int index = (int)Math.Max(0, Math.Log(value, 1024));
            double result = Math.Round(value / Math.Pow(1024, index), decimalPlaces);
            return string.Format("{0} {1}", result, sizes[index]);
        }

        #endregion
    }
}
