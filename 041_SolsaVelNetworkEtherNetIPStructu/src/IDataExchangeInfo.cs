/*
 * Describes one data exchange connection to an adapter: its identity, online state, the chosen EDS
 * connection and its settings, the exchange rows, and the config data. Implementers raise
 * PropertyChanged so bound views follow edits. Settings can be loaded from a saved project record,
 * cloned from another info under a new connection id, reset to defaults, packed into bytes, or
 * filled from uploaded bytes.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfo : INotifyPropertyChanged
    {
        BindingList<IDataExchangeInfoRow> Rows { get; }
        OnlineStatus OnlineStatus { get; set; }
        string ErrorCode { get; set; }
        bool IsEnabled { get; set; }
        EdsCompareRule EdsCompareRule { get; set; }
        BuildingBlock BuildingBlock { get; }
        string AdapterName { get; }
        string AdapterUserDefineName { get; set; }
        uint AdapterIpAddress { get; set; }
        IConnectionNBase SelectConnection { get; }
        IEdsInfo EdsInfo { get; }
        ConfigData ConfigInstance { get; }
        ConfigData InputInstance { get; }
        ConfigData OutputInstance { get; }
        ConfigData Rpi { get; }
        ConfigData ConfigSize { get; }
        Multicast Multicast { get; set; }
        Timeout Timeout { get; set; }
        TriggerMode TriggerMode { get; set; }
        PortSegementEnable PortSegmentEnable { get; set; }
        int PortNumber { get; set; }
        int LinkAddress { get; set; }
        Guid ParentId { get; }
        Guid Id { get; }
        BindingListEx<ConfigData> ConfigDataList { get; }

        bool UseIecAliasName { get; }

        DataExchangeRemoteRowType RemoteRowType { get; }
        bool IsSupportTag { get; }
        bool IsUpdateTimeoutApplyToAll { get; set; }
        bool IsRpiApplyToAll { get; set; }

        bool ChangeConnection(uint number);
        /// <summary>
        /// The callback takes an id and a candidate tag name and gives back a MyResult, so tag
        /// names are checked by the caller's rule.
        /// </summary>
        bool ChangeToTagConnection(List<DataExchangeTag> tagList, uint number, Func<Guid, string, MyResult> checkEipTagNamelegal);
        void CloneDataExchangeInfo(IDataExchangeInfo dataExchangeInfo, Guid newConnectionId);
        /// <summary>
        /// tagList defaults to null, so callers that load no tag connection can leave it out.
        /// </summary>
        void SetDataExchangeInfo(ProjectEipDataExchangeInfo projectEipDataExchangeInfo, Func<Guid, string, MyResult> checkEipTagNamelegal, List<DataExchangeTag> tagList = null);
        bool SetConfigDataAndPropertyToDefault();
        /// <summary>
        /// PacketConfigData returns its bytes wrapped in a MyResult, while ImplementConfigData
        /// takes a plain byte list, so both work on the same List&lt;byte&gt; form.
        /// </summary>
        MyResult ImplementConfigData(List<byte> uploadData);
        MyResult<List<byte>> PacketConfigData();
        /// <summary>
        /// Returns raw bytes rather than a MyResult, so no failure message comes back with it.
        /// </summary>
        byte[] GetConnectionPath();
    }
}
