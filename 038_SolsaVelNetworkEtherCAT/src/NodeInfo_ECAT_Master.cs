using SolsaVel.Network.EtherCAT.DistributedClock;
using SolsaVel.Network.Interface;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    /// EtherCAT 的 Master 端上的資料模型
    /// </summary>
    public class NodeInfo_ECAT_Master : NodeInfo_ECAT_Base
    {
        private readonly WeakReference<Network> _weakNetwork;
        public event EventHandler OnMasterModuleChanged;
        private string _deviceName;
        private uint _syncCycleTime;
        private bool _isDisableAllSlaves;
        private bool _isMasterModuleExisted;
                private MasterDcMode _dcMode;

        public NodeInfo_ECAT_Master(IECATMasterModuleInfo referenceModule, Guid id, MasterDcMode dcMode, Network network) : base(id)
        {
            // The network is held weakly, so NetworkId falls back to an empty Guid once it is
            // collected.
            this._weakNetwork = new WeakReference<Network>(network);
            this.ReferenceModule = referenceModule;
            // The master listens to its reference module so existence and name changes flow into
            // this node and on to OnMasterModuleChanged.
            this.ReferenceModule.OnMasterModuleChanged += this.ReferenceModule_OnReferencedModuleChanged;

            this.PortA = new PortEtherCAT(PhysicsType.None, Port.A);
            // Only port B is active on the master; the other ports have no physics.
            this.PortB = new PortEtherCAT(PhysicsType.MII, Port.B);
            this.PortC = new PortEtherCAT(PhysicsType.None, Port.C);
            this.PortD = new PortEtherCAT(PhysicsType.None, Port.D);
            this.Ports = new List<PortEtherCAT> { this.PortA, this.PortD, this.PortB, this.PortC };

            this.UserDefinedName = this.ReferenceModule.DeviceName;
            // The cycle time is in microseconds, so 2000 means a 2 ms cycle.
            this.SyncCycleTime = 2000; // 一開始的工作週期給定 2000 us
            this.IsDisableAllSlaves = false;
            this._isMasterModuleExisted = true;
            this._deviceName = this.ReferenceModule.DeviceName;
            this._dcMode = dcMode;
        }

        public Guid NetworkId => this._weakNetwork.TryGetTarget(out var network) ? network.Id : default;

        public MasterDcMode DcMode
        {
            get => this._dcMode;
            set
            {
                if (value == this._dcMode)
                {
                    return;
                }
                this._dcMode = value;
                this.OnPropertyChanged(nameof(this.DcMode));
            }
        }
        public IECATMasterModuleInfo ReferenceModule { get; }

        #region Logic

        public uint SyncCycleTime
        {
            get => this._syncCycleTime;
            set
            {
                // Unlike the other setters, this always raises a change notification even when the
                // value is unchanged.
                this._syncCycleTime = value;
                this.OnPropertyChanged(nameof(this.SyncCycleTime));
            }
        }

        public bool IsDisableAllSlaves
        {
            get => this._isDisableAllSlaves;
            set
            {
                this._isDisableAllSlaves = value;
                this.OnPropertyChanged(nameof(this.IsDisableAllSlaves));
            }
        }

        #endregion Logic

        #region Gui Control

        public string DeviceName
        {
            get => this._deviceName;
            set
            {
                this._deviceName = value;
                this.OnPropertyChanged(nameof(this.DeviceName));
            }
        }

        public bool IsMasterModuleExists
        {
            get => this._isMasterModuleExisted;
            set
            {
                if (this._isMasterModuleExisted == value)
                {
                    return;
                }

                this._isMasterModuleExisted = value;
                // The name becomes "Unknown Device" when either this flag or the reference module
                // reports the module as missing.
                if (this.ReferenceModule.IsMasterModuleExist is false || this._isMasterModuleExisted is false)
                {
                    this.DeviceName = "Unknown Device";
                }
                else
                {
                    this.DeviceName = this.ReferenceModule.DeviceName;
                }
                this.OnPropertyChanged(nameof(this.IsMasterModuleExists));
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// 繼承使用者自定義的 Device..
        /// </summary>
        public override string UserDefinedName
        {
            get => this._userDefinedName;
            set
            {
                if (this._userDefinedName == value)
                {
                    return;
                }
                this._userDefinedName = value;
                this.OnPropertyChanged(nameof(this.UserDefinedName));
            }
        }

        #endregion Gui Control

        private void ReferenceModule_OnReferencedModuleChanged(object sender, EventArgs e)
        {
            // Existence is updated first, since the name sync below only runs while the module
            // exists.
            this.IsMasterModuleExists = this.ReferenceModule.IsMasterModuleExist;
            // While the module exists, the device name follows the reference module's device name.
            if (this.IsMasterModuleExists && this.DeviceName != this.ReferenceModule.DeviceName)
            {
                this.DeviceName = this.ReferenceModule.DeviceName;
            }
            this.OnMasterModuleChanged?.Invoke(this, e);
        }
    }
}
