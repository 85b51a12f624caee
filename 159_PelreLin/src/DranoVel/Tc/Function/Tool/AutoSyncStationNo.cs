/*
 * Adds a tree node that toggles a device flag for automatic station number synchronization through
 * the device's communication. A double-click on the node refuses to run while the device is
 * online. Otherwise it reads the flag register, asks the user to confirm flipping it between 0 and
 * 1, and writes the new value. Message boxes report success, an unsupported device (write
 * exception code 0x03) or any other failure.
 */
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Text;
using System.Windows;

namespace PelreLin.DranoVel.Tc.Function.Tool
{
    public class AutoSyncStationNo : TcNodeBase
    {
        public const string NODE_NAME = "TcAutoSyncStationNo";
        /// <summary>
        /// Written in hexadecimal; the address field parses it with base 16.
        /// </summary>
        const string AUTO_SYNC_STATION_NUM_SETTING_FLAG_ADDRESS = "1022";

        const short AUTO_SYNC_STATION_NUM_SETTING_FLAG_FLASE = 0;
        const short AUTO_SYNC_STATION_NUM_SETTING_FLAG_TRUE = 1;

        readonly ITcDeviceInfo deviceInfo = null;

        /// <summary>
        /// "1022" read in base 16 gives 0x1022, which is 4130, the register used both to read and
        /// to write the flag.
        /// </summary>
        readonly int address = Convert.ToInt32(AUTO_SYNC_STATION_NUM_SETTING_FLAG_ADDRESS, 16);

        public AutoSyncStationNo(ITcDeviceInfo deviceInfo) : base(deviceInfo)
        {
            this.deviceInfo = deviceInfo;
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {

            // The base appends its own nodes first, then the sync node is added to the same
            // parent.
            base.AppendTreeNode(sourceNode);

            // A fresh GUID keeps the node name unique.
            var nodeItem = TreeNodeItem.Create(NODE_NAME + System.Guid.NewGuid().ToString(), @" /PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_StationSync.ico");
            nodeItem.Key = "CMS_TC_SYNC_STATION_NO";
            nodeItem.DoubleClick = AutoSyncStationFlow;
            sourceNode.Nodes.Add(nodeItem);
        }

        private void AutoSyncStationFlow()
        {
            // 當設備為on line時，不允許執行自訂function
            if (deviceInfo.IsOnLine)
            {
                string warningMessage = GetMultiLaguage("CMS_TC_MSG_ONLINE_PARAMETER_SETTING");
                string statusMessage = GetMultiLaguage("EPT_INFO");
                MessageBoxService.Show(warningMessage, statusMessage, MessageBoxImage.Information);
                return;
            }

            short result;
            // The read runs only when connected; a disconnected device or a failed read shows the
            // failure message instead. A read value other than 0 or 1 matches neither branch
            // below, so nothing is shown.
            if (deviceInfo.Communication.IsConnected && ReadSyncStationFlag(out result))
            {
                //開啟通訊站號同步模式
                if (result == AUTO_SYNC_STATION_NUM_SETTING_FLAG_FLASE)
                {
                    string title = GetMultiLaguage("CMS_TC_CONFIRM_OPEN_SYNC_STATION_NUM");
                    string statusMessage = GetMultiLaguage("CMS_TC_OPEN_SYNC_STATION_NUM_SUCCESS");
                    AskToRunSyncCommunication(AUTO_SYNC_STATION_NUM_SETTING_FLAG_TRUE, title, statusMessage);
                }
                //關閉通訊站號同步模式
                else if (result == AUTO_SYNC_STATION_NUM_SETTING_FLAG_TRUE)
                {
                    string title = GetMultiLaguage("CMS_TC_CONFIRM_CLOSE_SYNC_STATION_NUM");
                    string statusMessage = GetMultiLaguage("CMS_TC_CLOSE_SYNC_STATION_NUM_SUCCESS");
                    AskToRunSyncCommunication(AUTO_SYNC_STATION_NUM_SETTING_FLAG_FLASE, title, statusMessage);
                }
            }
            else
            {
                string title = GetMultiLaguage("CMS_TC_SYNC_STATION_NUM_FAILURE");
                string statusMessage = GetMultiLaguage("BOP_Error");
                MessageBoxService.Show(title, statusMessage, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shows an OK/Cancel confirmation, and Cancel leaves the device unchanged. flag is the
        /// value to write; title is the question and statusMessage is the success text.
        /// </summary>
        private void AskToRunSyncCommunication(short flag ,string title, string statusMessage)
        {
            var resultButton = MessageBoxService.Show(title, GetMultiLaguage("BOP_Confirmation"), string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (resultButton == MessageBoxResult.OK)
            {
                if (SyncStationNumber(flag ,out byte exceptionCode))
                {
                    MessageBoxService.Show(statusMessage, GetMultiLaguage("BOP_Confirmation"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else //錯誤碼為03時，表示為舊版設備，機構未提供該功能
                {
                    if (0x03 == exceptionCode)
                    {
                        MessageBoxService.Show(GetMultiLaguage("CMS_TC_SYNC_STATION_NUM_NOT_SUPPORT"), GetMultiLaguage("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBoxService.Show(GetMultiLaguage("CMS_TC_SYNC_STATION_NUM_FAILURE"), GetMultiLaguage("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the flag register; the exception code from the read is not used.
        /// </summary>
        private bool ReadSyncStationFlag(out short result)
        {
            byte exceptionCode;
            return this.deviceInfo.Communication.GetValue(this.address, out result, out exceptionCode);
        }

        /// <summary>
        /// Writes flag to the same register and passes the Modbus exception code out, so the caller
        /// can tell an unsupported device apart from other failures.
        /// </summary>
        private bool SyncStationNumber(short flag, out byte exceptionCode)
        {
            return this.deviceInfo.Communication.SetValue(this.address, flag, out exceptionCode);
        }

        private string GetMultiLaguage(string key)
        {
            return UIFramework.UIFrameworkManager.LanguageManager.GetString(key);
        }

    }
}
