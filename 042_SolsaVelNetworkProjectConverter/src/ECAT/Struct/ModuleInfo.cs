/*
 * Describes one module placed in a node: its identity, type, rack and slot position, enable and
 * connection flags, and a protocol-specific ModuleBase object. A new instance is enabled, has
 * SynchId -1 and carries a CreateTime stamp. SetModuleBaseInstance then picks the ModuleBase
 * subtype from the protocol, and PortNum never stores a negative value.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    [Serializable()]
    public class ModuleInfo
    {
        /// <summary>
        /// NodeInfo gives this id to the CPU module it creates.
        /// </summary>
        public static readonly int CPU_MOUDLE_ID = -1;

        int _portNum;
        public ModuleInfo()
        {
            this.IsEnable = true;
            // Waits about one millisecond before stamping CreateTime, so instances built back to
            // back tend to get different values. The stamp is local time as a 17-digit string
            // running from the year down to milliseconds.
            System.Threading.Thread.Sleep(1);
            this.CreateTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            // Starts at -1 until a caller assigns a synchronized id.
            this.SynchId = -1;
        }

        /// <summary>
        /// 模組ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 模組類型
        /// </summary>
        public ModuleType Type { get; set; }

        /// <summary>
        /// Npde下所有槽的位置
        /// </summary>
        public int IndexOfNode { get; set; }

        /// <summary>
        /// CPU或模組ID
        /// </summary>
        public string ObledexModuleId { get; set; }

        /// <summary>
        /// Slave模組註冊ID
        /// </summary>
        public string CommModuleId { get; set; }

        /// <summary>
        /// 連線狀態
        /// </summary>
        public bool IsConnect { get; set; }

        /// <summary>
        /// 是否啟用
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 名稱(EtherCat需要)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 裝置說明檔路徑
        /// </summary>
        public string DescFilePath { get; set; }

        /// <summary>
        ///  建立時間(GUI需要)
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// Rack編號
        /// </summary>
        public int Rack { get; set; }

        /// <summary>
        /// Slot編號
        /// </summary>
        public int Slot { get; set; }     

        /// <summary>
        /// 刪除用(同步到下線的ID)
        /// </summary>
        public int SynchId { get; set; }

        /// <summary>
        /// 支援協定(方便知道是屬於哪個協定)
        /// </summary>
        public NodeProtocol Protocol { get; set; }

        /// <summary>
        /// 要存放Ecat中指定的Station其EEPeomSize、RegisterOperation、FmmuOperation等資料
        /// </summary>
        public ModuleBase ModuleBase { get; set; }

        /// <summary>
        /// port數量(iviki需要)
        /// </summary>
        public int PortNum
        {
            get
            {
                return this._portNum;
            }

            set
            {
                // Negative input is clamped, so setting -3 stores 0; any value from 0 upward is
                // kept as given.
                if (value < 0)
                {
                    this._portNum = 0;
                }
                else
                {
                    this._portNum = value;
                }
            }
        }
        /// <summary>
        /// 將模組裝置(EtherCat、Modbus)實體化
        /// </summary>
        public void SetModuleBaseInstance(NodeProtocol protocol)
        {
            // Protocol is recorded before the switch, so it changes even for EIP, where ModuleBase
            // keeps whatever it held before (null on a fresh instance).
            this.Protocol = protocol;

            switch (protocol)
            {
                case NodeProtocol.BASE:
                    this.ModuleBase = new ModuleBase();
                    break;

                case NodeProtocol.ECAT:
                    this.ModuleBase = new Struct.ModuleECAT();
                    break;

                case NodeProtocol.EIP:
                    break;

                default:
                    // Unlisted protocols fall back to a plain ModuleBase, the same as BASE.
                    this.ModuleBase = new ModuleBase();
                    break;
            }
        }
    }
}
