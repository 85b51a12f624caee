/*
 * Supplies two pieces of device tree interaction. A helper makes double-clicking a communication
 * node open a modal communication setup dialog, first checking the Commgr application when the
 * communication supports only that path. A context menu model fills its command list from the
 * framework command manager in a fixed order, inserting separators between groups.
 */
using System.Collections.Generic;
using System.Windows;

using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.BribeLor.Modules.Solution;

namespace PelreLin.DranoVel.Product.Modules.TreeNodes
{
    public static class DeviceCommonTreeNode
    {
        public static void AddCommunicaiotnViewLink(ITreeNodeItem communicationNode, IDeviceCommunication deviceCommunication, System.Windows.Controls.UserControl customSetupView = null)
        {
            // Assigning replaces any earlier double-click action on the node; deviceCommunication
            // is captured and read anew on every double-click.
            communicationNode.DoubleClick = () =>
            {
                if (deviceCommunication.OnlyCommgrSupported)
                {
                    // When Commgr is not installed, the user only gets an error message and no
                    // dialog opens.
                    if (!deviceCommunication.Setup.HasCommgrInstalled)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_INSTALL"));
                        return;
                    }

                    if (!deviceCommunication.Setup.IsCommgrRunning)
                    {
                        // Answering Yes starts Commgr, but both answers return without opening the
                        // dialog, so the user must double-click again once it runs.
                        if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "",
                                           MessageBoxButton.YesNo,
                                           MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                        {
                            AppHandler.Instance().RunApplication(AppInfo.APPTag.Commgr);
                        }
                        return;
                    }
                }
                DeviceCommunicationSetupView communicationSetupView = new DeviceCommunicationSetupView();
                DeviceCommunicationSetupViewModel communicationViewModel = new DeviceCommunicationSetupViewModel(deviceCommunication, null, true, true);
                // The view and its inner connection status view share one view model, so the
                // settings and the connection status read the same state.
                communicationSetupView.DataContext = communicationViewModel;
                communicationSetupView.connectionStatusView.DataContext = communicationViewModel;
                var win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), communicationSetupView);
                win.ResizeMode = ResizeMode.NoResize;

                // Handlers are attached before ShowDialog, which blocks until the window closes;
                // the view model's close request closes this window.
                communicationViewModel.OnCloseEvent += () =>
                {
                    win.Close();
                };

                communicationViewModel.OnStartAutoDetectEvent += () =>
                {
                };

                win.ShowDialog();
            };
        }
    }

    /// <summary>
    /// Device的右键菜单模型
    /// </summary>
    public class DeviceContextMenuViewModel : ContextMenuViewModel
    {
        #region Constructors

        /// <summary>
        /// The virtual fill method runs from the base constructor, so an override in a derived
        /// class executes before that class's constructor body and cannot rely on fields it sets
        /// there.
        /// </summary>
        public DeviceContextMenuViewModel() : base()
        {
            AddComandToContextMenuCommand();
        }
        #endregion

        #region ProtectedMethod
        /// <summary>
        /// 将相应的command加入到Context中
        /// </summary>
        protected virtual void AddComandToContextMenuCommand()
        {
            // With all eight commands present the list reads Copy, Paste, Delete, separator,
            // Upload, Download, separator, Online, Offline, separator, UpdateDevice.
            var commands = GetContextCommands();
            foreach (var command in commands)
            {
                //command是CommandViewModel类
                //ContextMenuCommands装载的类型是CommandViewModel类
                ContextMenuCommands.Add(command);
                // The type test is on the object the command manager returned, so a separator
                // appears only when that object is one of these three command types.
                if (command is DeleteCommand || command is DownloadCommand || command is OfflineCommand)
                {
                    ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });//在这里加入了分割线
                }
            }
        }


        /// <summary>
        /// 获取相应的Context的Command
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<ICommandModel> GetContextCommands()
        {
            var copyCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand));
            var pasteCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand));
            var deleteCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand));
            var uploadCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand));
            var downloadCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand));
            var onlineCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand));
            var offlineCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand));
            var updateDeviceCmd = UIFrameworkManager.CommandManager.GetCommand(typeof(UpdateDeviceCommand));

            return new[]
            {
                copyCmd,
                pasteCmd,
                deleteCmd,
                uploadCmd,
                downloadCmd,
                onlineCmd,
                offlineCmd,
                updateDeviceCmd

            };
        }
        #endregion

    }
}
