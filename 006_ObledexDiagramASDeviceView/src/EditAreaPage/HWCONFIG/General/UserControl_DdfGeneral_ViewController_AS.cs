/*
 * AS-series controller for a module's general hardware-configuration view. It reads the module's
 * parameters from the device into the local model and decides whether the update button is shown
 * and enabled while online.
 */
using Obledex.Diagram.Shared;
using SolsaVel.Common.Logger;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.HWCONFIG.General
{
    public sealed class UserControl_DdfGeneral_ViewController_AS : Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General.UserControl_DdfGeneral_ViewController
    {
        public UserControl_DdfGeneral_ViewController_AS(SolsaVel.Network.Structure.NodeInfoShell nodeInfoShell, BuildingBlock focusElement) : base(nodeInfoShell, focusElement)
        {
        }
        public override bool UpdateParameter()
        {
            NodeOperatorAS nodeOperatorAS = Operator.GetNodeOperatorAS(_nodeInfoShell);

            // The flag is true unless the main module's hardware configuration is
            // As524cVariantCpuBase. The same flag picks the parameter set both for the read length
            // and for writing the values back, so the two stay consistent.
            bool isEV = !(nodeOperatorAS.GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase);

            AsSeriesBusinessLogic asSeriesBusinessLogic = nodeOperatorAS.GetAsSeriesBusinessLogic();

            short slaveID = (short)nodeOperatorAS.ConnectorSetting.SlaveID;

            int slotIndex, childIndex;
            nodeOperatorAS.GetModuleLocation(this._moduleBase, out slotIndex, out childIndex);

            // The read covers every parameter of the selected set, starting at index 0.
            int total = this._moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetAllParameter(isEV).Count;

            List<ushort> buffer;
            bool buff = asSeriesBusinessLogic.GetModuleParameter(slaveID, slotIndex, childIndex, 0, total, out buffer);
            // On a failed read, the device's error message is logged as a warning and false is
            // returned, leaving the module's parameters unchanged.
            if (!buff)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Warn, asSeriesBusinessLogic.LastErrorMessage);
                return buff;
            }

            this._moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(SolsaVel.Define.Enum.CommunicationAction.AnyWay, buffer, isEV);

            return buff;
        }

        /// <summary>
        /// 當状態為Diagnosis,禁止 Wirte & Verify
        /// </summary>
        /// <returns></returns>
        public override bool IsEnableUpdateButtonWhileOnline()
        {
            // The button is disabled for the main module, and while the module is in diagnosis or
            // network initialization.
            if (this._moduleBase.IsMainModule ||
                this._moduleBase.FieldBus.HardwareConfiguration.ModuleState == SolsaVel.Define.Enum.ModuleState.Diagnosis ||
                this._moduleBase.FieldBus.HardwareConfiguration.ModuleState == SolsaVel.Define.Enum.ModuleState.NetworkInitialization)
            {
                return false;
            }
            return true;
        }

        public override bool IsVisibleUpdateButtonWhileOnline()
        {
            // The button is always visible online; enabling is decided separately.
            return true;
        }
    }
}
