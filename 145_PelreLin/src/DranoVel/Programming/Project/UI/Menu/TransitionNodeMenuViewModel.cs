/*
 * Backs the context menu of a single transition in the project tree. It builds the menu entries
 * and maps menu commands to handlers, most of which are enabled only while the device allows
 * editing. Copy, cut, paste and delete act on the owning POU's transition list. Copy and cut store
 * the transition as XML under a clipboard format named Transition, and paste reads that format
 * back, renaming clashing names before adding each transition to the POU. Before copying or
 * cutting, CheckPassword may show up to three modal password dialogs in a fixed order, and the
 * constructor hands the copy and paste delegates to the tree node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using System.Xml.Linq;

using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;

using PelreLin.DranoVel.Programming.Utility.Xml;

using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class TransitionNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Tree node this menu belongs to; its ActiveEditor, Enable flags and security data steer
        /// the operations below.
        /// </summary>
        private TransitionTreeNode node;
        /// <summary>
        /// POU that receives pasted transitions and loses deleted ones through its
        /// TransitionManager list; its names are also checked for duplicates on paste.
        /// </summary>
        private POU pou;
        private DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// Supplies the TransitionReader that turns pasted XML back into transition objects.
        /// </summary>
        private ProgrammingProjectFileReader projectFileReader;

        /// <summary>
        /// Raised by the Property command with the node's current transition.
        /// </summary>
        public event Action<Transition> Properties;

        public TransitionNodeMenuViewModel(TransitionTreeNode node, POU pou, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            // Gives the tree node the same paste check and the same paste and copy actions as the
            // menu, so both paths run one implementation.
            this.node.CanPaste= this.CanPaste;
            this.node.PasteAction = this.PasteOperation;
            this.node.CopyAction = this.CopyOperation;
            this.pou = pou;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;

            // Menu order: edit commands, export and import, check and compile, transfer and online
            // state, then properties, with separator entries between the groups.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Picks a handler by the command's runtime type; commands with no branch here, such as
        /// Export, Import, Upload, Download, Online and Offline, get null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler resultCommandHandler = null;

            if (command is CutCommand)
            {
                resultCommandHandler = new DelegateCommandHandler(CutOperation, CanCut);
            }
            else if (command is PasteCommand)
            {
                resultCommandHandler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CopyCommand)
            {
                resultCommandHandler = new DelegateCommandHandler(CopyOperation, CanCopy);
            }
            else if (command is DeleteCommand)
            {
                resultCommandHandler = new DelegateCommandHandler(DeleteOperation, CanDelete);
            }
            else if (command is CheckCommand)
            {
                // Check and compile use the handlers held by the device object instead of ones
                // built here.
                resultCommandHandler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                resultCommandHandler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                // Properties are available only while the device is editable.
                resultCommandHandler = new DelegateCommandHandler(() => { Properties?.Invoke(node.TransitionData); }, () => !deviceInfoObject.CanNotEdit);
            }

            return resultCommandHandler;
        }

        #region Copy Operation
        private bool CanCopy()
        {
            // Copy needs the device editable and the node allowing copy.
            return (!this.deviceInfoObject.CanNotEdit) && node.EnableCopy;
        }

        private void CopyOperation()
        {
            // While an inline editor is open on the node, copy goes to that text box and the
            // Transition clipboard format is left untouched.
            if (node?.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
            }
            else
            {
                // The transition's owning POU is passed so its own password can be asked for; if
                // any dialog closes without OK, nothing is copied.
                if (this.CheckPassword(node.TransitionData.Owner))
                {
                    // The transition is written as the child of a wrapper element named
                    // Transition; paste iterates the wrapper's children, so this shape has to
                    // match.
                    XElement data = new XElement("Transition");
                    node.TransitionData.AppendXml(data);
                    // The XML text is stored under the custom clipboard format Transition, which
                    // CanPaste and both paste handlers test for.
                    Clipboard.SetData("Transition", data.ToString());
                }
            }
        }

        #endregion

        #region Paste Operation
        private bool CanPaste()
        {
            // Paste is offered when the device is editable and either the clipboard holds the
            // Transition format or an inline editor can take a text paste.
            return !this.deviceInfoObject.CanNotEdit && (Clipboard.ContainsData("Transition") || node?.ActiveEditor != null);
        }

        private void PasteOperation()
        {
            if (node?.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
            else
            {
                if (Clipboard.ContainsData("Transition"))
                {
                    // Each child of the parsed root becomes one new transition, so a wrapper from
                    // a single copy adds exactly one.
                    var root = XDocument.Parse(Clipboard.GetData("Transition").ToString()).Root;
                    foreach (var transitionElement in root.Elements())
                    {
                        // Example: pasting a transition named T1 into a POU that already has a T1
                        // replaces the name with what GetVaildSubObjNameWithoutDuplicate returns;
                        // a unique name is kept as it is.
                        var vaildName = transitionElement.Attribute(PLCopenXMLTag.Name).Value;
                        if (pou.CheckSubObjectNameDuplicated(vaildName))
                        {
                            vaildName = pou.GetVaildSubObjNameWithoutDuplicate(vaildName);
                        }
                        // The name is written back into the XML before reading, so the created
                        // transition carries the final name.
                        transitionElement.SetAttributeValue(PLCopenXMLTag.Name, vaildName);

                        var transitionData = this.projectFileReader.TransitionReader.ReadTransitionElement(transitionElement);
                        // For ladder sheets the transition coil is updated to the possibly changed
                        // name, keeping it in step with the transition.
                        if (transitionData.CodeWorkSheet is LDWorkSheet)
                        {
                            (transitionData.CodeWorkSheet as LDWorkSheet).ProgrammingDataLoader.ModifyTransitionCoil(transitionData.Name);
                        }

                        // The new transition joins the POU through the same TransitionManager list
                        // that delete removes from.
                        pou.TransitionManager.TransitionList.Add(transitionData);
                    }
                }
            }
        }

        #endregion

        #region Cut Operation

        private bool CanCut()
        {
            // Cut needs the device editable and the node allowing cut.
            return !this.deviceInfoObject.CanNotEdit && node.EnableCut;
        }

        private void CutOperation()
        {
            if (node?.ActiveEditor != null)
            {
                (node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Cut();
            }
            else
            {
                // Cut is copy followed by delete; the clipboard is written before the delete
                // prompt, so answering No keeps the transition while the clipboard already holds
                // its copy.
                if (this.CheckPassword(node.TransitionData.Owner))
                {
                    XElement data = new XElement("Transition");
                    node.TransitionData.AppendXml(data);
                    Clipboard.SetData("Transition", data.ToString());
                    this.DeleteOperation();
                }
            }
        }

        #endregion

        #region Delete Operation
        private bool CanDelete()
        {
            return !this.deviceInfoObject.CanNotEdit && node.EnableDelete;
        }

        private void DeleteOperation()
        {
            // Confirmation uses localized texts; only a Yes answer removes the node's transition
            // from the POU list.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"), UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo) == MessageBoxResult.Yes)
            {
                pou.TransitionManager.TransitionList.Remove(node.TransitionData);
            }
        }

        #endregion

        /// <summary>
        /// Runs up to three modal checks in order: project password, program ID, POU password. Each
        /// later check runs only if no earlier dialog was refused, and the result tells the caller
        /// whether to go on.
        /// </summary>
        private bool CheckPassword(POU pou)
        {
            // Stays true unless a dialog closes without OK; the Closed handlers below clear it.
            bool isOpeningEditor = true;

            // Project Password
            if (node.PlcSecurityData.HasProjectPassword && !node.PlcSecurityData.IsProjectLoginOnce)
            {
                // Shown only while a project password exists and has not yet been entered with OK;
                // success sets IsProjectLoginOnce so later copies skip this dialog.
                PasswordDialogView view = new PasswordDialogView();
                // Allowed input length comes from the SEC_Pwd entry of the node's security infos.
                int minLength = this.node.PlcSecurityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
                int maxLength = this.node.PlcSecurityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;
                PasswordDialogViewModel vm = new PasswordDialogViewModel(minLength, maxLength);
                view.DataContext = vm;

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
                popupWindow.CustomContent = view;
                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.Owner = Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                // The dialog checks input against the stored project password with CompareTo,
                // accepting only a zero result.
                vm.ValidatePassword = (string pw) =>
                {
                    return pw.CompareTo(this.node.PlcSecurityData.ProjectPassword) == 0;
                };

                // Closing from the view model closes the window, which raises Closed below.
                vm.Closed = popupWindow.Close;

                // Closed fires before ShowDialog returns, so the flag is settled by the time the
                // next check runs.
                popupWindow.Closed += (s, e) =>
                {
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        this.node.PlcSecurityData.IsProjectLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };

                popupWindow.ShowDialog();
            }

            // Program Id
            if (isOpeningEditor && node.PlcSecurityData.HasProgramId && !node.PlcSecurityData.IsProgramIdLoginOnce)
            {
                // Same flow for the program ID, using the SEC_Id length limits and setting
                // IsProgramIdLoginOnce on success.
                PasswordDialogView view = new PasswordDialogView();
                int minLength = this.node.PlcSecurityData.SecurityInfos["SEC_Id"].PasswordMinLength;
                int maxLength = this.node.PlcSecurityData.SecurityInfos["SEC_Id"].PasswordMaxLength;
                PasswordDialogViewModel vm = new PasswordDialogViewModel(minLength, maxLength);
                view.DataContext = vm;

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_ProgramId");
                popupWindow.CustomContent = view;
                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.Owner = Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                vm.ValidatePassword = (string pw) =>
                {
                    return pw.CompareTo(this.node.PlcSecurityData.ProgramId) == 0;
                };

                vm.Closed = popupWindow.Close;

                popupWindow.Closed += (s, e) =>
                {
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        this.node.PlcSecurityData.IsProgramIdLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };

                popupWindow.ShowDialog();
            }

            // Pou password
            if (isOpeningEditor && pou.SecurityInfo.HasPassword)
            {
                // The POU password has no remembered login flag, so it is asked on every copy or
                // cut in a protected POU; its length limits are fixed at 4 to 16.
                PasswordDialogView view = new PasswordDialogView();
                PasswordDialogViewModel vm = new PasswordDialogViewModel(4, 16);
                view.DataContext = vm;

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PouPwd");
                popupWindow.CustomContent = view;
                // Fixed width of 300 with only the height sized to content, unlike the two earlier
                // dialogs.
                popupWindow.Width = 300;
                popupWindow.SizeToContent = SizeToContent.Height;
                popupWindow.Owner = Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                vm.ValidatePassword = (string pw) =>
                {
                    return pw.CompareTo(pou.SecurityInfo.Password) == 0;
                };

                vm.Closed = popupWindow.Close;

                popupWindow.Closed += (s, e) =>
                {
                    if (vm.DialogResult != MessageBoxResult.OK)
                    {
                        isOpeningEditor = false;
                    }
                };

                popupWindow.ShowDialog();
            }

            return isOpeningEditor;
        }
    }
}
