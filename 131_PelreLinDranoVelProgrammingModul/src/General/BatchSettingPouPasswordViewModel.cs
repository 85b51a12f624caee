/*
 * Drives a dialog that sets one password on, or removes a password from, the POU nodes a user
 * checks in a filtered tree. The tree is rebuilt from the root of the injected tree view manager
 * whenever the mode changes or a change succeeds. The two mode flags act as a radio pair, and the
 * current mode also decides which POUs the filter keeps. OnSet collects the checked POU nodes and
 * checks the entered text with CheckPasswordFormat. It then writes the password state straight
 * into each POU's security info and reports the result in message boxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// 批次設置與清除 Pou 密碼對話框的 ViewModel。
    /// </summary>
    public class BatchSettingPouPasswordViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// Both commands are built on the first read of their property and then reused.
        /// </summary>
        private ICommand setCommand;
        private ICommand closeCommand;
        /// <summary>
        /// Kept so the tree can be rebuilt later; GetPouItems and OnSet always use its first
        /// TreeNodeItems entry as the root.
        /// </summary>
        private ITreeViewManager treeViewManager;
        /// <summary>
        /// Refilled by OnSet on every run, so its contents only reflect the check marks at the
        /// moment Set was pressed.
        /// </summary>
        private readonly ObservableCollection<Node> selectedNodes = new ObservableCollection<Node>();
        /// <summary>
        /// The dialog starts in set mode because of this default, which also decides the filter
        /// GetTree uses for the first build.
        /// </summary>
        private bool passwordSettingIsChecked = true;
        private bool passwordSettingIsEnabled = true;
        private bool passwordRemovingIsChecked;
        private bool passwordRemovingIsEnabled;
        /// <summary>
        /// Cleared and refilled in place rather than replaced, so a view bound to Nodes keeps the
        /// same collection instance.
        /// </summary>
        private ObservableCollection<Node> nodes = new ObservableCollection<Node>();
        /// <summary>
        /// Content ids allowed into the tree; when this is null, GetTree adds no children at all.
        /// </summary>
        private List<object> contentIdItems;
        /// <summary>
        /// Written by CheckPasswordFormat and read by OnSet right after each call; both are reset
        /// to true at the start of every check.
        /// </summary>
        private bool isSettingPasswordValid = true;
        private bool isRemovingPasswordValid = true;
        /// <summary>
        /// Comma-separated POU display names gathered during a multi-POU removal with differing
        /// passwords, then trimmed into the summary message.
        /// </summary>
        private string removingPasswordSuccessPou = string.Empty;
        private string removingPasswordFailPou = string.Empty;
        #endregion 字段

        #region 建構子
        public BatchSettingPouPasswordViewModel(ITreeViewManager treeViewManager, List<object> contentIdItems)
        {
            this.treeViewManager = treeViewManager;
            SettingPassword = string.Empty;
            SettingPasswordConfirm = string.Empty;
            SettingPasswordErrorMessage = string.Empty;
            RemovingPassword = string.Empty;
            RemovingPasswordErrorMessage = string.Empty;
            // Must be assigned before GetPouItems, because GetTree filters every child against
            // this list.
            this.contentIdItems = contentIdItems;
            // The first build runs in set mode, so it lists only POUs that are not permanently
            // locked and have no password.
            GetPouItems(this.treeViewManager);
        }
        #endregion 建構子

        #region 委託
        public event EventHandler Cancel;
        #endregion 委託

        #region 屬性
        /// <summary>
        /// 取得包含 Pou 節點的集合。
        /// </summary>
        public ObservableCollection<Node> Nodes
        {
            get { return nodes; }
        }

        /// <summary>
        /// 取得或設定已選擇的節點集合。
        /// </summary>
        public ObservableCollection<Node> SelectedNodes
        {
            get { return selectedNodes; }
            set
            {
                SetProperty(() => this.SelectedNodes, value);
            }
        }

        /// <summary>
        /// 取得或設定是否啟用設定密碼功能。
        /// </summary>
        public bool PasswordSettingIsChecked
        {
            get
            {
                return passwordSettingIsChecked;
            }
            set
            {
                // Refuses to clear this flag while removal is also off, so exactly one mode stays
                // selected.
                if (!value
                    && PasswordRemovingIsChecked == false)
                {
                    return;
                }

                SetProperty(ref passwordSettingIsChecked, value, () => PasswordSettingIsChecked);
                // Runs after the field changes, so the tree is filtered for the new mode. Each
                // rebuild creates new unchecked nodes, so earlier check marks are lost.
                GetPouItems(treeViewManager);

                if (passwordSettingIsChecked == true)
                {
                    PasswordSettingIsEnabled = true;
                    // The nested setter passes its guard because this flag is already true. It
                    // rebuilds the tree a second time and turns PasswordRemovingIsEnabled off.
                    PasswordRemovingIsChecked = false;
                    RemovingPasswordErrorMessage = string.Empty;
                }
                else
                {
                    PasswordSettingIsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 取得或設定設定密碼是否啟用。
        /// </summary>
        public bool PasswordSettingIsEnabled
        {
            get
            {
                return passwordSettingIsEnabled;
            }
            set
            {
                SetProperty(ref passwordSettingIsEnabled, value, () => PasswordSettingIsEnabled);
            }
        }

        /// <summary>
        /// 取得或設定要設定的密碼。
        /// </summary>
        public string SettingPassword
        {
            get
            {
                return GetProperty(() => SettingPassword);
            }
            set
            {
                SetProperty(() => this.SettingPassword, value);
            }
        }

        /// <summary>
        /// 取得或設定確認的設定密碼。
        /// </summary>
        public string SettingPasswordConfirm
        {
            get
            {
                return GetProperty(() => SettingPasswordConfirm);
            }
            set
            {
                SetProperty(() => this.SettingPasswordConfirm, value);
            }
        }

        /// <summary>
        /// 取得或設定設定密碼的錯誤訊息。
        /// </summary>
        public string SettingPasswordErrorMessage
        {
            get
            {
                return GetProperty(() => SettingPasswordErrorMessage);
            }
            set
            {
                SetProperty(() => this.SettingPasswordErrorMessage, value);
            }
        }

        /// <summary>
        /// 取得或設定是否啟用移除密碼功能。
        /// </summary>
        public bool PasswordRemovingIsChecked
        {
            get
            {
                return passwordRemovingIsChecked;
            }
            set
            {
                if (!value
                    && PasswordSettingIsChecked == false)
                {
                    return;
                }

                SetProperty(ref passwordRemovingIsChecked, value, () => PasswordRemovingIsChecked);
                // When switching to removal, this rebuild still sees set mode. The nested
                // PasswordSettingIsChecked = false below then rebuilds again with the removal
                // filter, and that second tree is what remains.
                GetPouItems(treeViewManager);

                if (passwordRemovingIsChecked == true)
                {
                    PasswordRemovingIsEnabled = true;
                    PasswordSettingIsChecked = false;
                    SettingPasswordErrorMessage = string.Empty;
                }
                else
                {
                    PasswordRemovingIsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 取得或設定移除密碼是否啟用。
        /// </summary>
        public bool PasswordRemovingIsEnabled
        {
            get
            {
                return passwordRemovingIsEnabled;
            }
            set
            {
                SetProperty(ref passwordRemovingIsEnabled, value, () => PasswordRemovingIsEnabled);
            }
        }

        /// <summary>
        /// 取得或設定要移除的密碼。
        /// </summary>
        public string RemovingPassword
        {
            get
            {
                return GetProperty(() => RemovingPassword);
            }
            set
            {
                SetProperty(() => this.RemovingPassword, value);
            }
        }

        /// <summary>
        /// 取得或設定移除密碼的錯誤訊息。
        /// </summary>
        public string RemovingPasswordErrorMessage
        {
            get
            {
                return GetProperty(() => RemovingPasswordErrorMessage);
            }
            set
            {
                SetProperty(() => this.RemovingPasswordErrorMessage, value);
            }
        }
        #endregion 屬性

        #region Commands
        /// <summary>
        /// 取得設定命令。
        /// </summary>
        public ICommand SetCommand
        {
            get
            {
                // Created on the first access and cached, so bindings always get the same command
                // instance.
                return setCommand ?? (setCommand = DelegateCommandFactory.Create(OnSet));
            }
        }

        /// <summary>
        /// 取得關閉命令。
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = DelegateCommandFactory.Create(OnClose));
            }
        }
        #endregion Commands

        #region Method
        /// <summary>
        /// 根據 TreeViewManager 取得Pou節點
        /// </summary>
        /// <param name="treeViewManager">樹狀檢視管理</param>
        private void GetPouItems(ITreeViewManager treeViewManager)
        {
            ITreeNodeItem uut_rootNodeItem = treeViewManager.TreeNodeItems[0];
            nodes.Clear();
            Node pouNode = null;
            // The returned root is only a holder; only its direct children are exposed, so the
            // manager's root item itself never appears in Nodes.
            pouNode = GetTree(uut_rootNodeItem);
            
            if (pouNode != null)
            {
                foreach (Node childNode in pouNode.ChildNodes)
                {
                    nodes.Add(childNode);
                }
            }
        }
        
        /// <summary>
        /// 從當前文件夾取得程式項目的遞迴方法
        /// </summary>
        /// <param name="nodeItem">樹狀節點項目</param>
        /// <returns>返回 Node</returns>
        private Node GetTree(ITreeNodeItem nodeItem)
        {
            // Each call creates a new, unchecked, enabled node that copies the item's display name
            // and content id, so every rebuild starts with nothing selected.
            Node jcyNode = new Node() { DisplayName = nodeItem.DisplayName, NodeId = nodeItem.ContentId, NodeIsChecked = false, NodeIsEnabled = true, ItemType = nodeItem.GetType() };

            foreach (ITreeNodeItem childNode in nodeItem.Nodes)
            {
                // Children whose content id is not in the list are skipped together with their
                // whole subtree. With a null list, ?. gives null, which is not equal to true.
                if (contentIdItems?.Any(item => item == childNode.ContentId) == true)
                {
                    if (childNode is PouTreeNode)
                    {
                        PouTreeNode tempPou = childNode as PouTreeNode;
                        // Set mode keeps only POUs without a password; removal mode keeps only
                        // POUs with one. Permanently locked POUs are hidden in both modes.
                        if (PasswordSettingIsChecked)
                        {
                            if (!tempPou.GetPou.ForeverLock && tempPou.GetPou.SecurityInfo.HasPassword == false)
                            {
                                jcyNode.AddChildren(GetTree(childNode));
                            }
                        }
                        else
                        {
                            if (!tempPou.GetPou.ForeverLock && tempPou.GetPou.SecurityInfo.HasPassword == true)
                            {
                                jcyNode.AddChildren(GetTree(childNode));
                            }
                        }
                    }
                    else
                    {
                        // Non-POU children, such as folders, are always added when their id is
                        // listed, even if none of their descendants pass the filter.
                        jcyNode.AddChildren(GetTree(childNode));
                    }
                }
            }

            return jcyNode;
        }

        /// <summary>
        /// 設定按鈕按下
        /// </summary>
        public void OnSet()
        {
            // Clears messages and name lists from the previous run, so each press reports only its
            // own outcome.
            SettingPasswordErrorMessage = string.Empty;
            RemovingPasswordErrorMessage = string.Empty;
            removingPasswordSuccessPou = string.Empty;
            removingPasswordFailPou = string.Empty;
            ITreeNodeItem uut_rootNodeItem = treeViewManager.TreeNodeItems[0];
            selectedNodes.Clear();

            // Walks the whole displayed tree, so SelectedNodes ends up in depth-first order over
            // every checked POU at any depth.
            foreach (Node item in Nodes)
            {
                SearchPouTreeNode(uut_rootNodeItem, item);
            }

            List<string> passwordList = new List<string>();

            // With nothing checked, the user gets a prompt, and no validation or change happens.
            if (SelectedNodes.Count == 0)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_SELECT_POU_TO_SETTING_PASSWORD"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            else if (SelectedNodes.Count == 1)
            {
                // The real POU is looked up by the node id from the root; Node only carries the id
                // and display data.
                PouTreeNode tempPouTreeNode = uut_rootNodeItem.GetFirstOrDefaultNode(SelectedNodes[0].NodeId) as PouTreeNode;
                string password = tempPouTreeNode.GetPou.SecurityInfo.Password;

                if (PasswordSettingIsChecked)
                {
                    // On failure, the reason is already in SettingPasswordErrorMessage for the
                    // view, so the method just returns.
                    CheckPasswordFormat();

                    if (isSettingPasswordValid)
                    {
                        tempPouTreeNode.GetPou.SecurityInfo.HasPassword = true;
                        tempPouTreeNode.GetPou.SecurityInfo.Password = SettingPassword;
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_SET"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                        SettingPassword = string.Empty;
                        SettingPasswordConfirm = string.Empty;
                        // After the rebuild this POU now has a password and drops out of the
                        // set-mode list.
                        GetPouItems(treeViewManager);
                    }
                    else { return; }
                }
                else
                {
                    CheckPasswordFormat();

                    if (isRemovingPasswordValid)
                    {
                        // The entered text is compared with the stored password. On a mismatch
                        // nothing changes, and HasPassword stays true, which leads to the error
                        // branch below.
                        if (RemovingPassword.Equals(password))
                        {
                            tempPouTreeNode.GetPou.SecurityInfo.HasPassword = false;
                            tempPouTreeNode.GetPou.SecurityInfo.Password = string.Empty;
                        }

                        if (!tempPouTreeNode.GetPou.SecurityInfo.HasPassword)
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_REMOVED"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                            RemovingPassword = string.Empty;
                            GetPouItems(treeViewManager);
                        }
                        else
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_ERROR"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                            RemovingPassword = string.Empty;
                        }
                    }
                    else { return; }
                }
            }
            else
            {
                if (PasswordSettingIsChecked)
                {
                    CheckPasswordFormat();

                    if (isSettingPasswordValid)
                    {
                        foreach (Node nodeItem in SelectedNodes)
                        {
                            PouTreeNode tempPouTreeNode = uut_rootNodeItem.GetFirstOrDefaultNode(nodeItem.NodeId) as PouTreeNode;
                            tempPouTreeNode.GetPou.SecurityInfo.HasPassword = true;
                            tempPouTreeNode.GetPou.SecurityInfo.Password = SettingPassword;
                        }

                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_SET"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                        SettingPassword = string.Empty;
                        SettingPasswordConfirm = string.Empty;
                        GetPouItems(treeViewManager);
                    }
                    else { return; }
                }
                else
                {
                    // Only the length of the removal password is validated here; it is compared
                    // with each POU's password further down.
                    CheckPasswordFormat();

                    foreach (Node nodeItem in SelectedNodes)
                    {
                        PouTreeNode tempPouTreeNode = uut_rootNodeItem.GetFirstOrDefaultNode(nodeItem.NodeId) as PouTreeNode;
                        passwordList.Add(tempPouTreeNode.GetPou.SecurityInfo.Password);
                    }

                    // isSingle is true when every selected POU has the same stored password. For
                    // example, "abcd","abcd" gives true, and "abcd","wxyz" gives false.
                    bool isSingle = passwordList.All(password => password == passwordList.FirstOrDefault());
                    bool isReflashTree = false;

                    if (isRemovingPasswordValid)
                    {
                        foreach (Node nodeItem in SelectedNodes)
                        {
                            PouTreeNode tempPouTreeNode = uut_rootNodeItem.GetFirstOrDefaultNode(nodeItem.NodeId) as PouTreeNode;

                            // Each POU is checked on its own, so with differing passwords only the
                            // POUs whose password matches are cleared.
                            if (RemovingPassword.Equals(tempPouTreeNode.GetPou.SecurityInfo.Password))
                            {
                                tempPouTreeNode.GetPou.SecurityInfo.HasPassword = false;
                                tempPouTreeNode.GetPou.SecurityInfo.Password = string.Empty;
                                isReflashTree = true;
                                if (!isSingle)
                                {
                                    removingPasswordSuccessPou += $"{tempPouTreeNode.DisplayName}, ";
                                }
                            }
                            else
                            {
                                // When all passwords are equal, one mismatch means none can match,
                                // so the loop stops. Reporting is then left to the isSingle branch
                                // below.
                                if (isSingle)
                                {
                                    break;
                                }

                                removingPasswordFailPou += $"{tempPouTreeNode.DisplayName}, ";
                            }
                        }
                    }
                    else { return; }

                    // With one shared password, the result is all-or-nothing, so a single removed
                    // or error message is enough.
                    if (isSingle)
                    {
                        if (isReflashTree)
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_REMOVED"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                            RemovingPassword = string.Empty;
                            GetPouItems(treeViewManager);
                        }
                        else
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_ERROR"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                            RemovingPassword = string.Empty;
                        }
                    }
                    else
                    {
                        string successMessage = string.Empty;

                        if (!string.IsNullOrEmpty(removingPasswordSuccessPou))
                        {
                            // Names are gathered as "A, B, " and the trailing comma and space are
                            // trimmed, so removing "abcd" from A=abcd, B=abcd, C=wxyz shows "A, B"
                            // removed on one line and "C" as an error on the next.
                            successMessage += $"{removingPasswordSuccessPou.TrimEnd(new char[] { ',', ' ' })} {UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_REMOVED")}\n";
                        }

                        if (!string.IsNullOrEmpty(removingPasswordFailPou))
                        {
                            successMessage += $"{removingPasswordFailPou.TrimEnd(new char[] { ',', ' ' })} {UIFrameworkManager.LanguageManager.GetString("BOP_POU_PASSWORD_ERROR")}";
                        }

                        MessageBoxService.Show(successMessage, UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                        RemovingPassword = string.Empty;

                        // The tree is rebuilt only if at least one password was cleared, so the
                        // list keeps its check marks when every POU failed.
                        if (isReflashTree)
                        {
                            GetPouItems(treeViewManager);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 關閉按鈕按下
        /// </summary>
        public void OnClose()
        {
            // Raises Cancel for any subscriber; with no subscriber, nothing happens.
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 遞迴搜尋所有被勾選的 Pou 節點並加入已選擇的節點集合
        /// </summary>
        /// <param name="treeNodeItem">樹狀節點項目</param>
        /// <param name="node">節點</param>
        private void SearchPouTreeNode(ITreeNodeItem treeNodeItem, Node node)
        {
            // Each lookup starts from the root passed in. The match is what tells whether the node
            // is a POU, since Node itself does not say.
            ITreeNodeItem tempItem = treeNodeItem.GetFirstOrDefaultNode(node.NodeId);

            // Only checked nodes whose item is a PouTreeNode are collected; checked folder nodes
            // are ignored.
            if (node.NodeIsChecked && tempItem is PouTreeNode)
            {
                SelectedNodes.Add(node);
            }

            // Recursion goes on under unchecked nodes too, so POUs checked inside an unchecked
            // folder are still found.
            if (node.ChildNodes.Count() > 0)
            {
                foreach (Node item in node.ChildNodes)
                {
                    SearchPouTreeNode(treeNodeItem, item);
                }
            }
        }

        private void CheckPasswordFormat()
        {
            // Both flags are reset first, so a result left over from the other mode never blocks
            // the current one.
            isSettingPasswordValid = true;
            isRemovingPasswordValid = true;

            if (PasswordSettingIsChecked)
            {
                // The length must be between 4 and 16 inclusive, so "abc" (3) fails here. In that
                // case the confirmation is not compared.
                if (SettingPassword.Length > 16 || SettingPassword.Length < 4)
                {
                    SettingPasswordErrorMessage = UIFrameworkManager.LanguageManager.GetString("SEC_FFTP_PASSWORD_INVALID");
                    isSettingPasswordValid = false;
                    return;
                }

                // A case-sensitive comparison with the confirmation field; "Abcd" against "abcd"
                // fails.
                if (!SettingPassword.Equals(SettingPasswordConfirm))
                {
                    SettingPasswordErrorMessage = UIFrameworkManager.LanguageManager.GetString("SEC_Verification_Pwd_Err");
                    isSettingPasswordValid = false;
                }
            }
            else
            {
                // In removal mode, only the length is checked here. Whether the text matches is
                // decided per POU in OnSet.
                if (RemovingPassword.Length > 16 || RemovingPassword.Length < 4)
                {
                    RemovingPasswordErrorMessage = UIFrameworkManager.LanguageManager.GetString("SEC_FFTP_PASSWORD_INVALID");
                    isRemovingPasswordValid = false;
                }
            }
        }
        #endregion Method
    }
}
