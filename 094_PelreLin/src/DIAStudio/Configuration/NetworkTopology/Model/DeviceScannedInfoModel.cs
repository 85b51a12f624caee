/*
 * Backs one row of a scan result list: the found device's series, part number, serial number,
 * address, EDS name, remark and version, plus its checked and enabled state. Checking the row
 * raises UpdateIsCheckedEvent. Choosing a part number copies it into PartNumber, looks up the
 * matching DeviceModel in PartNumberDict, and then raises CheckEnableEvent with the row.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    // RowModel
    public class DeviceScannedInfoModel : ViewModelBase
    {
        public bool IsChecked
        {
            get { return this.GetProperty(() => IsChecked); }
            set { this.SetProperty(() => IsChecked, value, this.OnIsCheckedChanged); }
        }
        public bool IsEnabled
        {
            get { return this.GetProperty(() => IsEnabled); }
            set { this.SetProperty(() => IsEnabled, value); }
        }

        public string Series
        {
            get;
            set;
        }

        public string PartNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Maps part numbers to device models. It must be assigned before SelectedPartNumber
        /// changes, because the change handler reads it.
        /// </summary>
        public Dictionary<string, DeviceModel> PartNumberDict
        {
            get;
            set;
        }

        public string SelectedPartNumber
        {
            get { return this.GetProperty(() => SelectedPartNumber); }
            set { this.SetProperty(() => SelectedPartNumber, value, this.OnSelectPartNumChanged); }
        }

        public DeviceModel SelectedDevice
        {
            get { return this.GetProperty(() => SelectedDevice); }
            set { this.SetProperty(() => SelectedDevice, value); }
        }

        public string SerialNumber
        {
            get;
            set;
        }

        public string Address
        {
            get;
            set;
        }

        public string EdsName
        {
            get;
            set;
        }

        public string Remark
        {
            get { return this.GetProperty(() => Remark); }
            set { this.SetProperty(() => Remark, value); }
        }

        public string Version
        {
            get { return this.GetProperty(() => Version); }
            set { this.SetProperty(() => Version, value); }
        }

        /// <summary>
        /// 没有EDS文件 或者选择的part且没有EDS文件 为真
        /// </summary>
        public bool IsFontColorInEnableStyle
        {
            get { return this.GetProperty(() => IsFontColorInEnableStyle); }
            set { this.SetProperty(() => IsFontColorInEnableStyle, value); }
        }

        /// <summary>
        /// Plain auto-property, with no change notification, unlike the check and selection
        /// properties.
        /// </summary>
        public bool IsEdsNameReplaced { get; set; }

        /// <summary>
        /// Carries no argument, unlike CheckEnableEvent, which passes the row.
        /// </summary>
        public event Action UpdateIsCheckedEvent;
        public event Action<DeviceScannedInfoModel> CheckEnableEvent;

        private void OnIsCheckedChanged()
        {
            this.UpdateIsCheckedEvent?.Invoke();
        }

        /// <summary>
        /// SelectedDevice is updated before CheckEnableEvent fires, so handlers see the device for
        /// the new part number, or null when that number is not in the dictionary. A null part
        /// number makes ContainsKey throw ArgumentNullException.
        /// </summary>
        private void OnSelectPartNumChanged()
        {
            this.PartNumber = this.SelectedPartNumber;
            if(this.PartNumberDict.ContainsKey(this.PartNumber))
            {
                this.SelectedDevice = this.PartNumberDict[this.PartNumber];
            }
            else
            {
                this.SelectedDevice = null;
            }

            this.CheckEnableEvent?.Invoke(this);
        }
    }
}
