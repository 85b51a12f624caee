/*
 * Backs a dialog that creates a monitor table from a name and comment held by the base class.
 * Check turns the name into either a localized error message or the pass marker. OnConfirm builds
 * the table, appends it to the manager's list, then raises AddMonitorTable. Key handling maps
 * Escape to cancel and Enter to a guarded confirm.
 */
using PelreLin.DIAStudio.Programming.Monitor.Model;
using PelreLin.DIAStudio.Programming.UI.Utility.View;
using PelreLin.DIAStudio.Programming.UI.Utility.ViewModel;
using PelreLin.DIAStudio.UIFramework;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DIAStudio.Programming.Monitor.GUI.GUI
{
    public class AddMonitorTableViewModel : AddItemViewModel
    {
        /// <summary>
        /// Raised only after the table is already in the manager's list, and invoked
        /// null-conditionally, so having no subscriber is fine.
        /// </summary>
        public event Action<MonitorTable> AddMonitorTable;
        MonitorTableManager monitorTableManager;

        public AddMonitorTableViewModel(MonitorTableManager monitorTableManager, string defaultMonitorTableName)
        {
            this.monitorTableManager = monitorTableManager;
            // Turns on comment support in the base class; OnConfirm copies that comment text into
            // the new table.
            this.supportComment = true;
            this.newItemName = defaultMonitorTableName;
        }
        protected override void OnConfirm()
        {
            var monitorTable = new MonitorTable(monitorTableManager.ProgrammingProject);
            monitorTable.Name = this.newItemName;
            monitorTable.Comment = this.comment;          
            monitorTableManager.MonitorTableList.Add(monitorTable);
         
            AddMonitorTable?.Invoke(monitorTable);
        }

        protected override string Check()
        {
            // Both null and "" fail here with the same invalid-name message.
            if (String.IsNullOrEmpty(newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }
            else if (monitorTableManager.IsMonitorTableExist(newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }
            else
            {
                // On success this returns the enum member's name as text, not a localized message.
                return CheckResult.CheckPass.ToString();
            }
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if(e.Key == Key.Enter)
            {
                // Enter goes through CanConfirm first, so a state it rejects adds no table.
                if (CanConfirm())
                {
                    OnConfirm();
                }
            }
        }
    }
}
