using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceType = SolsaVel.Define.Enum.DeviceType;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// The data exchange connections of one scanner bus and port.
    /// </summary>
    public class DataExchangeTable : PropertyObservable, IDataExchangeTable
    {
        private int _assumeScanTime;

        public DataExchangeTable(Guid busId, int portId)
        {
            this.BusId = busId;
            this.PortId = portId;
            this.DataExchangeInfoList = new BindingListEx<IDataExchangeInfo>();
            this.CheckEipTagNamelegal = this.CheckTagNameLegal;
        }

        public Guid BusId { get; }

        public int PortId { get; }

        public int AssumeScanTime
        {
            get { return _assumeScanTime; }
            set
            {
                _assumeScanTime = value;
                OnPropertyChanged();
            }
        }

        public BindingListEx<IDataExchangeInfo> DataExchangeInfoList { get; set; }

        public Func<Guid, string, MyResult> CheckEipTagNamelegal { get; }

        /// <summary>
        /// A tag name may stand only once in the table; the row that is being edited is left out.
        /// </summary>
        private MyResult CheckTagNameLegal(Guid infoId, string tagName)
        {
            var used = this.DataExchangeInfoList
                .Where(x => !x.Id.Equals(infoId))
                .SelectMany(x => x.Rows.OfType<IDataExchangeInfoRow_TAG>())
                .Any(x => string.Equals(x.GetRemoteAddress(), tagName, StringComparison.OrdinalIgnoreCase));
            return used ? MyResult.Failure($"Tag name {tagName} is already used.") : MyResult.OK();
        }

        private MyResult CheckMaxConnections(int maxConnections)
        {
            return this.DataExchangeInfoList.Count >= maxConnections
                ? MyResult.Failure($"The scanner supports at most {maxConnections} connections.")
                : MyResult.OK();
        }

        public MyResult<IDataExchangeInfo> AddNewDataExchangeInfo(int maxConnections, BuildingBlock buildingBlock, string adapterName, string adaptertUserDefineName, uint adapterIpAddress, IEdsInfo edsInfo, IConnectionNBase connectionNBase, int insertIndex = -1)
        {
            var check = CheckMaxConnections(maxConnections);
            if (!check.Result)
            {
                return MyResult<IDataExchangeInfo>.Failure(check.ErrorMessage);
            }
            IDataExchangeInfo info = new DataExchangeInfo(buildingBlock, adapterName, adaptertUserDefineName, adapterIpAddress, edsInfo, connectionNBase);
            Insert(info, insertIndex);
            return MyResult<IDataExchangeInfo>.OK(info);
        }

        private void Insert(IDataExchangeInfo info, int insertIndex)
        {
            if (insertIndex < 0 || insertIndex > this.DataExchangeInfoList.Count)
            {
                this.DataExchangeInfoList.Add(info);
            }
            else
            {
                this.DataExchangeInfoList.Insert(insertIndex, info);
            }
        }

        public void RemoveInfoListByConnectionChanged(BuildingBlock buildingBlock)
        {
            foreach (var info in this.DataExchangeInfoList.Where(x => x.BuildingBlock.Equals(buildingBlock)).ToList())
            {
                this.DataExchangeInfoList.Remove(info);
            }
        }

        /// <summary>
        /// The copy gets a new id and stands right after its source.
        /// </summary>
        public MyResult<IDataExchangeInfo> CloneDataExchangeInfo(int maxConnections, IDataExchangeInfo dataExchangeInfo)
        {
            var check = CheckMaxConnections(maxConnections);
            if (!check.Result)
            {
                return MyResult<IDataExchangeInfo>.Failure(check.ErrorMessage);
            }
            IDataExchangeInfo info = new DataExchangeInfo(dataExchangeInfo, Guid.NewGuid());
            Insert(info, this.DataExchangeInfoList.IndexOf(dataExchangeInfo) + 1);
            return MyResult<IDataExchangeInfo>.OK(info);
        }

        /// <summary>
        /// The entry with the id cellMergeId is replaced in its place by one for the new adapter
        /// address; with no such entry, the new one is added at the end.
        /// </summary>
        public MyResult<IDataExchangeInfo> ChangeConnectionIpAddress(int maxConnections, BuildingBlock buildingBlock, string adapterName, string adaptertUserDefineName, uint adapterIpAddress, IEdsInfo edsInfo, IConnectionNBase connectionNBase, Guid cellMergeId)
        {
            var old = this.DataExchangeInfoList.FirstOrDefault(x => x.Id.Equals(cellMergeId));
            if (old == null)
            {
                return AddNewDataExchangeInfo(maxConnections, buildingBlock, adapterName, adaptertUserDefineName, adapterIpAddress, edsInfo, connectionNBase);
            }
            var index = this.DataExchangeInfoList.IndexOf(old);
            this.DataExchangeInfoList.Remove(old);
            return AddNewDataExchangeInfo(maxConnections, buildingBlock, adapterName, adaptertUserDefineName, adapterIpAddress, edsInfo, connectionNBase, index);
        }

        public void ChangeDefaultTagConnection(IDataExchangeInfo info, uint connectionNumber, List<DataExchangeTag> tagList)
        {
            info.ChangeToTagConnection(tagList, connectionNumber, this.CheckEipTagNamelegal);
        }

        public void ClearAllInfo()
        {
            this.DataExchangeInfoList.Clear();
        }

        /// <summary>
        /// The rows of the entry with the given id start right after the highest local address that
        /// the other entries use.
        /// </summary>
        public void AutoOffsetLocalAddressAndAutoSwitchConnection(DeviceType deviceType, Guid id)
        {
            var info = this.DataExchangeInfoList.FirstOrDefault(x => x.Id.Equals(id));
            if (info == null)
            {
                return;
            }
            var otherRows = this.DataExchangeInfoList.Where(x => x != info).SelectMany(x => x.Rows).ToList();
            uint next = otherRows.Any() ? otherRows.Max(x => x.LocalStartAddressInteger + (uint)x.Quantity.Value) : 0;
            foreach (var row in info.Rows)
            {
                row.LocalStartAddressInteger = next;
                next += (uint)row.Quantity.Value;
            }
        }

        /// <summary>
        /// The error of each row whose local start address is not legal for the device, and of each
        /// row whose local range overlaps that of an earlier row.
        /// </summary>
        public List<string> CompileLocalStartAddress(DeviceType deviceType)
        {
            var errors = new List<string>();
            var checkedRows = new List<IDataExchangeInfoRow>();
            foreach (var info in this.DataExchangeInfoList.Where(x => x.IsEnabled))
            {
                foreach (var row in info.Rows.Where(x => x.GetLocalAddress() != "N/A"))
                {
                    var legal = row.SaveLocalAddressIllegal(deviceType, row.GetLocalAddress());
                    if (!legal.Result)
                    {
                        errors.Add($"{info.AdapterName}: {legal.ErrorMessage}");
                    }
                    var end = row.LocalStartAddressInteger + (uint)row.Quantity.Value;
                    if (checkedRows.Any(x => x.LocalStartAddressType == row.LocalStartAddressType
                        && x.LocalStartAddressInteger < end
                        && row.LocalStartAddressInteger < x.LocalStartAddressInteger + (uint)x.Quantity.Value))
                    {
                        errors.Add($"{info.AdapterName}: {row.GetLocalAddress()} overlaps another connection.");
                    }
                    checkedRows.Add(row);
                }
            }
            return errors;
        }
    }
}
