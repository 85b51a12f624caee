/*
 * Groups upload-timeout data. UploadInfoModel pairs one DataExTableInfo with an observable list of
 * UploadSlaveDevModel entries. Each entry gives a slave's fieldbus type, code, connected port ID,
 * network info, label name and a flag for being added by upload recovery. The fieldbus type is
 * nullable, so an entry may carry none.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// 上传超时设备信息类
    /// </summary>
    public class UploadInfoModel
    {
        public DataExTableInfo DataExTableInfo { get; set; }

        public ObservableCollection<UploadSlaveDevModel> UploadSlaveDevModels { get; set; }

    }
    /// <summary>
    /// 上传超时设备信息附属类
    /// </summary>
    public class UploadSlaveDevModel
    {
        public FieldbusType? FieldbusType { get; set; }

        public string SlaveQIPCode { get; set; }

        public int ConnectedPortId { get; set; }

        public string NetworkInfo { get; set; }

        public string LabelName { get; set; }

        public bool IsAddByUploadRecovered { get; set; }
    }
}
