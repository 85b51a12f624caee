/*
 * Drives the context menu of the tree node that holds a device's C resource files, moving those
 * files between disk and the project through CLangResourceManager. Import lets the user pick
 * several files, reads each one as text with a detected encoding, and wraps it in a new C_RESOURCE
 * POU. Each new POU is added to the manager's CResourceList and its editor is opened. Export
 * writes every resource to one chosen folder, after counting the name clashes there and asking the
 * user to confirm. GetCommandHandler binds Import and Export to these routines and Check and
 * Compile to the device's operation holder, and gives null for any other command.
 */
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.MessageBox;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class CResourceMotherNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// The node.
        /// </summary>
        private ITreeNodeItem node;

        /// <summary>
        /// Device info.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// The C language resource manager
        /// </summary>
        private CLangResourceManager cLangResourceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CResourceMotherNodeMenuViewModel"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="deviceInfoObject">Device info.</param>
        /// <param name="cLangResourceManager">The c language resource manager.</param>
        public CResourceMotherNodeMenuViewModel(ITreeNodeItem node, DeviceInfoObject deviceInfoObject, CLangResourceManager cLangResourceManager)
        {
            this.node = node;
            this.deviceInfoObject = deviceInfoObject;
            this.cLangResourceManager = cLangResourceManager;

            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
        }

        /// <summary>
        /// Gets the command handler.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>handler.</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is ImportCommand)
            {
                // Import follows the device's edit lock through CanImportFile. Export is always
                // enabled, because CanExportFiles returns true.
                handler = new DelegateCommandHandler(() => this.ImportFile(), () => this.CanImportFile());
            }
            else if (command is ExportCommand)
            {
                handler = new DelegateCommandHandler(() => this.ExportFiles(), () => this.CanExportFiles());
            }
            else if (command is CheckCommand)
            {
                // Check and Compile use the device-wide operations from deviceInfoObject,
                // whichever resource node holds the menu.
                handler = this.deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = this.deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }

            return handler;
        }

        /// <summary>
        /// Determines whether this instance can edit.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit; otherwise, <c>false</c>.</returns>
        private bool CanEdit()
        {
            return !this.deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Determines whether this instance can paste.
        /// </summary>
        /// <returns>bool.</returns>
        private bool CanPaste()
        {
            return false;
        }

        /// <summary>
        /// Validates the drag on folder.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns><c>true</c> if valid drag, <c>false</c> otherwise.</returns>
        private bool ValidDragOnFolder(ITreeNodeItem node)
        {
            return false;
        }

        /// <summary>
        /// Determines whether this instance can import file.
        /// </summary>
        /// <returns>True if can import file, false otherwise.</returns>
        private bool CanImportFile()
        {
            return !this.deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Imports the file.
        /// </summary>
        private void ImportFile()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // The filter string comes from the manager, and FilterIndex 1 preselects its first
                // entry. Multiselect lets one import add several resources.
                openFileDialog.Filter = this.cLangResourceManager?.FileDialogFilterFormat;
                openFileDialog.FilterIndex = 1;
                openFileDialog.Multiselect = true;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Import");

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The loading indicator spans the whole loop and is stopped once after it, not
                    // once per file.
                    UIFramework.UIFrameworkManager.LoadingDecoratorManager.Start(null, new UIFramework.LoadStateEventArgs(UIFramework.LoadState.LoadBegin, "BOP_Loading"));
                    string[] files = openFileDialog.FileNames;
                    // LatestFileName records the last full path in the selection, whether or not
                    // that file is later imported or rejected.
                    this.cLangResourceManager.LatestFileName = files.LastOrDefault();

                    foreach (string fileName in files)
                    {
                        // Paths that no longer exist are skipped without a message.
                        if (System.IO.File.Exists(fileName))
                        {
                            FileInfo selectedFile = new FileInfo(fileName);
                            // Clashes are looked up by the bare file name including its extension,
                            // so a selected path ending in main.c is looked up as main.c. That
                            // same string becomes the new POU's name.
                            if (this.cLangResourceManager?.TryGetCResourceByName(selectedFile.Name, out _) ?? false)
                            {
                                string isExistsString = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_MSG_ALREADY_EXISTS");
                                string cannotImportString = UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_NTC_IMPORT_FAIL");
                                // A clash is reported and that file is skipped, but the rest still
                                // import. For example, choosing main.c and util.h while main.c
                                // already exists reports main.c and adds only util.h.
                                MessageBoxService.Show(selectedFile.Name + " " + isExistsString, cannotImportString, MessageBoxImage.Information);
                            }
                            else
                            {
                                // Each import resolves its own body worksheet from the container.
                                // The text is filled in only when that object is a TextWorkSheet;
                                // otherwise the body is used as resolved.
                                ICodeWorkSheet bodyCodeWorkSheet = Caliburn.Micro.IoC.Get<CWorkSheet>();
                                if (bodyCodeWorkSheet is TextWorkSheet textWorkSheetBody)
                                {
                                    string fileTextContents = string.Empty;
                                    // The encoding is detected from the file's bytes. When the
                                    // detector returns no result, the platform default encoding is
                                    // used instead.
                                    UtfUnknown.DetectionResult fileDetectionResult = UtfUnknown.CharsetDetector.DetectFromFile(fileName);
                                    if (fileDetectionResult != null)
                                    {
                                        UtfUnknown.DetectionDetail fileDetectedResultDetail = fileDetectionResult.Detected;
                                        fileTextContents = System.IO.File.ReadAllText(fileName, fileDetectedResultDetail.Encoding);
                                    }
                                    else
                                    {
                                        fileTextContents = System.IO.File.ReadAllText(fileName, System.Text.Encoding.Default);
                                    }

                                    textWorkSheetBody.Text = fileTextContents;
                                }

                                // The local variable sheet takes the file name and a fresh
                                // GlobalId on every import.
                                LocalVarWorkSheet localVariablesWorkSheet = new LocalVarWorkSheet()
                                {
                                    Name = selectedFile.Name,
                                    GlobalId = Guid.NewGuid(),
                                };

                                // The POU is named after the file, typed C_RESOURCE, and built
                                // from the body sheet and the variable sheet. It is added to
                                // CResourceList first, and then its editor is opened by that name.
                                POU cResourcePOU = new POU(selectedFile.Name, PouType.C_RESOURCE, new Body(bodyCodeWorkSheet), new PouInterface(localVariablesWorkSheet));
                                this.cLangResourceManager.CResourceList.Add(cResourcePOU);
                                this.cLangResourceManager.TryOpenProgramEditor(cResourcePOU.Name);
                            }
                        }
                    }

                    UIFramework.UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can export files] the specified context.
        /// </summary>
        /// <returns><c>true</c> if this instance can export files; otherwise, <c>false</c>.</returns>
        private bool CanExportFiles()
        {
            return true;
        }

        /// <summary>
        /// Exports the files.
        /// </summary>
        private void ExportFiles()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.Description = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_BASICDESIGNER_PURCHASING_EXPORT") + " : " +
                    UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_CHOOSE_FILE_PATH");

                // The folder dialog starts in the last export folder only when that folder still
                // exists; otherwise it opens with its defaults.
                if (Directory.Exists(this.cLangResourceManager.LatestDirectory))
                {
                    // 如果存在最後一次輸出的路徑，從該目錄開始顯示
                    folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
                    folderBrowserDialog.SelectedPath = this.cLangResourceManager.LatestDirectory;
                }

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    // An OK result with an empty path ends the export without writing anything.
                    if (string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                    {
                        return;
                    }

                    bool isExportFile = true;
                    // The prompt appears only when at least one resource name already exists as a
                    // file in the folder. Answering No cancels the whole export, while Yes hands
                    // the full resource list to ExportFiles.
                    if (this.TryGetDuplicatedFilesWarningMessage(folderBrowserDialog.SelectedPath, out string messageText))
                    {
                        string messageCaption = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT");
                        if (System.Windows.Forms.MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            isExportFile = false;
                        }
                    }

                    if (isExportFile)
                    {
                        // The manager's out result is discarded here.
                        this.cLangResourceManager.ExportFiles(folderBrowserDialog.SelectedPath, out _);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the duplicated file count.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns>int.</returns>
        private int GetDuplicatedFileCount(string folder)
        {
            // The count stays -1 when the folder is missing or there are no resources, and is 0 or
            // more otherwise. The caller treats both -1 and 0 as no clash.
            int duplicatedFileCount = -1;

            ObservableCollection<POU> cResourceList = this.cLangResourceManager.CResourceList;

            if (Directory.Exists(folder) && cResourceList != null && cResourceList.Any())
            {
                duplicatedFileCount = 0;
                foreach (POU file in cResourceList)
                {
                    // A resource clashes when a file with exactly its POU name exists directly in
                    // the folder. For example, resources main.c and util.h with only main.c in the
                    // folder give a count of 1.
                    if (System.IO.File.Exists(System.IO.Path.Combine(folder, file.Name)))
                    {
                        duplicatedFileCount++;
                    }
                }
            }

            return duplicatedFileCount;
        }

        /// <summary>
        /// Gets the duplicated files warning message.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="messageText">The message text.</param>
        /// <returns>True or false.</returns>
        private bool TryGetDuplicatedFilesWarningMessage(string folder, out string messageText)
        {
            messageText = string.Empty;

            string currentCulture = UIFramework.UIFrameworkManager.LanguageManager.CurrentCulture.Name;

            int duplicatedCount = this.GetDuplicatedFileCount(folder);
            // The message is built even when there is nothing to warn about, with its
            // @duplicatedCount placeholder replaced by the count. For -1 or 0 the text is
            // produced, but the false result keeps it from being shown.
            messageText = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_CResource_ExportHasDuplicatedFiles").Replace("@duplicatedCount", duplicatedCount.ToString());
            return duplicatedCount > 0;
        }
    }
}
