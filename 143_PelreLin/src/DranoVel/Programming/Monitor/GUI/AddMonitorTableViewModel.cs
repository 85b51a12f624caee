/*
 * Backs a dialog that creates a named, commented monitor table. The constructor seeds the name
 * from a default. Check validates the typed name against emptiness, existing tables and identifier
 * rules. OnConfirm builds the table, appends it to the manager's list and raises AddMonitorTable.
 * OnKeyDown maps Escape to cancel and Return to a guarded confirm.
 */
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    public class AddMonitorTableViewModel : AddItemViewModel
    {
        public AddMonitorTableViewModel(MonitorTableManager monitorTableManager, string defaultMonitorTableName)
        {
            this.monitorTableManager = monitorTableManager;
            this.supportComment = true;
            this.newItemName = defaultMonitorTableName;
        }

        protected override void OnConfirm()
        {
            MonitorTable monitorTable = new MonitorTable(monitorTableManager.ProgrammingProject);
            monitorTable.Name = this.newItemName;
            monitorTable.Comment = this.comment;
            // The table joins the manager's list before the event fires, so handlers already find
            // it in MonitorTableList.
            monitorTableManager.MonitorTableList.Add(monitorTable);
            this.AddMonitorTable?.Invoke(monitorTable);
        }

        protected override string Check()
        {
            if (string.IsNullOrEmpty(this.newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            // A name that is already taken reports the duplicate message before the identifier
            // rule is tested.
            if (monitorTableManager.IsMonitorTableExist(newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }

            if (!IdentifierPattern.IsValidMultiLangIdentifier(this.newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }

            // Success is returned as the enum member's name rather than as an error message.
            return CheckResult.Succeeded.ToString();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                // Return is ignored when CanConfirm refuses.
                if (CanConfirm())
                {
                    this.OnConfirm();
                }
            }
        }

        private MonitorTableManager monitorTableManager;
        public event System.Action<MonitorTable> AddMonitorTable;
    }
}
