/*
 * Implements IDeviceOperationBehavior so that every module operation passes: each check returns
 * MyResult.OK() or true, whatever the sender, rack, module, direction or count. No state is kept
 * and no argument is read, so the methods can be called in any order and any number of times with
 * the same outcome.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.ProjectFile.V0008;
using System;

namespace SolsaVel.Network.Structure
{
    internal class DeviceOperationRuleEmpty : IDeviceOperationBehavior
    {
        public MyResult CheckAppendModule(object sender, Guid rackId, int deviceId, AppendDirection direction)
        {
            return MyResult.OK();
        }

        public MyResult CheckAppendModuleEvent(object sender, CheckAppendModuleEventArgs args)
        {
            return MyResult.OK();
        }

        public MyResult CheckAppendModuleForPreAddModule(object sender, Guid rackId, AppendDirection direction)
        {
            return MyResult.OK();
        }

        public MyResult CheckInsertModule(object sender, CheckInsertModuleEventArgs args)
        {
            return MyResult.OK();
        }

        public MyResult CheckMoveModule(object sender, Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction)
        {
            return MyResult.OK();
        }

        public MyResult CheckMoveModuleCrossRackEvent(object sender, CheckMoveModuleCrossRackEventArgs args)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// The one check that carries a value: a new BuildingBlock from its parameterless
        /// constructor, not one read from the destination rack or module.
        /// </summary>
        public MyResult<BuildingBlock> CheckPasteCutModule(object sender, Guid dstRackId, Guid dstModuleId, AppendDirection direction)
        {
            return MyResult<BuildingBlock>.OK(new BuildingBlock());
        }

        public MyResult CheckPasteModule(object sender, CheckInsertModuleEventArgs args)
        {
            return MyResult.OK();
        }

        public bool CheckSetRtu(object sender, uint count, out string errorMessage)
        {
            // The out parameter must be assigned before returning; it is left empty because no
            // count, zero included, is rejected.
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Same outcome as the overload above, without the message.
        /// </summary>
        public bool CheckSetRtu(object sender, uint count)
        {
            return true;
        }

        /// <summary>
        /// Reports success without inspecting anything.
        /// </summary>
        public MyResult Compile()
        {
            return MyResult.OK();
        }
    }
}
