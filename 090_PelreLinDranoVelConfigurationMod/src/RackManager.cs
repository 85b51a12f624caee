/*
 * Keeps a main rack and an extension rack, and renumbers their modules whenever either module list
 * gains or loses a module. The renumbering gives each module an index and a position code. Index
 * and position code are derived only from module type and list order. Loading a saved
 * configuration rebuilds both racks through the same insert and add calls, so the renumbering
 * follows each loaded module. I/O modules count from one base, and servo, axis and QMOT modules
 * count from another.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
  public class RackManager
  {
    private const uint LEFT_INITIAL_POSISTION_CODE = 2048;
    private const uint RIGHT_INITIAL_POSISTION_CODE = 0;
    private const uint MODULE_INDEX_INITIAL = 1;

    public IRack MainRack { get; set; }

    public IRack ExtensionRack { get; set; }

    public IRack SelectRack { get; set; }

    public bool IsOnline { get; set; }

    #region Constructor

    public RackManager(HWInfo hwInfo)
    {
      MainRack = new MainRack(hwInfo);
      ExtensionRack = new ExtenstionRack(hwInfo);

      // Both lists share one handler, because codes on the extension rack continue from the main
      // rack's last code, so a change to either list needs both racks renumbered.
      MainRack.ModuleList.CollectionChanged += Rack_CollectionChanged;
      ExtensionRack.ModuleList.CollectionChanged += Rack_CollectionChanged;
    }

    #endregion

    #region Event Handler

    private void Rack_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Replace, Move and Reset actions fall through the switch and leave indexes and codes as
      // they were.
      switch (e.Action)
      {
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          foreach (var newItem in e.NewItems)
          {
            // Dummy modules never trigger renumbering. A batch with several real modules renumbers
            // once per module, which repeats the same result.
            if (newItem is IModule module && !module.IsDummyModule)
            {
              ReAssignIndex();
              ReAssignPosistionCodeFlow();
            }
          }

          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          foreach (var oldItem in e.OldItems)
          {
            if (oldItem is IModule module && !module.IsDummyModule)
            {
              ReAssignIndex();
              ReAssignPosistionCodeFlow();
            }
          }

          break;
      }
    }

    #endregion

    #region Helpers

    private void ReAssignPosistionCodeFlow()
    {
      uint moduleCurrentLeftPosistionCode = LEFT_INITIAL_POSISTION_CODE;
      uint moduleCurrentRightPosistionCode = RIGHT_INITIAL_POSISTION_CODE;

      // First throws if the main rack has no CPU module, so a CPU must be present before any real
      // module is added or removed.
      MainRack.ModuleList.First(module => module.ModuleType == ModuleType.CPU_MODULE).PosistionCode = 0;

      // Reverse gives the last-listed I/O module the first left code. With list order A, B, CPU, B
      // gets 2064 and A gets 2080.
      foreach (var posmod in MainRack.ModuleList.Where(module => module.ModuleType == ModuleType.IO_MODULE).Reverse())
      {
        posmod.PosistionCode = AssignIOModulePosistionCode(ref moduleCurrentLeftPosistionCode);
      }

      foreach (var physicalFeature in MainRack.ModuleList.Where(module => module.ModuleType == ModuleType.SERVO_MODULE || module.ModuleType == ModuleType.AXIS_MODULE || module.ModuleType == ModuleType.QMOT))
      {
        physicalFeature.PosistionCode = AssignOtherModulePosistionCode(ref moduleCurrentRightPosistionCode);
      }

      // Every extension-rack module continues the right-hand sequence, whatever its type. With two
      // main-rack servos at 16 and 32, the first extension module gets 48.
      foreach (var mod in ExtensionRack.ModuleList)
      {
        mod.PosistionCode = AssignOtherModulePosistionCode(ref moduleCurrentRightPosistionCode);
      }
    }

    private uint AssignOtherModulePosistionCode(ref uint moduleCurrentRightPosistionCode)
    {
      // The counter is increased before it is returned, so the first code handed out is the
      // initial value plus 16.
      moduleCurrentRightPosistionCode += 16;

      return moduleCurrentRightPosistionCode;
    }

    private uint AssignIOModulePosistionCode(ref uint moduleCurrentLeftPosistionCode)
    {
      moduleCurrentLeftPosistionCode += 16;

      return moduleCurrentLeftPosistionCode;
    }

    private void ReAssignIndex()
    {
      // I/O indexes follow the same reversed order as their position codes, starting at 1.
      IEnumerable<IModule> automationDefault = MainRack.ModuleList.Where(x => x.ModuleType == ModuleType.IO_MODULE).Reverse();

      AssignIndexToModule(automationDefault, MODULE_INDEX_INITIAL);

      var selfMainRackHWConfigModuleList =
        MainRack
        .ModuleList
        .Where(x => x.ModuleType == ModuleType.SERVO_MODULE || x.ModuleType == ModuleType.AXIS_MODULE || x.ModuleType == ModuleType.QMOT);

      // Axis modules on the extension rack are left out here, so they keep whatever index they
      // already had.
      var selfExistRackHWConfigModuleList = ExtensionRack
        .ModuleList
        .Where(x => x.ModuleType == ModuleType.SERVO_MODULE || x.ModuleType == ModuleType.QMOT);

      var selfCollection = selfMainRackHWConfigModuleList.Concat(selfExistRackHWConfigModuleList);

      AssignIndexToModule(selfCollection, MODULE_INDEX_INITIAL);
    }

    private void AssignIndexToModule(IEnumerable<IModule> moduleList, uint index)
    {
      foreach (var mod in moduleList)
      {
        // The index is a by-value copy, so each call restarts at the value it is given.
        mod.Index = index++;
      }
    }
    #endregion

    #region Load struct to Module list and Assign

    internal void LoadDataStructFromLoadFile(HWConfigLoadStruct hwconfigLoadStruct)
    {
      LoadRack(hwconfigLoadStruct.MainRack, this.MainRack);
      LoadRack(hwconfigLoadStruct.ExRack, this.ExtensionRack);
    }

    private void LoadRack(IList<ModuleStruct> moduleStructList, IRack rack)
    {
      foreach (ModuleStruct moduleStruct in moduleStructList)
      {
        IModule module = HWCommonAPI.CreateModuleByPartNumber(moduleStruct.PartNumber, moduleStruct.DDFVersion);

        // Each I/O module goes in at the CPU's current position, so it lands just ahead of the
        // CPU, after I/O modules added earlier. If the rack has no CPU, the module is dropped.
        if (module.ModuleType == ModuleType.IO_MODULE)
        {
          var originModule = rack.ModuleList.Where(x => x.ModuleType == ModuleType.CPU_MODULE).FirstOrDefault();
          if (originModule != null)
          {
            int index = rack.ModuleList.IndexOf(originModule);
            rack.InsertModule(index, module);
          }

          continue;
        }

        // A saved CPU entry never adds a module. Only its axis variable names are copied onto the
        // CPU that is already in the rack.
        if (module.ModuleType == ModuleType.CPU_MODULE)
        {
          var originModule = rack.ModuleList.Where(x => x.ModuleType == ModuleType.CPU_MODULE).FirstOrDefault();

          if (originModule != null)
          {
            originModule.BuildInAxisVarNames = moduleStruct.BuildInAxisVarNames;
          }

          continue;
        }

        if (module.IsSupportAxis)
        {
          LoadAxis(module.AxisList, moduleStruct.AxisList);
        }

        // These values are copied onto the module before it is added to the rack.
        module.ID = moduleStruct.ModuleID;
        module.BuildInAxisVarNames = moduleStruct.BuildInAxisVarNames;
        module.Comment = moduleStruct.Comment;

        rack.AddModule(module);
      }
    }

    private void LoadAxis(IList<IHWAxis> axisList, IList<AxisStruct> axisStructList)
    {
      // Axes are paired by position, and Zip stops at the shorter list. Any extra axes keep their
      // current comment and variable name.
      var zip = axisList.Zip(axisStructList, (ori, adv) => new { Old = ori, New = adv });

      foreach (var item in zip)
      {
        item.Old.Comment = item.New.Comment;
        item.Old.VarName = item.New.PLCVarName;
      }
    }

    #endregion

  }
}
