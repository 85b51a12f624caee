/*
 * Holds what a scan learned about one device: its product code, names, a MAC-based key, and one
 * tuple of IP, MAC and product code for each address the device answered from.
 */
using System.Collections.Generic;

namespace SolsaVel.Communication.Qip
{
    public class ScanInfo
    {
        public ScanInfo()
        {
            NetworkInfo = new List<(string ip, string macAddress, string productCode)>();
        }

        public string ProductCode { get; set; }

        public string DeviceName { get; set; }


        /// <summary>
        /// Broadcast去讀回來的訊息 不容易有
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 唯一值為MAC(這邊沒有智慧家電要做UUID與mac轉換)
        /// </summary>
        public string UniqueKey { get; set; }

        public List<(string ip, string macAddress, string productCode)> NetworkInfo { get; set; }

        public string Comment { get; set; }

        public bool HasError
        {
            get
            {
                // Any non-blank Comment, such as an IP conflict note, counts as an error.
                return !string.IsNullOrWhiteSpace(Comment);
            }
        }
    }
}
