
/*
 * Stores EIP settings for a node: connection instance numbers and sizes, identity values, formats,
 * port settings and ring (DLR) parameters. The constructor fills in defaults. The five DLR fields
 * are plain fields that it leaves at zero; together they take 1 + 1 + 4 + 4 + 2 = 12 bytes, the
 * value of DLRParamLen. NodeInfo.SetNodeBaseInstance creates this type for EIP nodes.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class NodeEIP : NodeBase
    {
        //EIP Class屬性在開啟專案是要帶入
        public NodeEIP()
        {
            // Defaults: o2t instance 100 and t2o instance 101, each with size 200, cfg instance
            // 128 with size 0, electronicKey 1, and port enable and number 1 at address 0;
            // identity, version, transport and format values start at 0.
            o2t_inst = 100;
            o2t_size = 200;
            o2t_run_idle = 0;
            t2o_run_idle = 0;
            t2o_inst = 101;
            t2o_size = 200;
            cfg_inst = 128;
            cfg_size = 0;
            electronicKey = 1;
            Vendor = 0;
            ProductType = 0;
            ProductCode = 0;
            Major = 0;
            Minor = 0;
            TransportType = 0;
            T2O_Format = 0;
            O2T_Format = 0;
            port_Enable = 1;
            port_Number = 1;
            port_Addr = 0;
        }
        
        /// <summary>
        /// DLR的設定參數長度
        /// </summary>
        public const int DLRParamLen = 12;

        /// <summary>
        /// M/S切換旗標
        /// </summary>
        public byte EnSupervisorMode;

        /// <summary>
        /// M/S選舉時的優先級
        /// </summary>
        public byte SupervisorPrecedence;

        /// <summary>
        /// Beacon的間隔時間
        /// </summary>
        public uint BeaconInterval;

        /// <summary>
        /// Beacon的Timeout值
        /// </summary>
        public uint BeaconTimeout;

        /// <summary>
        /// 使用Ring Topology時所使用的Vlan
        /// </summary>
        public ushort VlanID;
        public string EDSFile { get; set; }
        public string FWVER { get; set; }
        public string EDSVER { get; set; }
        public ushort o2t_inst { get; set; }
        public ushort o2t_size { get; set; }
        public ushort o2t_run_idle { get; set; }
        public ushort t2o_run_idle { get; set; }
        public ushort t2o_inst { get; set; }
        public ushort t2o_size { get; set; }
        public ushort cfg_inst { get; set; }
        public ushort cfg_size { get; set; }
        public ushort electronicKey { get; set; }
        public ushort Vendor { get; set; }
        public ushort ProductType { get; set; }
        public ushort ProductCode { get; set; }
        public ushort Major { get; set; }
        public ushort Minor { get; set; }
        public ushort TransportType { get; set; }
        public ushort T2O_Format { get; set; }
        public ushort O2T_Format { get; set; }
        public ushort port_Enable { get; set; }
        public ushort port_Number { get; set; }
        public ushort port_Addr { get; set; }
    }
}
