/*
 * Describes the data exchange connections held for one bus and port: a list of infos plus an
 * assumed scan time. New infos are added, cloned or re-created on an IP address change against a
 * maxConnections limit and come back in a MyResult. The tag name check is exposed read-only. Infos
 * can be dropped when a building block's connection changes, cleared all at once, and have their
 * local addresses offset or compiled for a device type.
 */
using System;
using System.ComponentModel;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using DeviceType = SolsaVel.Define.Enum.DeviceType;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeTable : INotifyPropertyChanged
    {
        Guid BusId { get; }
        int PortId { get; }
        int AssumeScanTime { get; set; }
        BindingListEx<IDataExchangeInfo> DataExchangeInfoList { get; set; }
        Func<Guid, string, MyResult> CheckEipTagNamelegal { get; }

        MyResult<IDataExchangeInfo> AddNewDataExchangeInfo(int maxConnections, BuildingBlock buildingBlock, string adapterName, string adaptertUserDefineName, uint adapterIpAddress, IEdsInfo edsInfo, IConnectionNBase connectionNBase, int insertIndex = -1);
        void RemoveInfoListByConnectionChanged(BuildingBlock buildingBlock);
        MyResult<IDataExchangeInfo> CloneDataExchangeInfo(int maxConnections, IDataExchangeInfo dataExchangeInfo);
        MyResult<IDataExchangeInfo> ChangeConnectionIpAddress(int maxConnections, BuildingBlock buildingBlock, string adapterName, string adaptertUserDefineName, uint adapterIpAddress, IEdsInfo edsInfo, IConnectionNBase connectionNBase, Guid cellMergeId);
        void ChangeDefaultTagConnection(IDataExchangeInfo info, uint connectionNumber, System.Collections.Generic.List<DataExchangeTag> tagList);
        void ClearAllInfo();
        void AutoOffsetLocalAddressAndAutoSwitchConnection(DeviceType deviceType, Guid id);
        System.Collections.Generic.List<string> CompileLocalStartAddress(DeviceType deviceType);
    }
}
