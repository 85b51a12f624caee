/*
 * Builds the right-click menu for a network tree node in one of two forms. The short constructor
 * fills it with the shared upload, download, online, offline and property commands, and
 * GetCommandHandler pairs the first four with handlers bound to the stored node. The full
 * constructor instead adds one data-exchange entry per master protocol found on the master node's
 * ports, and each entry carries a DataExNetworkInfo. Running an entry forwards that info to the
 * topology view model. OnLanguageChanged reads it back to rebuild the entry's label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// 网络树节点右键菜单
    /// </summary>
    public class NetworkTreeNodeMenu : ContextMenuViewModel
    {
        #region Fields

        /// <summary>
        /// Set by both constructors and handed to every handler that GetCommandHandler creates.
        /// </summary>
        private readonly NetworkTreeNode _networkTreeNode;
        /// <summary>
        /// Only the full constructor sets this; with the short one it stays null. It is read only
        /// by the data-exchange paths, which short-constructor menus never add.
        /// </summary>
        private readonly NetworkTreeNodeManager _networkTreeNodeManager;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// NetworkTreeNodeMenu constructor.
        /// </summary>
        /// <param name="nwNode">网络树节点</param>
        public NetworkTreeNodeMenu(NetworkTreeNode nwNode)
        {
            this._networkTreeNode = nwNode;

            //生成基本菜单项
            this.GenerateBasicContextMenu();
        }

        /// <summary>
        /// NetworkTreeNodeMenu constructor.
        /// </summary>
        /// <param name="nwNode">网络树节点</param>
        /// <param name="networkNodeInfo">网络树节点信息(主）</param>
        /// <param name="connectedNetworkLine">主节点连接的网线节点信息</param>
        /// <param name="connectionInfoList">主节点可以连接的从节点信息列表</param>
        /// <param name="nwTreeNodeManager">网络树管理器，保存网络树节点信息</param>
        public NetworkTreeNodeMenu(NetworkTreeNode nwNode, NetworkNodeInfo networkNodeInfo,
            NetworkLineInfo connectedNetworkLine, List<IConnectionInfo> connectionInfoList,
            NetworkTreeNodeManager nwTreeNodeManager)
        {
            // All five arguments are required, and each is checked before any field is set, so a
            // failure leaves no half-built menu entries.
            if (nwNode == null)
            {
                throw new ArgumentNullException(nameof(nwNode));
            }

            if (networkNodeInfo == null)
            {
                throw new ArgumentNullException(nameof(networkNodeInfo));
            }

            if (connectedNetworkLine == null)
            {
                throw new ArgumentNullException(nameof(connectedNetworkLine));
            }

            if (connectionInfoList == null)
            {
                throw new ArgumentNullException(nameof(connectionInfoList));
            }

            if (nwTreeNodeManager == null)
            {
                throw new ArgumentNullException(nameof(nwTreeNodeManager));
            }

            this._networkTreeNode = nwNode;
            this._networkTreeNodeManager = nwTreeNodeManager;

            // Each master entry among a connection's port infos yields one menu item. A port
            // carrying two master protocols gets two items, and a port with only slave entries
            // gets none.
            foreach (IConnectionInfo conInfo in connectionInfoList)
            {
                foreach (NetworkInfo nwInfo in conInfo.ConnectedPortInfoCollection)
                {
                    //目的是找到主节点port绑定的所有master通信协议
                    if (nwInfo.IsMaster)
                    {
                        // Looks up the master node's network info for this port and fieldbus type;
                        // only the first match is used, and when there is none the structure
                        // version stays 0.
                        NetworkInfo networkInfo = NetworkDataAPI
                            .GetNetworkInfoList(networkNodeInfo, conInfo.PortID, nwInfo.FieldbusType).FirstOrDefault();
                        int structVersion = 0;
                        if (networkInfo != null)
                        {
                            structVersion = networkInfo.DataExchStructVersion;
                        }

                        //找到每个port通信协议绑定的主从设备和port信息
                        string dataExchDisplayName =
                            this.GenerateDataExchangeDisplayName(nwInfo.FieldbusType, conInfo.PortID);

                        // Wraps DataExchangeExecute as a command that takes a DataExNetworkInfo
                        // argument.
                        System.Windows.Input.ICommand dataExCommand = DelegateCommandFactory.Create<DataExNetworkInfo>(this.DataExchangeExecute);
                        // Gathers everything the data-exchange table needs for this master port;
                        // CANopenNetworkInfos is read from the topology view model when the menu
                        // is built.
                        DataExNetworkInfo dataExNetworkInfo = new DataExNetworkInfo
                        {
                            FieldbusType = nwInfo.FieldbusType,
                            DataExchStructVersion = structVersion,
                            MasterPortId = conInfo.PortID,
                            NetworkLine = connectedNetworkLine,
                            Master = networkNodeInfo,
                            CANopenNetworkInfos = _networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.CANopenNetworkInfos,
                        };

                        CommandViewModel commandViewModel = new CommandViewModel(dataExchDisplayName, dataExCommand, dataExNetworkInfo);
                        // Every data-exchange item gets this same grid icon, loaded from a pack
                        // URI that points into another assembly's images.
                        commandViewModel.Glyph = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/ElementPart/DXGrid.png"));

                        //增加代码，使得CANopen通信协议数据交换表只能在主节点上弹出的右键菜单上打开
                        if (nwInfo.FieldbusType == FieldbusType.CANopen)
                        {
                            // For CANopen, the item is enabled only when the topology's CANopen
                            // master device id, converted to text, equals this node's device id as
                            // text. Other fieldbus types leave IsEnabled as constructed.
                            commandViewModel.IsEnabled = 
                                (nwTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.CANopenNetworkInfos.Master?.DeviceId).ToString() 
                                ==
                                (nwNode.Device?.ID).ToString();
                        }

                        // Items are appended in loop order, so menu order follows
                        // connectionInfoList and then each connection's port info order.
                        this.ContextMenuCommands.Add(commandViewModel);
                    }
                }
            }
        }
        #endregion //Constructors

        #region  Overrides
        /// <summary>
        /// 获取菜单项命令Handler
        /// </summary>
        /// <param name="command">菜单项命令实例</param>
        /// <returns>菜单项命令Handler</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            if (command is UploadCommand)
            {
                commandHandler = new UploadCommandHandler(this._networkTreeNode);
            }
            else if (command is DownloadCommand)
            {
                commandHandler = new DownloadCommandHandler(this._networkTreeNode);
            }
            else if (command is OnlineCommand)
            {
                commandHandler = new OnlineCommandHandler(this._networkTreeNode);
            }
            else if (command is OfflineCommand)
            {
                commandHandler = new OfflineCommandHandler(this._networkTreeNode);
            }

            // Returns null for every other command, including PropertyCommand, the separator and
            // the data-exchange items.
            return commandHandler;
        }

        protected override void OnLanguageChanged()
        {
            // Only items whose CommandParameter is a DataExNetworkInfo are relabelled; the shared
            // basic commands are not touched here.
            foreach (ICommandModel command in this.ContextMenuCommands)
            {
                DataExNetworkInfo dataExNetworkInfo = command.CommandParameter as DataExNetworkInfo;
                if (dataExNetworkInfo != null)
                {
                    ((IDisplayModel)command).DisplayName = this.GenerateDataExchangeDisplayName(dataExNetworkInfo.FieldbusType,
                                                                               dataExNetworkInfo.MasterPortId);
                }
            }
        }

        #endregion //Overrides

        #region Common Methods

        /// <summary>
        /// 跳转到数据交换表
        /// </summary>
        /// <param name="dataExNetworkInfo">数据交换表设置上下文信息</param>
        private void DataExchangeExecute(DataExNetworkInfo dataExNetworkInfo)
        {

            // Passes the context straight on; this depends on _networkTreeNodeManager, which only
            // the full constructor sets.
            this._networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.DataExchangeExecute(dataExNetworkInfo);
        }

        /// <summary>
        /// 生成基本菜单
        /// </summary>
        private void GenerateBasicContextMenu()
        {
            //从command manager中获取基本命令，避免重复定义相同的菜单命令，便于集中管理
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            // The separator sets Property apart from the four device actions above it, since
            // insertion order is the order shown in the menu.
            this.ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        /// <summary>
        /// 生成数据交换InfoGridView菜单项的菜单名称
        /// </summary>
        /// <param name="fieldbusType">通信协议类型</param>
        /// <param name="portId">主站端口ID</param>
        /// <returns>菜单项名称</returns>
        private string
            GenerateDataExchangeDisplayName(FieldbusType fieldbusType, int portId)
        {
            // The label embeds localized text, so it is rebuilt on each language change. Example:
            // port 2 gives "Port 2 : " followed by the fieldbus type's description, a space, and
            // the text for key NWC_DataExTable.
            return String.Format(
                "Port {0} : {1} {2}",
                portId, EnumHelper.GetDescription(fieldbusType),
                UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
        }

        #endregion //Common Methods
    }
}
