/*
 * Shows a list of device ranges in a form. Each public constructor first runs designer setup
 * through the private constructor, then wraps its ranges in a view controller and hands it to the
 * embedded list control.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using System.Collections.Generic;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3.DeviceUsageStatistics
{
    public partial class Form_DeviceUsage : MyRestoreXtraForm
    {
        public Form_DeviceUsage(IDeviceRangeBehavior deviceRangeBehavior) : this()
        {
            var deviceRangeInfos = deviceRangeBehavior.GetStationAllDeviceRanges(null,true);
            UpdateFocus(deviceRangeInfos);
        }

        public Form_DeviceUsage(IEnumerable<IDeviceRangeInformation> usedDeviceRange) : this()
        {
            UpdateFocus(usedDeviceRange);
        }

        /// <summary>
        /// Being private, it is reachable only through the public constructors, so every form
        /// receives ranges.
        /// </summary>
        private Form_DeviceUsage()
        {
            // Must run first, because it creates userControl_DeviceUsageList, which UpdateFocus
            // uses.
            InitializeComponent();
        }

        private void UpdateFocus(IEnumerable<IDeviceRangeInformation> usedDeviceRange)
        {
            var viewController = new UserControl_DeviceUsageList_ViewController(usedDeviceRange);
            userControl_DeviceUsageList.UpdateFocus(viewController);
        }
    }
}
