/*
 * Keeps the log tables and converts them to and from the project-file types. The constructor
 * creates tables numbered from 1. GetLatestProjectStructure copies each row into a
 * Project_LogRowData, turning register-type and data-type strings back into enums by description.
 * LoadProjectStructure does the reverse: it creates any table whose ID is missing and rebuilds
 * rows through LogRowData's setters, whose side effects fix the order in which values are
 * assigned.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    public class LogSettingInformation
    {
        public List<LogTable> LogTableList { get; private set; }

        public LogSettingInformation(int logTableCount)
        {
            LogTableList = new List<LogTable>();

            // Table IDs run from 1 to logTableCount; zero or a negative count leaves the list
            // empty.
            for (byte i = 1; i <= logTableCount; i++)
            {
                LogTable item = new LogTable(i);
                LogTableList.Add(item);
            }
        }

        public LogTable GetLogTable(int logId)
        {
            // Returns null when no table has that ID.
            return LogTableList.FirstOrDefault(x => x.ID == logId);
        }

        public Project_LogInformation GetLatestProjectStructure()
        {
            // 創建 Project_LogInformation 對象
            Project_LogInformation projectLogInfo = new Project_LogInformation();

            // 遍歷 LogTableList
            foreach (var logTable in LogTableList)
            {
                // 創建 Project_LogTable 對象
                Project_LogTable projectLogTable = new Project_LogTable();
                projectLogTable.ID = logTable.ID;

                // 遍歷 LogTable 的 LogRowDataList
                foreach (var logRowData in logTable.LogRowDataList)
                {
                    // 創建 Project_LogRowData 對象並映射屬性
                    var projectLogRowData = new Project_LogRowData
                    {
                        ID = logRowData.ID,
                        Name = logRowData.Name,
                    };

                    // Date and Time rows read their address and decimal places as null, so those
                    // fields keep the Project_LogRowData defaults.
                    if (logRowData.RegisterAddress != null)
                    {
                        projectLogRowData.RegisterAddress = logRowData.RegisterAddress.Value;
                    }

                    projectLogRowData.RegisterType = EnumHelper.GetEnumFromDescription<RegisterType>(logRowData.RegisterType);
                    projectLogRowData.DataType = EnumHelper.GetEnumFromDescription<Format>(logRowData.DataType);
                    if (logRowData.DecimalPlaces != null)
                    {
                        projectLogRowData.DecimalPlaces = logRowData.DecimalPlaces.Value;
                    }

                    projectLogTable.ProjectLogRowDataList.Add(projectLogRowData);
                }

                // 添加到 ProjectLogTables
                projectLogInfo.ProjectLogTables.Add(projectLogTable);
            }

            return projectLogInfo;
        }

        public void LoadProjectStructure(Project_LogInformation projectLog)
        {
            // A null project leaves the tables unchanged.
            if (projectLog == null)
            {
                return;
            }

            foreach (var projectTable in projectLog.ProjectLogTables)
            {
                LogTable tableItem = LogTableList.FirstOrDefault(x => x.ID == projectTable.ID);
                if (tableItem == null)
                {
                    // AddLogTable returns null only for an existing ID, which was just ruled out.
                    tableItem = AddLogTable(projectTable.ID);
                }

                foreach (var projectRowData in projectTable.ProjectLogRowDataList)
                {
                    LogRowData logRowData = new LogRowData(projectRowData.ID, tableItem.IsLogRowNameDuplicate);
                    // If the setter rejects the name (blank, duplicate, or only U+4E00–U+9FA5
                    // characters), the row keeps its initial name and is still added.
                    logRowData.Name = projectRowData.Name;
                    // Date and Time rows are not added here.
                    if (logRowData.Name == "Date")
                    {
                        continue;
                    }

                    if (logRowData.Name == "Time")
                    {
                        continue;
                    }

                    // Type is set first because changing the register type resets the data type
                    // and address and sets the address range.
                    logRowData.RegisterType = projectRowData.RegisterType.ToString();
                    if (logRowData.RegisterAddress != null)
                    {
                        logRowData.RegisterAddress.Value = projectRowData.RegisterAddress;
                    }

                    // Set after the register type, which overwrites DataType, and before the
                    // decimal places, because DataTypeChanging can reset their rule and value.
                    logRowData.DataType = projectRowData.DataType.ToString();
                    if (logRowData.DecimalPlaces != null)
                    {
                        logRowData.DecimalPlaces.Value = projectRowData.DecimalPlaces;
                    }

                    tableItem.AddLogRowData(logRowData);
                }
            }
        }

        public LogTable AddLogTable(int index)
        {
            // Returns null for an ID that already exists; new tables are appended, so the list
            // keeps insertion order rather than ID order.
            if (LogTableList.Any(x => x.ID == index))
            {
                return null;
            }

            LogTable newTable = new LogTable(index);
            LogTableList.Add(newTable);
            return newTable;
        }
    }
}
