/*
 * Specializes the base general-page view controller for AH nodes: a module in a redundant rack
 * gets a single view model holding only its fieldbus product name, and any other module falls back
 * to the base content. Parameter update and PV-to-SV return true without doing anything. The
 * queried online button states and the offline update button are all reported as disabled or
 * hidden.
 */
using System.ComponentModel;

using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Shared;

using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.General
{
    internal sealed class UserControl_DdfGeneral_ViewController_AH :
        Base.DeviceView.EditAreaPage.HWCONFIG.General.UserControl_DdfGeneral_ViewController
    {
        public UserControl_DdfGeneral_ViewController_AH(NodeInfoShell nodeInfoShell, BuildingBlock focus) : base(nodeInfoShell, focus)
        {
        }

        public override void InitViewModel()
        {
            if (Operator.GetNodeOperatorAH(_nodeInfoShell).IsInRedundantRack(_focus.ModuleId))
            {
                // Notifications stay off while the list is cleared and refilled, so bound views
                // never see the empty list; RefreshData then signals the update.
                ViewModelList.RaiseListChangedEvents = false;
                ViewModelList.Clear();
                UserControl_DdfGeneral_ViewModel model = new UserControl_DdfGeneral_ViewModel(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name);
                ViewModelList.Add(model);
                ViewModelList.RaiseListChangedEvents = true;
                RefreshData?.Invoke();
            }
            else
            {
                base.InitViewModel();
            }
        }

        public override bool UpdateParameter() { return true; }
        public bool PvToSv() { return true; }
        public override bool IsEnableUpdateButtonWhileOnline() { return false; }
        public override bool IsVisibleUpdateButtonWhileOnline() { return false; }
        public override bool IsEnablePvToSvButtonWhileOnline() { return false; }
        public override bool IsVisiblePvToSvButtonWhileOnline() { return false; }
        public override bool IsVisibleUpdateButtonWhileOffline() { return false; }

        public override void HardwareConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every hardware configuration property change, whatever its name, resetting
            // the device range before the view model is rebuilt.
            Operator.GetNodeOperatorAH(_nodeInfoShell).DeviceRange.ResetDeviceRange(_moduleBase);
            InitViewModel();
        }
    }
}
