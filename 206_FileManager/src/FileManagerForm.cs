/*
 * Runs a wizard that installs or removes description files of one chosen file type. The form shows
 * the wizard page, and a StateBase object decides what Next, Back and Cancel do. The constructor
 * localizes the UI, fills the action and file-type radio groups from enums, and hides or disables
 * file types as FileManagerInformation asks. State objects call SetState, which maps each
 * StateMode to a page through GetWizardPageByState and rewrites that page's texts. Browse and drop
 * handlers fill the FileOperatorBase chosen by SetFileOperator, and the tree list handlers decide,
 * per file type, how rows merge, which cells get check boxes and how names and search matches are
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using SolsaVel.Common.Utility;
using EnumExtension = SolsaVel.Common.Utility.Extension.EnumExtension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.XtraTreeList;
using DevExpress.XtraWizard;
using SolsaVel.Language;
using System.IO;
using Ookii.Dialogs.WinForms;
using DevExpress.XtraEditors.Controls;
using System.Threading;
using SolsaVel.Common.Utility.Extension;

namespace FileManager
{
    public partial class FileManagerForm : MyRestoreXtraForm
    {
        /// <summary>
        /// Current wizard step. NextAction, PreviousAction and Cancel are forwarded to it, and
        /// FormClosing reads its Mode. It starts as WelcomeState and is set to null by the close
        /// cleanup.
        /// </summary>
        private StateBase _state;

        /// <summary>
        /// Copy of FileOperator.FileList taken after the last file browse or drop.
        /// RadioGroup_Import_SelectedIndexChanged puts it back when the user returns to file
        /// import.
        /// </summary>
        private List<string> _lastBrowseFileList;

        /// <summary>
        /// Copy of FileOperator.FileList taken after the last folder browse. It is put back when
        /// the user returns to folder import.
        /// </summary>
        private List<string> _lastBrowseFolderFileList;

        /// <summary>
        /// Read-only text editor that takes no focus. It serves plain cells and the check column of
        /// rows that have no check box; those rows show their Name through
        /// TreeList1_CustomColumnDisplayText.
        /// </summary>
        private RepositoryItemTextEdit _repositoryItemText;

        /// <summary>
        /// Takes the plain editor's settings through Assign and then always shows blank text. It is
        /// given to read-only device rows in the EDS/DDF check column, so those cells show neither
        /// a box nor a value.
        /// </summary>
        private RepositoryItemTextEdit _repositoryItemTextEmptyString;

        /// <summary>
        /// Message-column editor with a warning icon, chosen when a row's FileStatus is Warning.
        /// </summary>
        private RepositoryItemTextEdit _repositoryItemTextWarning;

        /// <summary>
        /// Message-column editor with an error icon, chosen when a row's FileStatus is Error.
        /// </summary>
        private RepositoryItemTextEdit _repositoryItemTextError;

        /// <summary>
        /// Message-column editor with an apply icon, chosen when a row's FileStatus is Normal.
        /// </summary>
        private RepositoryItemTextEdit _repositoryItemTextApply;

        /// <summary>
        /// Set by both reset buttons so that FormClosing runs its cleanup without asking the user
        /// to confirm.
        /// </summary>
        private bool _canCloseForm;

        /// <summary>
        /// Folder that ResetToDefault copies over the project's Data folder. It is taken from
        /// FileManagerInformation.
        /// </summary>
        private readonly string _sourceDataPath;

        /// <summary>
        /// Root folder. ResetToDefault deletes and recreates its Data subfolder.
        /// </summary>
        private readonly static string PROJECT_DATA_PATH = SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH;



        public FileManagerForm(FileManagerInformation fileManagerInformation)
        {
            this.IsDeveloper = fileManagerInformation.IsDeveloperMode;
            // The culture is set for new threads, for the current thread and for the resource
            // class before InitializeComponent. This way the designer's ApplyResources calls,
            // which read CurrentUICulture, load the chosen language.
            var culture = new System.Globalization.CultureInfo(fileManagerInformation.Culture);
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
            System.Globalization.CultureInfo.CurrentUICulture = culture;

            Properties.Resources.Culture = culture;

            // Replaces the editor localizer with LocalizerEx before any control exists, so
            // built-in editor strings come from it.
            DevExpress.XtraEditors.Controls.Localizer.Active = new LocalizerEx();

            // The skin is chosen by IsDarkStyle before the controls are created, so they are built
            // with that skin.
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = fileManagerInformation.IsDarkStyle ? "Visual Studio 2013 Dark" : "Visual Studio 2013 Blue";
            InitializeComponent();
            // Items are added in enum order, and GetActionCode converts SelectedIndex back with
            // ChangeToEnum. Keeping the order is therefore required; index 0 is the default
            // action.
            radioGroup_Action.Properties.AddEnum<FileManagerEnum.ActionCode>();
            radioGroup_Action.SelectedIndex = 0;
            // Each item carries its FileType as Value. GetFileTypeCode reads that Value rather
            // than the index, so removing items later does not shift the mapping.
            radioGroup_ChooseFileType.Properties.AddEnum<FileManagerEnum.FileType>();
            radioGroup_ChooseFileType.SelectedIndex = 0;
            this.IgnoreFileTypeChoosing = false;
            // Items are matched by Description against each type's display name. A listed type
            // with no matching item is skipped.
            foreach (FileManagerEnum.FileType fileType in fileManagerInformation.DisableFileType)
            {
                RadioGroupItem target = this.radioGroup_ChooseFileType.Properties.Items.FirstOrDefault(x => x.Description == fileType.GetDisplayName());
                if (target != null)
                {
                    target.Enabled = false;
                }
            }
            // Deleted types are removed from the list altogether, so after this loop item indexes
            // no longer follow the enum order.
            foreach (FileManagerEnum.FileType fileType in fileManagerInformation.DeleteFileType)
            {
                RadioGroupItem target = this.radioGroup_ChooseFileType.Properties.Items.FirstOrDefault(x => x.Description == fileType.GetDisplayName());
                if (target != null)
                {
                    this.radioGroup_ChooseFileType.Properties.Items.Remove(target);
                }
            }
            // Runs only when something was disabled or deleted. It selects the first enabled item
            // and sets IgnoreFileTypeChoosing when that item is the only enabled one. Example:
            // four types with three disabled leave one enabled item, so it is selected and the
            // flag becomes true. With two enabled items the first is selected and the flag stays
            // false.
            if (fileManagerInformation.DeleteFileType.Any() || fileManagerInformation.DisableFileType.Any())
            {
                RadioGroupItem target = this.radioGroup_ChooseFileType.Properties.Items.FirstOrDefault(x => x.Enabled);
                if (target != null)
                {
                    if (this.radioGroup_ChooseFileType.Properties.Items.Count(x => x.Enabled) == 1)
                    {
                        this.IgnoreFileTypeChoosing = true;
                    }
                    this.radioGroup_ChooseFileType.SelectedIndex = this.radioGroup_ChooseFileType.Properties.Items.IndexOf(target);
                }
            }
            // Makes the tree list finish initializing now rather than when it is first shown.
            this.treeList1.ForceInitialize();
            // Replaces the designer's icon with one built from an embedded bitmap.
            Icon = Icon.FromHandle(Properties.Resources.database_16x16.GetHicon());
            // The two reset buttons appear only in developer mode.
            this.simpleButton_ResetToDefault.Visible = fileManagerInformation.IsDeveloperMode;
            this.simpleButton_ResetToEmpty.Visible = fileManagerInformation.IsDeveloperMode;
            // In this form only the Tag of this item is used. It holds the check-all state that
            // the header drawing and TreeList1_MouseUp read and that SetCheckAllStateToTag writes.
            this.RepositoryItemCheckEditCheckAll = new RepositoryItemCheckEdit();

            // Shared editor for plain cells: it takes no focus, is read-only and uses the
            // read-only look.
            this._repositoryItemText = new RepositoryItemTextEdit
            {
                AllowFocused = false,
                ReadOnly = true,
                UseReadOnlyAppearance = true
            };
            // Copies the plain editor's settings with Assign, then blanks whatever it would
            // display.
            this._repositoryItemTextEmptyString = new RepositoryItemTextEdit();
            this._repositoryItemTextEmptyString.Assign(this._repositoryItemText);
            this._repositoryItemTextEmptyString.CustomDisplayText += (object s, CustomDisplayTextEventArgs args) =>
            {
                args.DisplayText = string.Empty;
            };
            // The three status editors differ from the default editor only in their context image.
            this._repositoryItemTextWarning = new RepositoryItemTextEdit();
            this._repositoryItemTextWarning.ContextImageOptions.Image = Properties.Resources.warning_16x16;
            this._repositoryItemTextError = new RepositoryItemTextEdit();
            this._repositoryItemTextError.ContextImageOptions.Image = Properties.Resources.error_16x16;
            this._repositoryItemTextApply = new RepositoryItemTextEdit();
            this._repositoryItemTextApply.ContextImageOptions.Image = Properties.Resources.apply_16x16;

            // Reloads DiaReader's data before the first state runs.
            DiaReader.ReloadDb();

            // The wizard starts in WelcomeState. FileOperator stays null until SetFileOperator
            // runs, and the browse, drop and import-mode handlers use it, so an operator must be
            // set before the Browse page is used.
            this._state = new WelcomeState(this);
            this.FileOperator = null;
            this.FileList = new List<string>();
            this.ModuleInUsedList = fileManagerInformation.ModuleInUsedList;
            this._sourceDataPath = fileManagerInformation.SourceDataPath;
            // Starts false. Both reset buttons set Value to true.
            this.IsNeedToUpdateProductList = new ReferenceBool() { Value = false };
            this.ReloadModuleList = new List<SolsaVel.Common.Interface.DescriptionFile.IDevice>();

            // When every file type was deleted there is nothing to select, and GetFileTypeCode
            // could not index an item, so the whole form is disabled.
            if (!this.radioGroup_ChooseFileType.Properties.Items.Any())
            {
                this.Enabled = false;
            }
        }

        public bool IsDeveloper { get; }

        /// <summary>
        /// Operator for the chosen file type. It is created by SetFileOperator and set back to null
        /// by the close cleanup.
        /// </summary>
        public FileOperatorBase FileOperator { get; private set; }

        /// <summary>
        /// Files accepted for the current run. IsPathValid refills this list from
        /// FileOperator.FileList.
        /// </summary>
        public List<string> FileList { get; }

        public IReadOnlyList<IDevice> ModuleInUsedList { get; }

        /// <summary>
        /// Starts false. The reset buttons set it to true.
        /// </summary>
        public ReferenceBool IsNeedToUpdateProductList { get; set; }

        public List<IDevice> ReloadModuleList { get; set; }

        /// <summary>
        /// Holder of the check-all state. Its Tag is a bool when all enabled rows agree; any other
        /// value is drawn as a mixed state.
        /// </summary>
        public RepositoryItemCheckEdit RepositoryItemCheckEditCheckAll { get; set; }

        /// <summary>
        /// True only when, after disabling and deleting, exactly one file type is still enabled. It
        /// is set only in the constructor.
        /// </summary>
        internal bool IgnoreFileTypeChoosing { get; }

        /// <summary>
        /// Finds pattern in text without regard to case and returns the start of the match in
        /// index. Null or empty input gives false with index -1. A case-sensitive exact match
        /// returns true with index 0 before any search. Example: text "Sensor" with pattern "sor"
        /// gives true and index 3; with pattern "x" it gives false and index -1.
        /// </summary>
        internal static bool TryFindIgnoreCase(string text, string pattern, out int index)
        {
            index = 0;
            if (String.IsNullOrEmpty(text) || String.IsNullOrEmpty(pattern))
            {
                index = -1;
                return false;
            }

            if (text.Equals(pattern))
            {
                return true;
            }

            index = text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase);
            return (index > -1);
        }

        /// <summary>
        /// Stores the new state first. When called off the UI thread, it calls itself again through
        /// Invoke so the page change runs on the UI thread; that second pass stores the same state
        /// again.
        /// </summary>
        public void SetState(StateBase state)
        {
            this._state = state;
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    SetState(state);
                }));
                return;
            }
            // The page is chosen from state.Mode, and GetWizardPageByState also updates that
            // page's texts.
            this.wizardControl.SelectedPage = this.GetWizardPageByState(state.Mode);
        }

        /// <summary>
        /// Returns the page for a mode and, as a side effect, rewrites that page's captions for the
        /// current action and file type. Both radio groups are read on every call, including for
        /// Welcome, so a file type item must be selected.
        /// </summary>
        public BaseWizardPage GetWizardPageByState(StateBase.StateMode stateMode)
        {
            // The action is converted from its index, while the file type is read from the item
            // Value. See the constructor for why they differ.
            var actionCode = this.radioGroup_Action.SelectedIndex.ChangeToEnum<FileManagerEnum.ActionCode>();
            var fileTypeCode = (FileManagerEnum.FileType)this.radioGroup_ChooseFileType.Properties.Items[this.radioGroup_ChooseFileType.SelectedIndex].Value;

            switch (stateMode)
            {
                case StateBase.StateMode.Welcome:
                    return this.wizardPage_Welcome;

                case StateBase.StateMode.ChooseFileType:
                    switch (actionCode)
                    {
                        case FileManagerEnum.ActionCode.Install:
                            // Install resets the browse page to its first import option. If the
                            // index actually changes, this raises
                            // RadioGroup_Import_SelectedIndexChanged, which clears and refills
                            // FileOperator.FileList.
                            this.radioGroup_Import.SelectedIndex = 0;
                            this.wizardPage_ChooseType.DescriptionText = Properties.Resources.ChooseTypeDescriptionImportText;
                            break;

                        case FileManagerEnum.ActionCode.Uninstall:
                            this.wizardPage_ChooseType.DescriptionText = Properties.Resources.ChooseTypeDescriptionRemoveText;
                            break;

                        // Any action other than Install or Uninstall throws
                        // NotImplementedException.
                        default:
                            throw new NotImplementedException();
                    }
                    return this.wizardPage_ChooseType;

                case StateBase.StateMode.BrowseFile:
                    // Resets the progress bar through SafeInvoke, because states may call this
                    // from another thread. The captions embed the enum name; for example,
                    // FileType.EDS inserts "EDS" into the three format strings.
                    this.progressBar.SafeInvoke(delegate { progressBar.EditValue = 0; });
                    this.labelSelectFolderDescription.Text = string.Format(Properties.Resources.SelectFolderDescriptionText, fileTypeCode.ToString());
                    this.radioGroup_Import.Properties.Items[0].Description = string.Format(Properties.Resources.ImportFile, fileTypeCode.ToString());
                    this.radioGroup_Import.Properties.Items[1].Description = string.Format(Properties.Resources.ImportFolder, fileTypeCode.ToString());
                    return this.wizardPage_Browse;

                // Both reading modes share the progress page and set the same captions.
                case StateBase.StateMode.ReadingInstallInfo:
                case StateBase.StateMode.ReadingUninstallInfo:
                    this.label_PreImport.Text = string.Format(Properties.Resources.ReadingInformation, fileTypeCode.ToString());
                    this.wizardPage_ReadingInfomation.Text = Properties.Resources.ReadingInformationText;
                    this.wizardPage_ReadingInfomation.DescriptionText = Properties.Resources.ReadingInformationDescriptionText;
                    return this.wizardPage_ReadingInfomation;

                case StateBase.StateMode.InstallList:
                    // Clears any search left from an earlier list, so the tree is shown
                    // unfiltered.
                    this.searchControl1.SetFilter(string.Empty);
                    this.progressBar.SafeInvoke(delegate { progressBar.EditValue = 0; });
                    this.wizardPage_List.Text = Properties.Resources.InstallationListText;
                    this.wizardPage_List.DescriptionText = Properties.Resources.InstallationListDescriptionText;
                    return this.wizardPage_List;

                case StateBase.StateMode.UninstallList:
                    this.searchControl1.SetFilter(string.Empty);
                    this.progressBar.SafeInvoke(delegate { progressBar.EditValue = 0; });
                    this.wizardPage_List.Text = Properties.Resources.UninstallListText;
                    this.wizardPage_List.DescriptionText = Properties.Resources.UninstallListDescriptionText;
                    return this.wizardPage_List;

                // Installing reuses the progress page with its own captions. It also sets the
                // completion page texts now, because the TaskComplete case returns that page
                // without setting any.
                case StateBase.StateMode.InstallingFile:
                    this.label_PreImport.Text = string.Format(Properties.Resources.InstallingFile, fileTypeCode.ToString());
                    this.wizardPage_ReadingInfomation.Text = Properties.Resources.InstallingFileText;
                    this.wizardPage_ReadingInfomation.DescriptionText = Properties.Resources.InstallingFileDescriptionText;
                    this.wizardPage_Completion.Text = Properties.Resources.CompletionText;
                    this.wizardPage_Completion.FinishText = Properties.Resources.CompletionFinishText;
                    this.wizardPage_Completion.ProceedText = Properties.Resources.CompletionProceedText;
                    return this.wizardPage_ReadingInfomation;

                // Uninstalling does the same as InstallingFile, with the uninstall captions.
                case StateBase.StateMode.UninstallingFile:
                    this.label_PreImport.Text = string.Format(Properties.Resources.UninstallingFile, fileTypeCode.ToString());
                    this.wizardPage_ReadingInfomation.Text = Properties.Resources.UninstallingFileText;
                    this.wizardPage_ReadingInfomation.DescriptionText = Properties.Resources.UninstallingFileDescriptionText;
                    this.wizardPage_Completion.Text = Properties.Resources.CompletionText;
                    this.wizardPage_Completion.FinishText = Properties.Resources.CompletionFinishText;
                    this.wizardPage_Completion.ProceedText = Properties.Resources.CompletionProceedText;
                    return this.wizardPage_ReadingInfomation;

                case StateBase.StateMode.TaskComplete:
                    return this.wizardPage_Completion;

                // A StateMode not listed above throws NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }

        public FileManagerEnum.ActionCode GetActionCode()
        {
            // Relies on the action items staying in enum order.
            return this.radioGroup_Action.SelectedIndex.ChangeToEnum<FileManagerEnum.ActionCode>();
        }

        public FileManagerEnum.FileType GetFileTypeCode()
        {
            // Reads the selected item's Value, so it still works after the constructor has removed
            // items.
            return (FileManagerEnum.FileType)this.radioGroup_ChooseFileType.Properties.Items[this.radioGroup_ChooseFileType.SelectedIndex].Value;
        }

        public FileManagerEnum.ImportCode GetImportCode()
        {
            // Converts the import option's index to ImportCode, so the two designer items must
            // stay in enum order.
            return this.radioGroup_Import.SelectedIndex.ChangeToEnum<FileManagerEnum.ImportCode>();
        }

        /// <summary>
        /// Replaces FileOperator with a fresh operator for the given type; the previous operator
        /// and its FileList are dropped. An unsupported type throws before the property is changed.
        /// </summary>
        public void SetFileOperator(FileManagerEnum.FileType fileType)
        {
            FileOperatorBase GetFileOperator(FileManagerEnum.FileType fileTypeCode)
            {
                switch (fileTypeCode)
                {
                    case FileManagerEnum.FileType.EDS:
                        return new EdsFileOperator();

                    case FileManagerEnum.FileType.IODD:
                        return new IoddFileOperator();

                    case FileManagerEnum.FileType.DDF:
                        return new DdfFileOperator();

                    case FileManagerEnum.FileType.ESI:
                        return new EsiFileOperator();

                    default:
                        throw new NotImplementedException();
                }
            }
            this.FileOperator = GetFileOperator(fileType);
        }

        /// <summary>
        /// Copies the operator's current FileList into FileList and returns whether it holds any
        /// entries. With no operator it returns false and leaves FileList as it was. An empty
        /// operator list clears FileList and also returns false.
        /// </summary>
        public bool IsPathValid()
        {
            if (this.FileOperator == null)
            {
                return false;
            }
            FileList.Clear();
            FileList.AddRange(FileOperator.FileList);
            if (FileList.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the wizard's FileType to the shared FileTypeCode and asks DiaReader for device ids
        /// of that code. A null or empty list counts as no files of that type. Unsupported types
        /// throw.
        /// </summary>
        public bool IsAnyFileExistedByFileType(FileManagerEnum.FileType fileType)
        {
            SolsaVel.Define.Enum.FileTypeCode typeCode = 0;
            switch (fileType)
            {
                case FileManagerEnum.FileType.DDF:
                    typeCode = SolsaVel.Define.Enum.FileTypeCode.DDF;
                    break;

                case FileManagerEnum.FileType.EDS:
                    typeCode = SolsaVel.Define.Enum.FileTypeCode.EDS;
                    break;

                case FileManagerEnum.FileType.IODD:
                    typeCode = SolsaVel.Define.Enum.FileTypeCode.IODD;
                    break;

                case FileManagerEnum.FileType.ESI:
                    typeCode = SolsaVel.Define.Enum.FileTypeCode.ESI;
                    break;

                default:
                    throw new NotImplementedException();
            }
            if (typeCode == 0)
            {
                return false;
            }
            List<int> tempIdentityList = DiaReader.GetDiaDeviceIdListByFileTypeCode(typeCode);
            if (tempIdentityList == null)
            {
                return false;
            }
            return tempIdentityList.Any();
        }

        /// <summary>
        /// Lets code other than the wizard buttons move the current state forward.
        /// </summary>
        internal void NextAction()
        {
            this._state.NextAction();
        }

        /// <summary>
        /// Lets code other than the wizard buttons move the current state back.
        /// </summary>
        internal void PreviousAction()
        {
            this._state.PreviousAction();
        }

        private void WizardControl_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // Marking the click handled stops the wizard control from changing pages itself. Page
            // changes then come only from the state calling SetState.
            e.Handled = true;
            this._state.NextAction();
        }

        private void WizardControl_PrevClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // Same as Next: the state decides what Back does and which page follows.
            e.Handled = true;
            this._state.PreviousAction();
        }

        private void SimpleButton_BrowseFile_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            var fileType = GetFileTypeCode();
            // The operator shows the dialog and fills its own FileList. The list is copied
            // afterwards so switching import modes can restore it. A blank or whitespace path
            // leaves the box text unchanged.
            var selectedPathName = this.FileOperator.BrowseFile_Click(openFileDialog);
            this._lastBrowseFileList = this.FileOperator.FileList.ToList();
            this.textEdit_file.Text = string.IsNullOrWhiteSpace(selectedPathName) ? this.textEdit_file.Text : selectedPathName;
        }

        private void RadioGroup_Import_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching modes always empties the operator's list first. Each branch then enables
            // only its own controls and refills the list from that mode's last copy. Example:
            // browse files A and B, switch to folder (the list becomes the last folder copy, or
            // empty), then switch back, and the list is A and B again.
            this.FileOperator.FileList.Clear();
            if (this.radioGroup_Import.SelectedIndex.ChangeToEnum<FileManagerEnum.ImportCode>() == FileManagerEnum.ImportCode.IMPORT_FILES)
            {
                this.simpleButton_BrowseFolder.Enabled = false;
                this.textEdit_directory.Enabled = false;
                this.textEdit_file.Enabled = true;
                this.simpleButton_BrowseFile.Enabled = true;
                this.FileOperator.FileList.Clear();
                if (this._lastBrowseFileList != null)
                {
                    this.FileOperator.FileList.AddRange(this._lastBrowseFileList);
                }
            }
            else
            {
                this.simpleButton_BrowseFolder.Enabled = true;
                this.textEdit_directory.Enabled = true;
                this.textEdit_file.Enabled = false;
                this.simpleButton_BrowseFile.Enabled = false;
                if (this._lastBrowseFolderFileList != null)
                {
                    this.FileOperator.FileList.AddRange(this._lastBrowseFolderFileList);
                }
            }
        }

        private void SimpleButton_BrowseFolder_Click(object sender, EventArgs e)
        {
            var folderDialog = new VistaFolderBrowserDialog();
            var fileType = GetFileTypeCode();
            // Same flow as the file browse, but with a folder dialog, the folder copy and the
            // directory box.
            var selectedPathName = this.FileOperator.BrowseFolder_Click(folderDialog);
            this._lastBrowseFolderFileList = this.FileOperator.FileList.ToList();
            this.textEdit_directory.Text = string.IsNullOrWhiteSpace(selectedPathName) ? this.textEdit_directory.Text : selectedPathName;
        }

        private void SimpleButton_BackToMenu_Click(object sender, EventArgs e)
        {
            // Cancels the running state and jumps straight to the welcome page. This sets the page
            // directly instead of through SetState.
            this._state.Cancel();
            this._state = new WelcomeState(this);
            this.wizardControl.SelectedPage = this.wizardPage_Welcome;
        }

        private void SimpleButton_ResetToDefault_Click(object sender, EventArgs e)
        {
            // After the user confirms, deletes the project's Data folder, copies the default data
            // in its place and reloads DiaReader. It then marks the form as closable, sets
            // DialogResult to Yes (which closes the form when it is shown modally) and flags the
            // product list for update.
            if (MyRestrictMessageBox.ShowDialog(Properties.Resources.SetToDefault+ Environment.NewLine + Properties.Resources.ClearAllSetting,
                Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                MySplashScreenManager.ShowForm("", "");
                var sourceDataPath = this._sourceDataPath;
                // Without a source folder, a message is shown, the splash is closed and no data is
                // touched.
                if (!Directory.Exists(sourceDataPath))
                {
                    MyRestrictMessageBox.ShowDialog(Properties.Resources.NoDefaultDatabase, Properties.Resources.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    MySplashScreenManager.CloseForm();
                    return;
                }
                var projectDataPath = System.IO.Path.Combine(PROJECT_DATA_PATH, "Data");
                // Deleting before copying ensures that files absent from the source do not remain
                // in Data.
                DirectoryExtension.Delete(projectDataPath);
                DirectoryExtension.Copy(sourceDataPath, projectDataPath, false);
                DiaReader.ReloadDb();
                this._canCloseForm = true;
                this.DialogResult = DialogResult.Yes;
                this.IsNeedToUpdateProductList.Value = true;
                MySplashScreenManager.CloseForm();
            }
        }

        private void SimpleButton_ResetToEmpty_Click(object sender, EventArgs e)
        {
            // After the user confirms, clears all of DiaReader's data, saves it and reloads it,
            // then closes the form the same way ResetToDefault does.
            if (MyRestrictMessageBox.ShowDialog(Properties.Resources.SetToEmpty + Environment.NewLine + Properties.Resources.ClearAllSetting,
                Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                MySplashScreenManager.ShowForm("", "");
                Thread.Sleep(500);
                DiaReader.ResetAll();
                DiaReader.SaveDb();
                DiaReader.ReloadDb();
                this._canCloseForm = true;
                this.DialogResult = DialogResult.Yes;
                this.IsNeedToUpdateProductList.Value = true;
                MySplashScreenManager.CloseForm();
            }
        }

        /// <summary>
        /// Decides whether a row's cells merge across columns (horizontal merge is enabled in the
        /// designer). Rows not backed by ViewModuleBase leave e.Merge unchanged. Vendor and error
        /// groups always merge. Device rows never merge for EDS, DDF and ESI.
        /// </summary>
        private void TreeList1_AllowMergeRowCells(object sender, AllowMergeRowCellsEventArgs e)
        {
            var dataRow = this.treeList1.GetDataRecordByNode(e.Node) as ViewModuleBase;
            if (dataRow == null)
            {
                return;
            }
            FileManagerEnum.FileType fileType = GetFileTypeCode();
            switch (fileType)
            {
                case FileManagerEnum.FileType.EDS:
                case FileManagerEnum.FileType.DDF:
                {
                    switch (dataRow.ViewModuleType)
                    {
                        case ViewModuleType.VendorGroup:
                        case ViewModuleType.FileGroup:
                        case ViewModuleType.ErrorGroup:
                            e.Merge = DefaultBoolean.True;
                            break;

                        case ViewModuleType.Device:
                            e.Merge = DefaultBoolean.False;
                            break;
                    }
                }
                break;

                // For ESI, a file group keeps its Message cell separate when the message has text,
                // so the message stays visible; its other cells merge.
                case FileManagerEnum.FileType.ESI:
                {
                    switch (dataRow.ViewModuleType)
                    {
                        case ViewModuleType.VendorGroup:
                        case ViewModuleType.ErrorGroup:
                            e.Merge = DefaultBoolean.True;
                            break;

                        case ViewModuleType.FileGroup:
                            if (e.CurrentColumn.FieldName.Equals("Message"))
                            {
                                e.Merge = string.IsNullOrEmpty(dataRow.Message) ? DefaultBoolean.True : DefaultBoolean.False;
                            }
                            else
                            {
                                e.Merge = DefaultBoolean.True;
                            }
                            break;

                        case ViewModuleType.Device:
                            e.Merge = DefaultBoolean.False;
                            break;
                    }
                }
                break;

                // For IODD, file and device rows merge only when Revision is empty. Example: a
                // device with Revision "1.1" shows its cells separately.
                case FileManagerEnum.FileType.IODD:
                {
                    switch (dataRow.ViewModuleType)
                    {
                        case ViewModuleType.VendorGroup:
                        case ViewModuleType.ErrorGroup:
                            e.Merge = DefaultBoolean.True;
                            break;

                        case ViewModuleType.FileGroup:
                        case ViewModuleType.Device:
                            e.Merge = string.IsNullOrEmpty(dataRow.Revision) ? DefaultBoolean.True : DefaultBoolean.False;
                            break;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// In the IsChecked column, rows that have no check box show their Name instead of a bool.
        /// For EDS and DDF these are all non-device rows. For IODD and ESI they are all rows except
        /// editable file groups.
        /// </summary>
        private void TreeList1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (!(sender is TreeList treeList))
            {
                return;
            }
            var dataRow = this.treeList1.GetDataRecordByNode(e.Node) as ViewModuleBase;
            if (dataRow == null)
            {
                return;
            }

            FileManagerEnum.FileType fileType = GetFileTypeCode();
            switch (fileType)
            {
                case FileManagerEnum.FileType.EDS:
                case FileManagerEnum.FileType.DDF:
                {
                    if (e.Column.FieldName.Equals("IsChecked") && dataRow.ViewModuleType != ViewModuleType.Device)
                    {
                        e.DisplayText = dataRow.Name;
                    }
                }
                break;

                case FileManagerEnum.FileType.IODD:
                case FileManagerEnum.FileType.ESI:
                {
                    if (e.Column.FieldName.Equals("IsChecked"))
                    {
                        if (dataRow.ViewModuleType != ViewModuleType.FileGroup || dataRow.IsReadOnly)
                        {
                            e.DisplayText = dataRow.Name;
                        }
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Shades rows that cannot be edited and hand-draws the cells that show an image, a name
        /// and any search highlight. Error groups nested under a parent (ParentID not zero) only
        /// get the cannot-edit back color and skip the rest.
        /// </summary>
        private void TreeList1_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (!(sender is TreeList treeList))
            {
                return;
            }
            var dataRow = this.treeList1.GetDataRecordByNode(e.Node);
            ViewModuleBase node = dataRow as ViewModuleBase;
            if (node == null)
            {
                return;
            }
            if (node.ViewModuleType == ViewModuleType.ErrorGroup && node.ParentID != 0)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                return;
            }
            FileManagerEnum.FileType fileType = GetFileTypeCode();
            switch (fileType)
            {
                case FileManagerEnum.FileType.EDS:
                case FileManagerEnum.FileType.DDF:
                {
                    // EDS/DDF: read-only devices are shaded. The check column of group rows and
                    // every Name cell are drawn by hand.
                    if (node.ViewModuleType == ViewModuleType.Device && node.IsReadOnly)
                    {
                        e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                    }
                    if (e.Column.FieldName.Equals("IsChecked") && node.ViewModuleType != ViewModuleType.Device)
                    {
                        DrawNodeCell();
                    }
                    else if (e.Column.FieldName.Equals(nameof(ViewModuleBase.Name)))
                    {
                        DrawNodeCell();
                    }
                }
                break;

                case FileManagerEnum.FileType.IODD:
                case FileManagerEnum.FileType.ESI:
                {
                    // IODD/ESI: read-only file groups and all device rows are shaded. The check
                    // column is drawn by hand for every row except file groups, whose check box
                    // already carries the name as its caption.
                    if (node.ViewModuleType == ViewModuleType.FileGroup && node.IsReadOnly)
                    {
                        e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                    }
                    else if (node.ViewModuleType == ViewModuleType.Device)
                    {
                        e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
                    }

                    if (e.Column.FieldName.Equals("IsChecked") && node.ViewModuleType != ViewModuleType.FileGroup)
                    {
                        DrawNodeCell();
                    }
                }
                break;
            }

            // Fills the background, draws the node image and then the text from left to right as x
            // advances, and sets Handled so the default painting is skipped.
            void DrawNodeCell()
            {
                e.Cache.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);
                int x = e.Bounds.X;
                x = DrawNodeCellImage(x, node.Image);
                x = DrawNodeCellText(x, e.CellText, searchControl1.Text);
                e.Handled = true;
            }

            // Draws the image after ResizeImage(16), 4 px to the right of x and centered
            // vertically, with its width clipped to the cell. It returns the image's right edge.
            // Example: with bounds X=100 and height 20 and a 16×16 result, the image is drawn at x
            // 104 and y +2, and 120 is returned.
            int DrawNodeCellImage(int x, Image image)
            {
                if (image == null)
                {
                    return x;
                }
                int imagePadding = x + 4;
                image = image.ResizeImage(16);
                var rect = e.Bounds;
                rect.X = imagePadding;
                rect.Y = e.Bounds.Y + (e.Bounds.Height - image.Height) / 2;
                rect.Width = image.Width <= e.Bounds.Width ? image.Width : e.Bounds.Width - (rect.X - e.Bounds.X);
                rect.Height = image.Height;
                e.Cache.DrawImage(image, rect);
                return rect.Right;
            }

            // Starts the text 5 px after x. If the search text occurs in the cell, ignoring case,
            // the first match is drawn in the skin's search-highlight colors; otherwise the text
            // is drawn plainly. Continuing the example above, the text starts at 125.
            int DrawNodeCellText(int x, string cellText, string searchText)
            {
                if (String.IsNullOrEmpty(cellText))
                {
                    return x;
                }
                int textPadding = x + 5;
                Rectangle rect = e.Bounds;
                rect.X = textPadding;
                rect.Width = rect.Width - (rect.X - e.Bounds.X);
                if (!String.IsNullOrEmpty(searchText) && TryFindIgnoreCase(e.CellText, searchControl1.Text, out int index))
                {
                    var highlightAppearance = DevExpress.LookAndFeel.LookAndFeelHelper.GetHighlightSearchAppearance(DevExpress.LookAndFeel.UserLookAndFeel.Default, true);
                    e.Cache.Paint.DrawMultiColorString(e.Cache, rect, cellText, searchControl1.Text, e.Appearance, e.Appearance.GetStringFormat(), highlightAppearance.ForeColor, highlightAppearance.BackColor, false, index);
                }
                else
                {
                    e.Cache.DrawString(cellText, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), rect, e.Appearance.GetStringFormat());
                }
                // Returns the x just after the measured text.
                return rect.X + (int)e.Cache.CalcTextSize(cellText, e.Appearance.GetFont()).Width;
            }
        }

        /// <summary>
        /// Picks the cell editor per file type. The two helpers differ in which row type owns the
        /// check box.
        /// </summary>
        private void TreeList1_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            var dataRow = this.treeList1.GetDataRecordByNode(e.Node) as ViewModuleBase;
            if (dataRow == null)
            {
                return;
            }

            FileManagerEnum.FileType fileType = GetFileTypeCode();
            switch (fileType)
            {
                case FileManagerEnum.FileType.EDS:
                case FileManagerEnum.FileType.DDF:
                {
                    CustomNodeCellEditForDdfAndEds(dataRow, sender, e);
                }
                break;

                case FileManagerEnum.FileType.IODD:
                case FileManagerEnum.FileType.ESI:
                {
                    CustomNodeCellEditForEsiAndIodd(dataRow, sender, e);
                }
                break;
            }
        }

        private void TreeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // The focused row gets the selected back color on every cell.
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        /// <summary>
        /// Only the IsChecked cell of the row type that owns a check box can open an editor, and
        /// only when that row is not read-only: devices for EDS/DDF, file groups for IODD/ESI. All
        /// other cells are cancelled.
        /// </summary>
        private void TreeList1_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!(sender is TreeList treeList))
            {
                return;
            }
            ViewModuleBase dataRow = this.treeList1.GetDataRecordByNode(this.treeList1.FocusedNode) as ViewModuleBase;
            if (dataRow == null)
            {
                return;
            }
            FileManagerEnum.FileType fileType = GetFileTypeCode();
            switch (fileType)
            {
                case FileManagerEnum.FileType.EDS:
                case FileManagerEnum.FileType.DDF:
                {
                    if (dataRow.ViewModuleType == ViewModuleType.Device &&
                        this.treeList1.FocusedColumn.FieldName.Equals("IsChecked"))
                    {
                        e.Cancel = dataRow.IsReadOnly;
                        return;
                    }
                    e.Cancel = true;
                }
                break;

                case FileManagerEnum.FileType.IODD:
                case FileManagerEnum.FileType.ESI:
                {
                    if (dataRow.ViewModuleType == ViewModuleType.FileGroup &&
                        this.treeList1.FocusedColumn.FieldName.Equals("IsChecked"))
                    {
                        e.Cancel = dataRow.IsReadOnly;
                        return;
                    }
                    e.Cancel = true;
                }
                break;
            }
        }

        private void TextEdit_file_DragDrop(object sender, DragEventArgs e)
        {
            // The operator takes the dropped paths into its FileList. The box shows the operator's
            // name list, and the list is copied for later import-mode switches.
            var fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
            this.FileOperator.TextEdit_File_DragDrop(fileNames);
            var fileList = this.FileOperator.GetFilenameList();
            this._lastBrowseFileList = this.FileOperator.FileList.ToList();
            this.textEdit_file.Text = fileList;
        }

        private void TextEdit_file_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect. Any other data keeps the default effect, so it
            // cannot be dropped.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void WizardControl_CustomizeCommandButtons(object sender, CustomizeCommandButtonsEventArgs e)
        {
            // All four command buttons get the same DPI-scaled 84×28 logical size. Each is then
            // moved left by its own scaled offset to make room for the larger buttons.
            int defaultHeight = DPI.LogicalToDeviceUnits(28);
            int defaultWidth = DPI.LogicalToDeviceUnits(84);
            e.CancelButton.Button.Size = new Size(defaultWidth, defaultHeight);
            e.NextButton.Button.Size = new Size(defaultWidth, defaultHeight);
            e.PrevButton.Button.Size = new Size(defaultWidth, defaultHeight);
            e.FinishButton.Button.Size = new Size(defaultWidth, defaultHeight);

            e.PrevButton.Location = new Point(e.PrevButton.Location.X - DPI.LogicalToDeviceUnits(40), e.PrevButton.Location.Y);
            e.NextButton.Location = new Point(e.NextButton.Location.X - DPI.LogicalToDeviceUnits(30), e.NextButton.Location.Y);
            e.CancelButton.Location = new Point(e.CancelButton.Location.X - DPI.LogicalToDeviceUnits(5), e.CancelButton.Location.Y);
            e.FinishButton.Location = new Point(e.FinishButton.Location.X - DPI.LogicalToDeviceUnits(15), e.FinishButton.Location.Y);
        }

        private void FileManagerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cleanup: cancels the state, reloads DiaReader's data, and drops the state, tree data
            // and operator.
            void Cancel()
            {
                this._state.Cancel();
                DiaReader.ReloadDb();
                this._state = null;
                this.treeList1.DataSource = null;
                this.FileOperator = null;
                GC.Collect();
                GC.WaitForPendingFinalizers(); // waiting for all object's finalize () execution to complete. to clear memory.
            }

            // Closing is refused without asking while files are being read, installed or
            // uninstalled.
            if (this._state.Mode == StateBase.StateMode.InstallingFile ||
                this._state.Mode == StateBase.StateMode.UninstallingFile ||
                this._state.Mode == StateBase.StateMode.ReadingInstallInfo ||
                this._state.Mode == StateBase.StateMode.ReadingUninstallInfo)
            {
                e.Cancel = true;
                return;
            }

            // After completion or a reset, the form closes without asking. Otherwise the user
            // confirms, and answering No keeps the form open.
            if (this._state.Mode == StateBase.StateMode.TaskComplete || this._canCloseForm)
            {
                Cancel();
            }
            else
            {
                if (MyRestrictMessageBox.ShowDialog(Properties.Resources.CancelFileManager,
                        Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    Cancel();
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void Checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // PostEditor commits the click into the data right away, so GetAllEnableCheckState
            // sees the new value when the check-all tag is recomputed. The scroll position is then
            // pinned.
            this.treeList1.SafeInvoke(delegate
            {
                this.treeList1.PostEditor();
                SetCheckAllStateToTag();
                StopTreeListAutoScrolls();
            });
        }

        /// <summary>
        /// EDS/DDF editors. Each editable device gets its own centered check box wired to
        /// Checkbox_CheckedChanged, and read-only devices get the blank editor. Other rows get the
        /// plain editor and show their Name. In the Message column the editor icon follows
        /// FileStatus, falling back to plain text.
        /// </summary>
        private void CustomNodeCellEditForDdfAndEds(ViewModuleBase node, object sender, GetCustomNodeCellEditEventArgs e)
        {
            switch (e.Column.FieldName)
            {
                case "IsChecked":
                    {
                        if (node.ViewModuleType == ViewModuleType.Device)
                        {
                            if (node.IsReadOnly)
                            {
                                e.RepositoryItem = this._repositoryItemTextEmptyString;
                                break;
                            }
                            RepositoryItemCheckEdit checkbox = new RepositoryItemCheckEdit()
                            {
                                GlyphAlignment = HorzAlignment.Center
                            };
                            checkbox.CheckedChanged += Checkbox_CheckedChanged;
                            e.RepositoryItem = checkbox;
                        }
                        else
                        {
                            e.RepositoryItem = this._repositoryItemText;
                        }
                    }
                    break;

                case nameof(ViewModuleBase.Message):
                    {
                        switch (node.FileStatus)
                        {
                            case FileManagerEnum.FileStatus.Error:
                                e.RepositoryItem = this._repositoryItemTextError;
                                break;

                            case FileManagerEnum.FileStatus.Normal:
                                e.RepositoryItem = this._repositoryItemTextApply;
                                break;

                            case FileManagerEnum.FileStatus.Warning:
                                e.RepositoryItem = this._repositoryItemTextWarning;
                                break;

                            default:
                                e.RepositoryItem = this._repositoryItemText;
                                break;
                        }
                    }
                    break;

                default:
                    e.RepositoryItem = this._repositoryItemText;
                    break;
            }
        }

        /// <summary>
        /// IODD/ESI editors. Only editable file groups get a check box; it is left-aligned and
        /// shows the Name as its caption in both states. Every other row falls through to the plain
        /// editor. The Message column follows FileStatus as for EDS/DDF.
        /// </summary>
        private void CustomNodeCellEditForEsiAndIodd(ViewModuleBase node, object sender, GetCustomNodeCellEditEventArgs e)
        {
            switch (e.Column.FieldName)
            {
                case "IsChecked":
                    {
                        if (node.ViewModuleType == ViewModuleType.FileGroup)
                        {
                            if (!node.IsReadOnly)
                            {
                                RepositoryItemCheckEdit checkbox = new RepositoryItemCheckEdit()
                                {
                                    GlyphAlignment = HorzAlignment.Near,
                                    Caption = node.Name,
                                    DisplayValueChecked = node.Name,
                                    DisplayValueUnchecked = node.Name
                                };
                                checkbox.CheckedChanged += Checkbox_CheckedChanged;
                                e.RepositoryItem = checkbox;
                                break;
                            }
                        }
                        e.RepositoryItem = this._repositoryItemText;
                    }
                    break;

                case nameof(ViewModuleBase.Message):
                    {
                        switch (node.FileStatus)
                        {
                            case FileManagerEnum.FileStatus.Error:
                                e.RepositoryItem = this._repositoryItemTextError;
                                break;

                            case FileManagerEnum.FileStatus.Normal:
                                e.RepositoryItem = this._repositoryItemTextApply;
                                break;

                            case FileManagerEnum.FileStatus.Warning:
                                e.RepositoryItem = this._repositoryItemTextWarning;
                                break;

                            default:
                                e.RepositoryItem = this._repositoryItemText;
                                break;
                        }
                    }
                    break;

                default:
                    e.RepositoryItem = this._repositoryItemText;
                    break;
            }
        }

        /// <summary>
        /// The check column's header carries the check-all box, at the spot that MouseUp hit-tests,
        /// showing the state recorded in RepositoryItemCheckEditCheckAll.Tag (none: mixed).
        /// </summary>
        private void TreeList1_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column == null || e.Column.FieldName != "IsChecked")
            {
                return;
            }
            ControlPaint.DrawButton(e.Graphics, e.Bounds, ButtonState.Normal);
            // Uses the same rectangle that TreeList1_MouseUp hit-tests. The 13-px box is centered
            // vertically in it; for example, a scaled height of 18 puts the box 2 px below rect.Y.
            var rect = new Rectangle(e.Bounds.Left + 21, DPI.LogicalToDeviceUnits(e.Bounds.Top + 3), DPI.LogicalToDeviceUnits(22), DPI.LogicalToDeviceUnits(18));
            var box = new Rectangle(rect.X, rect.Y + (rect.Height - 13) / 2, 13, 13);
            if (this.RepositoryItemCheckEditCheckAll.Tag is bool isAllChecked)
            {
                ControlPaint.DrawCheckBox(e.Graphics, box, isAllChecked ? ButtonState.Checked : ButtonState.Normal);
            }
            else
            {
                ControlPaint.DrawMixedCheckBox(e.Graphics, box, ButtonState.Checked);
            }
            e.Handled = true;
        }

        private void TreeList1_MouseUp(object sender, MouseEventArgs e)
        {
            var treeList = sender as TreeList;
            var point = new Point(e.X, e.Y);
            var hitInfo = treeList.CalcHitInfo(point);
            // Only a left click inside the check-all rectangle of the IsChecked header toggles
            // rows. A null tag (mixed) checks every enabled row, and a bool tag applies its
            // opposite; for example, a tag of false leads to SetCanClickValueState(true). The tag
            // is then recomputed.
            if (hitInfo.Column != null && e.Button == MouseButtons.Left)
            {
                if (hitInfo.Column.FieldName != "IsChecked")
                {
                    return;
                }
                var columnInfo = treeList.ViewInfo.ColumnsInfo[hitInfo.Column];
                var rect = new Rectangle(columnInfo.Bounds.Left + 21, DPI.LogicalToDeviceUnits(columnInfo.Bounds.Top + 3), DPI.LogicalToDeviceUnits(22), DPI.LogicalToDeviceUnits(18));
                if (rect.Contains(point))
                {
                    if (this.RepositoryItemCheckEditCheckAll.Tag == null)
                    {
                        this.FileOperator.SetCanClickValueState(true);
                        SetCheckAllStateToTag();
                    }
                    else if (this.RepositoryItemCheckEditCheckAll.Tag is bool isAllChecked)
                    {
                        this.FileOperator.SetCanClickValueState(!isAllChecked);
                        SetCheckAllStateToTag();
                    }
                    else
                    {
                        // A tag that is neither null nor bool returns here without pinning the
                        // scroll position. Every other path reaches StopTreeListAutoScrolls.
                        return;
                    }
                }
            }
            this.StopTreeListAutoScrolls();
        }

        private void SetCheckAllStateToTag()
        {
            // The header drawing reads a bool as all on or all off, and any other value as mixed.
            this.RepositoryItemCheckEditCheckAll.Tag = this.FileOperator.GetAllEnableCheckState();
        }

        private void StopTreeListAutoScrolls()
        {
            // Hit-tests the point given by the tree's Location, used as a client point. Only when
            // that point lands on a row does it reassign TopVisibleNodeIndex inside
            // BeginUpdate/EndUpdate, which keeps the view on its current top row.
            TreeListHitInfo hitInfo = this.treeList1.CalcHitInfo(this.treeList1.Location);
            if (!hitInfo.InRow)
            {
                return;
            }
            this.treeList1.BeginUpdate();
            int topVisibleNodeIndex = this.treeList1.TopVisibleNodeIndex;
            this.treeList1.TopVisibleNodeIndex = topVisibleNodeIndex;
            this.treeList1.EndUpdate();
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Bound to the tree's right-click popup menu.
            this.treeList1.ExpandAll();
        }

        private void BarButtonItemCollapseAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Bound to the tree's right-click popup menu.
            this.treeList1.CollapseAll();
        }

        private void TreeList1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
                        
            // The designer selects the node on right click before this menu opens at the cursor.
            this.popupMenu1.ShowPopup(Cursor.Position);
        }
    }
}
