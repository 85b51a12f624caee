/*
 * Builds device range records for one module, each tying a node id and module id to a rack and
 * slot position, a data layout and a description made from the module's fieldbus product name. The
 * first overload copies the layout fields out of an existing DeviceRangeInformation and hands them
 * to the full overload. The detailed record uses this class's description helper, while the
 * implicit record uses the helper on ImplicitDeviceRangeInformation.
 */
using PelreLin.DIAStudio.Station;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using System;

namespace PelreLin.DranoVel.Station.DeviceRangeRule
{
    using SolsaVel.Network.DeviceBase;
    using System;

    internal static class DeviceRangeFactory
    {
        //IA-3118 因應ESI會提供支援分割模組群組,描述內容只將Name列在設備範圍描述.且不含EtherCAT擴充.
        public static string GetDescriptionForModule(string productName)
        {
            // Appends a fixed suffix, so a product name of "ABC" gives "ABC I/O", and a null name
            // gives " I/O" because interpolation renders null as empty text.
            return $"{productName} I/O";
        }

        internal static DetailedDeviceRangeInformation CreateDetailedDeviceRangeInformation(Guid nodeId, ModuleBase moduleBase, int uiRackIndex, int uiSlotIndex, DeviceRangeInformation devRange)
        {
            // devRange must not be null; rack and slot come from the caller, and only the data
            // type, start, sizes and IEC flag are taken from devRange.
            return CreateDetailedDeviceRangeInformation(nodeId, moduleBase, uiRackIndex, uiSlotIndex, devRange.DataType, devRange.StartValue, devRange.Size, devRange.FillSize, devRange.WordCountFillSize, devRange.UseIecRepresentation);
        }
        internal static DetailedDeviceRangeInformation CreateDetailedDeviceRangeInformation(Guid nodeId, ModuleBase moduleBase, int rackIndex, int slotIndex, DataType dataType, uint startValue, uint size, uint fillSize, uint wordCountFillSize, bool useIecRepresentation)
        {
            // The description is read through
            // moduleBase.FieldBus.HardwareConfiguration.ProductInfo, so every link in that chain
            // must be set.
            return new DetailedDeviceRangeInformation(nodeId, moduleBase.Id,
                rackIndex, slotIndex,
                GetDescriptionForModule(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name),
                dataType, startValue, size, fillSize, wordCountFillSize, useIecRepresentation);
        }

        internal static ImplicitDeviceRangeInformation CreateImplicitDeviceRangeInformation(Guid nodeId, ModuleBase moduleBase, int rackIndex, int slotIndex, DataType dataType, uint startValue, uint size, uint fillSize, uint wordCountFillSize, bool useIecRepresentation)
        {
            // The description here comes from ImplicitDeviceRangeInformation's own helper rather
            // than from GetDescriptionForModule above.
            return new ImplicitDeviceRangeInformation(nodeId, moduleBase.Id,
                rackIndex, slotIndex,
                ImplicitDeviceRangeInformation.GetDescriptionForModule(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name),
                dataType, startValue, size, fillSize, wordCountFillSize, useIecRepresentation);
        }
    }
}
