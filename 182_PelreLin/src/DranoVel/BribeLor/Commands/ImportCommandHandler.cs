/*
 * Imports data into the current project's programmable devices from an encrypted export file or a
 * CSV file chosen by the user. Run opens a file dialog and routes by extension. An export file is
 * decrypted with a password asked for in a modal dialog, and the resulting XML goes to an import
 * dialog. A CSV path goes straight to a CSV import dialog that also gets the tree view manager.
 * Both dialogs receive only the devices that implement IProgrammingDevice, and Update enables the
 * command only while a project exists and none of its devices is online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Modules.General.Csv;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using Microsoft.Win32;
using System.Windows.Controls;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    public class ImportCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Supplied at construction and enumerated on each import to build the list of programmable
        /// devices.
        /// </summary>
        IEnumerable<IDevice> deviceList = null;
        ITreeViewManager treeViewManager;
        /// <summary>
        /// Used by Update to read the current project's devices for the online check.
        /// </summary>
        SolutionExplorerViewModel solution;

        public ImportCommandHandler(IEnumerable<IDevice> deviceList, ITreeViewManager manager, SolutionExplorerViewModel solution)
        {
            this.deviceList = deviceList;
            this.treeViewManager = manager;
            this.solution = solution;
        }

        private void ImportExportFile(string filePath)
        {
            System.Xml.Linq.XDocument document = null;
            try
            {
                // Both flags are captured by the password callback: isFirst marks the first
                // prompt, and isCancel records that the user backed out.
                bool isFirst = true;
                bool isCancel = false;
                // Each time DecryptXml invokes the callback, it builds and shows a fresh password
                // dialog and returns the entered password.
                document = CryptionService.DecryptXml(filePath, () =>
                     {
                         PasswordDialogView viewCompare = new PasswordDialogView();

                         PasswordDialogViewModel vmPasswordDialogViewModel = new PasswordDialogViewModel();
                         // Entered passwords are limited to 12 characters.
                         vmPasswordDialogViewModel.PasswordVM.PasswordMaxLength = 12;
                         viewCompare.DataContext = vmPasswordDialogViewModel;
                         PopupWindowView window = new PopupWindowView();
                         window.Title = UIFrameworkManager.LanguageManager.GetString("SEC_Pwd");
                         window.CustomContent = viewCompare;
                         window.SizeToContent = SizeToContent.WidthAndHeight;
                         window.Owner = Application.Current.MainWindow;
                         window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                         window.ShowIcon = false;
                         window.ResizeMode = ResizeMode.NoResize;
                         // Lets the view model close its own window when the user confirms or
                         // cancels.
                         vmPasswordDialogViewModel.Closed = window.Close;
                         window.Closed += (s, e) =>
                         {
                         };
                         // The first prompt shows no error; any later prompt in the same import
                         // opens with the wrong-password message.
                         if (isFirst)
                         {
                             isFirst = false;
                         }
                         else
                         {
                             vmPasswordDialogViewModel.PasswordVM.ErrorMessage = IoC.Get<ILanguageManager>().GetString("SEC_ErrPwd");
                         }
                         window.ShowDialog();
                         if (vmPasswordDialogViewModel.DialogResult == MessageBoxResult.OK)
                         {
                             return vmPasswordDialogViewModel.PasswordVM.Password;
                         }
                         else
                         {
                             // Any result other than OK counts as a cancel; the flag is checked
                             // after DecryptXml returns.
                             isCancel = true;
                             return "";
                         }
                     });

                // A cancelled password prompt ends the import silently, without the cannot-import
                // message.
                if (isCancel)
                {
                    return;
                }

                // No document and no cancel means the file could not be imported; the user is
                // told, and the import dialog below is skipped.
                if (document == null)
                {
                    MessageBoxService.Show(IoC.Get<ILanguageManager>().GetString("BOP_Err_Msg_File_Cant_Imported"), IoC.Get<ILanguageManager>().GetString("BOP_Err_Caption_File_Imported"), "", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex)
            {
                // If decryption throws, the message is shown and logged, and document is still
                // null, so no import dialog opens.
                MessageBoxService.Show(ex.Message, "", "", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                LogService.Error(ex.Message);
            }


            if (document != null)
            {
                ImportView viewImport = new ImportView();
                PopupWindowView wind = new PopupWindowView();
                wind.Title = IoC.Get<ILanguageManager>().GetString("Import");
                wind.CustomContent = viewImport;
                wind.ResizeMode = ResizeMode.NoResize;
                wind.SizeToContent = SizeToContent.WidthAndHeight;
                wind.Owner = Application.Current.MainWindow;
                wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                wind.ShowIcon = false;
                List<IProgrammingDevice> source = new List<IProgrammingDevice>();
                // Devices that do not implement IProgrammingDevice are skipped; an empty list is
                // still passed to the dialog.
                foreach (IDevice device in deviceList)
                {
                    if (device is IProgrammingDevice)
                    {
                        source.Add(device as IProgrammingDevice);
                    }
                }
                // The decrypted XML goes to the import view model, which performs the import; both
                // confirm and cancel just close the window.
                ImportViewModel vmImport = new ImportViewModel(source, document);
                viewImport.DataContext = vmImport;
                vmImport.Confirmed += (s, e) =>
                {
                    wind.Close();
                };
                vmImport.Cancel += (s, e) =>
                {
                    wind.Close();
                };
                wind.ShowDialog();
            }


        }

        private void ImportCsvFile(string filePath)
        {
            ImportView viewImport = new ImportView();
            PopupWindowView wind = new PopupWindowView();
            wind.Title = IoC.Get<ILanguageManager>().GetString("Import");
            wind.CustomContent = viewImport;
            wind.ResizeMode = ResizeMode.NoResize;
            wind.SizeToContent = SizeToContent.WidthAndHeight;
            wind.Owner = Application.Current.MainWindow;
            wind.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wind.ShowIcon = false;
            List<IProgrammingDevice> source = new List<IProgrammingDevice>();
            foreach (IDevice device in deviceList)
            {
                if (device is IProgrammingDevice)
                {
                    source.Add(device as IProgrammingDevice);
                }
            }
            // Unlike the export path, the file is not opened here; the view model gets the path
            // and the tree view manager.
            ImportCsvViewModel vmImport = new ImportCsvViewModel(source, filePath, treeViewManager);
            viewImport.DataContext = vmImport;
            vmImport.Confirmed += (s, e) =>
            {
                wind.Close();
            };
            vmImport.Cancel += (s, e) =>
            {
                wind.Close();
            };
            wind.ShowDialog();
        }

        /// <summary>
        /// 执行导入命令
        /// </summary>
        /// <param name="command">导入命令</param>
        public void Run(CommandViewModel command)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Indexes 1 and 2 are the export extension and 3 and 4 are ".csv", so one filter entry
            // lists and matches both export files and CSV files.
            openFileDialog.Filter = string.Format("{0} (*{1};*{3})|*{2};*{4}",
                IoC.Get<ILanguageManager>().GetString("EPT_Import_Files_Tip"),
                BribeLorProject.ExportExtension,
                BribeLorProject.ExportExtension,
                ".csv",
                ".csv");
            if (openFileDialog.ShowDialog() == true)
            {
                string filePath = openFileDialog.FileName;
                string extension = System.IO.Path.GetExtension(filePath);
                // Extensions are compared in upper case so the match ignores case; for example,
                // "DATA.CSV" still goes to the CSV import. Any other extension does nothing.
                if (extension.ToUpper() == BribeLorProject.ExportExtension.ToUpper())
                {
                    ImportExportFile(filePath);
                }
                else if (extension.ToUpper() == ".csv".ToUpper())
                {
                    ImportCsvFile(filePath);
                }
            }

        }
        /// <summary>
        /// 更新导入命令
        /// </summary>
        /// <param name="command">导入命令</param>
        public void Update(CommandViewModel command)
        {
            if (IoC.Get<PelreLin.DranoVel.Project.ISolutionManager>().IsExistProject)
            {
                // Reads the solution explorer's current project, not the device list given to the
                // constructor.
                IEnumerable<IDevice> devices = solution.Solution.CurrentProject.Devices.Where(device => device.IsOnLine);
                // Enabled only when no device is online; with one online device out of three, the
                // command is disabled.
                command.IsEnabled = !devices.Any();
            }
            else
            {
                command.IsEnabled = false;
            }
        }


    }
}
