/*
 * Declares, as an abstract base over ProtocolBase, what a device's hardware configuration has to
 * expose. This covers its description entries and version, the behavior objects for registers,
 * RTU, parameters, data exchange, communication, tags and function cards, and operations to clone,
 * reload and switch description version. Subclasses supply all of it; this class has no state or
 * logic of its own.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.DeviceBase.HWCONFIG;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase
{
    public abstract class HardwareConfiguration : ProtocolBase
    {
        public abstract IEnumerable<IDdfInfo> DdfInfoList { get; }

        public abstract IDdfInfo DdfInfo { get; }

        public abstract string CurrentDdfVersion { get; }

        /// <summary>
        /// Only ModuleState and Compile have setters; every other property is read-only to callers.
        /// </summary>
        public abstract ModuleState ModuleState { get; set; }

        public abstract MyResult Compile { get; set; }

        public abstract IAppearanceImage AppearanceImage { get; }

        public abstract IEvent NotifyEvent { get; }

        public abstract IRegister Register { get; }

        public abstract IRtuBehavior RtuBehavior { get; }

        public abstract IProductInfo ProductInfo { get; }

        public abstract IParameterBehavior ParameterBehavior { get; }

        /// <summary>
        /// There are two data exchange members: one typed for Modbus, the other as the general
        /// IDataExchangeBehavior.
        /// </summary>
        public abstract IModbusDataExchangeBehavior DataExchangeBehavior { get; }

        public abstract IDataExchangeBehavior OtherDataExchangeBehavior { get; }

        public abstract ICommunication Communication { get; }

        public abstract Define.Project.ITagBehavior TagBehavior { get; }

        public abstract IFunctionCardBehavior FunctionCardBehavior { get; }

        public abstract ISupportInfo SupportInfo { get; }

        /// <summary>
        /// Returns the base type, so callers get a HardwareConfiguration whatever the subclass.
        /// </summary>
        public abstract HardwareConfiguration Clone();

        public abstract IReadOnlyList<IPhysicalPort> GetPhysicalPorts();

        /// <summary>
        /// Each of the four version-changing methods returns a bool for the caller to check.
        /// </summary>
        public abstract bool ChangeDdfVersion(string version);

        public abstract bool ChangeToMostCompatibleDdfVersion(string firmwareVersion);

        public abstract bool ChangeToClosetDdfVersion(string firmwareVersion, bool selectLowerVersion);

        public abstract bool ChangeToLatestDdfVersion();

        public abstract int Reload();

        public abstract int GetMaxSupportModuleCount();

        public abstract IEnumerable<ProtocolType> GetSupportProtocolListByPortId(int portId);

        public abstract MyResult<IDeviceRange> GetDdfInfoDeviceRange();

        public abstract void InitializeNormalExchangeFromDdf();

        public abstract void UpdateNormalExchangeFromDdf();

        public abstract IIndustrialInternetOfThings GetIndustrialInternetOfThings();
    }
}
