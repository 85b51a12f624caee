using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// The system information tab: one group box of titled values for each header the device reports.
    /// </summary>
    public class SystemInfoViewModel : UIViewModelBase, ITabItemViewModel
    {
        public SystemInfoViewModel(DeviceType deviceType)
        {
            DevType = deviceType;
            Key = "CMS_SystemErrorInfo_SYSTEM_INFORMATION";
        }

        public DeviceType DevType { get; }

        public object Content
        {
            get { return new SystemInfoView { DataContext = this }; }
        }

        public object ContentId { get; } = Guid.NewGuid();

        public bool IsConnect
        {
            get { return GetProperty(() => IsConnect); }
            set { SetProperty(() => IsConnect, value); }
        }

        public List<GroupBoxViewModel> GroupBoxes
        {
            get { return GetProperty(() => GroupBoxes); }
            set { SetProperty(() => GroupBoxes, value); }
        }

        /// <summary>Shows the device's information: headers[i] is the title of the values in data[i].</summary>
        public void SystemInfo(bool isConnect, List<string> headers, List<Dictionary<string, string>> data)
        {
            IsConnect = isConnect;
            if (headers == null || data == null)
            {
                GroupBoxes = null;
                return;
            }
            List<GroupBoxViewModel> groupBoxes = new List<GroupBoxViewModel>();
            for (int i = 0; i < headers.Count && i < data.Count; i++)
            {
                groupBoxes.Add(new GroupBoxViewModel(data[i] ?? new Dictionary<string, string>(), isConnect) { Header = headers[i] });
            }
            GroupBoxes = groupBoxes;
        }

        protected override void OnDispose()
        {
            GroupBoxes = null;
        }
    }
}
