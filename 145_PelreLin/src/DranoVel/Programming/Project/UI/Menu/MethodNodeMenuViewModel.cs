/*
 * Builds the context menu for a method node in the project tree and supplies the handlers behind
 * its clipboard, delete, check, compile and properties commands. The constructor fills the command
 * list and hooks the node's own copy and paste actions to the same private operations.
 * GetCommandHandler matches a command instance to a handler, pairing each operation with a
 * predicate that turns it off while the device cannot be edited. Copy and cut write the method as
 * XML under a custom "Method" clipboard format, but only after CheckPassword's chain of dialogs
 * succeeds. Paste reads that format back and adds each method to the POU given at construction,
 * renaming any whose name is already taken; while the node has an active editor, cut, copy and
 * paste act on that editor's text instead.
 */
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Library;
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
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// Defines the menus for the Method nodes.
    /// </summary>
    public class MethodNodeMenuViewModel : ContextMenuViewModel
    {
        #region Fields
        /// <summary>
        /// The mehtod node.
        /// </summary>
        private MethodTreeNode node;

        /// <summary>
        /// The parent
        /// </summary>
        Type.POU pou;

        /// <summary>
        /// The device information object
        /// </summary>
        DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// The project file reader.
        /// </summary>
        private ProgrammingProjectFileReader projectFileReader;
        #endregion

        #region Events
        /// <summary>
        /// Occurs the Properties menu be clicked.
        /// </summary>
        public event System.Action<Type.Method, ProgrammingLibrary> Properties;
        #endregion

        #region Initializes
        /// <summary>
        /// Initializes a new instance of the <see cref="MethodNodeMenuViewModel"/> class.
        /// </summary>
        /// <param name="node">The method node.</param>
        public MethodNodeMenuViewModel(MethodTreeNode node, Type.POU pou, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader)
        {
            // The node is kept first because the operations wired onto it on the next lines read
            // its ActiveEditor, Method and security data when they run.
            this.node = node;
            // Giving the node the same predicate and actions as the menu means copy and paste
            // started from the node go through the same editor-first logic and password checks as
            // the menu items.
            this.node.CanPaste = CanPaste;
            this.node.PasteAction = PasteOperation;
            this.node.CopyAction = CopyOperation;
            this.pou = pou;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;
            // Commands appear in the menu in the order they are added, and the separator entries
            // split them into groups: clipboard and delete, export and import, check and compile,
            // transfer and online state, then properties.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }
        #endregion

        #region Get command handler
        /// <summary>
        /// Gets the command handler.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>ICommandHandler.</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Starts as null and stays null for any command that none of the branches below match.
            ICommandHandler commandHandler = null;

            if (command is CutCommand)
            {
                // A new DelegateCommandHandler is built on each call, pairing the operation with
                // its enable predicate so the menu can grey the item out.
                commandHandler = new DelegateCommandHandler(CutOperation, CanCut);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new DelegateCommandHandler(PasteOperation, CanPaste);
            }
            else if (command is CopyCommand)
            {
                commandHandler = new DelegateCommandHandler(CopyOperation, CanCopy);
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DelegateCommandHandler(DeleteOperation, CanDelete);
            }
            else if (command is CheckCommand)
            {
                // Check and compile do not use a method-specific handler; they return the handlers
                // held by the device's DeviceOperationHolder.
                commandHandler = deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                commandHandler = deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                // Raises Properties with the node's method and its library, and does nothing when
                // no handler is attached; the item is enabled only while the device allows
                // editing.
                commandHandler = new DelegateCommandHandler(() => { this.Properties?.Invoke(this.node.Method, this.node.libProjectLibrary); }, () => { return !this.deviceInfoObject.CanNotEdit; });
            }
            return commandHandler;
        }
        #endregion

        #region Operations
        #region Copy Operation
        /// <summary>
        /// Determines whether this instance can POU can copy.
        /// </summary>
        /// <returns><c>true</c> if this instance can copy; otherwise, <c>false</c>.</returns>
        private bool CanCopy()
        {
            // Copy needs both an editable device and the node's own EnableCopy flag.
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableCopy;
        }

        /// <summary>
        /// Copy POU operation.
        /// </summary>
        private void CopyOperation()
        {
            // When the node has an editor with focus, copy goes to that editor's text and the
            // method itself is not serialized.
            if (this.node?.ActiveEditor != null)//如果當前編輯器有Focus
                (this.node.ActiveEditor as TextEditBase).Copy();
            else
            {
                // CheckPassword is given the POU that owns the method, so the last password stage
                // checks that owner's password.
                if (CheckPassword(this.node.Method.MethodOwner))
                {
                    // The "Method" element is only a wrapper; paste treats each child of this root
                    // as one method element to read back.
                    XElement method = new XElement("Method");
                    this.node.Method.AppendXml(method);
                    // The XML is stored as a string under the format name "Method", which CanPaste
                    // and PasteOperation also test, so the three names must stay the same.
                    System.Windows.Forms.Clipboard.SetData("Method", method.ToString());
                }
            }
        }
        #endregion

        #region Paste Operation
        /// <summary>
        /// Determines whether this instance can paste.
        /// </summary>
        /// <returns><c>true</c> if this instance can paste; otherwise, <c>false</c>.</returns>
        private bool CanPaste()
        {
            // Returns true only when the device is editable and either the clipboard holds
            // "Method" data or an editor has focus; for example, an editable device with plain
            // text on the clipboard and no focused editor gives false.
            bool canPaste = false;

            // If the device cannot be edited, the checks inside are skipped and canPaste stays
            // false.
            if (!this.deviceInfoObject.CanNotEdit)
            {
                if (System.Windows.Forms.Clipboard.ContainsData("Method"))
                {
                    canPaste = true;
                }
                else
                {
                    if (this.node?.ActiveEditor != null)//如果當前編輯器有Focus
                        canPaste = true;
                    else
                        return false;
                }
            }
            return canPaste;
        }

        /// <summary>
        /// Paste POU operation.
        /// </summary>
        private void PasteOperation()
        {
            // A focused editor takes priority: even when the clipboard holds "Method" data, the
            // paste goes into the editor's text.
            if (this.node?.ActiveEditor != null)//如果當前編輯器有Focus
            {
                (this.node.ActiveEditor as TextEditBase).Paste();
            }
            else if (System.Windows.Forms.Clipboard.ContainsData("Method"))
            {
                // Parsing the stored string gives back the wrapper element written by copy or cut,
                // whose children are the method elements.
                XElement method = XDocument.Parse(System.Windows.Forms.Clipboard.GetData("Method").ToString()).Root;
                // Each child element is handled on its own, so a wrapper holding several methods
                // adds all of them in document order.
                foreach (XElement element in method.Elements())
                {
                    // Every element must have the name attribute; if it is missing, Attribute
                    // returns null and reading Value throws.
                    string methodName = element.Attribute(PLCopenXMLTag.Name).Value;

                    // A duplicate is expected when pasting into the POU the method was copied
                    // from, because the original is still there; the POU then supplies a
                    // replacement name.
                    if (this.pou.CheckSubObjectNameDuplicated(methodName))
                        methodName = this.pou.GetVaildSubObjNameWithoutDuplicate(methodName);

                    // The name, changed or not, is written back onto the element before it is
                    // read, so the new Method object takes the new name.
                    element.SetAttributeValue(PLCopenXMLTag.Name, methodName);

                    // The project reader builds the Method from the XML, and it is added to the
                    // POU passed to the constructor, not to whatever POU the XML came from.
                    Type.Method method0 = this.projectFileReader.MethodReader.ReadMethodElement(element);
                    this.pou.MethodManager.AddMethod(method0);
                }
            }
        }
        #endregion

        #region Cut Operation
        /// <summary>
        /// Determines whether this instance can cut.
        /// </summary>
        /// <returns><c>true</c> if this instance can cut; otherwise, <c>false</c>.</returns>
        private bool CanCut()
        {
            // Cut needs both an editable device and the node's EnableCut flag.
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableCut;
        }

        /// <summary>
        /// Cut POU operation.
        /// </summary>
        private void CutOperation()
        {
            // As with copy, a focused editor receives the cut and the method is left unchanged.
            if (this.node?.ActiveEditor != null)//如果當前編輯器有Focus
                (this.node.ActiveEditor as TextEditBase).Cut();
            else
            {
                // Nothing is written to the clipboard and nothing is deleted unless every password
                // stage succeeds.
                if (CheckPassword(this.node.Method.MethodOwner))
                {
                    // Same serialization as copy, so a cut method can be pasted through the same
                    // path.
                    XElement method = new XElement("Method");
                    this.node.Method.AppendXml(method);
                    // The clipboard is written before the delete, so the data is kept even if the
                    // user then declines deletion; in that case cut acts like copy.
                    System.Windows.Forms.Clipboard.SetData("Method", method.ToString());
                    // DeleteOperation asks for confirmation, so the method is removed only if the
                    // user answers Yes.
                    this.DeleteOperation();
                }
            }
        }
        #endregion

        #region Delete Operation
        /// <summary>
        /// Determines whether this instance can delete.
        /// </summary>
        /// <returns><c>true</c> if this instance can delete; otherwise, <c>false</c>.</returns>
        private bool CanDelete()
        {
            // Delete needs both an editable device and the node's EnableDelete flag.
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableDelete;
        }

        /// <summary>
        /// Delete operation.
        /// </summary>
        private void DeleteOperation()
        {
            // The question and title come from the language manager; any answer other than Yes
            // leaves the method in place.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"), UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Default) == MessageBoxResult.Yes)
            {
                // Removes the node's method from the POU given to the constructor.
                this.pou.MethodManager.RemoveMethod(this.node.Method);
            }
        }
        #endregion

        #region Check Password Operation
        /// <summary>
        /// Checks the password.
        /// </summary>
        /// <param name="pou">The pou.</param>
        /// <returns><c>true</c> if [is opening editor] [the specified pou]; otherwise, <c>false</c>.</returns>
        private bool CheckPassword(POU pou)
        {
            // Starts true; each dialog's Closed handler can set it false, and every later stage
            // runs only while it is still true.
            bool isOpeningEditor = true;

            //檢查Project是否加密，如果是，並且沒有登入過，則提示對話框讓使用者輸入密碼
            if (this.node.PlcSecurityData.HasProjectPassword && !this.node.PlcSecurityData.IsProjectLoginOnce)
            {
                PasswordDialogView passwordDialogView = new PasswordDialogView();
                // Length limits for the project password dialog come from the "SEC_Pwd" security
                // entry.
                int minLegth = this.node.PlcSecurityData.SecurityInfos["SEC_Pwd"].PasswordMinLength;
                int maxLegth = this.node.PlcSecurityData.SecurityInfos["SEC_Pwd"].PasswordMaxLength;
                PasswordDialogViewModel vm = new PasswordDialogViewModel(minLegth, maxLegth);
                passwordDialogView.DataContext = vm;
                PopupWindowView window = new PopupWindowView();
                window.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PlcSwPwd");
                window.CustomContent = passwordDialogView;
                window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                window.Owner = System.Windows.Application.Current.MainWindow;
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                window.ShowIcon = false;
                window.ResizeMode = System.Windows.ResizeMode.NoResize;
                // An entry is accepted when CompareTo reports it equal to the stored project
                // password.
                vm.ValidatePassword = (pw) => { return pw.CompareTo(this.node.PlcSecurityData.ProjectPassword) == 0; };
                // When the view model signals close, the window closes, which fires the Closed
                // handler that reads DialogResult.
                vm.Closed = window.Close;
                window.Closed += (s, e) =>
                {
                    // Only an OK result records the login; any other result stops the remaining
                    // stages and makes the method return false.
                    if (vm.DialogResult == MessageBoxResult.OK)
                    {
                        this.node.PlcSecurityData.IsProjectLoginOnce = true;//如果密碼正確，則下次不再需要輸入密碼
                    }
                    else
                    {
                        isOpeningEditor = false;
                    }
                };
                // ShowDialog blocks until the window closes, so the Closed handler has already
                // updated isOpeningEditor before the next stage checks it.
                window.ShowDialog();
            }

            //檢查Program Id是否加密，如果是，並且沒有登入過，則提示對話框讓使用者輸入密碼
            if (isOpeningEditor)
            {
                // Second stage, reached only after the project stage passed or was not needed; it
                // prompts once per login flag when a program ID is set.
                if (this.node.PlcSecurityData.HasProgramId && !this.node.PlcSecurityData.IsProgramIdLoginOnce)
                {
                    PasswordDialogView passwordDialogView = new PasswordDialogView();
                    // Length limits here come from the "SEC_Id" entry.
                    int minLegth = this.node.PlcSecurityData.SecurityInfos["SEC_Id"].PasswordMinLength;
                    int maxLegth = this.node.PlcSecurityData.SecurityInfos["SEC_Id"].PasswordMaxLength;
                    PasswordDialogViewModel vm = new PasswordDialogViewModel(minLegth, maxLegth);
                    passwordDialogView.DataContext = vm;
                    PopupWindowView window = new PopupWindowView();
                    window.Title = UIFrameworkManager.LanguageManager.GetString("SEC_ProgramId");
                    window.CustomContent = passwordDialogView;
                    window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                    window.Owner = System.Windows.Application.Current.MainWindow;
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    window.ShowIcon = false;
                    window.ResizeMode = System.Windows.ResizeMode.NoResize;
                    // The entry is compared against the stored program ID instead of the project
                    // password.
                    vm.ValidatePassword = (pw) => { return pw.CompareTo(this.node.PlcSecurityData.ProgramId) == 0; };
                    vm.Closed = window.Close;
                    window.Closed += (s, e) =>
                    {
                        if (vm.DialogResult == MessageBoxResult.OK)
                        {
                            this.node.PlcSecurityData.IsProgramIdLoginOnce = true;//如果密碼正確，則下次不再需要輸入密碼
                        }
                        else
                        {
                            isOpeningEditor = false;
                        }
                    };
                    // Blocks, as in the first stage, so the result is known before the POU stage.
                    window.ShowDialog();
                }
            }

            //檢查POU是否加密，如果是，並且沒有登入過，則提示對話框讓使用者輸入密碼
            if (isOpeningEditor)
            {
                // Third stage, for the POU that owns the method; unlike the first two, nothing
                // records a successful entry, so it prompts on every call while the POU has a
                // password.
                if (pou.SecurityInfo.HasPassword)
                {
                    PasswordDialogView passwordDialogView = new PasswordDialogView();
                    // This dialog uses fixed length limits of 4 to 16 characters instead of values
                    // from the security entries.
                    PasswordDialogViewModel vm = new PasswordDialogViewModel(4, 16);
                    passwordDialogView.DataContext = vm;
                    PopupWindowView window = new PopupWindowView();
                    window.Title = UIFrameworkManager.LanguageManager.GetString("SEC_PouPwd");
                    window.CustomContent = passwordDialogView;
                    // Fixed width of 300 with only height sized to content, unlike the other two
                    // dialogs, which size both ways.
                    window.Width = 300;
                    window.SizeToContent = System.Windows.SizeToContent.Height;
                    window.Owner = System.Windows.Application.Current.MainWindow;
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    window.ShowIcon = false;
                    window.ResizeMode = System.Windows.ResizeMode.NoResize;
                    // Compares against the owner POU's own password, taken from the parameter and
                    // not from the field.
                    vm.ValidatePassword = (pw) => { return pw.CompareTo(pou.SecurityInfo.Password) == 0; };
                    vm.Closed = window.Close;
                    window.Closed += (s, e) =>
                    {
                        // Only a non-OK result changes state here; success leaves isOpeningEditor
                        // true and sets no flag.
                        if (vm.DialogResult != MessageBoxResult.OK)
                        {
                            isOpeningEditor = false;
                        }
                    };
                    window.ShowDialog();
                }
            }
            // True when every stage that applied passed, or when no password is set at all; copy
            // and cut proceed only on true.
            return isOpeningEditor;
        }
        #endregion
        #endregion
    }
}
