/*
 * A main rack that keeps CurrentSlotUsage in step with ModuleList and offers toolbox items
 * depending on which module is selected. Slot usage is updated from the collection's change
 * events, so it follows every Add, Insert and Remove made on the list, skipping dummy modules. The
 * toolbox shows products only when a CPU module is present. Selecting index 0 offers IO functions,
 * and selecting the last entry offers servo and power. Either case also hooks the product list's
 * double click to the base rack's add path.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using static System.Collections.Specialized.NotifyCollectionChangedAction;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model
{
    public class MainRack : EnityRackBase
    {
        public MainRack(HWInfo hwInfo) : base(hwInfo)
        {
            RackType = DevRackType.MAINRACK;
            // Slot usage is tracked only for main racks, since extension racks never subscribe to
            // this event.
            ModuleList.CollectionChanged += ModuleList_CollectionChanged;
        }

        private void ModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace, Move and Reset actions leave CurrentSlotUsage unchanged.
            if (Add == e.Action)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is IModule)
                    {
                        IModule module = item as IModule;

                        if (module.IsDummyModule) { continue; }

                        // Example: adding a module with SlotOccupy 2 when usage is 3 gives 5;
                        // removing that module later subtracts the same 2.
                        CurrentSlotUsage += module.SlotOccupy;
                    }
                }
            }
            else if (NotifyCollectionChangedAction.Remove == e.Action)
            {
                foreach (object item in e.OldItems)
                {
                    if (item is IModule)
                    {
                        IModule module = item as IModule;
                        if (module.IsDummyModule) { continue; }

                        // SlotOccupy has a private setter that is assigned only during
                        // construction, so the amount subtracted here matches what was added.
                        CurrentSlotUsage -= module.SlotOccupy;
                    }
                }
            }
        }

        public override IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            // Find the next avaliable slot, and filter the match module functions.
            IEnumerable<IToolBoxItem> displayDeviceModule = null;
            // With no selection IndexOf gives -1. A CPU module must be present to get past the
            // next check, so the list is non-empty, neither branch matches and null is returned.
            int index = ModuleList.IndexOf(SelectModule);
            // Without a CPU module there is no device description to filter by, so nothing is offered.
            var currDevModule = ModuleList.FirstOrDefault(module => module.ModuleType == ModuleType.CPU_MODULE);
            if (currDevModule == null) { return displayDeviceModule; }

            // With a single module at index 0 both conditions hold, but this branch wins, so IO
            // functions are offered.
            if (index == 0)
            {
                var specFunctions = new List<HWProductFunction> { HWProductFunction.General_Input, HWProductFunction.Pul_DirectionInput,
                    HWProductFunction.General_Output, HWProductFunction.Pul_DirectionOutput, HWProductFunction.AX, HWProductFunction.DX, HWProductFunction.TXany};

                DeviceModel deviceModel;
                // The lookup uses the CPU module's code, so filtering follows the CPU even when
                // another module is selected.
                DdfManager.TryGetDevice(currDevModule.DeviceDescription.QIPCode, out deviceModel); // get current cpu ddf.
                displayDeviceModule = ProductListManager.GetSpecifiedFunctionDevices(deviceModel, specFunctions, ProductNodeType.Unit, ProdCate.General); // Show the general display only
                // Registers the base rack's DoubleClickEvent, so a double-clicked product is built
                // and then placed by AddModule according to its type, not at the selected index.
                ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
            }
            else if (ModuleList.Count - 1 == index) // Switch on the Power filter
            {
                // Servo and Power
                var specFunctions = new List<HWProductFunction> { HWProductFunction.AXIS, HWProductFunction.PW };

                DeviceModel deviceModel;
                DdfManager.TryGetDevice(currDevModule.DeviceDescription.QIPCode, out deviceModel); // get current cpu ddf.
                displayDeviceModule = ProductListManager.GetSpecifiedFunctionDevices(deviceModel, specFunctions, ProductNodeType.Unit, ProdCate.General); // Show the general display only
                ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
            }
            // Returns null when there is nothing to show, unlike the base default, which returns
            // an empty list.
            return displayDeviceModule;
        }
    }
}
