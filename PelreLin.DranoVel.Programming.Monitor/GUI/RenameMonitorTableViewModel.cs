using System;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    /// <summary>
    /// The properties dialog of a monitor table: a new name (valid, and not another table's) and comment,
    /// checked as for a new table; confirming renames the table.
    /// </summary>
    public class RenameMonitorTableViewModel : AddItemViewModel
    {
        private readonly MonitorTable monitorTable;
        private readonly MonitorTableManager monitorTableManager;

        public event Action RenameMonitorTable;

        public RenameMonitorTableViewModel(MonitorTable monitorTable, MonitorTableManager monitorTableManager)
        {
            this.monitorTable = monitorTable;
            this.monitorTableManager = monitorTableManager;
            this.supportComment = true;
            this.newItemName = monitorTable.Name;
            this.comment = monitorTable.Comment;
        }

        protected override void OnConfirm()
        {
            monitorTable.Name = this.newItemName;
            monitorTable.Comment = this.comment;
            RenameMonitorTable?.Invoke();
        }

        protected override string Check()
        {
            if (string.IsNullOrEmpty(this.newItemName) || !IdentifierPattern.IsValidMultiLangIdentifier(this.newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            if (this.newItemName != monitorTable.Name && monitorTableManager.IsMonitorTableExist(this.newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }

            return CheckResult.Succeeded.ToString();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return && CanConfirm())
            {
                this.OnConfirm();
            }
        }
    }
}
