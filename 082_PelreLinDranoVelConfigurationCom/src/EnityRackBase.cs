/*
 * Keeps an ordered list of modules for one rack and places each new module by its type. CPU and
 * dummy modules are appended, IO modules go to position 1, and any other type goes just before the
 * last entry. Each positional insert first asks the AddModuleRuleResult subscriber whether the
 * module may go at that index. With no subscriber the insert is allowed, and a refused insert
 * reports the rule result through HWCommonAPI instead. Product-list double clicks reach the same
 * path by building a module from the item's product codes. Subclasses set RackType and may supply
 * toolbox items.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK
{
    public abstract class EnityRackBase : NotifyPropertyChangedModel, IRack, IDisposable
    {
        private readonly HWInfo hwInfo;
        private bool disposedValue;

        /// <summary>
        /// The list order is the rack layout: AddModule and MainRack's toolbox filter both read
        /// meaning from position 0, position 1 and the last index.
        /// </summary>
        public ObservableCollection<IModule> ModuleList { get; set; } = new ObservableCollection<IModule>();

        public string ProdType { get; private set; }

        public int MaxSlot
        {
            get => GetProperty(() => MaxSlot);
            set => SetProperty(() => MaxSlot, value);
        }

        public uint CurrentSlotUsage
        {
            get => GetProperty(() => CurrentSlotUsage);
            set => SetProperty(() => CurrentSlotUsage, value);
        }

        public IModule SelectModule
        {
            get => GetProperty(() => SelectModule);
            set => SetProperty(() => SelectModule, value);
        }

        public DevRackType RackType { get; protected set; }

        /// <summary>
        /// Subscribers decide whether a module may be inserted at a given index. With several
        /// subscribers only the last one's return value is used, because a multicast Func returns
        /// the final result.
        /// </summary>
        public event Func<IModule, IRack, int, CheckRuleInfo> AddModuleRuleResult;

        protected EnityRackBase(HWInfo hwInfo)
        {
            this.hwInfo = hwInfo;
            // Sets ProdType and MaxSlot (8) for every rack type, and runs before the subclass
            // constructor sets RackType.
            InitiailRack();
        }

        private void InitiailRack()
        {
            ProdType = "SOLRADEX-QUAMEVIK-BP08";
            MaxSlot = 8;
        }

        public bool AddModule(IModule module)
        {
            if (module == null) { return false; }
            bool result = true;

            if (module.IsDummyModule || module.ModuleType == ModuleType.CPU_MODULE)
            {
                ModuleList.Add(module);
            }
            else if (module.ModuleType == ModuleType.IO_MODULE)
            {
                // Math.Min keeps the index inside the list. On an empty list it is 0, otherwise 1.
                // For example, with only a CPU at 0 the count is 1, so the IO module is appended
                // at 1.
                result = InsertModule(Math.Min(1, ModuleList.Count), module); // Insert module between cpu and storage index = 1
            }
            else
            {
                // Servo and storage modules go just before the last entry, which is taken to be
                // the power module. On an empty list the index is 0, so the insert check runs
                // with 0.
                result = InsertModule(Math.Max(0, ModuleList.Count - 1), module); // Insert module between storage and power index = ModuleList.Count - 1
            }
            return result;
        }

        public bool InsertModule(int index, IModule module)
        {
            if (module == null) { return false; }

            CheckRuleInfo checkInfo = CheckAllowToAddModuleResult(module, index);
            // The rule check runs before the list changes, so a refused module leaves ModuleList
            // untouched.
            if (CheckRuleInfo.VALID == checkInfo)
            {
                ModuleList.Insert(index, module);
                return true;
            }
            HWCommonAPI.AddModuleResultMessage(checkInfo);
            return false;
        }

        public bool InsertModule(IModule srcModule, IModule targetModule)
        {
            if (srcModule == null || targetModule == null) { return false; }
            // The source is inserted at the target's current position, so the target and
            // everything after it move back by one.
            int index = ModuleList.IndexOf(targetModule);
            return InsertModule(index, srcModule);
        }

        public bool RemoveModule(IModule module)
        {
            // Returns false for a module that is not in the list, so callers can tell whether
            // anything was removed.
            if (ModuleList.Contains(module))
            {
                ModuleList.Remove(module);
                return true;
            }
            return false;
        }

        protected void DoubleClickEvent(object sender, ProductListEventArgs e)
        {
            // Subscribed to the product list's double click by subclasses such as MainRack. It
            // builds the module from the item's class code, product code and latest version.
            AddModule(e.ProductListItem.ProductClassCode, e.ProductListItem.ProductCode, e.ProductListItem.LastestVersion);
        }

        private void AddModule(string productClassCode, string productCode, string version)
        {
            // When no module can be built the call does nothing, and no message is shown here.
            IModule module = HWCommonAPI.CreateModuleByDDF(productClassCode, productCode, version);
            if (module != null)
            {
                AddModule(module);
            }
        }

        /// <summary>
        /// A null result from a subscriber is also treated as VALID, the same as having no
        /// subscriber.
        /// </summary>
        public CheckRuleInfo CheckAllowToAddModuleResult(IModule module, int index) => AddModuleRuleResult?.Invoke(module, this, index) ?? CheckRuleInfo.VALID;
        public virtual void DoubleClick() { }
        public virtual IEnumerable<IToolBoxItem> GetToolboxItems() => new List<IToolBoxItem>();

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
