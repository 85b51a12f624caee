/*
 * Reacts to each scan event from ModuleSettingManager while the drive's communication is
 * connected. It rereads the module arrangement from the device, then rewrites modules in place.
 * Each NWC module gets the network controller description on its first card, forward number 0 and
 * station 100. Every other non-NWC module in list order gets a fixed description and axis numbers
 * derived from its position. The parameter restore step walks the VFD module list without acting
 * on it.
 */
using System;
using System.Linq;
using PelreLin.DranoVel.Communication.UI;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using Caliburn.Micro;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public class VfdHWModuleSettingCommManager : IVfdHWCommManager, IDisposable
    {
        private VfdHWMsg HWmsg = new VfdHWMsg();

        private IVfdResource vfdResource;
        private VfdHWModuleManager hwModuleManager;
        private ModuleSettingManager moduleSettingManager;

        /// <summary>
        /// If no module manager is passed, no scan handler is attached and moduleSettingManager
        /// stays null.
        /// </summary>
        public VfdHWModuleSettingCommManager(IVfdResource iVfdResource, ModuleSettingManager moduleSettingMgr, VfdHWModuleManager vfdHWModuleManager)
        {    
            vfdResource = iVfdResource;
            if (vfdHWModuleManager != null)
            {
                this.hwModuleManager = vfdHWModuleManager;
                moduleSettingManager = moduleSettingMgr;
                moduleSettingManager.Event_Scan += Event_HWModuleSettingIOScan;
            }
        }

        private void Event_HWModuleSettingIOScan()
        {
            // A null resource or null communication counts as not connected, so the scan is
            // skipped.
            if (vfdResource?.Communication?.IsConnected == true)
            {
                HWModuleSettingIOScan();    
            }
        }

        private void HWModuleSettingIOScan()
        {
            // The arrangement is restored first so that the parameter step runs against the
            // rewritten modules.
            RestoreModulesArrangement();
            RestoreModulesParameterSetting();
        }

        private void RestoreModulesArrangement()
        {
            moduleSettingManager.Event_UpdatedModuleAxes += UpdatedAxes;
            moduleSettingManager.ReadModuleSettingFromCommunicationIOScan();

            // Counts modules from one, so the position test below picks the second, fourth and
            // later even positions.
            int countNo = 0;
            foreach (IModule module in moduleSettingManager.MainRack.ModuleList)
            {
                countNo++;
                if (module.ModuleType != HWProductFunction.NWC && countNo % 2 == 0)
                {
                    string ddfPath;
                    DdfManager.TryGetDdfFilePath("0006000001F00007", out ddfPath, out _);
                    IDeviceDescription ddfMDS = new DeviceDescription(ddfPath);
                    module.SetRealModule(ddfMDS);

                    foreach (IAxis axis in module.AxisList)
                    {
                        // For example, the second module gives countNo 2, so forward number 7 and
                        // station number 11.
                        axis.SetForwardNumber(3 * countNo + 1);
                        axis.SetStationNumber(3 * countNo + 5);
                    }
                }

                if (module.ModuleType == HWProductFunction.NWC)
                {
                    string ddfPath;
                    DdfManager.TryGetDdfFilePath("00060000FF000004", out ddfPath, out _);
                    IDeviceDescription ddfDeviceNetworkController = new DeviceDescription(ddfPath);
                    // The cards are reset before the first card is filled, so that card carries
                    // only the network controller description.
                    module.ResetCards();
                    module.CardList.FirstOrDefault().SetCardData(ddfDeviceNetworkController);

                    foreach (IAxis axis in module.AxisList)
                    {
                        axis.SetForwardNumber(0);
                        axis.SetStationNumber(100);
                    }
                }
            }            
        }

        private void UpdatedAxes(System.Collections.Generic.IEnumerable<PelreLin.DranoVel.Configuration.CommonModelVFD.Definition.IModule> obj)
        {
            
        }

        private void RestoreModulesParameterSetting()
        {
            foreach (IVfdModule vfdModule in hwModuleManager.VfdModuleList)
            {
                
            }            
        }       

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The handler is attached only when a module manager was passed, so the null check
                // matches the constructor.
                if (moduleSettingManager != null)
                {
                    moduleSettingManager.Event_Scan -= Event_HWModuleSettingIOScan;
                }

                vfdResource = null;

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
