/*
 * Holds a node's fieldbus settings: a freely settable CANopen config and master node id, plus an
 * EIP config that only the Initial/Remove methods create and clear. Dispose releases both configs
 * once and nulls the fields.
 */
using System;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    public class FieldbusConfigInfoModel : IDisposable
    {
        private bool _isDisposed = false;

        public FieldbusConfigInfoModel()
        {

        }
        public CANopenConfigInfoModel CANopenConfigInfos { get; set; }

        public string CANopenMasterNodeId { get; set; }

        public EIPConfigInfoModel EIPConfigInfos { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void InitialEIPConfigInfoModel(NetworkNodeInfo networkNodeInfo)
        {
            // Creates only when absent, so later calls keep the first model and ignore their
            // networkNodeInfo.
            if(null == this.EIPConfigInfos) 
            {
                this.EIPConfigInfos = new EIPConfigInfoModel(networkNodeInfo);
            }
        }

        public void RemoveEIPConfigInfoModel()
        {
            // A second call finds null and does nothing.
            if(null != this.EIPConfigInfos)
            {
                this.EIPConfigInfos.Dispose();
                this.EIPConfigInfos = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops; disposing is not checked, so cleanup is
            // identical either way.
            if(!_isDisposed)
            {
                this.RemoveEIPConfigInfoModel();
                this.CANopenMasterNodeId = null;
                this.CANopenConfigInfos?.Dispose();
                this.CANopenConfigInfos = null;
                _isDisposed = true;
            }
        }
    }
}
