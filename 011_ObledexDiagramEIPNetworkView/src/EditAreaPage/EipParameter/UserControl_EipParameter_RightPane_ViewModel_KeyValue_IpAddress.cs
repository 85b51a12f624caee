using System.Net;
using System.Net.Sockets;
using SolsaVel.Network.EtherNetIP.Structure;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
  /// <summary>
  /// A key/value item that holds an IPv4 address: only a dotted address of four numbers is
  /// passed on to the item; any other text is dropped and the cell shows the stored address.
  /// </summary>
  public class UserControl_EipParameter_RightPane_ViewModel_KeyValue_IpAddress :
    UserControl_EipParameter_RightPane_ViewModel_KeyValue
  {
    public UserControl_EipParameter_RightPane_ViewModel_KeyValue_IpAddress(
      int parentId,
      IEipParameterItem_KeyValue item)
      : base(parentId, item)
    {
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Value")]
    public override string SetValue
    {
      get => base.SetValue;
      set
      {
        if (value != null && value.Split('.').Length == 4 &&
            IPAddress.TryParse(value, out IPAddress address) &&
            address.AddressFamily == AddressFamily.InterNetwork)
        {
          base.SetValue = address.ToString();
        }
        OnPropertyChanged(nameof(SetValue));
      }
    }
  }
}
