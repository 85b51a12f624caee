/*
 * Caches a gateway's process image (activation flag, PDO list and CoE init commands) and
 * recomputes it lazily. Slaves report changes through UpdateSlaveDependencies, which marks the
 * image dirty. The next read through IsActivated, GetPdos or GetCoeInitCmds then calls
 * AutoRebuild, which has the gateway fill a fresh ProcessImageData and copies its results in.
 * Rebuild clears the dirty flag even when the gateway throws, so a failing rebuild is not retried
 * until something marks the image dirty again.
 */
using System.Collections.Generic;
using DraneZa.Logger;

namespace EcEniEngine
{
    public class EcEniGatewayProcessImage
    {
        private readonly EcEniGateway _gateway;
        private readonly Dictionary<EcEniGatewaySlave, PiSlave> _piSlaves;
        private bool _activated;
        private List<EcEniSlavePdo.Pdo> _pdos;
        private List<EcEniSlaveCoe.InitCmd> _coeInitCmds;

        internal bool AutoRebuildEnabled { get; set; }

        public bool IsDirty { get; private set; }

        public EcEniGatewayProcessImage(EcEniGateway gateway)
        {
            if (InternalError.AssertArgument(gateway != null, "EcProcessImage.EcProcessImage(): gateway is null!")) throw new System.ArgumentNullException("gateway");
            _gateway = gateway;
            _piSlaves = new Dictionary<EcEniGatewaySlave, PiSlave>();
            AutoRebuildEnabled = true;
        }

        public bool IsActivated()
        {
            AutoRebuild();
            return _activated;
        }

        public List<EcEniSlavePdo.Pdo> GetPdos()
        {
            AutoRebuild();
            // Before the first successful rebuild, or if the gateway supplied no list, the field
            // is null, so an empty list is stored and returned instead.
            if (_pdos == null) _pdos = new List<EcEniSlavePdo.Pdo>();
            return _pdos;
        }

        public List<EcEniSlaveCoe.InitCmd> GetCoeInitCmds()
        {
            AutoRebuild();
            if (_coeInitCmds == null) _coeInitCmds = new List<EcEniSlaveCoe.InitCmd>();
            return _coeInitCmds;
        }

        private class PiSlave
        {
            public bool IsDirty { get; set; }
            public EcEniSlave Slave { get; set; }
        }

        public void AutoRebuild()
        {
            // With auto rebuild off, readers get the last cached values until Rebuild is called
            // directly.
            if (!AutoRebuildEnabled) return;
            if (!IsDirty) return;
            // Always rebuilds with force false, wrapped in a performance trace under this label.
            EcPerfMon.Trace("ProcessImage.AutoRebuild", () => Rebuild(false));
        }

        public bool Rebuild(bool force = false)
        {
            // Each rebuild uses new data, and the cached fields are overwritten only after the
            // gateway call succeeds, so a failure keeps the previous values.
            var data = new EcEniGateway.ProcessImageData();
            try
            {
                _gateway.OnRebuildProcessImage(data, force);
            }
            catch (System.Exception e)
            {
                LogManager.GlobalLogger.LogException("EcEniGatewayProcessImage.Rebuild()", e);
                // Clearing the flag here stops every later read from repeating the failing
                // rebuild.
                IsDirty = false;
                return false;
            }
            _activated = data.Activated;
            _pdos = data.Pdos;
            _coeInitCmds = data.InitCmds;
            IsDirty = false;
            return true;
        }

        private PiSlave GetPiSlave(EcEniGatewaySlave slave)
        {
            // Entries are created on first use and are not removed by any code in this class.
            if (!_piSlaves.ContainsKey(slave)) _piSlaves[slave] = new PiSlave();
            return _piSlaves[slave];
        }

        internal void MarkPiSlaveAsDirty(EcEniGatewaySlave slave)
        {
            GetPiSlave(slave).IsDirty = true;
            IsDirty = true;
        }

        internal void MarkAsDirty()
        {
            IsDirty = true;
        }
    }

    public class EcEniGatewaySlave : EcEniGatewayDevice
    {
        public EcEniGateway Gateway { get; protected set; }
        public List<EcEniSlavePdo.Pdo> Pdos { get; protected set; }
        public List<EcEniSlaveCoe.InitCmd> InitCmds { get; protected set; }
        public string Name { get; set; }
        public uint Address { get; set; }
        public EcEniGateway.CatalogDevice CatalogDevice { get; set; }


        public EcEniGatewaySlave(EcEniGateway gateway)
        {
            Gateway = gateway;
            Pdos = new List<EcEniSlavePdo.Pdo>();
            InitCmds = new List<EcEniSlaveCoe.InitCmd>();
            Name = "GatewaySlave";
            // The address defaults to the unique id, so id 5 gives address 5 and tree name
            // GATEWAYSLAVE5.
            UniqueId = gateway.NextUniqueId;
            Address = UniqueId;
        }

        public override string ToString()
        {
            return ("GatewaySlave [" + UniqueId.ToString() + "]");
        }

        public override string ToTreeName()
        {
            return ("GATEWAYSLAVE" + UniqueId.ToString());
        }

        public bool UpdateSlaveDependencies(bool skipUpdateDependencies) {
            // Marks this slave and the whole image dirty, so the next image read rebuilds; the
            // method returns true on both paths.
            Gateway.ProcessImage.MarkPiSlaveAsDirty(this);
            if (skipUpdateDependencies)
                return true;
            return true;
        }
    }


}
