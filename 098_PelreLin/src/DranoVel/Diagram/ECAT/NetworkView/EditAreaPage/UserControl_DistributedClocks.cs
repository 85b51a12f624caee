// Adapted from 009 (./EditAreaPage/UserControl_DistributedClocks.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Linq;
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
  public partial class UserControl_DistributedClocks : XtraUserControl , ICaption, ISkinChangeable
  {
    #region property DataContext.
    public string Caption => SolsaVel.Language.UserInterface.DistributedClocks;
    #endregion

    public UserControl_DistributedClocks(global::PelreLin.DranoVel.Network.EtherCAT.Network network)
    {
      _network = network;
      InitializeComponent();
    }

    public void ChangeSkin()
    {
      // pass
    }

    /// <summary>
    /// Stores the block even before the handle exists, so the Load handler can apply it once the
    /// control is created.
    /// </summary>
    public void UpdateFocus(SolsaVel.ProjectFile.V0008.BuildingBlock buildingBlock, UiState uiState = UiState.Normal)
    {
      _currentFocusBuildingBlock = buildingBlock;

      // Without a handle the editor cannot be filled yet; Load calls this method again with the
      // stored block.
      if (!IsHandleCreated) return;

      if (_currentFocusBuildingBlock == null) return;

      // The result is not null-checked, so the focused block's NodeId is expected to match a slave
      // that is a NodeInfo_ECAT_DeviceBase.
      var nodeInfo = _network.Slaves.FirstOrDefault(x => x.Id == _currentFocusBuildingBlock.NodeId) as NodeInfo_ECAT_DeviceBase;
      if (nodeInfo.DistributedClock.IsSupportDistributedClock)
      {
        Enabled = true;
        UtilityView.SetLookUpEditAsComboBox(lookUpEditOperationMode, nodeInfo.DistributedClock.SupportOpModeList);
        // The list must be bound first, because ItemIndex refers to a position in
        // SupportOpModeList.
        lookUpEditOperationMode.ItemIndex = nodeInfo.DistributedClock.OpModeIndex;
        labelControlCycleTime.Text = _network.MasterNode.SyncCycleTime.ToString();
      }
      else
      {
        // Disabling the whole control greys out the mode editor and cycle time together for slaves
        // without distributed clock support.
        Enabled = false;
      }
    }
    private void LookUpEditOperationMode_EditValueChanged(object sender, EventArgs e)
    {
      // EditValueChanged carries plain EventArgs, so the new value is read from the editor itself.
      var newValue = lookUpEditOperationMode.EditValue as string;
      var nodeInfo = _network.Slaves.FirstOrDefault(x => x.Id == _currentFocusBuildingBlock.NodeId) as NodeInfo_ECAT_DeviceBase;
      nodeInfo.DistributedClock.SetOpMode(newValue);

    }
    private void UserControl_DistributedClocks_Load(object sender, EventArgs e)
    {
      UpdateFocus(_currentFocusBuildingBlock);
    }
  }
}
