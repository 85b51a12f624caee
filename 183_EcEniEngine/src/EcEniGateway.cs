/*
 * Base class for a gateway device under an EcEniSlave that holds child tree devices and a gateway
 * process image, and keeps the slave's PDO and CoE init-command data in step with that image.
 * Derived classes override the catalog, edit, rebuild and change-notification hooks, whose
 * defaults here do nothing or refuse. UpdateGatewayDependencies and UpdateGatewaySlaveDependencies
 * mark the image dirty and ask the slave to update its dependencies. OnUpdateDependency copies a
 * dirty, activated image's PDOs and init commands back to the slave when they differ. During that
 * copy, notifications are switched off and a skip flag makes the next OnUpdateDependency call
 * return at once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EcEniEngine
{
    public class EcEniGateway : EcEniGatewayDevice
    {
        /// <summary>
        /// Set before each VerifyUpdateDependencies call inside OnUpdateDependency. The next
        /// OnUpdateDependency call clears it and returns without doing any work.
        /// </summary>
        bool _skipNextUpdateDependencies;

        public string Name { get; private set; }
        public List<EcEniTreeDevice> Children { get; private set; }

        public ReadOnlyCollection<EcEniGatewaySlave> Slaves
        {
            // Builds a new read-only snapshot on every access, so later changes to Children do not
            // show in a collection already obtained.
            get { return Children.OfType<EcEniGatewaySlave>().ToList().AsReadOnly(); }
        }

        public EcEniSlave Slave { get; set; }
        public EcEniTree Tree { get; set; }

        public EcEniGatewayProcessImage ProcessImage { get; private set; }

        // SEQUENCE ID
        uint _uniqueId = 1;

        /// <summary>
        /// Returns the current counter and then increments it, so the first call yields 1, the next
        /// 2, and so on.
        /// </summary>
        public uint NextUniqueId { get { return _uniqueId++; } }

        public enum EObjectType
        {
            EUnknown = 0,
            EPdoAdd,
            EPdoBeforeEdit,
            EPdoEdit,
            EPdoRemove,
            EPdoChangeAssignment,
            ECoeInitCmdAdd,
            ECoeInitCmdEdit,
            ECoeInitCmdRemove
        }

        internal bool DisableNotifyObjectChanged { get; set; }

        /// <summary>
        /// The process image is created last and receives this instance after Slave and Children
        /// are set.
        /// </summary>
        protected EcEniGateway(EcEniSlave slave)
        {
            Name = slave.Type;
            Slave = slave;
            Children = new List<EcEniTreeDevice>();
            Tree = new EcEniTree();

            ProcessImage = new EcEniGatewayProcessImage(this);
        }

        public override string ToString()
        {
            return "Gateway [" + UniqueId + "]";
        }

        public override string ToTreeName()
        {
            return "GATEWAY" + UniqueId;
        }

        internal void AdjustUniqueId()
        {
            if (Children.Count == 0)
                return;

            // Moves the counter past the largest child id. With children 3 and 7 and a counter of
            // 5, the next id becomes 8; a counter already above the maximum is left alone.
            uint maxId = Children.Max(s => s.UniqueId);
            if (maxId >= _uniqueId)
                _uniqueId = maxId + 1;
        }

        public virtual void ResetCatalog()
        {
        }

        public class CatalogDeviceGroup
        {
            public string Name { get; set; }
            public byte[] Image { get; set; }
            public CatalogDeviceGroup Parent { get; set; }

            public override string ToString()
            {
                return string.Format("{0}", (Name != null) ? Name : "Unknown");
            }
        }

        public class CatalogDevice
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public byte[] Image { get; set; }
            public CatalogDeviceGroup Group { get; set; }

            public override string ToString()
            {
                return string.Format("{0} ({1})", (Name != null) ? Name : "Unknown", (Id != null) ? Id : "Unknown");
            }
        }

        /// <summary>
        /// The catalog defaults return null rather than empty arrays, so callers must handle null.
        /// </summary>
        public virtual CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            return null;
        }

        public virtual CatalogDevice[] GetCatalogDevices()
        {
            return null;
        }

        public virtual bool IsCatalogDeviceAllowed(EcEniTreeDevice parent, CatalogDevice device, bool subModule)
        {
            return true;
        }

        // GATEWAY
        public virtual bool GatewayIsActivated()
        {
            return false;
        }

        public virtual void OnUpdateDependency()
        {
            if (ProcessImage == null)
                return;

            // The skip flag is checked before the dirty test, so it is consumed even when the
            // image is clean.
            if (_skipNextUpdateDependencies)
            {
                _skipNextUpdateDependencies = false;
                return;
            }

            if (!ProcessImage.IsDirty)
                return;

            if (!ProcessImage.IsActivated())
                return;

            // copy new pdos
            var slavePiPdos = ProcessImage.GetPdos().Where(p => !p.IsOutput).ToList();
            // Inputs are the image's PDOs with IsOutput false, and outputs are those with IsOutput
            // true. Each list keeps the image's order, which matters because the comparison runs
            // position by position.
            var slavePiPdos1 = ProcessImage.GetPdos().Where(p => p.IsOutput).ToList();

            // find changes in coe
            var slavePiCoeData = ProcessImage.GetCoeInitCmds().ToList();

            // When the input PDOs differ, notifications are suppressed, the slave's inputs are
            // cleared and dependencies are verified. The image's PDOs are then added back,
            // notifications are restored and dependencies are verified again. The skip flag is set
            // before each verify call.
            if (ArePdosModified(slavePiPdos, Slave.PdosData.InputPdos))
            {
                Slave.Gateway.DisableNotifyObjectChanged = true;

                Slave.PdosData.ClearPdos(false, true);
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);

                // set pdos
                foreach (EcEniSlavePdo.Pdo p in slavePiPdos)
                    Slave.PdosData.Add(p, p.Excluded, p.PdoEntries, false, true);

                Slave.Gateway.DisableNotifyObjectChanged = false;
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
            }

            // Output PDOs go through the same sequence, with true as the first argument to
            // ClearPdos and the fourth to Add.
            if (ArePdosModified(slavePiPdos1, Slave.PdosData.OutputPdos))
            {
                Slave.Gateway.DisableNotifyObjectChanged = true;

                // clear pdos
                Slave.PdosData.ClearPdos(true, true);
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);

                // set pdos
                foreach (EcEniSlavePdo.Pdo p in slavePiPdos1)
                    Slave.PdosData.Add(p, p.Excluded, p.PdoEntries, true, true);

                Slave.Gateway.DisableNotifyObjectChanged = false;
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
            }

            // Init commands with Id 0 that the slave reports as generated-only are dropped from
            // both sides before comparing. Such commands alone never count as a change and are not
            // copied back.
            FilterGeneratedInitCmds(Slave, slavePiCoeData);

            var newCoe = Slave.CoeData.InitCmds.ToList();
            FilterGeneratedInitCmds(Slave, newCoe);

            // clear coe
            if (AreCoeInitCmdsModified(slavePiCoeData, newCoe))
            {
                Slave.Gateway.DisableNotifyObjectChanged = true;
                // The commands are copied to an array first, so removing them does not alter the
                // sequence being enumerated.
                EcEniSlaveCoe.InitCmd[] cmds = Slave.CoeData.InitCmds.ToArray();
                foreach (EcEniSlaveCoe.InitCmd cmd in cmds)
                    Slave.CoeData.RemoveInitCmd(cmd, true);

                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);

                // set coe
                foreach (EcEniSlaveCoe.InitCmd cmd in slavePiCoeData)
                    Slave.CoeData.AddInitCmd(cmd, true);

                Slave.Gateway.DisableNotifyObjectChanged = false;
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
            }
        }

        /// <summary>
        /// The comparison is order-sensitive. Each PDO is compared by its ToString text followed by
        /// its entries joined with leading commas, so entries A and B add ",A,B". A different count
        /// counts as a change; two empty lists do not.
        /// </summary>
        private static bool ArePdosModified(IList<EcEniSlavePdo.Pdo> pdos1, IList<EcEniSlavePdo.Pdo> pdos2)
        {
            if (pdos1.Count != pdos2.Count)
                return true;

            for (int i = 0; i < pdos1.Count; i++)
            {
                string pdo1 = "";
                pdo1 += pdos1[i].ToString();
                pdo1 += pdos1[i].PdoEntries.Aggregate("", (c, e) => c + "," + e);

                string pdo2 = "";
                pdo2 += pdos2[i].ToString();
                pdo2 += pdos2[i].PdoEntries.Aggregate("", (c, e) => c + "," + e);

                if (!pdo1.Equals(pdo2))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Compares init commands pairwise by ToHashItem. A differing count or any differing
        /// position counts as modified.
        /// </summary>
        private static bool AreCoeInitCmdsModified(IList<EcEniSlaveCoe.InitCmd> initCmds1,
            IList<EcEniSlaveCoe.InitCmd> initCmds2)
        {
            if (initCmds1.Count != initCmds2.Count)
                return true;

            for (int i = 0; i < initCmds1.Count; i++)
            {
                if (initCmds1[i].ToHashItem() != initCmds2[i].ToHashItem())
                    return true;
            }

            return false;
        }

        // REMOVE GENERATED-ONLY INIT-COMMANDS
        private static void FilterGeneratedInitCmds(EcEniSlave slave, IList<EcEniSlaveCoe.InitCmd> initCmds)
        {
            // The list is rebuilt in place, so the caller's own list object holds the result in
            // its original order.
            var newInitCmds = new List<EcEniSlaveCoe.InitCmd>();
            foreach (EcEniSlaveCoe.InitCmd cmd in initCmds)
            {
                if ((cmd.Id == 0) && slave.CoeData.IsGeneratedOnlyInitCmd(cmd))
                    continue;
                newInitCmds.Add(cmd);
            }
            initCmds.Clear();
            foreach (EcEniSlaveCoe.InitCmd cmd in newInitCmds) initCmds.Add(cmd);
        }

        public virtual void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
        }

        public class ProcessImageData
        {
            public bool Activated { get; set; }
            public List<EcEniSlavePdo.Pdo> Pdos { get; private set; }
            public List<EcEniSlaveCoe.InitCmd> InitCmds { get; private set; }

            public ProcessImageData()
            {
                Pdos = new List<EcEniSlavePdo.Pdo>();
                InitCmds = new List<EcEniSlaveCoe.InitCmd>();
            }
        }

        public virtual void OnAfterUpdateDependency()
        {
        }

        /// <summary>
        /// The edit hooks return false by default, so the base gateway refuses appending, removing,
        /// moving and copying.
        /// </summary>
        public virtual bool CanAppend(EcEniTreeDevice parent, bool subModule)
        {
            return false;
        }

        public virtual bool Append(EcEniTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual bool CanRemove(EcEniTreeDevice parent)
        {
            return false;
        }

        public virtual bool Remove(EcEniTreeDevice device)
        {
            return false;
        }

        public virtual bool CanMove(EcEniTreeDevice src, EcEniTreeDevice dst)
        {
            return false;
        }

        public virtual bool Move(EcEniTreeDevice src, EcEniTreeDevice dst, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual bool CanCopy(EcEniTreeDevice src, EcEniTreeDevice dst)
        {
            return false;
        }

        public virtual bool Copy(EcEniTreeDevice src, EcEniTreeDevice dst, bool skipUpdateDependencies = false)
        {
            return false;
        }

        internal void NotifyObjectChanged(EObjectType type, params object[] data)
        {
            // Lets OnUpdateDependency rewrite slave data without an OnObjectChanged call for each
            // step.
            if (DisableNotifyObjectChanged)
                return;

            OnObjectChanged(type, data);
        }

        protected virtual void OnObjectChanged(EObjectType type, object[] data)
        {
        }

        public static OdSubEntry GetOdSubEntry(List<OdEntry> entries, uint index, uint subIndex)
        {
            // Takes the first entry with a matching index. subIndex selects a sub-entry by its
            // position in SubEntries, so with three sub-entries a subIndex of 3 or more returns
            // null.
            OdEntry odEntry = entries.FirstOrDefault(e => e.Index == index);
            if (odEntry == null)
                return null;

            if (odEntry.SubEntries.Count <= subIndex)
                return null;

            return odEntry.SubEntries[(int)subIndex];
        }

        public static string GetOdValue(List<OdEntry> entries, uint index, uint subIndex, string defValue)
        {
            OdSubEntry od = GetOdSubEntry(entries, index, subIndex);
            // A missing entry, a null value and an empty string all fall back to defValue.
            if (od == null || od.Value == null) return defValue;
            if (string.IsNullOrEmpty(od.Value)) return defValue;
            return od.Value;
        }

        public static bool SetOdValue(List<OdEntry> entries, uint index, uint subIndex, string value)
        {
            OdSubEntry od = GetOdSubEntry(entries, index, subIndex);
            // Does not create a missing entry; it only reports failure by returning false.
            if (od == null) return false;
            od.Value = value;
            return true;
        }

        public bool UpdateGatewayDependencies(bool skipUpdateDependencies = false)
        {
            // The image is marked dirty even when skipping, so a later dependency update still
            // sees the change. With skipUpdateDependencies true, the method returns true without
            // calling Slave.UpdateDependency.
            ProcessImage.MarkAsDirty();
            return skipUpdateDependencies || Slave.UpdateDependency();
        }

        public bool UpdateGatewaySlaveDependencies(EcEniGatewaySlave slave, bool skipUpdateDependencies = false)
        {
            // Same pattern as UpdateGatewayDependencies, but passes the gateway slave to
            // MarkPiSlaveAsDirty.
            ProcessImage.MarkPiSlaveAsDirty(slave);
            return skipUpdateDependencies || Slave.UpdateDependency();
        }

        public static string GenerateDeviceName(string format, int startIdx, IEnumerable<string> usedNames = null)
        {
            string name = string.Format(format, startIdx);
            if (usedNames == null) return name;

            // unique name
            var nameArray = usedNames.ToArray();
            // Tries successive indexes until a name is free. With format "Module{0}", start 1 and
            // used names Module1 and Module2, the result is Module3. The used names are read once
            // into an array and compared with case-sensitive string equality.
            while (nameArray.Contains(name))
                name = string.Format(format, ++startIdx);

            return name;
        }
    }
}
