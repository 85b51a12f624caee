using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Latest = PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// The I/O mapping table of one hardware module: one row (RegisterDataInfo) per input and
    /// output item of the module's description (InDescr/OutDescr, each with its Length), laid on
    /// the module's input and output register ranges. X/Y rows count bits (16 to a word), other
    /// registers count words. Each row may bind a global variable of the controller; the
    /// bindings are saved with the module (Event_SaveIOMappingTableToXml) as RegisterUnit
    /// elements (Address, VarSheet, Variable, Comment) and read back from them.
    /// </summary>
    public class IOMappingTableModel : ViewModelBase, IDisposable
    {
        public const int BitsOfWord = 16;
        private const string Node_Name_RegisterUnit = "RegisterUnit";

        private readonly IPlcResource plcResource;
        private readonly HWModuleManager hwModuleManager;
        private bool isHWOnline;

        public IOMappingTableModel(IPlcResource plcResource, IControllerModuleBase module, HWModuleManager hwModuleManager)
        {
            this.plcResource = plcResource;
            this.hwModuleManager = hwModuleManager;
            Module = module;
            Module.Event_SaveIOMappingTableToXml += SaveIOMappingTableToXml;
            Module.Event_SaveIOMappingTableLatestSaveStructure += GetLatestSaveStructure;
            SetModuleRegisterDetail();
            if (Module.IOMappingXmlInfo != null)
                LoadRegisterUnits(Module.IOMappingXmlInfo.Descendants(Node_Name_RegisterUnit));
        }

        public IControllerModuleBase Module { get; }

        public GlobalVarManager GlobalVariableManager => plcResource.GlobalVariableManager;

        public AddressManager AddressManager => plcResource.AddressManager;

        public ObservableCollection<RegisterDataInfo> RegisterDataInfoList { get; } = new ObservableCollection<RegisterDataInfo>();

        /// <summary>Every row and sub-row of the table.</summary>
        public IEnumerable<RegisterDataInfo> AllRegisters => RegisterDataInfoList.SelectMany(Flatten);

        public bool IsHWOnline
        {
            get => isHWOnline;
            set => Set(ref isHWOnline, value, nameof(IsHWOnline));
        }

        private static IEnumerable<RegisterDataInfo> Flatten(RegisterDataInfo row)
        {
            yield return row;
            foreach (var sub in row.SubRegisterDataInfoList ?? Enumerable.Empty<RegisterDataInfo>())
                foreach (var item in Flatten(sub))
                    yield return item;
        }

        /// <summary>
        /// Rebuilds the rows from the module's description and register ranges; the bindings of
        /// rows whose address is kept are carried over.
        /// </summary>
        public void SetModuleRegisterDetail()
        {
            var kept = AllRegisters.Where(r => r.Variable != null || r.GlobalVarWorkSheet != null)
                .Select(r => new { r.AllocatedAddress, r.GlobalVarWorkSheet, r.Variable }).ToList();
            foreach (var row in RegisterDataInfoList)
                row.Dispose();
            RegisterDataInfoList.Clear();

            XElement descr = Module.GeneralRegisterDataXml;
            AddRows(descr?.Element("InDescr"), Module.RegInputType, Module.RegInputAddressStart, Module.RegInputAddressLength, true);
            AddRows(descr?.Element("OutDescr"), Module.RegOutputType, Module.RegOutputAddressStart, Module.RegOutputAddressLength, false);

            foreach (var old in kept)
            {
                var row = AllRegisters.FirstOrDefault(r => r.AllocatedAddress == old.AllocatedAddress);
                if (row == null)
                    continue;
                row.GlobalVarWorkSheet = old.GlobalVarWorkSheet;
                row.Variable = old.Variable;
            }
            SetRegisterItemsAvailability();
        }

        /// <summary>
        /// One row per description item, each taking Length bits (X/Y) or words from the range
        /// start; without items, one row per word of the range.
        /// </summary>
        private void AddRows(XElement items, RegisterType type, int start, int length, bool isInput)
        {
            if (type == RegisterType.Unknown || length <= 0)
                return;
            bool isBit = type == RegisterType.X || type == RegisterType.Y;
            var entries = items?.Elements().Select(e => new
            {
                Name = (string)e.Attribute("Name") ?? e.Value,
                Length = int.TryParse((string)e.Attribute("Length"), out int n) && n > 0 ? n : 1
            }).ToList();
            if (entries == null || entries.Count == 0)
                entries = Enumerable.Range(0, length).Select(i => new { Name = type.ToString() + (start + i), Length = isBit ? BitsOfWord : 1 }).ToList();

            int offset = 0;
            foreach (var entry in entries)
            {
                var row = new RegisterDataInfo(GlobalVariableManager, AddressManager, type, BitsOfWord) { IsInput = isInput, Description = entry.Name };
                if (isBit)
                {
                    row.WordAddressNumber = start + offset / BitsOfWord;
                    row.BitAddressNumber = offset % BitsOfWord;
                    row.WordBeginAddress = row.WordAddressNumber;
                    row.BitBeginAddress = row.BitAddressNumber;
                    row.AllocatedAddress = type.ToString() + row.WordAddressNumber + "." + row.BitAddressNumber;
                    row.Length = entry.Length;
                    row.Type = entry.Length == 1 ? "BOOL" : "ARRAY[0.." + (entry.Length - 1) + "] OF BOOL";
                }
                else
                {
                    row.WordAddressNumber = start + offset;
                    row.WordBeginAddress = row.WordAddressNumber;
                    row.AllocatedAddress = type.ToString() + row.WordAddressNumber;
                    row.Length = entry.Length;
                    row.Type = entry.Length >= 2 ? "DWORD" : "WORD";
                    if (entry.Length >= 2)
                    {
                        row.SubRegisterDataInfoList = new ObservableCollection<RegisterDataInfo>(Enumerable.Range(0, entry.Length).Select(i =>
                        {
                            var sub = new RegisterDataInfo(GlobalVariableManager, AddressManager, type, BitsOfWord) { IsInput = isInput, ParentRegister = row, Description = entry.Name + "[" + i + "]" };
                            sub.WordAddressNumber = row.WordAddressNumber + i;
                            sub.WordBeginAddress = sub.WordAddressNumber;
                            sub.AllocatedAddress = type.ToString() + sub.WordAddressNumber;
                            sub.Length = 1;
                            sub.Type = "WORD";
                            return sub;
                        }));
                    }
                }
                RegisterDataInfoList.Add(row);
                offset += entry.Length;
            }
        }

        /// <summary>Rows whose address lies beyond the module's ranges are disabled.</summary>
        public void SetRegisterItemsAvailability()
        {
            foreach (var row in RegisterDataInfoList)
            {
                int start = row.IsInput ? Module.RegInputAddressStart : Module.RegOutputAddressStart;
                int length = row.IsInput ? Module.RegInputAddressLength : Module.RegOutputAddressLength;
                row.SetSelfAndChildrenItemEnable(row.WordAddressNumber >= start && row.WordAddressNumber < start + length);
            }
        }

        /// <summary>
        /// Takes the bindings saved in the device file: the sheet of each element with a sheet,
        /// then its variable, then the comments (of the variable bound at that address).
        /// </summary>
        public void TransferDeviceXmlToIOMappingTableInfo(IEnumerable<XElement> withSheet, IEnumerable<XElement> withVariable, IEnumerable<XElement> withComment)
        {
            foreach (var el in withSheet)
            {
                var row = FindRow((string)el.Attribute("Address"));
                if (row != null)
                    row.GlobalVarWorkSheet = row.GlobalVarWorkSheetList.FirstOrDefault(s => s.Name == (string)el.Attribute("VarSheet"));
            }
            foreach (var el in withVariable)
            {
                var row = FindRow((string)el.Attribute("Address"));
                if (row?.GlobalVarWorkSheet != null && row.GlobalVarWorkSheet.TryGetVariableByName((string)el.Attribute("Variable"), out var variable))
                    row.Variable = variable;
            }
            foreach (var el in withComment)
            {
                var row = FindRow((string)el.Attribute("Address"));
                if (row?.Variable != null)
                    row.Variable.Comment = (string)el.Attribute("Comment");
            }
        }

        /// <summary>Takes the bindings the module saved (its RegisterUnit elements).</summary>
        public void InterpretXmlToIOMappingTableInfo(XElement ioMappingXml)
        {
            LoadRegisterUnits(ioMappingXml.Descendants(Node_Name_RegisterUnit));
        }

        /// <summary>Takes the bindings of the project structure, sub-units included.</summary>
        public void InterpretXmlToIOMappingTableInfo(Latest.Project_IOMappingTable table)
        {
            IEnumerable<Latest.Project_RegisterUnit> Units(Latest.Project_RegisterUnit unit) =>
                new[] { unit }.Concat(unit.SubRegisterUnitList.SelectMany(Units));
            LoadRegisterUnits(table.RegisterUnitList.SelectMany(Units).Select(u => new XElement(Node_Name_RegisterUnit,
                new XAttribute("Address", u.Address ?? string.Empty), new XAttribute("VarSheet", u.VarSheet ?? string.Empty),
                new XAttribute("Variable", u.Variable ?? string.Empty), new XAttribute("Comment", u.Comment ?? string.Empty))));
        }

        private void LoadRegisterUnits(IEnumerable<XElement> units)
        {
            var list = units.ToList();
            TransferDeviceXmlToIOMappingTableInfo(
                list.Where(e => !string.IsNullOrEmpty((string)e.Attribute("VarSheet"))),
                list.Where(e => !string.IsNullOrEmpty((string)e.Attribute("Variable"))),
                list.Where(e => !string.IsNullOrEmpty((string)e.Attribute("Comment"))));
        }

        /// <summary>
        /// Binds each row again to the variable of its sheet with the same name (after the
        /// variable tables were reloaded); a variable that is gone leaves the row unbound.
        /// </summary>
        public void RestoreRegisterVariable()
        {
            foreach (var row in AllRegisters.Where(r => r.GlobalVarWorkSheet != null).ToList())
            {
                string name = row.Variable?.Name;
                string sheetName = row.GlobalVarWorkSheet.Name;
                var sheet = row.GlobalVarWorkSheetList.FirstOrDefault(s => s.Name == sheetName);
                row.GlobalVarWorkSheet = sheet;
                row.Variable = sheet != null && name != null && sheet.TryGetVariableByName(name, out var variable) ? variable : null;
            }
        }

        public RegisterDataInfo FindRow(string address)
        {
            return string.IsNullOrEmpty(address) ? null : AllRegisters.FirstOrDefault(r => r.AllocatedAddress == address);
        }

        private XElement SaveIOMappingTableToXml(IControllerModuleBase module)
        {
            var root = new XElement("IOMappingTable");
            foreach (var row in AllRegisters.Where(r => r.GlobalVarWorkSheet != null))
            {
                root.Add(new XElement(Node_Name_RegisterUnit,
                    new XAttribute("Address", row.AllocatedAddress ?? string.Empty),
                    new XAttribute("VarSheet", row.GlobalVarWorkSheet.Name ?? string.Empty),
                    new XAttribute("Variable", row.Variable?.Name ?? string.Empty),
                    new XAttribute("Comment", row.Variable?.Comment ?? string.Empty)));
            }
            return root;
        }

        private Latest.Project_IOMappingTable GetLatestSaveStructure()
        {
            var table = new Latest.Project_IOMappingTable();
            foreach (var row in RegisterDataInfoList)
                table.RegisterUnitList.Add(ToUnit(row));
            return table;
        }

        private static Latest.Project_RegisterUnit ToUnit(RegisterDataInfo row)
        {
            var unit = new Latest.Project_RegisterUnit
            {
                Address = row.AllocatedAddress,
                VarSheet = row.GlobalVarWorkSheet?.Name,
                Variable = row.Variable?.Name,
                Comment = row.Variable?.Comment
            };
            foreach (var sub in row.SubRegisterDataInfoList ?? Enumerable.Empty<RegisterDataInfo>())
                unit.SubRegisterUnitList.Add(ToUnit(sub));
            return unit;
        }

        public void Dispose()
        {
            Module.Event_SaveIOMappingTableToXml -= SaveIOMappingTableToXml;
            Module.Event_SaveIOMappingTableLatestSaveStructure -= GetLatestSaveStructure;
            foreach (var row in RegisterDataInfoList)
                row.Dispose();
            RegisterDataInfoList.Clear();
        }
    }
}
