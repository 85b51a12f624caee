/*
 * Binds a used slot number to the slot description and module type chosen for it, and gives the
 * pair a display name. The shared per-slot data is attached later through Data.
 */
using System;

// ReSharper disable once CheckNamespace
namespace EcEniEngine.EniGenerator
{
  internal class EcConfigSlotModulePair
  {
    public uint UsedSlotNumber { get; internal set; }
    public EcInfoSlot Slot { get; internal set; }
    public EcInfoModuleType Module { get; internal set; }

    public string CustomModuleName { get; set; }

    public EcConfigSlotModulePair(uint slotNr, EcInfoSlot slot, EcInfoModuleType module, string customModuleName = null)
    {
      UsedSlotNumber = slotNr;
      Module = module;
      Slot = slot;
      // With no custom name, the default is built from the slot number and module type: slot 3
      // with type "X" gives "Module 3 (X)". This reads module.Type, so module must not be null
      // here.
      CustomModuleName = customModuleName ?? String.Format("Module {0} ({1})", slotNr, module.Type);
    }

    internal EcConfigSlotData Data { get; set; }

    override public string ToString()
    {
      if (Module == null || Slot == null)
      {
        return string.Empty;
      }

      return Module.Name + " <-> " + Slot.Name;
    }
  }
}
