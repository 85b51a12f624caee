/*
 * Supplies the context menu for one C resource file node. It lets the user delete that resource
 * from the project or save it to a single file, and passes Check and Compile to the device's
 * operation holder. Both delete and export reach the POU through node.Resource, while the
 * CLangResourceManager owns the resource list and the last-used file name. GetCommandHandler gives
 * null for every command it does not match.
 */
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class CResourceNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// The node.
        /// </summary>
        private CResouceTreeNode node;

        /// <summary>
        /// Device info.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// The C language resource manager
        /// </summary>
        private CLangResourceManager cLangResourceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="CResourceNodeMenuViewModel"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="deviceInfoObject">Device info.</param>
        /// <param name="cLangResourceManager">The c language resource manager.</param>
        public CResourceNodeMenuViewModel(CResouceTreeNode node, DeviceInfoObject deviceInfoObject, CLangResourceManager cLangResourceManager)
        {
            this.node = node;
            this.deviceInfoObject = deviceInfoObject;
            this.cLangResourceManager = cLangResourceManager;

            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            this.ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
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
            if (command is DeleteCommand)
            {
                // Delete follows both the device edit lock and the node's own EnableDelete flag.
                // Export is not gated and is always enabled.
                handler = new DelegateCommandHandler(() => this.DeleteOperation(), () => this.CanDelete());
            }
            else if (command is ExportCommand)
            {
                handler = new DelegateCommandHandler(() => this.ExportFile(), () => this.CanExportFile());
            }
            else if (command is CheckCommand)
            {
                handler = this.deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = this.deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }

            return handler;
        }

        /// <summary>
        /// Determines whether this instance can delete.
        /// </summary>
        /// <returns>bool.</returns>
        private bool CanDelete()
        {
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableDelete;
        }

        /// <summary>
        /// Deletes the operation.
        /// </summary>
        private void DeleteOperation()
        {
            string question = UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION");
            string caption = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");
            // The confirmation defaults to No, and only an explicit Yes removes the node's
            // Resource from the manager's list.
            if (MessageBoxService.Show(question, caption, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.No) == System.Windows.MessageBoxResult.Yes)
            {
                this.cLangResourceManager.CResourceList.Remove(this.node.Resource);
            }
        }

        /// <summary>
        /// Determines whether this instance [can export file].
        /// </summary>
        /// <returns><c>true</c> if this instance can export file; otherwise, <c>false</c>.</returns>
        private bool CanExportFile()
        {
            return true;
        }

        /// <summary>
        /// Exports the file.
        /// </summary>
        private void ExportFile()
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                // The save dialog is prefilled with the resource's POU name, and SetFilterIndex
                // preselects the filter that matches its extension.
                string fileName = this.node.Resource.Name;
                saveFileDialog.FileName = fileName;
                saveFileDialog.Filter = this.cLangResourceManager?.FileDialogFilterFormat;
                SetFilterIndex(saveFileDialog, fileName);
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_BASICDESIGNER_PURCHASING_EXPORT");
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    UIFramework.UIFrameworkManager.LoadingDecoratorManager.Start(null, new UIFramework.LoadStateEventArgs(UIFramework.LoadState.LoadBegin, "BOP_Loading"));
                    string outputString = saveFileDialog.FileName;
                    // The chosen path is stored as LatestFileName before the checks below, so it
                    // is kept even if nothing is written.
                    this.cLangResourceManager.LatestFileName = outputString;

                    // An existing target file is never replaced here. The user gets a notice
                    // naming the resource rather than the chosen path, and nothing is written.
                    if (System.IO.File.Exists(outputString))
                    {
                        string isExistsString = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_MSG_ALREADY_EXISTS");
                        string cannotExportString = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_FILE_CAN_NOT_BE_EXPORTED");
                        MessageBoxService.Show(fileName + " " + isExistsString, cannotExportString, MessageBoxImage.Information);
                    }
                    else if (!string.IsNullOrWhiteSpace(outputString))
                    {
                        // The node writes the file itself, and a blank path is skipped.
                        this.node.ExportFile(outputString);
                    }

                    // This runs after either branch, so the loading indicator closes whether or
                    // not a file was written.
                    UIFramework.UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                }
            }
        }

        /// <summary>
        /// Sets the index of the filter.
        /// </summary>
        /// <param name="saveFileDialog">The save file dialog.</param>
        /// <param name="fileName">Name of the file.</param>
        private static void SetFilterIndex(SaveFileDialog saveFileDialog, string fileName)
        {
            // EndsWith here is case-sensitive, so main.c maps to 1, defs.h to 2, and main.C or
            // notes.txt to 3.
            if (fileName.EndsWith(".c"))
            {
                // FilterIndex is 1-based and points into the FileDialogFilterFormat string, so
                // these numbers must follow the order of the entries in that filter.
                saveFileDialog.FilterIndex = 1;
            }
            else if (fileName.EndsWith(".h"))
            {
                saveFileDialog.FilterIndex = 2;
            }
            else
            {
                saveFileDialog.FilterIndex = 3;
            }
        }
    }
}
