/*
 * ESI device record whose three name lists hold ESI_W_Name ids, and RemoveEsi deletes those names
 * along with the row. Lock and FileStatus share one value: only Lock is written to JSON, and
 * setting Lock on read sets FileStatus.
 */
using System.Collections.Generic;
using SolsaVel.Define.Project;
using Newtonsoft.Json;

namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class ESI_W_Device
    {
        public int Id { get; set; }
        public List<int> VendorNameList { get; set; }
        public uint VendorId { get; set; }
        public string VendorImageFile { get; set; }
        public byte[] VendorImageData { get; set; }

        public List<int> GroupNameList { get; set; }
        public string GroupType { get; set; }
        public string GroupImageFile { get; set; }
        public byte[] GroupImageData { get; set; }

        public string Physics { get; set; }
        public uint ProductCode { get; set; }
        public uint RevisionNo { get; set; }

        public string DeviceName { get; set; }
        public List<int> DeviceDescriptionList { get; set; }
        public string DeviceImageFile { get; set; }
        public byte[] DeviceImageData { get; set; }
        public int IsHideType { get; set; }

        public bool HasSubDevice { get; set; }

        public string FolderName { get; set; }
        public string FileName { get; set; }

        public int Lock
        {
            get => (int)this.FileStatus;
            // Values 0 to 2 cast directly, and any other value becomes InValid. For example, a
            // stored 5 yields InValid, and the getter then returns InValid's number rather than 5.
            set => this.FileStatus = value >= 0 && value <= 2 ? (DescriptionFileStatus)value : DescriptionFileStatus.InValid;
        }

        /// <summary>
        /// Excluded from JSON, so the status is saved only once, through Lock.
        /// </summary>
        [JsonIgnore]
        public DescriptionFileStatus FileStatus { get; set; }
    }
}
