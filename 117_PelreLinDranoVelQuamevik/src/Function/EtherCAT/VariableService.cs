/*
 * Keeps the first EtherCAT global variable worksheet in step with the device list and each
 * device's right-hand modules. The constructor subscribes to the device list, and each added
 * device then gets its variable-change event and module list watched. Removal detaches those
 * handlers and deletes the matching worksheet entries. New names are converted by
 * NamingDashWhiteSpaceToUnderline and then checked by the global variable manager before being set
 * on the item and added to the sheet.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public class VariableService
    {
        private readonly IQuamevikEtherCATResource _resource;
        private readonly DeviceInfoManager _deviceInfoManager;
        private bool disposedValue;

        public VariableService(DeviceInfoManager deviceInfoManager, IQuamevikEtherCATResource resource)
        {
            _deviceInfoManager = deviceInfoManager;
            // Only later Add and Remove events are handled, so devices already in the list get no
            // name adjustment or subscriptions here.
            deviceInfoManager.DeviceList.CollectionChanged += Devices_CollectionChanged;
            _resource = resource;
        }

        private string GetValidVariable(string var)
        {
            // For example "Drive 1-A" is converted to "Drive_1_A" before the manager check.
            return _resource.GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(VariableUtility.NamingDashWhiteSpaceToUnderline(var));
        }

        private void AddVariableToGlobalVarWorkSheet(string variable, string variableType)
        {
            GlobalVarWorkSheet globalVarWorkSheet;
            // Adds nothing when the name or type is empty or no EtherCAT sheet exists; the type
            // string becomes a DerivedType.
            if (!string.IsNullOrEmpty(variable) && !string.IsNullOrEmpty(variableType)
                && _resource.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.EtherCAT, out globalVarWorkSheet))
            {
                globalVarWorkSheet.AddVariable(new Variable(variable, new DerivedType(variableType), VarScope.Local));
            }
        }

        private void RemoveVariableFromGlobalVarWorkSheet(string var)
        {
            GlobalVarWorkSheet globalVarWorkSheet;
            Variable variable;
            // Does nothing when the sheet or a variable of that name is missing.
            if (_resource.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.EtherCAT, out globalVarWorkSheet)
                && globalVarWorkSheet.TryGetVariableByName(var, out variable))
            {
                globalVarWorkSheet.RemoveVariable(variable);
            }
        }

        /// <summary>
        /// Change variable name in ecat variable worksheet
        /// </summary>
        private void ChangeVarInEcatVarWorkSheet(string oldVar, string newVar)
        {
            GlobalVarWorkSheet globalVarWorkSheet;
            Variable variable;
            // Renames the existing entry in place, so when oldVar is not found newVar is not added
            // either.
            if (_resource.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.EtherCAT, out globalVarWorkSheet)
                && globalVarWorkSheet.TryGetVariableByName(oldVar, out variable))
            {
                variable.Name = newVar;
            }
        }

        internal void RefreshECATVariableTable()
        {
            GlobalVarWorkSheet globalVarWorkSheet;
            if (_resource.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.EtherCAT, out globalVarWorkSheet))
            {
                if (globalVarWorkSheet?.VariableWorkSheet != null)
                {
                    // Iterates a snapshot copy so that removing entries does not change the
                    // collection being enumerated.
                    foreach (var second in globalVarWorkSheet.VariableWorkSheet.ToList())
                    {
                        globalVarWorkSheet?.VariableWorkSheet?.Remove(second);
                    }
                }

                // Names are re-added exactly as held by devices and modules, without passing
                // through GetValidVariable.
                foreach (Device device in _deviceInfoManager.DeviceList)
                {
                    AddVariableToGlobalVarWorkSheet(device.Variable, device.VariableType);
                    foreach (Module module in device.RightModules)
                    {
                        AddVariableToGlobalVarWorkSheet(module.Variable, module.VariableType);
                    }
                }
            }
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Other actions, such as Reset, leave the sheet and the subscriptions unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    Device device;
                    if ((device = (item as Device)) != null)
                    {
                        // The name is adjusted before adding so the sheet entry matches the
                        // device. Modules present at this point are handled here, and later ones
                        // go through RightModules_CollectionChanged.
                        device.SetVariable(GetValidVariable(device.Variable));
                        AddVariableToGlobalVarWorkSheet(device.Variable, device.VariableType);
                        foreach (Module module in device.RightModules)
                        {
                            module.SetVariable(GetValidVariable(module.Variable));
                            AddVariableToGlobalVarWorkSheet(module.Variable, module.VariableType);
                        }
                        device.VariableChange += Device_VariableChange;
                        device.RightModules.CollectionChanged += RightModules_CollectionChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in e.OldItems)
                {
                    Device device;
                    if ((device = (oldItem as Device)) != null)
                    {
                        RemoveVariableFromGlobalVarWorkSheet(device.Variable);
                        foreach(Module module in device.RightModules)
                        {
                            RemoveVariableFromGlobalVarWorkSheet(module.Variable);
                        }
                        // Detaching stops a removed device from renaming or adding entries later.
                        device.VariableChange -= Device_VariableChange;
                        device.RightModules.CollectionChanged -= RightModules_CollectionChanged;
                    }
                }
            }
        }

        private void Device_VariableChange(object sender, VariableEventArgs e)
        {
            Device device;
            if ((device = (sender as Device)) != null)
            {
                // The event's new name is not used; the name is rebuilt from device data, so
                // "Axis" at station 1001 gives "Axis_1001" before the check.
                string newName = GetValidVariable($"{device.DeviceName}_{device.StationAddress}");
                ChangeVarInEcatVarWorkSheet(e.OldDevVar, newName);
                device.SetVariable(newName);
                foreach (Module module in device.RightModules)
                {
                    // For index 2 and name "IO" at station 1001 this gives "Module2_IO_1001". The
                    // sheet entry is renamed before SetVariable because it is looked up by the
                    // module's current name.
                    string name = GetValidVariable($"Module{module.ModuleInfo.Index}_{module.ModuleInfo.Name}_{device.StationAddress}");
                    ChangeVarInEcatVarWorkSheet(module.Variable, name);
                    module.SetVariable(name);
                }
            }
        }


        /// <summary>
        /// One handler serves every device's module list, because sheet entries are found by module
        /// name alone.
        /// </summary>
        private void RightModules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    Module module;
                    if ((module = (item as Module)) != null)
                    {
                        module.SetVariable(GetValidVariable(module.Variable));
                        AddVariableToGlobalVarWorkSheet(module.Variable, module.VariableType);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach(var oldItem in e.OldItems)
                {
                    Module module;
                    if ((module = (oldItem as Module)) != null)
                    {
                        RemoveVariableFromGlobalVarWorkSheet(module.Variable);
                    }
                }
            }
        }
    }
}
