/*
 * Holds the CANopen settings shown for one selected network node, built from that node, its
 * parameter unit and the shared CANopen network. The constructor stores the node-id lookup
 * delegate and the communication manager. It then calls InitCANopenConfigInfoModel, which fills
 * the master, the current slave, the slave list, the heartbeat times, the EDS path, the station-id
 * range and, for comm cards, the bit-rate list. Later, the two UpdateCanOpenNetworkInfos overloads
 * either change the current slave's node id or reload master or slave data after edits, working on
 * the slave objects and list taken from the network. Dispose releases the references and clears
 * the dictionaries this model built.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// Extends ViewModelBase so that IsMasterOnLine can notify the view; every other property here
    /// is a plain auto-property and raises no change notification.
    /// </summary>
    public class CANopenConfigInfoModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Set from the constructor's getOtherNodeId and exposed to callers; nothing in this class
        /// invokes it.
        /// </summary>
        public Func<bool, List<uint>> GetNodeIdOnNetwork;
        /// <summary>
        /// Guard that makes every Dispose call after the first do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// 用于“其他”菜单中的CANopen网络拓扑设置
        /// </summary>
        public CANopenMaster CANopenMaster
        {
            get; set;
        }

        public CANopenSlave CurCANopenSlave
        {
            get; set;
        }

        public List<CANopenSlave> CANopenSlaveList
        {
            get; set;
        }

        public event PropertyChangedEventHandler CANopenConfigInfoModelChangedEvent;

        public string EdsFilePath
        {
            get;
            set;
        }

        public uint MinStationId
        {
            get;
            set;
        }

        public uint MaxStationId
        {
            get;
            set;
        }

        public Dictionary<string, object> SupportedBitRateDict
        {
            get;
            set;
        }

        public string DeviceName
        {
            get;
            set;
        }

        public string ProdType
        {
            get;
            set;
        }

        /// <summary>
        /// Key: DeviceID, Value： HBProducerTime
        /// </summary>
        public Dictionary<object, ushort> HBPTimeDict
        {
            get;
            set;
        }

        /// <summary>
        /// 用于实时读取从站的HBL状态
        /// 注：只是读，然后将结果更新到CANopenConfigInfoModel。没写 故不使用DispatcherSafeProperty
        /// </summary>
        public CommProcessManager PlcCommProcMgr
        {
            get; set;
        }

        /// <summary>
        /// 当控制主站时，用于读取实际从站状态
        /// </summary>
        public CommProcessManager SlavePlcCommProcMgr
        {
            get; set;
        }

        /// <summary>
        /// 主站是否是与PC相连接的, 若是，则主站不用编辑NodeId
        /// </summary>
        public bool IsMasterOnLine
        {
            get { return this.GetProperty(() => IsMasterOnLine); }
            set { this.SetProperty(() => IsMasterOnLine, value); }
        }

        /// <summary>
        /// CANopen页面是否能编辑，
        /// MODBUS总线和NoneDevice节点选中时，该值为 false, 此时应该禁止编辑参数
        /// 其他总线或主节点，该值为 true，允许编辑
        /// </summary>
        public bool IsCANopenTabEnable
        {
            get;
            set;
        }

        #region 方法
        /// <summary>
        /// The delegate and the communication manager are stored before initialization runs;
        /// SlavePlcCommProcMgr is not set here.
        /// </summary>
        public CANopenConfigInfoModel(NetworkNodeInfo currentDevNodeModel, bool isMaster,
            IParametersUnit parametersUnit, CANopenNetwork canOpenNetworkInfos, CommProcessManager commProcessManager,
            Func<bool, List<uint>> getOtherNodeId)
        {
            this.GetNodeIdOnNetwork = getOtherNodeId;
            this.PlcCommProcMgr = commProcessManager;

            this.InitCANopenConfigInfoModel(currentDevNodeModel, isMaster, parametersUnit, canOpenNetworkInfos);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="isMaster"></param>
        /// <param name="parametersUnit"></param>
        /// <param name="canOpenNetworkInfos"></param>
        private void InitCANopenConfigInfoModel(NetworkNodeInfo currentDevNodeModel, bool isMaster, 
            IParametersUnit parametersUnit, CANopenNetwork canOpenNetworkInfos)
        {
            // With no network, CANopenMaster, CurCANopenSlave, CANopenSlaveList and HBPTimeDict
            // stay null, and the slave branch below then finds no current slave.
            if(null != canOpenNetworkInfos)
            {
                this.CANopenMaster = canOpenNetworkInfos.Master;
                // Each slave's DeviceId is compared through ToString with the node's string
                // DeviceId; no match leaves CurCANopenSlave null.
                this.CurCANopenSlave = canOpenNetworkInfos.Slaves.FirstOrDefault(slave=> slave.DeviceId.ToString() == currentDevNodeModel.DeviceId);
                // The network's own list is stored, not a copy, so removals in
                // UpdateCanOpenNetworkInfos also change canOpenNetworkInfos.Slaves.
                this.CANopenSlaveList = canOpenNetworkInfos.Slaves;
                this.HBPTimeDict = new Dictionary<object, ushort>();
                canOpenNetworkInfos.Slaves.ForEach(slave => {
                    if (!HBPTimeDict.ContainsKey(slave.DeviceId))
                    {
                        HBPTimeDict.Add(slave.DeviceId, slave.HBProducerTime);
                    }
                });
            }
            this.DeviceName = currentDevNodeModel.DeviceName;
            this.ProdType = currentDevNodeModel.ProductType;

            IParameterItem parameterInfo = null;
            if (isMaster)
            {
                // The master's EDS path comes from the first document title of the product in
                // OnBoardMaster mode; an empty title list leaves EdsFilePath null.
                List<string> edsList = (currentDevNodeModel.DeviceDescription as DeviceDescription).Product.GetDocumentTitles(WorkingMode.OnBoardMaster);
                if (edsList.Count > 0)
                {
                    string edsPathName = EDSManager.GetEdsPathByName(edsList.FirstOrDefault(), FieldbusType.CANopen);
                    this.EdsFilePath = edsPathName;
                }
                if (null != parametersUnit)
                {
                    // Parameter 0x00D0 supplies the master's station-id range from its minimum and
                    // maximum texts. Convert.ToUInt32 throws FormatException on non-numeric text
                    // and returns 0 for null; for example, texts "1" and "127" give the range
                    // 1..127.
                    parameterInfo = parametersUnit.GetParameterByAddress(0x00D0);
                    this.MinStationId = Convert.ToUInt32(parameterInfo.MinimumText);
                    this.MaxStationId = Convert.ToUInt32(parameterInfo.MaximumText);
                }
            }
            else
            {
                if ( null != CurCANopenSlave)
                {
                    // A slave's EDS path is the file name stored on its own CANopenSlave entry.
                    this.EdsFilePath = CurCANopenSlave.EdsFileName;
                }
                // 从站没有定义最大站号 64
                this.MinStationId = 1;
                this.MaxStationId = 64;
            }


            //需要将波特率列表和资源目录信息保存起来
            if (ProductClassCode.CommCard == currentDevNodeModel.ProductClass && parametersUnit != null)
            {
                parameterInfo = parametersUnit.GetParameterByAddress(0x00D7);
                // A new dictionary is built from the parameter's combo items, so clearing it in
                // Dispose leaves the parameter's own items intact.
                this.SupportedBitRateDict = new Dictionary<string, object>((Dictionary<string, object>)parameterInfo.ComboboxItem);

                if (!isMaster)
                {
                    uint bitRate;
                    // The current buffer text is used as a key into the combo items, and the
                    // mapped value's text is parsed as the bit rate. For example, if the buffer
                    // text is a key whose value prints as "250", the slave's Baudrate becomes 250.
                    // A value that does not parse leaves Baudrate unchanged, and a key missing
                    // from the items throws KeyNotFoundException.
                    if (uint.TryParse(((Dictionary<string, object>)parameterInfo.ComboboxItem)[parameterInfo.BufferValueText].ToString(), out bitRate)
                        && null != this.CurCANopenSlave)
                    {
                        this.CurCANopenSlave.Baudrate = bitRate;
                    }
                }
            }
        }

        /// <summary>
        /// 站号修改
        /// </summary>
        /// <param name="deviceId">为了reload时 可取出</param>
        /// <param name="nodeIdStr"></param>
        /// <param name="canOpenNetworkInfos">实际上是canOpenNetworkInfos.Slaves 列表里更新相应的从站</param>
        public void UpdateCanOpenNetworkInfos(object deviceId, string nodeIdStr, CANopenNetwork canOpenNetworkInfos)
        {
            // Convert.ToUInt32 throws on non-numeric or out-of-range text and yields 0 for null.
            uint nodeId = Convert.ToUInt32(nodeIdStr);
            // When CurCANopenSlave came from the network's slave list, it is the same object held
            // there, so the new node id is visible through CANopenSlaveList without further
            // updates.
            this.CurCANopenSlave.NodeId = nodeId;
        }

        /// <summary>
        /// 要求修改后，再次转跳到CANopen页是，要重新加载已修改后的信息
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="canOpenNetworkInfos"></param>
        /// <param name="isMaster"></param>
        public void UpdateCanOpenNetworkInfos(object deviceId, CANopenNetwork canOpenNetworkInfos, bool isMaster)
        {
            // For a master, only CANopenMaster is replaced; the slave list and the heartbeat times
            // are untouched.
            if (isMaster)
            {
                this.CANopenMaster = canOpenNetworkInfos.Master;
                return;
            }
            // Key: DeviceID, Value： HBProducerTime
            if (this.HBPTimeDict.ContainsKey(deviceId))
            {
                this.HBPTimeDict.Remove(deviceId);
            }
            // object.Equals compares by value, so an equal id of the same type matches; an id not
            // in the list leaves the list and the current slave unchanged.
            CANopenSlave canOpenSlave = this.CANopenSlaveList.FirstOrDefault(slave => Equals(slave.DeviceId, deviceId));
            if (null != canOpenSlave)
            {
                this.CANopenSlaveList.Remove(canOpenSlave);
                if (canOpenSlave == this.CurCANopenSlave)
                {
                    // If the removed slave was the current one, the first remaining slave becomes
                    // current, or null once the list is empty.
                    this.CurCANopenSlave = this.CANopenSlaveList.FirstOrDefault();
                }
            }
        }
        #endregion 方法

        #region IDisposable
        /// <summary>
        /// Only references are released, and the two dictionaries this model built are cleared; the
        /// master, the slave objects and the communication manager are not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.CANopenMaster = null;
                this.CurCANopenSlave = null;
                this.EdsFilePath = null;

                this.SupportedBitRateDict?.Clear();
                this.SupportedBitRateDict = null;

                this.DeviceName = null;
                this.ProdType = null;

                this.HBPTimeDict?.Clear();
                this.HBPTimeDict = null;

                this.PlcCommProcMgr = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
        #endregion
    }
}
