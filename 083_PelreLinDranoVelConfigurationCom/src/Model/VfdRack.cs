/*
 * Models a drive rack as an observable list of modules: one main module with filler modules around
 * it. The constructor sets seven slots and the entity-main rack type. InitialRackSlots then fills
 * the list and keeps the main slot index it is given, so ResetRackModules can rebuild the same
 * layout after dropping every module except ApplicationIO ones. SaveXml writes modules in
 * SlotIndex order, and LoadXml hands each saved Module element to the module whose SlotIndex
 * matches.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Model
{
    public class VfdRack : NotifyPropertyChangedModel, IRack
    {
        #region Private Property

        private IDeviceDescription mainModuleDdfInfo;

        private readonly int MAIN_DEVICE_SLOT_INDEX = 3; //Main Device slot index must be 3
        /// <summary>
        /// Main module position given to InitialRackSlots and reused by ResetRackModules; until
        /// InitialRackSlots runs it stays 0.
        /// </summary>
        private uint mainDeviceSlotIdx;

        /// <summary>
        /// Slot count for this rack; it becomes MaxSlot and is the total passed to InitialRackSlots
        /// on reset.
        /// </summary>
        private readonly uint MAX_SLOT_NUMBER_MX = 7;

        #endregion

        #region Public Property

        public ObservableCollection<IModule> ModuleList
        {
            get { return GetProperty(() => ModuleList); }
            set { SetProperty(() => ModuleList, value); }
        }

        public string ProdType { get; private set; }

        public IModule SelectModule
        {
            get { return GetProperty(() => SelectModule); }
            set { SetProperty(() => SelectModule, value); }
        }

        public RackType RackType { get; private set; }

        public uint MaxSlot { get; private set; }

        #endregion

        #region Function
        public event Func<IModule, IRack, int, CheckRuleInfo> AddModuleRuleResult;

        #endregion

        #region Construct

        public VfdRack(IDeviceDescription mainModuleDdfInfo)
        {
            this.mainModuleDdfInfo = mainModuleDdfInfo;
            ModuleList = new ObservableCollection<IModule>();
            this.MaxSlot = MAX_SLOT_NUMBER_MX;
            this.RackType = RackType.EntityMain;
        }

        /// <summary>
        /// Appends one entry per slot in order, so list position i holds slot i. With main index 3
        /// and 7 slots, the second constructor argument is 6, 5 and 4 for positions 0 to 2, then 0
        /// for the main module, then 1, 2 and 3 for positions 4 to 6.
        /// </summary>
        public void InitialRackSlots(uint mainDeviceSlotIdx, uint totalSlot)
        {
            this.mainDeviceSlotIdx = mainDeviceSlotIdx;

            for (uint i = 0; i < totalSlot; i++)
            {
                GeneralModule item;
                if (i == mainDeviceSlotIdx)
                {
                    // An existing ApplicationIO module is reused, not recreated. After a reset it
                    // sits at position 0 with the new fillers behind it, as [main, 6, 5, 4], and
                    // Move(0, 3) turns that into [6, 5, 4, main].
                    item = ModuleList.FirstOrDefault(x => x.ModuleType == HWProductFunction.ApplicationIO) as GeneralModule;
                    if (item == null)
                    {
                        // When the list started empty it holds exactly mainDeviceSlotIdx entries
                        // here, so Add puts the main module at its slot position.
                        item = new GeneralModule(mainModuleDdfInfo, 0);
                        ModuleList.Add(item);
                    }
                    else
                    {
                        int index = ModuleList.IndexOf(item);
                        ModuleList.Move(index, (int)mainDeviceSlotIdx);
                    }
                }
                else if (i < mainDeviceSlotIdx)
                {
                    item = new GeneralModule(null, totalSlot - i - 1);
                    ModuleList.Add(item);
                }
                else
                {
                    item = new GeneralModule(null, i - mainDeviceSlotIdx);
                    ModuleList.Add(item);
                }

            }
        }

        public CheckRuleInfo CheckAllowToAddModuleResult(IModule module, int index)
        {
            // Returns SLOT_IS_OVER_LIMIT for every module and index, so no add request is
            // accepted.
            return CheckRuleInfo.SLOT_IS_OVER_LIMIT;
        }
        #endregion

        #region 雙擊事件
        public void DoubleClick()
        {
        }
        #endregion

        #region Override
        public IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            // Returns null rather than an empty sequence, so callers must check for null.
            return null;
        }
        #endregion

        #region public
        public void ResetRackModules(IDeviceDescription mainDeviceddf)
        {
            //清除除主控以外模組資訊
            foreach (var module in ModuleList.ToList())
            {
                if (module.ModuleType != HWProductFunction.ApplicationIO)
                {
                    ModuleList.Remove(module);
                }
            }

            // The list now holds only ApplicationIO modules; the rebuild adds fillers again and
            // moves the first of those modules back to the main position.
            InitialRackSlots(mainDeviceSlotIdx, this.MaxSlot);
        }
        public void SaveXml(XElement srcXml)
        {
            // The foreach casts each entry to GeneralModule. Modules flagged IsDummyModule are
            // skipped, so the XML holds only the other modules, in SlotIndex order.
            foreach (GeneralModule module in ModuleList.OrderBy(x => x.SlotIndex))
            {
                if (!module.IsDummyModule)
                {
                    module.SaveXml(srcXml);
                }
            }
        }

        public void LoadXml(XElement srcXml)
        {
            var moduleList = srcXml.Elements("Module");
            if (moduleList.Any())
            {
                foreach (var item in moduleList)
                {
                    // Each Module element must carry a SlotIndex attribute; without it, reading
                    // Value throws NullReferenceException.
                    var slotIdx = item.Attribute("SlotIndex").Value;

                    // Matching compares text, so the attribute must equal SlotIndex.ToString()
                    // exactly; elements with no matching module are ignored.
                    var module = ModuleList.FirstOrDefault(x => x.SlotIndex.ToString() == slotIdx) as GeneralModule ;
                    if (module != null)
                    {
                        module.LoadXml(item);
                    }
                }

            }
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false; 
        
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only marks the object disposed; nothing is released, and repeat calls do
                // nothing.
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
