using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.DeviceRule.DeviceRangeInterface
{
    /// <summary>
    /// The rule that gives the modules of a station their I/O address ranges (device ranges).
    /// </summary>
    public interface IDeviceRangeBehavior
    {
        IList<IDeviceRangeInformation> GetStationAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchange);

        void Update();

        MyResult Rearrange();

        void UpdateFunctionCard();

        uint GetEndValueOfRackIndex(int rackIndex, DataType type);

        MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut);

        MyResult ForceResetStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut);

        MyResult ResetDeviceRange(ModuleBase moduleBase);

        MyResult SetCreateModule(ModuleBase createModuleBase);

        MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase);

        MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase, Func<string, bool> isIgnoreEipRtuRegisterOverlapping);

        bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut);

        bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut);

        string GetDeviceRangeDescription(DataType dataType);

        MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing);

        List<string> Compile();
    }
}
