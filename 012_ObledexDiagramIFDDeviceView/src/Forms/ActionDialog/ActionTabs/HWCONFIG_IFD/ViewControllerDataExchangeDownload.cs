/*
 * Builds and runs the data exchange download tab for an IFD node's hardware configuration. On
 * construction it creates one task sub item per data exchange menu entry of the main module and
 * per Modbus data exchange of each other module in the same rack, each tagged with its bid, sid
 * and exchange id. Every sub item shares HWConfigSettingDownload as its action. The first call
 * builds a fresh packet, flags each exchange from its row's IsActive, checks the connection
 * setting and sends the whole packet in one download. Calls made after any sub item holds a Result
 * only report those results.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.ViewModel;
using System;
using System.Linq;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Utility.Extension;
using System.Windows.Forms;
using SolsaVel.Common.Interface.DescriptionFile;

namespace Obledex.Diagram.IFD.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_IFD
{
    class ViewControllerDataExchangeDownload : ViewControllerBase
    {
        /// <summary>
        /// Packet created by SetDownloadFlagFromUi on each real download attempt and handed to
        /// Download; null before the first attempt.
        /// </summary>
        AsSeriesInfo _asSeriesInfo;

        public static string Caption
        { get { return "HWCONFIG " + UserInterface.DataExchange; } }

        public ViewControllerDataExchangeDownload(Guid nodeId, TaskItem taskItem,
            ActionDialogDelegates actionDialogDelegates) : base(nodeId, taskItem, actionDialogDelegates)
        {
            ActionText = UserInterface.Download;
            VM_ModelList = (BindingListEx<VM_Model>)GetViewModelList();
        }

        public override object GetViewModelList()
        {
            // InitDownload appends to TaskSubItemList rather than replacing it, so each call adds
            // another full set of sub items.
            InitDownload();

            var list = new BindingListEx<VM_Model>();
            foreach (var item in TaskItem.TaskSubItemList)
            {
                VM_Model h = new VM_Model(item);
                list.Add(h);
            }
            return list;
        }

        public bool HWConfigSettingDownload(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // The download runs once for all sub items; once any Result is set, this reports 100
            // and returns true if any result is true, e.g. results null, false, true give true
            // without contacting the device.
            if (TaskItem.TaskSubItemList.Any(x => x.Result != null))
            {
                progressNotify(100);
                return TaskItem.TaskSubItemList.Any(x => x.Result != null && x.Result.Value == true);
            }

            Information = string.Empty;

            // Must precede Download: it creates _asSeriesInfo and sets the IsDownload flags the
            // download relies on.
            SetDownloadFlagFromUi();

            // An invalid connector setting stops here after a warning, leaving the packet built
            // but unsent.
            if (ActionDelegates.GetNodeOperatorIFD(_nodeId).ConnectorSetting.IsSettingValid().Flag == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.InvalidCommunicationSetting,
                    SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                Information = UserInterface.ErrorMessage;
                return false;
            }

            // Progress and cancellation pass straight through; the outcome's Result and
            // ErrorMessage decide the return value and Information text.
            var result = ActionDelegates.GetHwCommunication(_nodeId)
                .Download(progressNotify, _asSeriesInfo, isTaskCanceled, false,
                true, true);

            if (result.Result == false)
            {
                Information = result.ErrorMessage;
                return false;
            }

            Information = SolsaVel.Language.Common.Finished;
            return true;
        }
        /// <summary>
        /// Bid and Sid locate the module and DataExchangeId the entry, used to find the matching
        /// AsDataExchange in the packet.
        /// </summary>
        class DataExchangeDownloadItem
        {
            public DataExchangeDownloadItem(int bid, int sid, int dataExchangeId)
            {
                this.Bid = bid;
                this.Sid = sid;
                this.DataExchangeId = dataExchangeId;
            }

            public int Bid { get; set; }
            public int Sid { get; set; }
            public int DataExchangeId { get; set; }
        }

        void InitDownload()
        {
            var sid = 0;
            var nodeOperator = ActionDelegates.GetNodeOperator(_nodeId);
            ModuleBase mainModuleBase = nodeOperator.GetMainModuleBase();
            foreach (var dataExchange in mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu())
            {
                var taskSubItem = new TaskSubItem<DataExchangeDownloadItem>(dataExchange.Name, HWConfigSettingDownload);
                nodeOperator.GetModuleLocation(mainModuleBase, out int bid, out sid);
                taskSubItem.Data = new DataExchangeDownloadItem(bid, sid, (int)dataExchange.Id);
                TaskItem.TaskSubItemList.Add(taskSubItem);
            }

            var buildingBlock = nodeOperator.GetBuildingBlockByModuleBase(mainModuleBase);
            var rackId = buildingBlock.RackId;
            var allModuleBases = nodeOperator.GetAllModuleBasesInRack(rackId);
            foreach (var moduleBase in allModuleBases)
            {
                if (moduleBase.IsMainModule)
                    continue;

                foreach (var dataExchange in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList)
                {
                    nodeOperator.GetModuleLocation(moduleBase, out int bid1, out sid);
                    // Each Modbus exchange Id must appear in the module's own menu; otherwise
                    // FirstOrDefault yields null and reading Name throws.
                    var dataExchangeName = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == dataExchange.Id).Name;
                    // For example product name P, sid 3 and menu name M give the caption "P (No.3)
                    // M".
                    var caption = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + " (No." + sid.ToString() + ") " + dataExchangeName;
                    TaskSubItem<DataExchangeDownloadItem> taskSubItem1 = new TaskSubItem<DataExchangeDownloadItem>(
                        caption, HWConfigSettingDownload);
                    taskSubItem1.Data = new DataExchangeDownloadItem(bid1, sid, dataExchange.Id);
                    TaskItem.TaskSubItemList.Add(taskSubItem1);
                }
            }
        }

        void SetDownloadFlagFromUi()
        {
            var nodeOperatorIFD = ActionDelegates.GetNodeOperatorIFD(_nodeId);
            _asSeriesInfo = nodeOperatorIFD.IfdPacketHWCONFIGDownload();
            foreach (TaskSubItem<DataExchangeDownloadItem> item in TaskItem.TaskSubItemList)
            {
                var dataExchangeId = item.Data.DataExchangeId;
                AsDataExchange a = null;
                if (ModuleUtility.IsMainModule(item.Data.Bid, item.Data.Sid))
                {
                    //主機配置定義
                    a = _asSeriesInfo.CpuSlotInfo.DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);
                }
                else
                {
                    //擴充模組配置定義
                    var sid = item.Data.Sid;
                    var bid = item.Data.Bid;
                    // A missing rack or slot makes this chained lookup throw; a missing exchange
                    // id leaves a null and the item is skipped.
                    a = _asSeriesInfo.RackInfoList.FirstOrDefault(x => x.BID == bid).SlotInfoList
                        .FirstOrDefault(x => x.SID == sid).DataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);
                }

                if (a != null)
                {
                    // Exchanges with no matching sub item keep the IsDownload value the packet
                    // came with.
                    a.IsDownload = item.IsActive;
                }
            }
        }
    }
}
