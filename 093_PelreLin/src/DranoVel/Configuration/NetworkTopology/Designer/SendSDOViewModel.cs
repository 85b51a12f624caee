using System;
using System.Linq;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Master tab that addresses one SDO (index/sub-index) of a slave on the CANopen network,
    /// looked up in the slave's EDS file.
    /// </summary>
    public class SendSDOViewModel : UIViewModelBase, ITabItemViewModel
    {
        public CANopenConfigInfoModel CANopenConfigInfoModel { get; set; }

        public object Content => new SendSDOView();

        public object ContentId => null;

        public bool FunctionEnable { get => GetProperty(() => FunctionEnable); set => SetProperty(() => FunctionEnable, value); }
        public bool GroupIsEnable { get => GetProperty(() => GroupIsEnable); set => SetProperty(() => GroupIsEnable, value); }
        public bool SubIndexEnable { get => GetProperty(() => SubIndexEnable); set => SetProperty(() => SubIndexEnable, value); }
        public bool HasCommAbility { get => GetProperty(() => HasCommAbility); set => SetProperty(() => HasCommAbility, value); }
        public string NodeID { get => GetProperty(() => NodeID); set => SetProperty(() => NodeID, value); }
        public string Index { get => GetProperty(() => Index); set => SetProperty(() => Index, value); }
        public string SubIndex { get => GetProperty(() => SubIndex); set => SetProperty(() => SubIndex, value); }
        public string DataType { get => GetProperty(() => DataType); set => SetProperty(() => DataType, value); }
        public string Min { get => GetProperty(() => Min); set => SetProperty(() => Min, value); }
        public string Max { get => GetProperty(() => Max); set => SetProperty(() => Max, value); }
        public string Length { get => GetProperty(() => Length); set => SetProperty(() => Length, value); }

        public SendSDOViewModel(CANopenConfigInfoModel canopenConfigInfo)
        {
            CANopenConfigInfoModel = canopenConfigInfo;
            DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_SEND_SDO");
            FunctionEnable = true;
        }

        /// <summary>
        /// True when the EDS of the slave with NodeID has the object (index alone when subIndex is
        /// null, else index + sub-index); then DataType, Min, Max and Length follow the object.
        /// </summary>
        public bool CheckSDOIndex(string index, string subIndex)
        {
            var slave = CANopenConfigInfoModel?.CANopenSlaveList?.FirstOrDefault(x => x.NodeId.ToString() == NodeID);
            if (slave == null || string.IsNullOrEmpty(slave.EdsFileName) || string.IsNullOrEmpty(index))
                return false;

            string section = index.Replace("16#", string.Empty).Replace("0x", string.Empty).ToUpper();
            if (subIndex != null)
                section += "sub" + subIndex.Replace("16#", string.Empty).Replace("0x", string.Empty).ToUpper();
            if (EDSManager.GetAllKeys(slave.EdsFileName, section).Count == 0)
                return false;

            string subNumber = EDSManager.GetString(slave.EdsFileName, section, "SubNumber");
            if (subIndex == null)
            {
                SubIndexEnable = !string.IsNullOrEmpty(subNumber);
                if (SubIndexEnable)
                    return true;
            }
            DataType = MonitorViewModel.GetDataType(EDSManager.GetString(slave.EdsFileName, section, "DataType"));
            Min = EDSManager.GetString(slave.EdsFileName, section, "LowLimit");
            Max = EDSManager.GetString(slave.EdsFileName, section, "HighLimit");
            Length = DataType switch
            {
                "Boolean" or "Int8" or "UInt8" => "1",
                "Int16" or "UInt16" => "2",
                "Int32" or "UInt32" => "4",
                "Int64" or "UInt64" => "8",
                _ => string.Empty
            };
            return true;
        }
    }
}
