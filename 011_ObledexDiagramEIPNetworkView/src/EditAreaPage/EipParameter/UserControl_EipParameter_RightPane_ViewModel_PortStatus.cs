/*
 * Root-node row that shows an EtherNet/IP item's port status as read-only text columns: port,
 * link, speed, duplex, negotiation and hardware fault. It subscribes to the item's PropertyChanged
 * in the constructor and removes that handler in Dispose, and each item change is forwarded as a
 * change of all properties.
 */
using System.ComponentModel.DataAnnotations;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using SolsaVel.Network.EtherNetIP.Structure;
using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
  public class UserControl_EipParameter_RightPane_ViewModel_PortStatus :
    UserControl_EipParameter_RightPane_ViewModel
  {
    public UserControl_EipParameter_RightPane_ViewModel_PortStatus(
      IEipParameterItem_PortStatus item)
      : base(item)
    {
      Item = item;
      Item.PropertyChanged += ViewModel_PropertyChanged;
      // Parent 0 and IsRootNode mark this row as a tree root.
      ParentID = 0;
      ID = _autoId++;
      IsRootNode = true;
      IsEditable = !item.IsReadOnly;
    }

    [Display(AutoGenerateField = false)]
    public IEipParameterItem_PortStatus Item { get; }

    [Display(ResourceType = typeof(EIPPara), Name = "PORT")]
    public string Port => Item.Port;

    [Display(ResourceType = typeof(EIPPara), Name = "LINK_STATUS")]
    public string LinkStatus => Item.LinkStatus;

    [Display(ResourceType = typeof(EIPPara), Name = "SPEED")]
    public string Speed => Item.Speed;

    [Display(ResourceType = typeof(EIPPara), Name = "DUPLEX")]
    public string Duplex => Item.Duplex;

    [Display(ResourceType = typeof(EIPPara), Name = "NEGO_STATUS")]
    public string NegatiationStatus => Item.NegotiationStatus;

    [Display(ResourceType = typeof(EIPPara), Name = "HW_FAULT")]
    public string HardwareFault => Item.HardwareFault;

    public override void Dispose()
    {
      if (Item == null)
        return;
      Item.PropertyChanged -= ViewModel_PropertyChanged;
    }

    public override RepositoryItem CustomNodeCellEdit(string columnFieldName)
    {
      // Every column gets a read-only text editor that cannot take focus, whatever the column
      // name.
      return new RepositoryItemTextEdit()
      {
        AllowFocused = false,
        ReadOnly = true
      };
    }

    public override (CellForeColor, CellBackColor) GetCellColor(string columnFieldName)
    {
      // Every cell uses the disabled leaf colors.
      return (CellForeColor.Normal, CellBackColor.LeafDisabled);
    }

    public override bool IsCellEditable(string columnFieldName) => false;

    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // A null property name tells bound controls that all properties changed, so every column
      // reads again from Item.
      OnPropertyChanged(null);
    }
  }
}
