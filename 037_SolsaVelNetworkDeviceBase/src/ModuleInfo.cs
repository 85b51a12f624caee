/*
 * Describes one module placed in a layout: its role flags, a sync id, its ModuleBase and links to
 * neighbouring modules on four sides. The public constructor builds the ModuleBase through
 * ModuleBaseFactory and hands it this object's SyncId. Clone makes a new ModuleInfo with its own
 * SyncId and clones the ModuleBase against it, without copying the neighbour links.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Utility;
    using SolsaVel.Define.Enum;
    using SolsaVel.ProjectFile.V0008;
    using System;

    public class ModuleInfo
    {
        public ModuleInfo(int deviceId, bool isMasterNode, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
        {
            this.IsMasterNode = isMasterNode;
            this.IsMainModule = isMainModule;
            this.IsGroupMaster = isGroupMaster;
            this.HostDevice = hostDevice;
            // Each instance starts with its own ReferenceInt of -1, which Parser later passes to
            // the ModuleBase.
            this.SyncId = new ReferenceInt(-1);
            this.Right = null;
            this.Left = null;
            this.Top = null;
            this.Down = null;
            // Parser runs last so that the flags and SyncId it passes to the factory are already
            // set.
            this.Parser(deviceId);
        }

        protected ModuleInfo()
        {

        }

        /// <summary>
        /// Used only by Clone: the module type is taken directly and Parser is not called, so no
        /// ModuleBase is made here; note that isMainModule comes before isMasterNode, the reverse
        /// of the public constructor.
        /// </summary>
        private ModuleInfo(bool isMainModule, bool isMasterNode, bool isGroupMaster, RoughProductSeries hostDevice, ModuleType moduleType)
        {
            this.IsMasterNode = isMasterNode;
            this.IsMainModule = isMainModule;
            this.IsGroupMaster = isGroupMaster;
            this.HostDevice = hostDevice;
            this.SyncId = new ReferenceInt(-1);
            this.Right = null;
            this.Left = null;
            this.Top = null;
            this.Down = null;
            this.ModuleType = moduleType;
        }

        public bool IsMasterNode { get; }

        /// <summary>
        /// Id lives on Modulebase, so reading or writing it needs Modulebase to be set, and the
        /// protected constructor leaves Modulebase null.
        /// </summary>
        public Guid Id
        {
            get => this.Modulebase.Id;
            set => this.Modulebase.Id = value;
        }

        public ReferenceInt SyncId { get; }

        public ModuleType ModuleType { get; set; }

        public virtual bool IsMainModule { get; }

        public bool IsGroupMaster { get; }

        public RoughProductSeries HostDevice { get; }

        public virtual ModuleBase Modulebase { get; set; }

        public virtual ModuleInfo Right { get; set; }

        public virtual ModuleInfo Left { get; set; }

        public virtual ModuleInfo Top { get; set; }

        public virtual ModuleInfo Down { get; set; }

        /// <summary>
        /// Delegates to Modulebase, so Modulebase must already be set.
        /// </summary>
        public bool LoadFieldBus(ProtocolType protocolType)
        {
            return this.Modulebase.LoadFieldBus(protocolType);
        }

        public ModuleInfo Clone()
        {
            // Neighbour links are not copied, so the clone starts with no links.
            ModuleInfo clonedModule = new ModuleInfo(this.IsMainModule, this.IsMasterNode, this.IsGroupMaster, this.HostDevice, this.ModuleType);
            // The cloned ModuleBase receives the clone's new SyncId, not this instance's.
            clonedModule.Modulebase = this.Modulebase.Clone(clonedModule.SyncId, this.IsMainModule, this.IsGroupMaster, this.IsMasterNode, this.HostDevice);
            return clonedModule;
        }

        public void RemoveAllConnectedModule()
        {
            this.Right = null;
            this.Left = null;
            this.Top = null;
            this.Down = null;
        }

        private void Parser(int deviceId)
        {
            this.ModuleType = this.GetModuleType(deviceId);
            this.Modulebase = this.GetModuleBase(deviceId);
        }

        private ModuleBase GetModuleBase(int deviceId)
        {
            return ModuleBaseFactory.CreateModuleBase(deviceId, this.SyncId, this.IsMainModule, this.IsGroupMaster, this.IsMasterNode, this.HostDevice);
        }

        /// <summary>
        /// Returns Bottom for every device id; deviceId is not read.
        /// </summary>
        private ModuleType GetModuleType(int deviceId)
        {
            return ModuleType.Bottom;
        }
    }
}
