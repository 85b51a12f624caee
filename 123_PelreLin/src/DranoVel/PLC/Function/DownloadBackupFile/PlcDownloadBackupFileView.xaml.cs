/*
 * Code-behind for the backup target grid. Two editor validators push typed IP and ID text into the
 * row's parameter items and reject it when the parameter reports a verification message. A
 * check-state handler keeps at most one row checked, and pressing the source combo asks the view
 * model to reload its file list. Rows are found from the editor element through the tree list's
 * row handle.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace PelreLin.DranoVel.Plc.Function.DownloadBackupFile
{
    /// <summary>
    /// PlcDownloadBackupFileView.xaml 的交互逻辑
    /// </summary>
    public partial class PlcDownloadBackupFileView : UserControl
    {
        /// <summary>
        /// Remembered checked node and its Id; -1 means nothing has been checked yet.
        /// </summary>
        private TreeListNode lastCheckedItem;
        private int lastCheckedItemIndex = -1;

        public PlcDownloadBackupFileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes the typed text into the row's IP parameter, then reads back its verification
        /// message. A non-empty message marks the input critical and invalid and shows that
        /// message. The text is written even when it is then rejected.
        /// </summary>
        private void IPAddressTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (parameterBackupRestoreTreeListControl != null && parameterBackupRestoreTreeListControl.View != null)
                {
                    int rowHandle = parameterBackupRestoreTreeListControl.View.GetRowHandleByTreeElement(sender as DependencyObject);

                    ParameterBackupRestoreItem parameterBackupRestoreItem = parameterBackupRestoreTreeListControl.GetRow(rowHandle) as ParameterBackupRestoreItem;

                    if (e != null && parameterBackupRestoreItem != null && e.Value != null)
                    {
                        parameterBackupRestoreItem.IPAddressParameter.BufferValueText = e.Value.ToString();
                        if (!string.IsNullOrEmpty(parameterBackupRestoreItem.IPAddressParameter.BufferValueTextVerifyErrorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = parameterBackupRestoreItem.IPAddressParameter.BufferValueTextVerifyErrorMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            { PlcDownloadBackupFileViewModel.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex); }
        }

        /// <summary>
        /// Same steps as the IP validator, applied to the row's ID parameter.
        /// </summary>
        private void IDTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (parameterBackupRestoreTreeListControl != null && parameterBackupRestoreTreeListControl.View != null)
                {
                    int rowHandle = parameterBackupRestoreTreeListControl.View.GetRowHandleByTreeElement(sender as DependencyObject);

                    ParameterBackupRestoreItem parameterBackupRestoreItem = parameterBackupRestoreTreeListControl.GetRow(rowHandle) as ParameterBackupRestoreItem;

                    if (e != null && parameterBackupRestoreItem != null && e.Value != null)
                    {
                        parameterBackupRestoreItem.IDParameter.BufferValueText = e.Value.ToString();
                        if (!string.IsNullOrEmpty(parameterBackupRestoreItem.IDParameter.BufferValueTextVerifyErrorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = parameterBackupRestoreItem.IDParameter.BufferValueTextVerifyErrorMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            { PlcDownloadBackupFileViewModel.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex); }
        }

        /// <summary>
        /// Allows one checked node at a time: checking a new node unchecks the remembered one.
        /// Unchecking a node changes nothing.
        /// </summary>
        private void TreeListView_NodeCheckStateChanged(object sender, DevExpress.Xpf.Grid.TreeList.TreeListNodeEventArgs e)
        {
            if (e.Node != null && e.Node != null)
            {
                TreeListNode node = e.Node;
                // When the remembered node's Id has gone negative, the node at the remembered
                // position in the view's Nodes takes its place, using the stored Id as that
                // position.
                if (lastCheckedItemIndex >= 0 && lastCheckedItem.Id < 0)
                {
                    lastCheckedItem = (sender as TreeListView)?.Nodes[lastCheckedItemIndex];
                }
                if (node != lastCheckedItem && node.IsChecked == true)
                {
                    if (lastCheckedItem != null)
                    {
                        // This raises the handler again for the old node, which then does nothing
                        // because that node is no longer checked.
                        lastCheckedItem.IsChecked = false;
                    }
                    lastCheckedItem = node;
                    lastCheckedItemIndex = node.Id;
                }
            }
        }

        /// <summary>
        /// The preview event fires before the combo handles the press, so the file list is reloaded
        /// each time before the list can open. Any other data context is ignored.
        /// </summary>
        private void SourceCombo_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is PlcDownloadBackupFileViewModel)
                (this.DataContext as PlcDownloadBackupFileViewModel).RefreshBackupRestoreFiles();
        }
    }
}
