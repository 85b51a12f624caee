/*
 * Models the module side of an EtherCAT device. Module and SlotInfo describe a slot and the module
 * placed in it, ECATMasterModuleInfo wraps the master's ModuleBase and reports when it changes,
 * and the last three classes mirror ModuleClass XML entries as settable properties. Cloning a slot
 * also clones its module, so each copy gets a fresh Id. ECATMasterModuleInfo keeps its handler on
 * one hardware configuration at a time and raises OnMasterModuleChanged when the module is
 * replaced or its DDF version changes.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    /// A module that can be placed in a slot; every instance, clones included, gets a new Guid, so
    /// Id tells apart copies that share every other value.
    /// </summary>
    public class Module
    {
        public Module(
            string name,
            string description,
            uint moduleIdent,
            Image image,
            IProfileType profileType,
            string moduleClass = "")
        {
            Id = Guid.NewGuid();
            Name = name;
            Description = description;
            Ident = moduleIdent;
            Image = image;
            ModuleClass = moduleClass;
            ProfileType = profileType;
        }

        /// <summary>
        /// Copy constructor behind Clone: all values are copied by reference, so Image and
        /// ProfileType are shared, and only Id is new.
        /// </summary>
        private Module(Module module)
        {
            Id = Guid.NewGuid();
            Name = module.Name;
            Description = module.Description;
            Ident = module.Ident;
            Image = module.Image;
            ModuleClass = module.ModuleClass;
            ProfileType = module.ProfileType;
        }

        public Guid Id { get; internal set; }
        public string Name { get; }
        public string Description { get; }
        public uint Ident { get; }
        public string ModuleClass { get; }
        public Image Image { get; }
        public IProfileType ProfileType { get; }

        public Module Clone()
        {
            return new Module(this);
        }
    }

    /// <summary>
    /// One slot of a modular device, with its current and default module, minimum instances, PDO
    /// and index increments, and the module classes and idents it accepts.
    /// </summary>
    public class SlotInfo
    {
        public SlotInfo(
            uint index,
            string name,
            Image image)
        {
            Id = Guid.NewGuid();
            Index = index;
            Name = name;
            Image = image;
            CanAppendModuleClassList = new List<string>();
            CanAppendModuleIdentList = new List<uint>();
        }

        private SlotInfo(SlotInfo slotInfo)
        {
            Id = Guid.NewGuid();
            Index = slotInfo.Index;
            Name = slotInfo.Name;
            Image = slotInfo.Image;
            DefaultModule = slotInfo.DefaultModule;
            // Only the current module is cloned; DefaultModule keeps the source's instance.
            if(slotInfo.Module != null)
                Module = slotInfo.Module.Clone();
            MinInstances = slotInfo.MinInstances;
            SlotPdoIncrement = slotInfo.SlotPdoIncrement;
            SlotGroupPdoIncrement = slotInfo.SlotGroupPdoIncrement;
            SlotIndexIncrement = slotInfo.SlotIndexIncrement;
            SlotGroupIndexIncrement = slotInfo.SlotGroupIndexIncrement;
            // The accepted-class and ident lists are the same list objects as in the source, so
            // editing one slot's list also changes the lists of its clones.
            CanAppendModuleClassList = slotInfo.CanAppendModuleClassList;
            CanAppendModuleIdentList = slotInfo.CanAppendModuleIdentList;
            SlotGroup = slotInfo.SlotGroup;
        }

        public Guid Id { get; }
        public uint Index { get; }
        public string Name { get; }
        public Image Image { get; }  //<--slot 自已的 image圖檔
        public Module Module { get; set; }
        public Module DefaultModule { get; set; }
        public uint MinInstances { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }
        public uint? SlotGroup { get; internal set; }
        internal List<string> CanAppendModuleClassList { get; set; }
        internal List<uint> CanAppendModuleIdentList { get; set; }

        public SlotInfo Clone()
        {
            return new SlotInfo(this);
        }

        /// <summary>
        /// Returns an empty string when no module is placed; otherwise it returns the index padded
        /// to three digits and the module name, so Index 7 with module "DI8" gives "007 : DI8".
        /// </summary>
        public string GetDiplayNameInProjectTree()
        {
            string slotModuleInfo = string.Empty;

            if (Module == null)
                return slotModuleInfo;

            slotModuleInfo = $"{Index:d3} : {Module.Name}";

            return slotModuleInfo;
        }
    }

    /// <summary>
    /// Adapter that holds the master's ModuleBase and forwards DDF version changes of its hardware
    /// configuration as OnMasterModuleChanged.
    /// </summary>
    public class ECATMasterModuleInfo :
             PropertyObservable, Interface.IECATMasterModuleInfo
    {
        public ECATMasterModuleInfo(ModuleBase moduleBase)
        {
            _moduleBase = moduleBase;
            // The handler is attached at once; the setter detaches it before replacing the module,
            // so it stays on the current configuration only.
            _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged += HardwareConfiguration_PropertyChanged;
        }

        public event EventHandler OnMasterModuleChanged;

        public ModuleBase ModuleBase
        {
            get => _moduleBase;
            set
            {
                // Reassigning the same module returns early, so no handler is added twice and no
                // event fires.
                if (ModuleBase == value) return;

                // HasHardwareConfiguration still reads the old module here, so the handler is
                // removed from the old configuration before the field changes.
                if (HasHardwareConfiguration)
                {
                    _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged -= HardwareConfiguration_PropertyChanged;
                }

                _moduleBase = value;

                if (HasHardwareConfiguration)
                    _moduleBase.FieldBus.HardwareConfiguration.PropertyChanged += HardwareConfiguration_PropertyChanged;

                // Raised on every change, including a change to null as RemoveMasterModule does.
                ReferencedModuleChanged();
            }
        }

        /// <summary>
        /// ProdCode, FWVer and DeviceType read through FieldBus.HardwareConfiguration directly, so
        /// they need a module that has a configuration.
        /// </summary>
        public string ProdCode =>
            _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode;

        public string FWVer =>
            _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.FWVer;

        public Type DeviceType => _moduleBase.FieldBus.HardwareConfiguration.GetType();

        public bool IsMasterModuleExist => _moduleBase != null;

        public bool HasHardwareConfiguration => _moduleBase?.FieldBus?.HardwareConfiguration != null;

        public bool IsMainModule => _moduleBase != null &&
                                    _moduleBase.IsMainModule;

        public Guid ModuleId
        {
            get { return _moduleBase?.Id ?? Guid.Empty; }
            set { }
        }

        public string UserDefineName
        {
            get
            {
                if (HasHardwareConfiguration)
                    return _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;

                return string.Empty;
            }
        }

        public string DeviceName
        {
            get
            {
                if (HasHardwareConfiguration)
                    return _moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;

                return string.Empty;
            }
        }

        public bool RemoveMasterModule()
        {
            ModuleBase = null;
            return true;
        }

        public bool SetMasterModule(object moduleBase)
        {
            // Anything that is not a ModuleBase, null included, returns false and leaves the
            // current module unchanged.
            var modBase = moduleBase as ModuleBase;
            return modBase != null && SetReferenceModule(modBase);
        }

        public bool SetReferenceModule(ModuleBase moduleBase)
        {
            ModuleBase = moduleBase;
            return true;
        }

        protected void ReferencedModuleChanged()
        {
            OnMasterModuleChanged?.Invoke(this, EventArgs.Empty);
        }

        private void HardwareConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only CurrentDdfVersion changes from a HardwareConfiguration sender count; all other
            // property changes are ignored.
            if (sender is SolsaVel.Network.DeviceBase.HardwareConfiguration &&
                e.PropertyName == "CurrentDdfVersion")
            {
                ReferencedModuleChanged();
            }
        }
        private ModuleBase _moduleBase;
    }

    #region class ModuleClass : ModuleClass Structure XML

    /// <summary>
    /// Mirrors a ModuleClass XML entry: class name, optional vendor, localized names and the
    /// ImageData16x14 string.
    /// </summary>
    public class ModuleClass
    {
        public ModuleClass()
        {
            NameList = new List<NameTypeInfo>();
        }

        public string Class { get; set; }

        public uint? VendorId { get; set; }

        public List<NameTypeInfo> NameList { get; set; }

        public string ImageData16x14 { get; set; }
    }
    #endregion

    #region class NameTypeInfo

    /// <summary>
    /// A name with an optional locale id, as held in NameList.
    /// </summary>
    public class NameTypeInfo
    {
        public int? LcId { get; set; }

        public string Name { get; set; }
    }

    #endregion

    #region class ModuleIdent : ModuleClass.Module Structure XML

    /// <summary>
    /// Mirrors a Module entry of a ModuleClass: an ident and whether it is the default, which is
    /// false unless set.
    /// </summary>
    public class ModuleIdent
    {
        public ModuleIdent()
        {
            Default = false;
        }

        public bool Default { get; set; }

        public uint Ident { get; set; }
    }
    #endregion
}
