/*
 * Declares the checks a device rule provides for module edits on racks (moving, appending,
 * inserting, pasting, setting an Rtu count), plus Compile. Every check except Compile takes a
 * sender. Most checks return MyResult, while CheckSetRtu returns a bool.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;

namespace SolsaVel.DeviceRule.OperationInterface
{
    public interface IDeviceOperationBehavior
    {
        MyResult CheckMoveModuleCrossRackEvent(object sender, CheckMoveModuleCrossRackEventArgs args);
        MyResult CheckAppendModuleEvent(object sender, CheckAppendModuleEventArgs args);
        MyResult CheckInsertModule(object sender, CheckInsertModuleEventArgs args);
        MyResult CheckPasteModule(object sender, CheckInsertModuleEventArgs args);
        MyResult CheckAppendModuleForPreAddModule(object sender, Guid rackId, AppendDirection direction);
        MyResult CheckAppendModule(object sender, Guid rackId, int deviceId, AppendDirection direction);
        /// <summary>
        /// Unlike the overload below, this one also returns error text through errorMessage.
        /// </summary>
        bool CheckSetRtu(object sender, uint count, out string errorMessage);
        bool CheckSetRtu(object sender, uint count);
        MyResult CheckMoveModule(object sender, Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction);
        /// <summary>
        /// The only check whose result also carries a BuildingBlock.
        /// </summary>
        MyResult<BuildingBlock> CheckPasteCutModule(object sender, Guid dstRackId, Guid dstModuleId, AppendDirection direction);
        MyResult Compile();
    }
}
