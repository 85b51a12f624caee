using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    /// <summary>
    /// The project's global variable tables. Names of tables and of the variables in them are
    /// compared without regard to case; a change in any table is passed on as ProjectModified.
    /// </summary>
    public class GlobalVarManager : IDisposable
    {
        private ObservableCollection<GlobalVarWorkSheet> globalVarWorkSheetList = new ObservableCollection<GlobalVarWorkSheet>();

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public GlobalVarManager()
        {
            globalVarWorkSheetList.CollectionChanged += GlobalVarWorkSheetListCollectionChanged;
        }

        public ObservableCollection<GlobalVarWorkSheet> GlobalVarWorkSheetList
        {
            get { return globalVarWorkSheetList; }
        }

        public void AddVarWorkSheet(GlobalVarWorkSheet varWorkSheet)
        {
            varWorkSheet.CheckNameDuplicated = CheckNameDuplicated;
            globalVarWorkSheetList.Add(varWorkSheet);
        }

        /// <summary>
        /// Adds the table of a system type (hardware, EtherCAT, ...) unless one of that type is
        /// there already.
        /// </summary>
        public void InitialGlobalVariableWorkSheet(string name, GlobalVarSheetType type)
        {
            if (globalVarWorkSheetList.Any(s => s.Type == type))
            {
                return;
            }

            GlobalVarWorkSheet varWorkSheet;
            switch (type)
            {
                case GlobalVarSheetType.Default: varWorkSheet = new DefaultGlobalVarWorkSheet(); break;
                case GlobalVarSheetType.EipProduced:
                    varWorkSheet = new EipGlobalVarWorkSheet() { EipModel = EipModel.Produced }; break;
                case GlobalVarSheetType.EipConsumed:
                    varWorkSheet = new EipGlobalVarWorkSheet() { EipModel = EipModel.Consumed }; break;
                case GlobalVarSheetType.CanOpen: varWorkSheet = new CanOpenGlobalVarWorkSheet(); break;
                case GlobalVarSheetType.HwConfig: varWorkSheet = new HwConfigGlobalVarWorkSheet(); break;
                case GlobalVarSheetType.EtherCAT: varWorkSheet = new EtherCATGlobalVarWorkSheet(); break;
                case GlobalVarSheetType.Ecam: varWorkSheet = new EcamGlobalVarWorksheet(); break;
                case GlobalVarSheetType.C: varWorkSheet = new CGlobalVarWorkSheet(); break;
                case GlobalVarSheetType.Opcua: varWorkSheet = new OpcuaGlobalVarWorkSheet(); break;
                default: varWorkSheet = new GlobalVarWorkSheet(); break;
            }
            varWorkSheet.Name = name;
            AddVarWorkSheet(varWorkSheet);
        }

        public bool IsVarWorkSheetExist(string name)
        {
            return globalVarWorkSheetList.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when a table of a system type (neither a user's Global nor Default table) has the name.
        /// </summary>
        public bool IsSysVarWorkSheetExist(string name)
        {
            return globalVarWorkSheetList.Any(s => s.Type != GlobalVarSheetType.Global && s.Type != GlobalVarSheetType.Default
                                                   && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The project's default global variable table (of type Default).
        /// </summary>
        public bool TryGetDefaultGlobalWorkSheet(out GlobalVarWorkSheet varWorkSheet)
        {
            varWorkSheet = globalVarWorkSheetList.FirstOrDefault(s => s.Type == GlobalVarSheetType.Default);
            return varWorkSheet != null;
        }

        /// <summary>
        /// True when the project has a default global variable table and it has the name.
        /// </summary>
        public bool IsDefGlobalWorkSheetAndExist(string name)
        {
            return TryGetDefaultGlobalWorkSheet(out GlobalVarWorkSheet varWorkSheet)
                   && string.Equals(varWorkSheet.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The first global variable table of the given type (for example the EtherCAT table).
        /// </summary>
        public bool TryGetFirstVarWorkSheetByType(GlobalVarSheetType type, out GlobalVarWorkSheet varWorkSheet)
        {
            varWorkSheet = globalVarWorkSheetList.FirstOrDefault(s => s.Type == type);
            return varWorkSheet != null;
        }

        public bool TryGetVarWorkSheetByName(string name, out GlobalVarWorkSheet varWorkSheet)
        {
            varWorkSheet = globalVarWorkSheetList.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            return varWorkSheet != null;
        }

        public bool TryGetVariableByName(string name, out Variable variable)
        {
            foreach (GlobalVarWorkSheet varWorkSheet in globalVarWorkSheetList)
            {
                if (varWorkSheet.TryGetVariableByName(name, out variable))
                {
                    return true;
                }
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// True when a variable of that name stands in any global table.
        /// </summary>
        public bool CheckNameDuplicated(string name)
        {
            return TryGetVariableByName(name, out _);
        }

        /// <summary>
        /// True when no global table holds a variable of that name (used by 084's EIP tag check).
        /// </summary>
        public bool CheckTagNameIsAvailable(string name)
        {
            return !CheckNameDuplicated(name);
        }

        /// <summary>
        /// True when a variable of any global table is placed at that address (used by 084).
        /// </summary>
        public bool CheckIsAddressUsedByAnyWorksheet(string address)
        {
            return !string.IsNullOrEmpty(address) && globalVarWorkSheetList.Any(sheet =>
                sheet.VariableWorkSheet.Any(v => string.Equals(v.Address, address, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The name itself when it is free, else the name with the first free number appended
        /// (name_1, name_2, ...).
        /// </summary>
        public string GetVaildGlobalVarNameWithoutDuplicate(string name)
        {
            string validName = name;
            for (int i = 1; CheckNameDuplicated(validName); i++)
            {
                validName = name + "_" + i;
            }
            return validName;
        }

        public void AppendCompileXml(XElement source)
        {
            foreach (GlobalVarWorkSheet varWorkSheet in globalVarWorkSheetList)
            {
                varWorkSheet.AppendCompileXml(source);
            }
        }

        public void AppendXml(XElement source)
        {
            foreach (GlobalVarWorkSheet varWorkSheet in globalVarWorkSheetList)
            {
                varWorkSheet.AppendXml(source);
            }
        }

        public void Dispose()
        {
            globalVarWorkSheetList.CollectionChanged -= GlobalVarWorkSheetListCollectionChanged;
            foreach (GlobalVarWorkSheet varWorkSheet in globalVarWorkSheetList)
            {
                varWorkSheet.ProjectModified -= VarWorkSheetProjectModified;
            }
            ProjectModified = null;
        }

        private void GlobalVarWorkSheetListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (GlobalVarWorkSheet varWorkSheet in e.OldItems)
                {
                    varWorkSheet.ProjectModified -= VarWorkSheetProjectModified;
                }
            }
            if (e.NewItems != null)
            {
                foreach (GlobalVarWorkSheet varWorkSheet in e.NewItems)
                {
                    varWorkSheet.ProjectModified += VarWorkSheetProjectModified;
                }
            }
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }

        private void VarWorkSheetProjectModified(object sender, ProjectModifiedEventArgs e)
        {
            ProjectModified?.Invoke(sender, e);
        }
    }
}
