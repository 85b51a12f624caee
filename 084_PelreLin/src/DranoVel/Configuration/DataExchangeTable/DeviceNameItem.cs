/*
 * Holds one device entry for a list. The name goes into the inherited DisplayName, and the ID goes
 * into DeviceID, which only this class can set.
 */
using System.Windows;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// 設備
    /// </summary>
    public class DeviceNameItem : UIViewModelBase
    {
        /// <summary>
        /// 設備ID
        /// </summary>
        public string DeviceID { get; private set; }

        public DeviceNameItem(string deviceName, string deviceID = "")
        {
            this.DisplayName = string.Copy(deviceName);
            this.DeviceID = string.Copy(deviceID);
        }

        /// <summary>
        /// 產生深層複本
        /// </summary>
        /// <returns></returns>
        public DeviceNameItem DeepClone()
        {
            // The clone passes both values back through the constructor, so it gets fresh string
            // copies of the name and the ID.
            return new DeviceNameItem(this.DisplayName, this.DeviceID);
        }
    }
}
