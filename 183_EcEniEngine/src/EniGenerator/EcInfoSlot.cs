/*
 * Represents one slot of a modular device, read from an ESI slot node, together with the rules for
 * which module types may be placed in it. Each of the four increment properties keeps an optional
 * per-slot value and otherwise reads the matching value from the owning EcInfoSlotList, so the
 * list must be set before an unset increment is read. ModuleAllowed filters by module class and
 * then by ident, and GetDefaultModule picks the ident flagged as default.
 */
using EcEniEngine.Xml.Esi;
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    #region EcInfoSlot
    internal class EcInfoSlot
    {
        #region MEMBERS
        /// <summary>
        /// Null means there is no per-slot value; any setter call makes the field non-null, and
        /// from then on the property no longer follows the slot list.
        /// </summary>
        private uint? _slotPdoIncrement;
        private uint? _slotGroupPdoIncrement;
        private uint? _slotIndexIncrement;
        private uint? _slotGroupIndexIncrement;
        #endregion MEMBERS


        #region PROPERTIES
        public EcInfoSlotList SlotList { get; private set; }

        public string Name { set; get; }
        public List<EcInfoModuleIdent> ModuleIdents { set; get; }
        public List<EcInfoModuleClass> ModuleClasses { set; get; }
        public byte[] ImageData16X14 { set; get; }
        public uint SlotGroup { get; set; }
        public uint MinInstances { get; set; }
        public uint MaxInstances { get; set; }

        public uint SlotPdoIncrement
        {
            // Uses the slot's own value when set, otherwise the list-wide one, e.g. an unset field
            // with a list increment of 16 returns 16.
            get { return _slotPdoIncrement ?? SlotList.SlotPdoIncrement; }
            set { _slotPdoIncrement = value; }
        }

        public uint SlotGroupPdoIncrement
        {
            get { return _slotGroupPdoIncrement ?? SlotList.SlotGroupPdoIncrement; }
            set { _slotGroupPdoIncrement = value; }
        }

        public uint SlotIndexIncrement
        {
            get { return _slotIndexIncrement ?? SlotList.SlotIndexIncrement; }
            set { _slotIndexIncrement = value; }
        }

        public uint SlotGroupIndexIncrement
        {
            get { return _slotGroupIndexIncrement ?? SlotList.SlotGroupIndexIncrement; }
            set { _slotGroupIndexIncrement = value; }
        }

        public EcTreeviewType TreeviewType { get; set; }
        #endregion PROPERTIES


        #region METHODS
        public EcInfoSlot(EcInfoSlotList slotList)
        {
            SlotList = slotList;
            ModuleIdents = new List<EcInfoModuleIdent>();
            ModuleClasses = new List<EcInfoModuleClass>();
        }

        public override string ToString()
        {
            return Name ?? "<Slot>";
        }

        public bool ModuleAllowed(EcInfoModuleType moduleType)
        {
            // A slot with no ident and no class restrictions accepts every module.
            if (ModuleIdents.Count == 0 && ModuleClasses.Count == 0)
                return true;

            // The class check can only reject: it is skipped when the module has no class or the
            // slot lists no classes, and fails only when none of the slot's classes equals the
            // module's, e.g. slot classes {"A"} and module class "B" give false.
            if (!String.IsNullOrEmpty(moduleType.ModuleClass)
                && ModuleClasses.Count > 0
                && ModuleClasses.FirstOrDefault(moduleClass => moduleClass.Class == moduleType.ModuleClass) == null)
            {
                return false;
            }

            // With idents listed, the module must also match one of them even if its class passed;
            // with none, passing the class check is enough.
            if (ModuleIdents.Count > 0)
            {
                return ModuleIdents.FirstOrDefault(moduleIdent => moduleIdent.Ident == moduleType.ModuleIdent) != null;
            }

            return true;
        }

        public EcInfoModuleIdent GetDefaultModule()
        {
            // Returns the first ident flagged Default in list order, or null when none is.
            foreach (EcInfoModuleIdent moduleIdent in ModuleIdents)
            {
                if (moduleIdent.Default) return moduleIdent;
            }

            return null;
        }

        public static EcInfoSlot DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoSlot slotEntryNode, EcInfoSlotList slotList)
        {
            // A true result from the assertion helper ends deserialization with null.
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoSlot.DeserializeXml: serInfo is null."))
                return null;

            var slotEntry = new EcInfoSlot(slotList);

            slotEntry.SlotGroup = slotEntryNode.SlotGroup;
            slotEntry.MinInstances = slotEntryNode.MinInstances;
            slotEntry.MaxInstances = slotEntryNode.MaxInstances;
            slotEntry.SlotPdoIncrement = slotEntryNode.SlotPdoIncrement;
            slotEntry.SlotGroupPdoIncrement = slotEntryNode.SlotGroupPdoIncrement;
            slotEntry.SlotIndexIncrement = slotEntryNode.SlotIndexIncrement;
            slotEntry.SlotGroupIndexIncrement = slotEntryNode.SlotGroupIndexIncrement;
            slotEntry.TreeviewType = (EcTreeviewType)slotEntryNode.TreeviewType;
            slotEntry.Name = EcEsiText.Get(slotEntryNode.Name);

            // Ident entries that deserialize to null are skipped, while class entries are added as
            // returned.
            foreach (EcEsiInfoModuleIdent moduleIdent in slotEntryNode.ModuleIdents)
            {
                var moduleIdentEntry = EcInfoModuleIdent.DeserializeXml(serInfo, moduleIdent);

                if (moduleIdentEntry != null)
                    slotEntry.ModuleIdents.Add(moduleIdentEntry);
            }

            foreach (EcEsiInfoModuleClass moduleClass in slotEntryNode.ModuleClasses)
            {
                var moduleClassEntry = EcInfoModuleClass.DeserializeXml(serInfo, moduleClass);
                slotEntry.ModuleClasses.Add(moduleClassEntry);
            }

            slotEntry.ImageData16X14 = slotEntryNode.ImageData16X14;

            return slotEntry;
        }
        #endregion METHODS
    }
    #endregion EcInfoSlot
}
