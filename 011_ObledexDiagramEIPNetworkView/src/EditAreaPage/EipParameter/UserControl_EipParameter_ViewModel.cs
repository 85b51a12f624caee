/*
 * Node of the parameter-group tree. The name constructor builds the root and resets the shared
 * static ID counter to 1, so the root gets ID 1 and the groups that ViewController adds afterward
 * get IDs 2, 3 and so on under parent 1. Root and group rows therefore get consistent IDs only if
 * the root is created first.
 */
using System.ComponentModel.DataAnnotations;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.EtherNetIP.Structure;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
  internal sealed class UserControl_EipParameter_ViewModel
  {
    public UserControl_EipParameter_ViewModel(
      int parentId,
      EipParameterGroupType type)
    {
      Type = type;
      Name = Type.GetDisplayName();
      ParentID = parentId;
      ID = _autoId++;
      IsRootNode = false;
    }

    public UserControl_EipParameter_ViewModel(string name)
    {
      _autoId = 1;
      Name = name;
      ParentID = 0;
      ID = _autoId++;
      IsRootNode = true;
    }

    public int ID { get; }
    public int ParentID { get; }
    public string Name { get; }

    [Display(AutoGenerateField = false)]
    public bool IsRootNode { get; }

    [Display(AutoGenerateField = false)]
    public EipParameterGroupType Type { get; }
    private static int _autoId = 1;
  }
}
