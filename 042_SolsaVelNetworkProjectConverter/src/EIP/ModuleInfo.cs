/*
 * Describes one module of a node: its type, ports, slot position, protocol-specific part and the
 * INI helpers used for EtherNetIP data. The constructor gives every instance empty collections,
 * fresh in-memory IniFileParser objects and a creation stamp. PortNum caps how many ports AddPort
 * will add, and SetModuleBaseInstance chooses the ModuleBase from the protocol.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class ModuleInfo
    {
        private int _pps;
        private int _portNum;

        #region 建構子
        public ModuleInfo()
        {
            IsEnable = true;
            PortList = new List<PortInfo>();
            OnlineEditDic = new Dictionary<uint, OnlineEdit>();
            // The one-millisecond pause comes right before the millisecond-precision CreateTime
            // stamp, spacing out instances built back to back on one thread; every construction,
            // including the two that each NodeInfo makes, pays this delay.
            Thread.Sleep(1);
            CreateTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            SynchId = -1;
            ParamBackup = new ParamBackup();
            IsNewAHCPUFirmwareVersion = true;
            // These parsers come from the parameterless constructor, so they have no IniPath and
            // start empty; LoadFile on them returns false.
            IOConnIniCardUtility = new IniFileParser();
            IOTableIniCardUtility = new IniFileParser();
            DataExchangeIniDictionary = new Dictionary<int, IniFileParser>();
        }
        #endregion

        #region 屬性
        public ModuleType Type { get; set; }
        public List<PortInfo> PortList { get; set; }
        /// <summary>
        /// key: offset value.
        /// value: isOnlineEdit.
        /// 
        /// 儲存OnlineEdit address與設定.
        /// 新增slave module success之後, 透過send packet讀取確認是否有此address以及是否支援onlineEdit. 有支援的話提供使用者更改設定enable onlineEdit關鍵值.
        /// targetMap compile成功, 加入檔案製作onlineEdit封包.
        /// </summary>
        public Dictionary<uint, OnlineEdit> OnlineEditDic { get; set; }
        public int IndexOfNode { get; set; }
        public string ObledexModuleId { get; set; }
        public string CommModuleId { get; set; }
        /// <summary>
        /// 模組是否有連線.
        /// </summary>
        public bool IsConnect { get; set; }
        public bool IsEnable { get; set; }
        /// <summary>
        /// 模組名稱
        /// </summary>
        public string Name { get; set; }
        public string DescFilePath { get; set; }
        public string CreateTime { get; set; }
        public int Rack { get; set; }
        public int Slot { get; set; }
        /// <summary>
        /// 預設為-1?
        /// </summary>
        public int SynchId { get; set; }

        public NodeProtocol Protocol { get; set; }
        public ModuleBase ModuleBase { get; set; }
        public ParamBackup ParamBackup { get; set; }
        public bool IsNewAHCPUFirmwareVersion { get; set; }
        /// <summary>
        /// IO Connection的ini檔案的工具類別(EtherNetIP Only)
        /// </summary>
        public IniFileParser IOConnIniCardUtility { get; set; }
        /// <summary>
        /// IO Table的ini檔案的工具類別(EtherNetIP Only)
        /// </summary>
        public IniFileParser IOTableIniCardUtility { get; set; }
        /// <summary>
        /// IO Connection DataExchange ini檔案的工具類別(EtherNetIP Only)
        /// </summary>
        public Dictionary<int, IniFileParser> DataExchangeIniDictionary { get; set; }
        #endregion

        #region Property Method
        public int PortNum
        {
            get
            {
                return _portNum;
            }
            set
            {
                // Negative port counts are clamped to 0, so PortNum is never negative.
                if (value < 0)
                {
                    _portNum = 0;
                }
                else
                {
                    _portNum = value;
                }
            }
        }
        public int PPS
        {
            get
            {
                return _pps;
            }
            set
            {
                _pps = value;
            }
        }
        #endregion

        /// <summary>
        /// 依Protocol型態來設定ModuleBase的實體
        /// </summary>
        /// <param name="protocol"></param>
        public void SetModuleBaseInstance(NodeProtocol protocol)
        {
            this.Protocol = protocol;
            // BASE and any unlisted protocol get a fresh ModuleBase; EIP leaves ModuleBase as it
            // is, null on a new module, so a ModuleEIP can then be set through
            // NodeInfo.SetModuleBase.
            switch (protocol)
            {
                case NodeProtocol.BASE:
                    ModuleBase = new ModuleBase();
                    break;
                case NodeProtocol.EIP:
                    break;

                default:
                    ModuleBase = new ModuleBase();
                    break;
            }
        }
        /// <summary>
        /// Add port
        /// </summary>
        /// <returns>true:成功 false:超過可新增的port上限</returns>
        public bool AddPort()
        {
            // PortNum starts at 0, so AddPort fails until it is set; with PortNum 2 the first two
            // calls add ports and the third returns false. Lowering PortNum below the current
            // count keeps existing ports and blocks further adds.
            if (PortList.Count >= PortNum)
            {
                return false;
            }
            else
            {
                PortList.Add(new PortInfo());
                return true;
            }
        }
    }
}
