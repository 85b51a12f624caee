/*
 * Holds one data exchange setup: its name and protocol, options that apply to the whole table, and
 * a list of connection entries keyed by IdCellMerge. It is built either fresh from an
 * IDataExchange or as a deep copy of another instance. New entries are appended through two
 * methods that give them their connection ids.
 */
using DataExchangeMode = SolsaVel.Define.Enum.DataExchangeMode;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;

namespace SolsaVel.Network.DeviceBase
{
    internal sealed class DdfDataExchange : IDdfDataExchange
    {
        /// <summary>
        /// Deep copy: scalars are copied, and each entry is cast to DdfDataExchangeInfo and rebuilt
        /// through its copy constructor, so the two lists share no entry objects.
        /// </summary>
        public DdfDataExchange(DdfDataExchange ddfDataExchange)
        {
            Id = ddfDataExchange.Id;
            Name = ddfDataExchange.Name;
            ProtocolType = ddfDataExchange.ProtocolType;
            UpdateCycleApplyToAll = ddfDataExchange.UpdateCycleApplyToAll;
            ConnectionTimeoutApplyToAll = ddfDataExchange.ConnectionTimeoutApplyToAll;
            DataExchangeMode = ddfDataExchange.DataExchangeMode;
            AutoScanFirstTime = ddfDataExchange.AutoScanFirstTime;
            DdfDataExchangeInfoList = new BindingListEx<IDdfDataExchangeInfo>();
            foreach (var ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
            {
                DdfDataExchangeInfoList.Add(new DdfDataExchangeInfo(ddfDataExchangeInfo as DdfDataExchangeInfo));
            }
        }

        /// <summary>
        /// Starts with no entries; ProtocolType is assigned before UpdateCycleApplyToAll because
        /// that setter reads it.
        /// </summary>
        public DdfDataExchange(int id, IDataExchange dataExchange)
        {
            Id = id;
            Name = dataExchange.Name;
            ProtocolType = dataExchange.ProtocolType;
            DdfDataExchangeInfoList = new BindingListEx<IDdfDataExchangeInfo>();
            UpdateCycleApplyToAll = true;
            ConnectionTimeoutApplyToAll = true;
            DataExchangeMode = DataExchangeMode.Auto;
            AutoScanFirstTime = false;
        }

        public ProtocolType ProtocolType { get; private set; }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public BindingListEx<IDdfDataExchangeInfo> DdfDataExchangeInfoList { get; private set; }

        public DataExchangeMode DataExchangeMode { get; set; }

        public bool AutoScanFirstTime { get; set; }

        private bool _updateCycleApplyToAll;

        public bool UpdateCycleApplyToAll
        {
            get { return _updateCycleApplyToAll; }
            set
            {
                // For EtherCAT the flag is pinned to true and the given value is dropped, so
                // setting false has no effect.
                if (ProtocolType == ProtocolType.EtherCAT)
                {
                    _updateCycleApplyToAll = true;
                    return;
                }

                _updateCycleApplyToAll = value;
            }
        }

        public bool ConnectionTimeoutApplyToAll { get; set; }

        public IDdfDataExchangeInfo AddNewDdfDataExchangeInfoList()
        {
            // The new id is one past the largest IdCellMerge, or 0 for an empty list; for ids 0, 2
            // and 5 the new entry gets 6, and gaps are not reused.
            int idCellMerge = 0;
            if (DdfDataExchangeInfoList.Any())
            {
                // MaxBy yields every entry tied for the maximum; the first is enough, since they
                // share the id.
                var maxIdCellMerge = DdfDataExchangeInfoList.MaxBy(x => x.IdCellMerge).FirstOrDefault();
                if (maxIdCellMerge != null)
                {
                    idCellMerge = maxIdCellMerge.IdCellMerge + 1;
                }
            }

            var newDdfDataExchangeInfo = new DdfDataExchangeInfo(idCellMerge);
            DdfDataExchangeInfoList.Add(newDdfDataExchangeInfo);
            return newDdfDataExchangeInfo;
        }

        public IDdfDataExchangeInfo CloneDdfDataExchangeInfo(int oldConnectionId, int newConnectionId)
        {
            // Copies the first entry whose IdCellMerge equals oldConnectionId and appends the copy
            // under newConnectionId; passing -1 keeps the old id, and the new id is not checked
            // for uniqueness.
            var clone = new DdfDataExchangeInfo(
                DdfDataExchangeInfoList.FirstOrDefault(x => x.IdCellMerge == oldConnectionId) as DdfDataExchangeInfo,
                newConnectionId);
            DdfDataExchangeInfoList.Add(clone);
            return clone;
        }
    }
}
