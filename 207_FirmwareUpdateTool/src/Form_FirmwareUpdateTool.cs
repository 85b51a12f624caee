/*
 * Builds the dialog that reads a module's system data through a FirmwareUpdateModel, shows it,
 * lets the user pick a firmware file, and writes that file to the module. Loading the form fetches
 * module data and checks that the project CPU serial number matches the module's; any failure
 * closes the form. Choosing a file asks the model to load it, and the start button is enabled only
 * when the model reports the file as compatible. Starting the update confirms with the user, runs
 * the model's async download behind a cancellable progress dialog, and then may call the model's
 * CleanUp. Every handler shares one progress form and uses the _inProgress flag to ignore clicks
 * while another operation is running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using SolsaVel.Define;

using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;

using Auxiliary;

namespace FirmwareUpdateTool
{
    public class Form_FirmwareUpdateTool : XtraForm
    {
        /// <summary>
        /// The form holds no module or file data of its own; it calls the model and then reads the
        /// model's properties to fill the labels.
        /// </summary>
        private readonly FirmwareUpdateModel _updateModel;
        /// <summary>
        /// One progress form instance is reused by the load, refresh and update operations. It is
        /// shown with ShowDialogAsync and closed again after each operation.
        /// </summary>
        private readonly Form_Progress       _progressForm;
        /// <summary>
        /// This is the reentry guard. Each handler sets it at entry and clears it on each of its
        /// exits, so a click that arrives while an earlier handler is waiting on a dialog or an
        /// await returns at once.
        /// </summary>
        private volatile bool                _inProgress;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton buttonBrowseFirmwareFilePath;
        private DevExpress.XtraEditors.SimpleButton buttonStartFirmwareUpdate;
        private DevExpress.XtraEditors.GroupControl groupControlModuleInfo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelModuleFirmwareVersion;
        private DevExpress.XtraEditors.LabelControl labelModuleLabel;
        private DevExpress.XtraEditors.LabelControl labelRackNo;
        private DevExpress.XtraEditors.LabelControl labelSlotNo;
        private DevExpress.XtraEditors.LabelControl labelModuleModel;
        private DevExpress.XtraEditors.GroupControl groupControlFirmwareDownload;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl labelControl16;
        private DevExpress.XtraEditors.LabelControl labelControl17;
        private DevExpress.XtraEditors.LabelControl labelControl22;
        private DevExpress.XtraEditors.LabelControl labelFileFirmwareVersion;
        private DevExpress.XtraEditors.LabelControl labelFirmwareFileCompatibility;
        private DevExpress.XtraEditors.LabelControl labelFirmwareFilePath;
        private System.Windows.Forms.OpenFileDialog openFileDialogFirmwareFile;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private DevExpress.XtraEditors.LabelControl labelAppVersion;
        private DevExpress.XtraEditors.SimpleButton buttonRefreshModuleInfo;

        /// <summary>
        /// The model is created by the caller and passed in, and the title becomes the window
        /// caption. No module access happens here; that starts in the Load handler.
        /// </summary>
        public Form_FirmwareUpdateTool(string title, FirmwareUpdateModel updateModel)
        {
            this.InitializeComponent();

            this._updateModel = updateModel;

            this.Text = title;

            this._progressForm   = new Form_Progress();

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            this.labelAppVersion.Text = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("AppName")
                                      + " "
                                      + string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }

        /// <summary>
        /// The Load handler has three stages, and each must succeed before the next: fetch the
        /// module system data, compare serial numbers, then read the label. A failure at any stage
        /// closes the progress form, shows an error and closes this form.
        /// </summary>
        private async void MainForm_Load(object sender, EventArgs e)
        {
            this._inProgress = true;
            // show progress form
            this._progressForm.IsIntermediate = true;
            this._progressForm.Message        = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("ProgressGetInformation");
            // This call is not awaited, so the progress form is visible while the await below
            // runs. The await resumes on the UI thread, so the form can be closed directly
            // afterwards.
            this._progressForm.ShowDialogAsync();

            // get module info
            var ok = await _updateModel.GetModuleSystemDataAsync();
            // The flag is cleared before the message box so that it is left false on this exit
            // path.
            if(!ok)
            {
                // close progress form
                this._progressForm.Close();
                this._inProgress = false;

                // show message
                ShowMessageBox(string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageOperationFailed"), _updateModel.LastErrorMesssage),
                               FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Error"),
                               MessageBoxButtons.OK, MessageBoxIcon.Error);

                // quit
                this.Close();
                return;
            }

            // chekc if project cpu is same with plc cpu(check serial no)
            if(_updateModel.ProjectCpuSerialNo != _updateModel.ModuleCpuSerialNo)
            {
                // close progress form
                this._progressForm.Close();
                this._inProgress = false;

                // show message
                ShowMessageBox(FirmwareUpdateTool.Properties.Resources.CpuModelMismatch,
                               FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Error"),
                               MessageBoxButtons.OK, MessageBoxIcon.Error);

                // quit
                this.Close();
                return;
            }

            // get label
            ok = await _updateModel.GetLabelAsync();

            // close progress form
            this._progressForm.Close();
            // The progress form is closed and the flag cleared before the label result is tested,
            // so both branches below leave the form in its idle state.
            this._inProgress = false;

            if(!ok)
            {
                // show message
                ShowMessageBox(string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageOperationFailed"), _updateModel.LastErrorMesssage),
                               FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Error"),
                               MessageBoxButtons.OK, MessageBoxIcon.Error);

                // quit
                this.Close();
                return;
            }

            // The module section is filled only after all three load stages succeed.
            ShowModuleInfo();

            // At the end of a successful load, the file section starts blank and the start button
            // is disabled until a compatible file is chosen.
            ResetLoadFirmwareSection();
        }

        private void ShowModuleInfo()
        {
            this.labelModuleModel.Text           = _updateModel.ModuleModelName;
            // The model's version string gets a "V" prefix. For example, a value of 2.05 is shown
            // as V2.05.
            this.labelModuleFirmwareVersion.Text = "V" + _updateModel.ModuleFirmwareVersion;
            this.labelModuleLabel.Text           = _updateModel.Label;
            this.labelRackNo.Text                = _updateModel.Rack.ToString();
            // Slot is nullable; when it has no value, the label shows "-" instead of a number.
            this.labelSlotNo.Text                = _updateModel.Slot.HasValue ? _updateModel.Slot.Value.ToString()
                                                                              : "-";
        }

        /// <summary>
        /// This clears all three file labels and disables the start button. It is the state shown
        /// before any file has been loaded.
        /// </summary>
        private void ResetLoadFirmwareSection()
        {
            this.labelFirmwareFilePath.Text       = string.Empty;
            this.labelFirmwareFileCompatibility.Text = string.Empty;
            this.labelFileFirmwareVersion.Text    = string.Empty;
            this.buttonStartFirmwareUpdate.Enabled = false;
        }
        
        /// <summary>
        /// Clicking the file path label is also wired to this handler. Outside the
        /// IsSupportedAhModels branch, the handler only sets and clears the flag.
        /// </summary>
        private void buttonBrowseFirmwareFilePath_Click(object sender, EventArgs e)
        {
            if(this._inProgress) return;
            this._inProgress = true;
            
            // AH-Series
            if(_updateModel.IsSupportedAhModels)
            {
                // The filter shows files ending in .bin or .BIN.
                this.openFileDialogFirmwareFile.Filter = "*.bin|*.bin;*.BIN";
                // If the dialog is cancelled, the handler returns early and the previously loaded
                // file's display is left as it was.
                if (this.openFileDialogFirmwareFile.ShowDialog() != DialogResult.OK)
                {
                    this._inProgress = false;
                    return;
                }

                // The display is cleared before loading, so a failed load leaves the section blank
                // with the start button disabled, not showing the old file's data.
                this.labelFirmwareFilePath.Text          = string.Empty;
                this.labelFileFirmwareVersion.Text       = string.Empty;
                this.labelFirmwareFileCompatibility.Text = string.Empty;
                this.buttonStartFirmwareUpdate.Enabled = false;

                var filePath = this.openFileDialogFirmwareFile.FileName;
                // When LoadUpdateFile returns false, the model's LastErrorMesssage is formatted
                // into the error text. On success, the model's file properties are read.
                if(!_updateModel.LoadUpdateFile(filePath))
                {
                    // show message
                    ShowMessageBox(string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("CannotOpenFileDetailed"), _updateModel.LastErrorMesssage),
                                   FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Error"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    OnAhSeriesFirmwareFileLoaded();
                }
            }
            
            this._inProgress = false;
        }
        
        /// <summary>
        /// RunAhSeriesUpdateFlow is async void, so it returns to this handler at its first await,
        /// which is the download. The flag is therefore cleared while the download runs; the flow's
        /// own disabling of the three buttons covers that period.
        /// </summary>
        private void buttonStartFirmwareUpdate_Click(object sender, EventArgs e)
        {
            if(this._inProgress) return;
            this._inProgress = true;

            // AH-Series
            if(_updateModel.IsSupportedAhModels)
            {
                this.RunAhSeriesUpdateFlow();
            }

            this._inProgress = false;
        }

        /// <summary>
        /// Refresh repeats only the first load stage. It does not repeat the serial-number check or
        /// the label read, so the label shown keeps its earlier value.
        /// </summary>
        private async void buttonRefreshModuleInfo_Click(object sender, EventArgs e)
        {
            if(this._inProgress) return;
            this._inProgress = true;

            // The refresh button is disabled for the duration of the call and is re-enabled on
            // both the success and the failure path.
            this.buttonRefreshModuleInfo.Enabled = false;
            
            // show progress form
            this._progressForm.IsIntermediate = true;
            this._progressForm.Message        = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("ProgressGetInformation");
            this._progressForm.ShowDialogAsync();

            // get module info
            var ok = await _updateModel.GetModuleSystemDataAsync();

            // close progress form
            this._progressForm.Close();

            // A failed refresh closes the whole form, just as a failed load does.
            if(!ok)
            {
                // show message
                ShowMessageBox(string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageOperationFailed"), _updateModel.LastErrorMesssage),
                               FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Error"),
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                // quit
                this.Close();                
            }
            else ShowModuleInfo();

            this.buttonRefreshModuleInfo.Enabled = true;

            this._inProgress = false;
        }

        /// <summary>
        /// This enables all three buttons, including start, without re-checking compatibility. It
        /// is called only at the end of the update flow.
        /// </summary>
        private void EnableInteractiveControls()
        {
            this.buttonBrowseFirmwareFilePath.Enabled = true;
            this.buttonStartFirmwareUpdate.Enabled    = true;
            this.buttonRefreshModuleInfo.Enabled      = true;
        }

        /// <summary>
        /// The compatibility flag from the model is the only gate for the start button:
        /// incompatible files show the Incompatible text and return with the button disabled.
        /// </summary>
        private void OnAhSeriesFirmwareFileLoaded()
        {
            this.labelFirmwareFilePath.Text    = _updateModel.FilePath;
            this.labelFileFirmwareVersion.Text = "V" + _updateModel.FileFirmwareVersionString;
            
            // compatibility check
            if(!_updateModel.IsFileCompatibleWithModule)
            {
                this.labelFirmwareFileCompatibility.Text = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Incompatible");
                this.buttonStartFirmwareUpdate.Enabled     = false;
                return;
            }
            else
            {
                this.labelFirmwareFileCompatibility.Text = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Compatible");
            }

            this.buttonStartFirmwareUpdate.Enabled = true;
        }

        /// <summary>
        /// The update sequence is: confirm, lock the buttons, download with progress, unlock the
        /// cancel path, report the result, then on success offer reboot or run mode. Every path
        /// after the confirmation re-enables the buttons and closes the progress form at the end.
        /// </summary>
        private async void RunAhSeriesUpdateFlow()
        {
            // confirm
            var confirmResult = ShowMessageBox(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageConfirmUpdate"), 
                                               FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("Confirmation"),
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Any answer other than Yes returns before any control or progress state has been
            // changed.
            if(confirmResult != DialogResult.Yes) return;


            this.buttonBrowseFirmwareFilePath.Enabled = false;
            this.buttonStartFirmwareUpdate.Enabled = false;
            this.buttonRefreshModuleInfo.Enabled = false;
            
            this._progressForm.Message        = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("ProgressPreparing");
            this._progressForm.IsIntermediate = false;
            // Unlike the load and refresh operations, the update uses a percentage bar and offers
            // a cancel button.
            this._progressForm.ShowCancel     = true;
            this._progressForm.CancelEnabled  = true;
            this._progressForm.Percentage     = 0;

            #region Cancel Handler
            // Pressing cancel forwards to the model's CancelDownload. The download then ends with
            // whatever result the model reports, which is handled in the switch below.
            this._progressForm.OnCancelPressed = () =>
            {
                _updateModel.CancelDownload();
                return false;
            };
            #endregion

            // Starting from -1 guarantees that the first report, even 0, reaches the bar. After
            // that, reports whose integer part is unchanged are skipped: for example, 12.1 after
            // 12.7 both truncate to 12, so no Invoke is made.
            int    lastProgress    = -1;
            string lastDescription = string.Empty;
            #region show progress and download
            this._progressForm.ShowDialogAsync();
            // Each form update goes through Invoke so that it runs on the UI thread, whatever
            // thread the model calls this callback from. Description and percentage are filtered
            // separately, so a change in one does not repaint the other.
            var result = await _updateModel.DownloadAsync((desc, progress) =>
            {
                // update progress description
                if(!(lastDescription.Equals(desc)))
                {
                    lastDescription = desc;
                    // Invoke blocks until the lambda has run, so the captured lastDescription it
                    // reads is the value just assigned.
                    Invoke( (MethodInvoker)(() => { this._progressForm.Message = lastDescription; }) );
                }
                // update progress bar
                if(lastProgress != (int)progress)
                {
                    lastProgress = (int)progress;
                    Invoke( (MethodInvoker)(() => { this._progressForm.Percentage = lastProgress; }) );
                }
            });

            // disable cancel button
            this._progressForm.CancelEnabled   = false;
            // After the download ends, the cancel button is disabled and the handler cleared, so a
            // late cancel press cannot reach the model.
            this._progressForm.OnCancelPressed = null;
            #endregion

            // The switch covers three known results: failure and cancellation only report to the
            // user, while OK may go on to a cleanup step.
            switch(result)
            {
                case FirmwareUpdateModel.DownloadResult.Failed:
                {
                    // show message
                    var msg = string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageUpdateFailed"), 
                                            _updateModel.LastErrorMesssage);
                    ShowMessageBox(msg, 
                                   FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogTitleOperationResult"), 
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                break;

                case FirmwareUpdateModel.DownloadResult.Cancelled:
                {
                    // show message
                    ShowMessageBox(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageUpdateCancelled"), 
                                   FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogTitleOperationResult"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                break;

                case FirmwareUpdateModel.DownloadResult.OK:
                {
                    // DoNothing stays in effect unless the user answers Yes to one of the two
                    // prompts below.
                    FirmwareUpdateModel.CleanUpOption cleanUp = FirmwareUpdateModel.CleanUpOption.DoNothing;
                    this._progressForm.Message    = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("ProgressDone");
                    this._progressForm.Percentage = 100;

                    // Cleanup
                    var rebootMsg = string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageReboot"),
                                                  _updateModel.ModuleModelName, _updateModel.FileFirmwareVersionString);
                    // The reboot prompt comes first; the run-mode prompt is offered only if reboot
                    // is declined. If both are declined, CleanUp is never called.
                    if(ShowMessageBox(rebootMsg,
                                      FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogTitleUpdateComplete"),
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        cleanUp = FirmwareUpdateModel.CleanUpOption.AhRestart;
                    }
                    else
                    {
                        rebootMsg = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageSetCpuToRunMode");
                        if(ShowMessageBox(rebootMsg, FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogTitleUpdateComplete"),
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                        {
                            cleanUp = FirmwareUpdateModel.CleanUpOption.AhSetToRun;
                        }
                    }

                    if(cleanUp != FirmwareUpdateModel.CleanUpOption.DoNothing)
                    {
                        // CleanUp is called synchronously on the UI thread, and its boolean result
                        // selects the success or the error message.
                        var ok  = _updateModel.CleanUp(cleanUp);

                        // show Result
                        var ret = FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogTitleOperationResult");
                        if(!ok)
                        {
                            ShowMessageBox(string.Format(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageOperationFailed"), 
                                                         _updateModel.LastErrorMesssage), 
                                           ret, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            ShowMessageBox(FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogMessageOperationSuccess"),
                                           ret , MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
                break;

                // This branch catches any other enum value and shows a warning instead of ignoring
                // it.
                default:
                {
                    ShowMessageBox("Unknown result", FirmwareUpdateTool.Properties.Resources.ResourceManager.GetString("DialogTitleOperationResult"),
                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                break;
            }

            // This runs after every branch, restoring the buttons before the progress form is
            // finally closed.
            this.EnableInteractiveControls();
            this._progressForm.Close();
        }

        /// <summary>
        /// Every message in the form goes through this method. It builds its own look-and-feel
        /// object with the default look and feel turned off and the XP theme turned on, and passes
        /// this form as owner.
        /// </summary>
        private DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var lookAndFeel = new UserLookAndFeel(null);
            lookAndFeel.UseDefaultLookAndFeel = false;
            lookAndFeel.UseWindowsXPTheme = true;

            // The using block limits the CenterWinDialog instance to this one Show call and
            // disposes it as soon as the box returns.
            using(new CenterWinDialog(this))
            {
                return XtraMessageBox.Show(lookAndFeel, this, text, caption, buttons, icon);
            }
        }

        /// <summary>
        /// Only the designer components container is disposed here; _progressForm is not.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most control properties come from the form's resources. Event wiring is done here too:
        /// Load runs MainForm_Load, and both the browse button and the file path label run the
        /// browse handler.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_FirmwareUpdateTool));
            this.buttonBrowseFirmwareFilePath   = new DevExpress.XtraEditors.SimpleButton();
            this.buttonStartFirmwareUpdate      = new DevExpress.XtraEditors.SimpleButton();
            this.groupControlModuleInfo         = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1              = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl2                  = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4                  = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1                  = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5                  = new DevExpress.XtraEditors.LabelControl();
            this.labelModuleFirmwareVersion     = new DevExpress.XtraEditors.LabelControl();
            this.labelModuleLabel               = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3                  = new DevExpress.XtraEditors.LabelControl();
            this.labelRackNo                    = new DevExpress.XtraEditors.LabelControl();
            this.labelSlotNo                    = new DevExpress.XtraEditors.LabelControl();
            this.labelModuleModel               = new DevExpress.XtraEditors.LabelControl();
            this.groupControlFirmwareDownload   = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2              = new System.Windows.Forms.TableLayoutPanel();
            this.labelFirmwareFilePath          = new DevExpress.XtraEditors.LabelControl();
            this.labelControl17                 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl22                 = new DevExpress.XtraEditors.LabelControl();
            this.labelFileFirmwareVersion       = new DevExpress.XtraEditors.LabelControl();
            this.labelControl16                 = new DevExpress.XtraEditors.LabelControl();
            this.labelFirmwareFileCompatibility = new DevExpress.XtraEditors.LabelControl();
            this.openFileDialogFirmwareFile     = new System.Windows.Forms.OpenFileDialog();
            this.colorDialog1                   = new System.Windows.Forms.ColorDialog();
            this.labelAppVersion                = new DevExpress.XtraEditors.LabelControl();
            this.buttonRefreshModuleInfo        = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlModuleInfo)).BeginInit();
            this.groupControlModuleInfo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlFirmwareDownload)).BeginInit();
            this.groupControlFirmwareDownload.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBrowseFirmwareFilePath
            // 
            resources.ApplyResources(this.buttonBrowseFirmwareFilePath, "buttonBrowseFirmwareFilePath");
            this.buttonBrowseFirmwareFilePath.Name = "buttonBrowseFirmwareFilePath";
            this.buttonBrowseFirmwareFilePath.Click += new System.EventHandler(this.buttonBrowseFirmwareFilePath_Click);
            // 
            // buttonStartFirmwareUpdate
            // 
            resources.ApplyResources(this.buttonStartFirmwareUpdate, "buttonStartFirmwareUpdate");
            this.buttonStartFirmwareUpdate.Name = "buttonStartFirmwareUpdate";
            this.buttonStartFirmwareUpdate.Click += new System.EventHandler(this.buttonStartFirmwareUpdate_Click);
            // 
            // groupControlModuleInfo
            // 
            this.groupControlModuleInfo.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupControlModuleInfo, "groupControlModuleInfo");
            this.groupControlModuleInfo.Name = "groupControlModuleInfo";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelControl2, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelControl4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelControl1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelControl5, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelModuleFirmwareVersion, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelModuleLabel, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelControl3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelRackNo, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelSlotNo, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.labelModuleModel, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Appearance.Options.UseTextOptions = true;
            this.labelControl2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl2.Name = "labelControl2";
            // 
            // labelControl4
            // 
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Appearance.Options.UseTextOptions = true;
            this.labelControl4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl4.Name = "labelControl4";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Appearance.Options.UseTextOptions = true;
            this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Appearance.Options.UseTextOptions = true;
            this.labelControl5.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl5.Name = "labelControl5";
            // 
            // labelModuleFirmwareVersion
            // 
            resources.ApplyResources(this.labelModuleFirmwareVersion, "labelModuleFirmwareVersion");
            this.labelModuleFirmwareVersion.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelModuleFirmwareVersion.Name = "labelModuleFirmwareVersion";
            // 
            // labelModuleLabel
            // 
            resources.ApplyResources(this.labelModuleLabel, "labelModuleLabel");
            this.labelModuleLabel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelModuleLabel.Name = "labelModuleLabel";
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Appearance.Options.UseTextOptions = true;
            this.labelControl3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl3.Name = "labelControl3";
            // 
            // labelRackNo
            // 
            resources.ApplyResources(this.labelRackNo, "labelRackNo");
            this.labelRackNo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelRackNo.Name = "labelRackNo";
            // 
            // labelSlotNo
            // 
            resources.ApplyResources(this.labelSlotNo, "labelSlotNo");
            this.labelSlotNo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelSlotNo.Name = "labelSlotNo";
            // 
            // labelModuleModel
            // 
            resources.ApplyResources(this.labelModuleModel, "labelModuleModel");
            this.labelModuleModel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelModuleModel.Name = "labelModuleModel";
            // 
            // groupControlFirmwareDownload
            // 
            this.groupControlFirmwareDownload.Controls.Add(this.buttonBrowseFirmwareFilePath);
            this.groupControlFirmwareDownload.Controls.Add(this.tableLayoutPanel2);
            this.groupControlFirmwareDownload.Controls.Add(this.buttonStartFirmwareUpdate);
            resources.ApplyResources(this.groupControlFirmwareDownload, "groupControlFirmwareDownload");
            this.groupControlFirmwareDownload.Name = "groupControlFirmwareDownload";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelFirmwareFilePath, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelControl17, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelControl22, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.labelFileFirmwareVersion, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.labelControl16, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.labelFirmwareFileCompatibility, 2, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelFirmwareFilePath
            // 
            resources.ApplyResources(this.labelFirmwareFilePath, "labelFirmwareFilePath");
            this.labelFirmwareFilePath.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelFirmwareFilePath.Name = "labelFirmwareFilePath";
            this.labelFirmwareFilePath.Click += new System.EventHandler(this.buttonBrowseFirmwareFilePath_Click);
            // 
            // labelControl17
            // 
            resources.ApplyResources(this.labelControl17, "labelControl17");
            this.labelControl17.Appearance.Options.UseTextOptions = true;
            this.labelControl17.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl17.Name = "labelControl17";
            // 
            // labelControl22
            // 
            resources.ApplyResources(this.labelControl22, "labelControl22");
            this.labelControl22.Appearance.Options.UseTextOptions = true;
            this.labelControl22.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl22.Name = "labelControl22";
            // 
            // labelFileFirmwareVersion
            // 
            resources.ApplyResources(this.labelFileFirmwareVersion, "labelFileFirmwareVersion");
            this.labelFileFirmwareVersion.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelFileFirmwareVersion.Name = "labelFileFirmwareVersion";
            // 
            // labelControl16
            // 
            resources.ApplyResources(this.labelControl16, "labelControl16");
            this.labelControl16.Appearance.Options.UseTextOptions = true;
            this.labelControl16.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelControl16.Name = "labelControl16";
            // 
            // labelFirmwareFileCompatibility
            // 
            resources.ApplyResources(this.labelFirmwareFileCompatibility, "labelFirmwareFileCompatibility");
            this.labelFirmwareFileCompatibility.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.labelFirmwareFileCompatibility.Name = "labelFirmwareFileCompatibility";
            // 
            // labelAppVersion
            // 
            resources.ApplyResources(this.labelAppVersion, "labelAppVersion");
            this.labelAppVersion.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("labelAppVersion.Appearance.ForeColor")));
            this.labelAppVersion.Appearance.Options.UseForeColor = true;
            this.labelAppVersion.Appearance.Options.UseTextOptions = true;
            this.labelAppVersion.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.labelAppVersion.Name = "labelAppVersion";
            // 
            // buttonRefreshModuleInfo
            // 
            resources.ApplyResources(this.buttonRefreshModuleInfo, "buttonRefreshModuleInfo");
            this.buttonRefreshModuleInfo.Name = "buttonRefreshModuleInfo";
            this.buttonRefreshModuleInfo.Click += new System.EventHandler(this.buttonRefreshModuleInfo_Click);
            // 
            // Form_FirmwareUpdateTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonRefreshModuleInfo);
            this.Controls.Add(this.labelAppVersion);
            this.Controls.Add(this.groupControlFirmwareDownload);
            this.Controls.Add(this.groupControlModuleInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.SkinName = "Visual Studio 2013 Dark";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_FirmwareUpdateTool";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlModuleInfo)).EndInit();
            this.groupControlModuleInfo.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlFirmwareDownload)).EndInit();
            this.groupControlFirmwareDownload.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
