/*
 * Flattens the module list of QuamevikHWModuleManager into a two-level Device tree. The first CPU
 * module found becomes the root and carries its named built-in axes as children. Every axis of
 * each other non-dummy, axis-capable module is also added as a direct child of that root. A new
 * tree is built on each call to SyncCornerDeviceHWInfo, so no device state is kept between calls.
 */
using Corner;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    /// <summary>
    /// Builds the device tree used for communication from the modules in QuamevikHWModuleManager.
    /// </summary>
    public class QuamevikHWCommunicationManager
    {
        private readonly IQuamevikHWConfigResource hwResourece;
        /// <summary>
        /// Read on every sync, so the tree reflects whatever modules the list holds at call time.
        /// </summary>
        private QuamevikHWModuleManager hwModuleManager;
        public QuamevikHWCommunicationManager(IQuamevikHWConfigResource hwResourece, QuamevikHWModuleManager moduleManager)
        {
            this.hwResourece = hwResourece;
            this.hwModuleManager = moduleManager;
            InitialEvent();
        }

        private void InitialEvent()
        {
           
        }

        internal Device SyncCornerDeviceHWInfo()
        {
            Device cpuDevice = new Device();
            // Only the first CPU entry is used. If there is none, the root keeps Device's default
            // values but still collects axis children.
            var cpuQuamevikModule = hwModuleManager.QuamevikModuleList.FirstOrDefault(x => x.Module.ModuleType == ModuleType.CPU_MODULE);
            if (cpuQuamevikModule!=null)
            {
                SyncModuleToCornerDevice(cpuQuamevikModule, cpuDevice);
            }
            
            // Modules without axis support pass this filter but add nothing to the tree.
            var quamevikModuleList = hwModuleManager.QuamevikModuleList.Where(x => x.Module.IsDummyModule == false && x.Module.ModuleType != ModuleType.CPU_MODULE);
            foreach (var quamevikModule in quamevikModuleList)
            {
                if (quamevikModule.Module.IsSupportAxis)
                {
                    foreach (var axis in quamevikModule.Module.AxisList)
                    {
                        // Axes are flattened: each one becomes a child of the CPU device, not of
                        // its own module.
                        Device device = new Device();
                        SyncAxisToCornerDevice(axis, device);
                        cpuDevice.SubDevices.Add(device);
                    }
                }
            }
            return cpuDevice;
        }

        private void SyncModuleToCornerDevice(IQuamevikModule quamevikModule, Device cornerDevice)
        {
            // A module without a variable name leaves the device unfilled and adds none of its
            // built-in axes. The null-conditional chain also covers a null wrapper or module.
            if (!string.IsNullOrEmpty(quamevikModule?.Module?.VarName))
            {
                // PosistionCode must hold a value here, because .Value is read directly.
                cornerDevice.Id = quamevikModule.Module.PosistionCode.Value;
                cornerDevice.PlcVariableName = quamevikModule.Module.VarName;
                cornerDevice.ProductCode = quamevikModule.Module.DeviceDescription.QIPCode;

                if (quamevikModule?.Module?.BuildInAxisVarNames?.Any() == true)
                {
                    
                    foreach (var buildinAxisVarName in quamevikModule?.Module?.BuildInAxisVarNames)
                    {
                        // Blank entries are skipped, so the number of children can be smaller than
                        // the number of names in the list.
                        if (!string.IsNullOrEmpty(buildinAxisVarName))
                        {
                            Device device = new Device();
                            // Built-in axis children reuse the CPU's Id and product code; only the
                            // variable name tells them apart.
                            device.Id = quamevikModule.Module.PosistionCode.Value;
                            device.PlcVariableName = buildinAxisVarName;
                            device.ProductCode = quamevikModule.Module.DeviceDescription.QIPCode;
                            cornerDevice.SubDevices.Add(device);
                        }
                    }
                }
            }
        }

        private void SyncAxisToCornerDevice(IHWAxis axis, Device cornerDevice)
        {
            cornerDevice.Id = axis.PositionCode;
            cornerDevice.PlcVariableName = axis.VarName;
            // An axis without a device description falls back to this fixed product code.
            cornerDevice.ProductCode = axis.DeviceDescription?.QIPCode??"000A000006030000";
        }

        private void IOScan()
        {

        }
    }
}
