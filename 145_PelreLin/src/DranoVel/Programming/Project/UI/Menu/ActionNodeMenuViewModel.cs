/*
 * Builds the right-click menu for an SFC action node in the project tree and supplies the handlers
 * behind its entries. The constructor fills ContextMenuCommands in a fixed grouped order and hooks
 * the node's own copy and paste delegates to the same private operations the menu uses.
 * GetCommandHandler maps each command by its runtime type. Cut, copy, paste and delete get
 * delegate handlers whose enablement depends on the device's CanNotEdit flag and the node's Enable
 * flags. Copy and cut write the action to the clipboard as XML under the "SfcAction" format, but
 * only after CheckPassword's prompts succeed. Paste reads that format back, renames clashing names
 * and adds the actions to the POU. When an editor is open on the node, cut, copy and paste act on
 * that editor's text instead.
 */
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Windows;
using System.Xml.Linq;
using Clipboard = System.Windows.Forms.Clipboard;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// Every operation reads the tree node's ActionData and changes the action list of the POU
    /// given to the constructor.
    /// </summary>
    public class ActionNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Raised by the Property command with the node's ActionData; nothing happens when no
        /// handler is attached.
        /// </summary>
        public event Action<SfcAction> Properties;

        private ActionTreeNode node;
        private POU pou;
        private DeviceInfoObject deviceInfoObject;
        private ProgrammingProjectFileReader projectFileReader;

        public ActionNodeMenuViewModel(ActionTreeNode node, POU pou, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader)
        {
            this.node = node;
            // These delegates let code that holds only the tree node run paste and copy through
            // this view model, so that route shares CanPaste, CheckPassword and the duplicate-name
            // handling; cut and delete get no such hook.
            this.node.CanPaste = () => { return CanPaste(); };
            this.node.PasteAction = () => { PasteOperation(); };
            this.node.CopyAction = () => { CopyOperation(); };
            this.pou = pou;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;

            // The order of additions is the display order: clipboard and delete, then export and
            // import, check and compile, transfer and online state, then properties, with
            // separator entries between the groups.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// Only Cut, Paste, Copy, Delete, Check, Compile and Property have a branch here; any other
        /// command, such as Export, Import, Upload, Download, Online or Offline, gets null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            if (command is CutCommand)
            {
                commandHandler = new DelegateCommandHandler(() =>
                {
                    CutOperation();
                }, () =>
                {
                    return CanCut();
                });
            }
            else if (command is PasteCommand)
            {
                commandHandler = new DelegateCommandHandler(() =>
                {
                    PasteOperation();
                }, () =>
                {
                    return CanPaste();
                });
            }
            else if (command is CopyCommand)
            {
                commandHandler = new DelegateCommandHandler(() =>
                {
                    CopyOperation();
                }, () =>
                {
                    return CanCopy();
                });
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DelegateCommandHandler(() =>
                {
                    DeleteOperation();
                }, () =>
                {
                    return CanDelete();
                });
            }
            else if (command is CheckCommand)
            {
                // Check and Compile reuse the device-wide handlers, so their enablement comes from
                // the device operation holder rather than from this node's flags.
                commandHandler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                commandHandler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                commandHandler = new DelegateCommandHandler(() =>
                {
                    this.Properties?.Invoke(this.node.ActionData);
                },
                () =>
                {
                    // Properties stays enabled whenever editing is allowed, regardless of the
                    // node's EnableCopy, EnableCut or EnableDelete flags.
                    return !deviceInfoObject.CanNotEdit;
                });
            }
            return commandHandler;
        }

        private bool CanCopy()
        {
            // Copy needs both an editable device and the node's own EnableCopy flag, which is read
            // through the TreeNodeItem base type.
            return !deviceInfoObject.CanNotEdit && (((TreeNodeItem)this.node).EnableCopy);
        }

        private void CopyOperation()
        {
            // With an editor open on the node, the editor's text is copied instead of the whole
            // action, and no password prompt runs.
            if (((TreeNodeItem)this.node)?.ActiveEditor != null)
            {
                (((TreeNodeItem)this.node).ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
            }
            else
            {
                // The action is serialized only after every required prompt succeeds; a cancelled
                // prompt leaves the clipboard unchanged.
                if (CheckPassword(this.node.ActionData.Owner))
                {
                    // AppendXml writes the action into this root element, and PasteOperation
                    // treats each child of the root as one action.
                    XElement actionElement = new XElement("SfcAction");
                    this.node.ActionData.AppendXml(actionElement);
                    // The XML is stored as a string under the custom format name "SfcAction", the
                    // same key that CanPaste and PasteOperation test.
                    Clipboard.SetData("SfcAction", actionElement.ToString());
                }
            }
        }

        /// <summary>
        /// Paste is enabled when editing is allowed and either SfcAction data is on the clipboard
        /// or an editor is open on the node; in the editor case, plain text on the clipboard is not
        /// examined here.
        /// </summary>
        private bool CanPaste()
        {
            bool hasPasteData = false;
            if (!deviceInfoObject.CanNotEdit)
            {
                if (Clipboard.ContainsData("SfcAction"))
                {
                    hasPasteData = true;
                }
                else
                {
                    if (((TreeNodeItem)this.node)?.ActiveEditor != null)
                    {
                        hasPasteData = true;
                    }
                }
            }
            return hasPasteData;
        }

        private void PasteOperation()
        {
            // An open editor takes precedence even when SfcAction data is on the clipboard, so the
            // action list is left untouched in that case.
            if (((TreeNodeItem)this.node)?.ActiveEditor != null)
            {
                (((TreeNodeItem)this.node).ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
            else
            {
                if (Clipboard.ContainsData("SfcAction"))
                {
                    // Each child of the parsed root becomes one action, so clipboard XML holding
                    // several children adds all of them in document order.
                    XDocument doc = XDocument.Parse(Clipboard.GetData("SfcAction").ToString());
                    var list = doc.Root.Elements();
                    foreach (var element in list)
                    {
                        // For example, pasting an action back into the POU it was copied from
                        // finds its name already taken, and the POU supplies a non-duplicate
                        // variant instead.
                        string name = element.Attribute(PLCopenXMLTag.Name).Value;
                        if (pou.CheckSubObjectNameDuplicated(name))
                        {
                            name = pou.GetVaildSubObjNameWithoutDuplicate(name);
                        }
                        // The possibly adjusted name is written back into the element before
                        // reading, so the reader builds the action under that name.
                        element.SetAttributeValue(PLCopenXMLTag.Name, name);
                        SfcAction action = projectFileReader.ActionReader.ReadActionElement(element);
                        // Adding the action to ActionList is the step that attaches it to the POU.
                        this.pou.ActionManager.ActionList.Add(action);
                    }
                }
            }
        }

        private bool CanCut()
        {
            // Cut uses the same editability rule as copy, but with the node's EnableCut flag.
            return !deviceInfoObject.CanNotEdit && (((TreeNodeItem)this.node).EnableCut);
        }

        private void CutOperation()
        {
            // With an editor open, only the editor's text is cut; the action itself and the action
            // list stay as they are.
            if (((TreeNodeItem)this.node)?.ActiveEditor != null)
            {
                (((TreeNodeItem)this.node).ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Cut();
            }
            else
            {
                if (CheckPassword(this.node.ActionData.Owner))
                {
                    XElement actionElement = new XElement("SfcAction");
                    this.node.ActionData.AppendXml(actionElement);
                    Clipboard.SetData("SfcAction", actionElement.ToString());
                    // Cut is a copy followed by DeleteOperation, so if the user answers No to the
                    // delete confirmation, the action stays but the clipboard already holds its
                    // copy.
                    DeleteOperation();
                }
            }
        }

        private bool CanDelete()
        {
            return !deviceInfoObject.CanNotEdit && ((TreeNodeItem)this.node).EnableDelete;
        }

        private void DeleteOperation()
        {
            // The action is removed from the POU's action list only when the confirmation returns
            // Yes.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
                                      UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"),
                                      string.Empty,
                                      System.Windows.MessageBoxButton.YesNo,
                                      System.Windows.MessageBoxImage.Question,
                                      ButtonType.Yes) == System.Windows.MessageBoxResult.Yes)
            {
                this.pou.ActionManager.ActionList.Remove(this.node.ActionData);
            }
        }

        /// <summary>
        /// Runs up to three modal prompts in order: project password, program ID, then the POU's
        /// password. Each prompt runs only if no earlier one failed, and the result is false once
        /// any is closed without OK. The parameter shadows the field; callers pass the action's
        /// Owner.
        /// </summary>
        private bool CheckPassword(POU pou)
        {
            // Starts true, so when no protection is configured the method returns true without
            // showing any dialog.
            bool isOpeningEditor = true;
            // Skipped once the project password has been accepted, because an OK result sets
            // IsProjectLoginOnce on the node's security data.
            if (this.node.PlcSecurityData.HasProjectPassword && !this.node.PlcSecurityData.IsProjectLoginOnce)
            {
                var passwordView = new PasswordDialogView();
                // The input length bounds come from the SEC_Pwd entry of the security settings.
                int minLength = this.node.PlcSecurityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
                int maxLength = this.node.PlcSecurityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;
                PasswordDialogViewModel viewModel = new PasswordDialogViewModel(minLength, maxLength);
                passwordView.DataContext = viewModel;

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
                popupWindow.CustomContent = passwordView;
                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.Owner = Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                // The dialog view model calls this to accept or reject the typed text; acceptance
                // requires CompareTo against the stored project password to return 0.
                viewModel.ValidatePassword = (pw) =>
                {
                    return pw.CompareTo(this.node.PlcSecurityData.ProjectPassword) == 0;
                };

                // The view model closes the window, and the window's Closed handler reads
                // DialogResult, so any close without an OK result counts as a failed prompt.
                viewModel.Closed = popupWindow.Close;
                popupWindow.Closed += (s, e) =>
                {
                    if (viewModel.DialogResult == System.Windows.MessageBoxResult.OK)
                    {
                        this.node.PlcSecurityData.IsProjectLoginOnce = true;
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };

                // ShowDialog blocks until the window closes, so the Closed handler has already
                // updated isOpeningEditor when the next check runs.
                popupWindow.ShowDialog();
            }

            // The program ID prompt mirrors the project prompt, using the SEC_Id length bounds and
            // the IsProgramIdLoginOnce flag.
            if (isOpeningEditor && this.node.PlcSecurityData.HasProgramId && !this.node.PlcSecurityData.IsProgramIdLoginOnce)
            {
                var passwordView = new PasswordDialogView();
                int minLength = this.node.PlcSecurityData.SecurityInfos["SEC_Id"].PasswordMinLength;
                int maxLength = this.node.PlcSecurityData.SecurityInfos["SEC_Id"].PasswordMaxLength;
                PasswordDialogViewModel viewModel = new PasswordDialogViewModel(minLength, maxLength);
                passwordView.DataContext = viewModel;

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_ProgramId");
                popupWindow.CustomContent = passwordView;
                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.Owner = Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                viewModel.ValidatePassword = (pw) =>
                {
                    return pw.CompareTo(this.node.PlcSecurityData.ProgramId) == 0;
                };

                viewModel.Closed = popupWindow.Close;
                popupWindow.Closed += (s, e) =>
                {
                    if (viewModel.DialogResult == System.Windows.MessageBoxResult.OK)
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
            // The POU password is asked on every call because no login-once flag is set for it;
            // its length bounds are fixed at 4 to 16 and the window width at 300.
            if (isOpeningEditor && pou.SecurityInfo.HasPassword)
            {
                var passwordView = new PasswordDialogView();
                PasswordDialogViewModel viewModel = new PasswordDialogViewModel(4, 16);
                passwordView.DataContext = viewModel;

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PouPwd");
                popupWindow.CustomContent = passwordView;
                popupWindow.Width = 300;
                popupWindow.SizeToContent = SizeToContent.Height;
                popupWindow.Owner = Application.Current.MainWindow;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                viewModel.ValidatePassword = (pw) =>
                {
                    return pw.CompareTo(pou.SecurityInfo.Password) == 0;
                };

                viewModel.Closed = popupWindow.Close;
                popupWindow.Closed += (s, e) =>
                {
                    if (viewModel.DialogResult != System.Windows.MessageBoxResult.OK)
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
