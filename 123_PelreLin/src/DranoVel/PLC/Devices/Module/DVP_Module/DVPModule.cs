/*
 * Builds the PLC module device for the DVP product line on top of the shared module base. The base
 * constructor runs first and copies the module's identity, hooks its events and may create a
 * parameter setting. Only then does this constructor stamp the DVP type code and, for a PLC unit,
 * replace the setting with the one passed in. Each hook the base requires is answered with a
 * fixed, inert result.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Modules.TreeNodes;

namespace PelreLin.DranoVel.Plc.Devices.Module.DVP_Module
{
    public class DVPModule : PLCModuleBase
    {
        public DVPModule(bool IsRTU, FieldbusType RTUFieldbusType, Function.Communication.IPlcCommunication Communication, IControllerModuleBase UIModule, PlcParameterSetting CPUParameterSetting = null) : base(IsRTU, RTUFieldbusType, Communication, UIModule)
        {
            // Runs after the base constructor, so DeviceTypeCode is still PLC_Unknown while the
            // base's device setup runs.
            InitialDvpDevice();
            // The given setting replaces any setting the base made, but only when UIModule is a
            // PLC unit; in every other case the base's setting stays.
            if (CPUParameterSetting != null && UIModule != null && UIModule.ModuleType == HWProductFunction.PLC_Unit)
                ParameterSetting = CPUParameterSetting;
        }

        private void InitialDvpDevice()
        {
            DeviceTypeCode = PlcDeviceTypeCode.DVP;
        }

        /// <summary>
        /// Function-card changes have no effect on a DVP module.
        /// </summary>
        public override void Method_Event_ChangeFunctionCard(FuncCardPortInfo functionCardPortInfo)
        {
        }
        /// <summary>
        /// Reports zero remote racks for every fieldbus, never null.
        /// </summary>
        public override int? Method_Event_GetMaxRemoteRackAmountFromParameterByFieldbus(FieldbusType fieldbus, IControllerModuleBase module)
        {
            return 0;
        }
        /// <summary>
        /// This is empty, so the register and unregister calls made by the ParameterSetting setter
        /// do nothing here.
        /// </summary>
        public override void Method_RegisterParameterItemValueChange(bool registerOrUngegister)
        {
        }
    }
}
