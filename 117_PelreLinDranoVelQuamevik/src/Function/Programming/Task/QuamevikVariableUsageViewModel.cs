/*
 * View model for a grid of variable usage, built from the compiler's usage table with every row
 * whose Variable is the name of a program POU filtered out. The constructor queries the compiler
 * only when a compile has finished, so otherwise the grid starts with no table and no columns.
 * Each refresh stores the table and rebuilds the column list from the table's column captions.
 * Each caption is also the column's field name, and the three known captions get localized
 * headers. Those headers are retranslated whenever the language changes.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Collections.ObjectModel;

    using Corner;
    using PelreLin.DranoVel.CornerProgramming.Compilation;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Quamevik;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.Project.UI.Function;
    using PelreLin.DranoVel.Programming.UI.Utility.Layout;
    using PelreLin.DranoVel.UIFramework;

    using DevExpress.Xpf.Grid;

    public class QuamevikVariableUsageViewModel : DeviceDocumentPanelViewModel
    {
        private ProgrammingProjectFunction programmingFunction;
        private DataTable varUsageTable;
        private ObservableCollection<GridColumn> columns = new ObservableCollection<GridColumn>();
        private object selectedItem;
        /// <summary>
        /// Compiler held from construction and queried again on each parameterless Refresh.
        /// </summary>
        private CornerC cc;

        public QuamevikVariableUsageViewModel(
            ProgrammingProjectFunction programmingFunction, 
            CornerCompilationManager cornerCompilationManager, 
            bool IsAnyCompileFinish)
        {
            this.programmingFunction = programmingFunction;
            this.cc = cornerCompilationManager.CornerCompiler;

            this.varUsageTable = null;
            if (IsAnyCompileFinish)
            {
                this.varUsageTable = GetVariableUsageTable(this.cc);
            }
            
            // A null table here clears the columns, leaving an empty grid.
            this.Refresh(varUsageTable);

            // The handler updates existing column headers in place without rebuilding the columns.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        public DataTable VarUsageTable
        {
            get
            {
                return this.varUsageTable;
            }
            set
            {
                this.varUsageTable = value;
                this.RaisePropertyChanged("VarUsageTable");
            }
        }

        public ObservableCollection<GridColumn> Columns
        {
            get
            {
                return this.columns;
            }
            set
            {
                this.columns = value;
                this.RaisePropertyChanged("Columns");
            }
        }

        public object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                this.selectedItem = value;
            }
        }

        /// <summary>
        /// Requeries the compiler; a failed query yields null, which empties the grid.
        /// </summary>
        public void Refresh()
        {
            DataTable varUsageTable = this.GetVariableUsageTable(cc);

            this.SetUpItemsSource(varUsageTable);
            this.RaisePropertyChanged("VarUsageTable");
            this.SetUpColumnsSource(varUsageTable, this.columns);
            this.RaisePropertyChanged("Columns");
        }

        public void Refresh(DataTable dt)
        {
            this.SetUpItemsSource(dt);
            this.RaisePropertyChanged("VarUsageTable");
            this.SetUpColumnsSource(dt, this.columns);
            this.RaisePropertyChanged("Columns");
        }

        private void SetUpItemsSource(DataTable varUsageTable)
        {
            // Assigns the field directly, so no notification is raised here; the Refresh overloads
            // raise VarUsageTable afterwards.
            this.varUsageTable = varUsageTable;
        }

        private void SetUpColumnsSource(DataTable datatable, ObservableCollection<GridColumn> columns)
        {
            // The existing collection is cleared and refilled rather than replaced, so the Columns
            // instance never changes.
            columns.Clear();
            if (datatable != null)
            {
                DataColumnCollection table = datatable.Columns;
                for (int i = 0; i < table.Count; i++)
                {
                    // Binding by caption means the caption must equal the column name in the table
                    // for the cells to fill.
                    GridColumn gridColumn = new GridColumn
                    {
                        Header = this.GetHeader(table[i].Caption),
                        FieldName = table[i].Caption,
                    };

                    columns.Add(gridColumn);
                }
            }
        }

        private string GetHeader(string ori)
        {
            // An unrecognized caption is shown unchanged as its own header.
            string header = ori;
            string key = this.TryMatchHeader(ori);
            if (!string.IsNullOrEmpty(key))
            {
                header = UIFrameworkManager.LanguageManager.GetString(key);
            }

            return header;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            foreach (var column in this.Columns)
            {
                // FieldName keeps the original caption, so it can be matched again after each
                // language change; unknown columns keep their current header.
                string key = this.TryMatchHeader(column.FieldName);
                if (!string.IsNullOrEmpty(key))
                {
                    column.Header = UIFrameworkManager.LanguageManager.GetString(key);
                }
            }
        }

        private string TryMatchHeader(string str)
        {
            // Returns an empty string for any caption other than Variable, Type or Count, which
            // callers treat as no translation.
            string match = string.Empty;
            switch (str)
            {
                case "Variable":
                    match = "CMS_MonitorTable_Vaiable";
                    break;

                case "Type":
                    match = "PRG_BASICDESIGNER_VAR_TYPE";
                    break;

                case "Count":
                    match = "PRG_AddressCommentCount";
                    break;

                default:
                    break;
            }

            return match;
        }
        /// <summary>
        /// 获取所有变量数据
        /// </summary>
        private DataTable GetVariableUsageTable(CornerC cc)
        {
            // Any exception from the compiler or the filter is logged and turned into a null
            // table.
            try
            {
                // A DataView is used so the row filter can be applied and then copied out to a new
                // table.
                DataView dataView = new DataView(cc.GetVariableUsageTable());
                IEnumerable<string> programNameList =
                     from pou in programmingFunction.ProgrammingProject.PouManager.GetProgramPouList().ToList()
                     select (pou.Name ?? string.Empty).Replace("'", "''");
                // For programs named A and B this gives A','B, so the filter becomes Variable NOT
                // IN ('A','B').
                string whiteList = string.Join("','", programNameList);
                //filter out all program instance
                dataView.RowFilter = @"Variable NOT IN ('" + whiteList + @"')";
                // ToTable copies only the rows that pass the filter, so the grid's table holds
                // just the remaining variables.
                return dataView.ToTable();
            }
            catch (Exception ex)
            {
                LogService.Error(@"CornerC GetVariableUsageTable() Error.", ex);
                return null;
            }
        }
    }
}
