/*
 * Dropdown variant of a key/value parameter row: the user picks a display key in a combo box while
 * the item stores the matching raw value. CustomNodeCellEdit builds the combo from the item's
 * options and records them in _options. The SetValue getter and the EditValueChanging handler use
 * that list to translate between key and value, and a rejected value shows an error dialog and
 * cancels the edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.EtherNetIP.Structure;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter
{
  public class UserControl_EipParameter_RightPane_ViewModel_KeyValue_DropdownMenu :
    UserControl_EipParameter_RightPane_ViewModel_KeyValue
  {
    /// <summary>
    /// Key is the text shown in the combo, Value is what Item stores, and the list is filled by
    /// CustomNodeCellEdit.
    /// </summary>
    private IList<KeyValuePair<string, string>> _options;

    public UserControl_EipParameter_RightPane_ViewModel_KeyValue_DropdownMenu(
      int parentId,
      IEipParameterItem_KeyValue item)
      : base(parentId, item)
    {
      IsEditable = !item.IsReadOnly;
    }

    [System.ComponentModel.DataAnnotations.Display(Name = "Value")]
    public override string SetValue
    {
      get
      {
        if (Item == null)
          return string.Empty;
        // Maps the stored raw value back to its key, so for an option ("On", "1") a stored "1"
        // shows as "On"; when nothing matches, the raw value is shown.
        IEnumerable<KeyValuePair<string, string>> keyValuePairs = _options.Where(
          x => x.Value == Item.SetValue);
        return keyValuePairs == null || !keyValuePairs.Any()
          ? Item.SetValue
          : keyValuePairs.First().Key;
      }
      // The setter passes the value to the item without any key translation.
      set => Item.SetNewValue(value);
    }

    public override RepositoryItem CustomNodeCellEdit(string columnFieldName)
    {
      if (columnFieldName != "SetValue")
      {
        return base.CustomNodeCellEdit(columnFieldName);
      }
      // Text entry is disabled, so only listed keys can be chosen.
      RepositoryItemComboBox repositoryItemComboBox = new RepositoryItemComboBox()
      {
        ShowDropDown = ShowDropDown.SingleClick,
        ReadOnly = false,
        TextEditStyle = TextEditStyles.DisableTextEditor
      };
      List<KeyValuePair<string, string>> keyValuePairList = new List<KeyValuePair<string, string>>();
      foreach (KeyValuePair<string, string> option in (Item as IEipParameterItem_KeyValue_DropdownMenu).Options)
      {
        repositoryItemComboBox.Items.Add((object)option.Key);
        keyValuePairList.Add(option);
      }

      repositoryItemComboBox.EditValueChanging += RepositoryItemComboBox_EditValueChanged;
      _options = keyValuePairList;
      return (RepositoryItem)repositoryItemComboBox;
    }

    public override (CellForeColor, CellBackColor) GetCellColor(
      string columnFieldName)
    {
      CellForeColor foreColor = CellForeColor.Normal;
      CellBackColor backColor = CellBackColor.LeafEnabled;
      // Null items and items that have child items are drawn as headings.
      if (Item == null || Item.Items.Any())
      {
        backColor = CellBackColor.Heading1;
        return (foreColor, backColor);
      }

      if (!IsEditable)
      {
        // Read-only rows keep an interactive look in columns other than Name when the item has
        // actions.
        if (!Item.Actions.Any() || columnFieldName == "Name")
          backColor = CellBackColor.LeafDisabled;
        else
          backColor = CellBackColor.LeafDisabledButInteractive;
      }

      // The value text is marked as edited while the set value differs from PresentValue.
      if (columnFieldName == "SetValue" && Item.SetValue != PresentValue)
        foreColor = CellForeColor.Edited;
      return (foreColor, backColor);
    }

    private void RepositoryItemComboBox_EditValueChanged(object sender, EventArgs e)
    {
      if (!(e is ChangingEventArgs changingEventArgs))
        return;
      foreach (KeyValuePair<string, string> option in _options)
      {
        // The chosen combo key is matched, and the item receives that option's raw value.
        if (option.Key == changingEventArgs.NewValue as string)
        {
          SolsaVel.Common.Utility.MyResult result = Item.SetNewValue(option.Value);
          if (result.Result)
          {
            changingEventArgs.NewValue = option.Key;
          }
          else
          {
            MyRestrictMessageBox.ShowDialog(result.ErrorMessage,
              SolsaVel.Language.Common.Error, System.Windows.Forms.MessageBoxButtons.OK,
              System.Windows.Forms.MessageBoxIcon.Hand,
              System.Windows.Forms.MessageBoxDefaultButton.Button1);
            changingEventArgs.Cancel = true;
          }

          // Raised on both success and failure so the cell reads the value again.
          OnPropertyChanged("SetValue");
          return;
        }
      }

      // A key that is not in the option list is rejected.
      changingEventArgs.Cancel = true;
    }
  }
}
