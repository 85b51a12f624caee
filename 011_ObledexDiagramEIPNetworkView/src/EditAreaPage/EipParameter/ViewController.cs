/*
 * Builds the flat list behind the parameter tree for one module: a root row followed by one row
 * per EipParameterGroupType. VendorSpecific is always skipped, and Port is added only when the
 * module's EDS info has a DlrClass. The module is resolved from the focus once, in the
 * constructor.
 */
using System;
using System.ComponentModel;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility.Extension;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
  internal class ViewController : IDisposable
  {
    private readonly ModuleBase _moduleBase;
    private readonly BuildingBlock _focusElement = new BuildingBlock();

    public ViewController(NodeInfo_EIP_Base nodeInfoEip, BuildingBlock focus)
    {
      _focusElement.CopyFrom(focus);
      _moduleBase = nodeInfoEip.GetModuleBaseByBuildingBlock(focus);
      ViewModelList = new BindingList<UserControl_EipParameter_ViewModel>();
      // This runs before any RefreshData subscriber exists, so the owner binds ViewModelList
      // directly after construction.
      InitViewModel();
    }

    public BindingList<UserControl_EipParameter_ViewModel> ViewModelList { get; }
    public event Action RefreshData;

    public virtual void InitViewModel()
    {
      try
      {
        // Change events are suppressed during the rebuild and restored in finally, where
        // RefreshData tells the owner to refresh once.
        ViewModelList.RaiseListChangedEvents = false;
        ViewModelList.Clear();
        UserControl_EipParameter_ViewModel viewModel1 =
          new UserControl_EipParameter_ViewModel(
            UserInterface.EipParameter);
        ViewModelList.Add(viewModel1);
        foreach (EipParameterGroupType entry in EnumExtension.GetEnumList<EipParameterGroupType>())
        {
          if (entry != EipParameterGroupType.VendorSpecific)
          {
            if (entry != EipParameterGroupType.Port ||
                _moduleBase.FieldBus.EtherNetIp.EdsInfo.DlrClass != null)
            {
              UserControl_EipParameter_ViewModel viewModel2 =
                new UserControl_EipParameter_ViewModel(viewModel1.ID, entry);
              ViewModelList.Add(viewModel2);
            }
          }
        }
      }
      finally
      {
        ViewModelList.RaiseListChangedEvents = true;
        RefreshData?.Invoke();
      }
    }

    public void Dispose()
    {
      ViewModelList.RaiseListChangedEvents = false;
      // Dropping all subscribers stops later refresh callbacks into the owner.
      RefreshData = null;
    }
  }
}
