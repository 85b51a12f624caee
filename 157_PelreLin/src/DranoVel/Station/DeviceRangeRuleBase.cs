/*
 * Common base for device range rules. It stores the station and registers the rule with the
 * station's master node during construction, so each derived rule is active as soon as its base
 * part is built. Most operations are abstract. IsSpaceAvailable and ForceResetStartValue throw
 * unless overridden, and Compile returns an empty list.
 */
using PelreLin.DIAStudio.Station;
using System;
using System.Collections.Generic;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.Common.Interface.DescriptionFile;

namespace PelreLin.DranoVel.Station
{
    public abstract class DeviceRangeRuleBase : IDeviceRangeBehavior
    {
        #region [Public method]
        public DeviceRangeRuleBase(StationBase station)
        {
            _station = station;
            // Registration happens before the derived constructor body runs, so the master node
            // may hold the rule while its own fields are still unset.
            _station.MasterNode.SetDeviceRangeRule(this);
        }
        public abstract IList<IDeviceRangeInformation> GetStationAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchangeInfo);
        public abstract bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut);
        public abstract bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut);
        /// <summary>
        /// Throws NotSupportedException unless a derived rule overrides it.
        /// </summary>
        public virtual MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            throw new NotSupportedException();
        }
        
        public abstract MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase, Func<string, bool> isIgnoreEipRtuRegisterOverlapping);
        public abstract MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase);
        public virtual MyResult ForceResetStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            throw new NotSupportedException();
        }
        public abstract string GetDeviceRangeDescription(DataType dataType);
        /// <summary>
        /// The default returns a new empty list, which callers can take as "no messages".
        /// </summary>
        public virtual List<string> Compile()
        {
            return new List<string>();
        }
        public abstract uint GetEndValueOfRackIndex(int rackIndex, DataType type);
        public abstract MyResult Rearrange();
        public abstract MyResult ResetStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut);
        public abstract MyResult SetCreateModule(ModuleBase creatModuleBase);
        public abstract void Update();
        public abstract void UpdateFunctionCard();
        public abstract MyResult ResetDeviceRange(ModuleBase moduleBase);
        #endregion
        #region [Protected variable]
        /// <summary>
        /// Station whose master node supplies the racks and modules that every rule works on.
        /// </summary>
        protected StationBase _station;
        #endregion
    }
}
