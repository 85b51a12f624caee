/*
 * Abstract contract for a row-settings controller that exposes a bound list of
 * UserControl_AddressVfd_ViewModel rows and answers color, selectability and editability questions
 * for each cell by view model and column field name.
 */
using System;
using System.ComponentModel;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage.DataExchange.Table.Setting.Row
{
  internal abstract class CommonParameter_ViewController : IDisposable
  {
    public abstract BindingList<UserControl_AddressVfd_ViewModel> ViewModelList { get; }

    public Action RefreshDataSource { get; set; }
    public abstract void InitViewModel();

    /// <summary>
    /// Both colors are nullable out values, so an implementation can leave either one unset.
    /// </summary>
    public abstract void GetCellColor(
      object viewModel,
      string columnFieldName,
      out CellForeColor? foreColor,
      out CellBackColor? backColor);

    public abstract bool IsCellContentSelectable(object viewModel, string columnFieldName);

    public abstract bool IsCellEditable(object viewModel, string columnFieldName);

    public abstract void Dispose();
  }
}
