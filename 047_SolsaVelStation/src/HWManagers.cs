using System;
using System.Collections.Generic;
using SolsaVel.Define.Project;
using SolsaVel.Network.Structure;

namespace SolsaVel.Station
{
    /// <summary>
    /// The purchase list of a station's products.
    /// </summary>
    public abstract class HWPurchasingListManager : IPurchasingList
    {
        protected StationBase _stationBase;

        public abstract List<PurchasingItem> GetPurchasingList();

        public HWPurchasingListManager(StationBase stationBase)
        {
            this._stationBase = stationBase;
        }
    }

    /// <summary>
    /// Gives the hardware communication of a node of the station.
    /// </summary>
    public abstract class HWCommunicationManager
    {
        protected StationBase _stationBase;

        public abstract IHwCommunication Get(Guid nodeId);

        public HWCommunicationManager(StationBase stationBase)
        {
            this._stationBase = stationBase;
        }
    }

    public class HWCommunicationManager_AS : HWCommunicationManager
    {
        public HWCommunicationManager_AS(StationBase stationBase) : base(stationBase) { }

        public override IHwCommunication Get(Guid nodeId) => _stationBase.GetNodeOperatorAS(nodeId).GetHwCommunication();
    }

    public class HWCommunicationManager_AH : HWCommunicationManager
    {
        public HWCommunicationManager_AH(StationBase stationBase) : base(stationBase) { }

        // An AH station talks through its master node whatever node is asked for.
        public override IHwCommunication Get(Guid nodeId) => _stationBase.GetNodeOperatorAH(_stationBase.MasterNodeId).GetHwCommunication();
    }

    public class HWCommunicationManager_IFD : HWCommunicationManager
    {
        public HWCommunicationManager_IFD(StationBase stationBase) : base(stationBase) { }

        public override IHwCommunication Get(Guid nodeId) => _stationBase.GetNodeOperatorIFD(nodeId).GetHwCommunication();
    }

    public class HWCommunicationManager_QUAMEVIK : HWCommunicationManager
    {
        public HWCommunicationManager_QUAMEVIK(StationBase stationBase) : base(stationBase) { }

        public override IHwCommunication Get(Guid nodeId) => throw new NotSupportedException();
    }

    /// <summary>
    /// The PLC tags of a station's devices; a station without tags keeps nothing to save.
    /// </summary>
    public abstract class HWTagManager
    {
        protected StationBase _stationBase;

        public HWTagManager(StationBase stationBase)
        {
            this._stationBase = stationBase;
        }

        public virtual bool SaveTag(string path) => true;

        public virtual bool LoadTag(List<TagInfo> tagInfoList) => true;

        public virtual bool CheckNeedToSaveTag(string path) => false;
    }
}
