using System;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Station
{
    // The placement checks of the AH rule. NodeInfo_AH checks its racks itself and asks its rule only
    // for Compile, so each check here lets the operation pass.
    partial class DeviceOperationRuleAh
    {
        public MyResult CheckMoveModuleCrossRackEvent(object sender, CheckMoveModuleCrossRackEventArgs args) => MyResult.OK();

        public MyResult CheckAppendModuleEvent(object sender, CheckAppendModuleEventArgs args) => MyResult.OK();

        public MyResult CheckInsertModule(object sender, CheckInsertModuleEventArgs args) => MyResult.OK();

        public MyResult CheckPasteModule(object sender, CheckInsertModuleEventArgs args) => MyResult.OK();

        public MyResult CheckAppendModuleForPreAddModule(object sender, Guid rackId, AppendDirection direction) => MyResult.OK();

        public MyResult CheckAppendModule(object sender, Guid rackId, int deviceId, AppendDirection direction) => MyResult.OK();

        public bool CheckSetRtu(object sender, uint count, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        public bool CheckSetRtu(object sender, uint count) => true;

        public MyResult CheckMoveModule(object sender, Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction) => MyResult.OK();

        public MyResult<BuildingBlock> CheckPasteCutModule(object sender, Guid dstRackId, Guid dstModuleId, AppendDirection direction) => MyResult<BuildingBlock>.OK(new BuildingBlock());
    }
}
