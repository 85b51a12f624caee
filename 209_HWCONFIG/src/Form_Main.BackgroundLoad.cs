/*
 * Loads the project and reports the outcome on the form. When the description data needs updating,
 * it first copies the description files and reloads the database. The result is stored in
 * _loadProjectResult and then passed through SafeInvoke to ShowLoadProjectResult, so the field
 * must be set before that call. SetMasterNodeAddress splits an "ip[:port]" string and points the
 * station's master node at a TCP source.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.ControlManager;
using DevExpress.XtraEditors;
using HWCONFIG.Project;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.Operator;

namespace HWCONFIG
{

    /// <summary>
    /// Represents the form that serves as the main frame of the application.
    /// </summary>
    internal sealed partial class Form_Main : XtraForm, ISkinChangeable, ICreateDocument
    {
        #region    Field

        /// <summary>
        /// 設定檔案名稱
        /// </summary>
        private static readonly string ENVIRONMENT_FILE = "EnvironmentSettingInfo.dat";

        /// <summary>
        /// 設定檔案路徑
        /// </summary>
        private static readonly string ENVIRONMENT_FILE_PATH = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "Setting", ENVIRONMENT_FILE);

        #endregion

        #region    Private Method

        private void LoadProjectInBackground()
        {
            #region   Auto Load Data File

            // The copy runs before ReloadDb so that the reload reads the newly copied files.
            if (IsDataUpdateRequired())
            {
                CopyDescriptionFile();
                DiaReader.ReloadDb();
            }

            #endregion

            _loadProjectResult = LoadProject_FromIspSoft();
            // On failure, ShowLoadProjectResult shows the error and closes the form. On success,
            // it removes the overlay.
            this.SafeInvoke(ShowLoadProjectResult);
        }

        private void ShowLoadProjectResult()
        {
            if (!_loadProjectResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(_loadProjectResult.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // Close is also routed through SafeInvoke rather than called directly.
                this.SafeInvoke(Close);
                return;
            }
            
            CloseOverlayForm();
        }

        internal static void SetMasterNodeAddress(Guid sid, String ip)
        {
            // A blank or null address leaves the node's existing connector unchanged.
            if (String.IsNullOrWhiteSpace(ip))
            {
                return;
            }
            int port = 502;
            if (ip.Contains(':'))
            {
                if (!Int32.TryParse(ip.Substring(ip.IndexOf(':') + 1), out port))
                {
                    // A failed TryParse sets port to 0, so the default has to be restored here.
                    port = 502;
                }
                // Only the part before the first colon is kept as the host.
                ip = ip.Substring(0, ip.IndexOf(':'));
            }

            Guid nid = UserProject.Station.GetMasterNodeId(sid);
            var node3 = UserProject.Node.GetNodeOperator(nid);
            // This replaces the master node's whole data source rather than changing its port in
            // place.
            node3.ConnectorSetting.DataSource = new TcpConnectorSource(ip) { Port = port };
        }
        #endregion

        #region Structure
        public struct FLASHWINFO
        {
            public uint CbSize;
            public IntPtr Hwnd;
            public uint DwFlags;
            public uint UCount;
            public uint DwTimeout;
        }

        public enum FlashType : uint
        {
            FLASHW_STOP = 0,
            FALSHW_CAPTION = 1,
            FLASHW_TRAY = 2,
            FLASHW_ALL = 3,
            FLASHW_PARAM1 = 4,
            FLASHW_PARAM2 = 0xc,
            FLASHW_TIMER = 6,
            FLASHW_TIMERNOFG = 0xe,
        }
        #endregion
    }
}
