using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Monitor.UndoRedo;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Monitor.Model
{
    /// <summary>
    /// One row of a monitor table: a variable or a device address, the value read from the controller,
    /// the value to set, and how the value is shown. Members of a structure or an array are child rows.
    /// A display-format or type-string change made by the user (IsExcuteRedoUndo set before it) is
    /// recorded as an undoable action of the table.
    /// </summary>
    public class MonitorItem : NotifyPropertyChanged, IDisposable
    {
        private readonly UndoableActionManager undoableActionManager;
        private string name = string.Empty;
        private string source = string.Empty;
        private string address = string.Empty;
        private string value = string.Empty;
        private string setValue = string.Empty;
        private string comment = string.Empty;
        private string imagePath;
        private string sizeUnit = string.Empty;
        private string enumTypeString;
        private BaseType dataType;
        private object dataTypeString = string.Empty;
        private int dateTypeIndex;
        private DisplayFormat displayFormat;
        private DisplayBit displayBit;
        private int displayFormatIndex;
        private object displayFormatObject;
        private bool isLock;
        private bool? isCheck = false;
        private bool isEditing;

        public MonitorItem(ProgrammingProject programmingProject, UndoableActionManager undoableActionManager)
        {
            ProgrammingProject = programmingProject;
            this.undoableActionManager = undoableActionManager;
        }

        public ProgrammingProject ProgrammingProject { get; }

        /// <summary>The table that holds the row.</summary>
        public MonitorTable MonitorTable { get; set; }

        public Guid GlobalId { get; set; }

        public string Name { get => name; set => Set(ref name, value); }

        /// <summary>The worksheet (POU or global table) that declares the variable; empty for an address.</summary>
        public string Source { get => source; set => Set(ref source, value); }

        public string Address { get => address; set => Set(ref address, value); }

        /// <summary>The value last read from the controller, as shown.</summary>
        public string Value { get => value; set => Set(ref this.value, value); }

        /// <summary>The value that a download writes to the controller.</summary>
        public string SetValue { get => setValue; set => Set(ref setValue, value); }

        public string Comment { get => comment; set => Set(ref comment, value); }

        /// <summary>The lock (forced) or unlock image of the row.</summary>
        public string ImagePath { get => imagePath; set => Set(ref imagePath, value); }

        /// <summary>The size unit of the address (X, W, D, ...), which picks the display-format lists.</summary>
        public string SizeUnit { get => sizeUnit; set => Set(ref sizeUnit, value); }

        /// <summary>The set value of an enumeration row, as the name of its enumerator.</summary>
        public string EnumTypeString { get => enumTypeString; set => Set(ref enumTypeString, value); }

        public BaseType DataType
        {
            get => dataType;
            set
            {
                if (Set(ref dataType, value))
                {
                    RaisePropertyChanged(nameof(DisplayFormatList));
                    RaisePropertyChanged(nameof(IsEnumType));
                }
            }
        }

        /// <summary>The type shown for an address row (the type it is read as).</summary>
        public object DataTypeString
        {
            get => dataTypeString;
            set
            {
                if (IsExcuteRedoUndo && undoableActionManager != null && !Equals(value, dataTypeString))
                {
                    // The action sets the value (and clears the flag) as it runs.
                    undoableActionManager.RecordAction(new SetDataTypeStringUndoableAction(this, value));
                    return;
                }

                Set(ref dataTypeString, value);
            }
        }

        public int DateTypeIndex { get => dateTypeIndex; set => Set(ref dateTypeIndex, value); }

        public DisplayFormat DisplayFormat { get => displayFormat; set => Set(ref displayFormat, value); }

        public DisplayBit DisplayBit { get => displayBit; set => Set(ref displayBit, value); }

        /// <summary>The index of the display format in DisplayFormatList; a user change is recorded for undo.</summary>
        public int DisplayFormatIndex
        {
            get => displayFormatIndex;
            set
            {
                if (IsExcuteRedoUndo && undoableActionManager != null && value != displayFormatIndex)
                {
                    IsExcuteRedoUndo = false;
                    // The action sets the index as it runs; undo puts the old one back.
                    undoableActionManager.RecordAction(new SetDisplayFormatUndoableAction(this, value));
                    return;
                }

                if (Set(ref displayFormatIndex, value))
                {
                    var list = DisplayFormatList;
                    if (value >= 0 && value < list.Count)
                    {
                        DisplayFormat = list[value].Value;
                    }
                }
            }
        }

        public object DisplayFormatObject { get => displayFormatObject; set => Set(ref displayFormatObject, value); }

        /// <summary>The display formats that the row's type can be shown in, each under its name.</summary>
        public ObservableCollection<KeyValuePair<string, DisplayFormat>> DisplayFormatList
        {
            get
            {
                DisplayFormat[] formats;
                switch (TypeName)
                {
                    case "BOOL":
                        formats = new[] { DisplayFormat.Decimal };
                        break;
                    case "REAL":
                    case "LREAL":
                        formats = new[] { DisplayFormat.GeneralFloating, DisplayFormat.ScientificFloating };
                        break;
                    case "STRING":
                        formats = new[] { DisplayFormat.ASCII };
                        break;
                    default:
                        formats = new[] { DisplayFormat.Decimal, DisplayFormat.UnsignDecimal, DisplayFormat.Binary, DisplayFormat.Hexadecimal, DisplayFormat.ASCII };
                        break;
                }

                return new ObservableCollection<KeyValuePair<string, DisplayFormat>>(formats.Select(x => new KeyValuePair<string, DisplayFormat>(x.ToString(), x)));
            }
        }

        public bool IsLock { get => isLock; set => Set(ref isLock, value); }

        public bool? IsCheck { get => isCheck; set => Set(ref isCheck, value); }

        public bool IsReadOnly { get; set; }

        /// <summary>True for the row of a structure or array variable whose members are the child rows.</summary>
        public bool IsDutParent { get; set; }

        /// <summary>True for a member row of a structure or array.</summary>
        public bool HasParentNode { get; set; }

        /// <summary>True while the set value cell is being edited.</summary>
        public bool IsEditing { get => isEditing; set => Set(ref isEditing, value); }

        /// <summary>False while the text typed into the set value cell is refused.</summary>
        public bool IsInputTextValid { get; set; } = true;

        /// <summary>Set before a user edit of the display format or type string, which is then recorded for undo;
        /// undo and redo clear it before they set the value back.</summary>
        public bool IsExcuteRedoUndo { get; set; }

        /// <summary>A variable row has a name; a device-address row has none.</summary>
        public bool IsVariable => !string.IsNullOrEmpty(Name);

        public bool IsEnumType => DataType is EnumType;

        public ObservableCollection<MonitorItem> ChildTable { get; } = new ObservableCollection<MonitorItem>();

        /// <summary>The type the value is read as: the variable's type, else the type string, else the address size.</summary>
        private string TypeName
        {
            get
            {
                string typeName = DataType?.ToString() ?? DataTypeString?.ToString();
                if (!string.IsNullOrEmpty(typeName))
                {
                    return typeName.ToUpperInvariant();
                }

                switch (SizeUnit)
                {
                    case "X": return "BOOL";
                    case "B": return "BYTE";
                    case "W": return "WORD";
                    case "D": return "DWORD";
                    case "L": return "LWORD";
                    default: return string.Empty;
                }
            }
        }

        public int GetDisplayFormatIndex(DisplayFormat format)
        {
            int index = DisplayFormatList.ToList().FindIndex(x => x.Value == format);
            return index < 0 ? 0 : index;
        }

        /// <summary>Sets the value to write; clearing it also ends a refused edit.</summary>
        public void SettingValue(string newValue, bool isClear)
        {
            SetValue = newValue;
            if (isClear)
            {
                IsInputTextValid = true;
            }
        }

        /// <summary>
        /// Whether the text can be written to the row's type: TRUE/FALSE/1/0 for a bit, an integer in the
        /// type's range (IEC 2#, 8# and 16# prefixes taken), a real with at most floatCount decimals.
        /// </summary>
        public bool IsValidInputText(string text, int floatCount, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            string typeName = TypeName;
            switch (typeName)
            {
                case "BOOL":
                    if (!new[] { "TRUE", "FALSE", "1", "0" }.Contains(text.Trim().ToUpperInvariant()))
                    {
                        errorMessage = "BOOL";
                    }
                    break;
                case "REAL":
                case "LREAL":
                    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double real)
                        || (typeName == "REAL" && Math.Abs(real) > float.MaxValue))
                    {
                        errorMessage = typeName;
                    }
                    else if (DisplayFormat != DisplayFormat.ScientificFloating && text.Contains('.') && text.Split('.')[1].Length > floatCount)
                    {
                        errorMessage = typeName;
                    }
                    break;
                case "STRING":
                case "":
                    break;
                default:
                    if (TryGetRange(typeName, out decimal min, out decimal max)
                        && (!TryParseInteger(text, out decimal number) || number < min || number > max))
                    {
                        errorMessage = typeName;
                    }
                    break;
            }

            return errorMessage.Length == 0;
        }

        private static bool TryParseInteger(string text, out decimal number)
        {
            number = 0;
            text = text.Trim().Replace("_", string.Empty);
            int sharp = text.IndexOf('#');
            if (sharp < 0)
            {
                return decimal.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            }

            if (!int.TryParse(text.Substring(0, sharp), out int radix) || (radix != 2 && radix != 8 && radix != 16))
            {
                return false;
            }

            try
            {
                number = Convert.ToUInt64(text.Substring(sharp + 1), radix);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool TryGetRange(string typeName, out decimal min, out decimal max)
        {
            switch (typeName)
            {
                case "SINT": min = sbyte.MinValue; max = sbyte.MaxValue; return true;
                case "INT": min = short.MinValue; max = short.MaxValue; return true;
                case "DINT": min = int.MinValue; max = int.MaxValue; return true;
                case "LINT": min = long.MinValue; max = long.MaxValue; return true;
                case "USINT": case "BYTE": min = 0; max = byte.MaxValue; return true;
                case "UINT": case "WORD": min = short.MinValue; max = ushort.MaxValue; return true;
                case "UDINT": case "DWORD": min = int.MinValue; max = uint.MaxValue; return true;
                case "ULINT": case "LWORD": min = long.MinValue; max = ulong.MaxValue; return true;
                default: min = 0; max = 0; return false;
            }
        }

        /// <summary>Adds the row (and its member rows) to the table's element.</summary>
        public void AppendXml(XElement source)
        {
            var element = new XElement(nameof(MonitorItem),
                new XAttribute(nameof(GlobalId), GlobalId),
                new XAttribute(nameof(Name), Name ?? string.Empty),
                new XAttribute(nameof(Source), Source ?? string.Empty),
                new XAttribute(nameof(Address), Address ?? string.Empty),
                new XAttribute(nameof(DataType), DataType?.ToString() ?? string.Empty),
                new XAttribute(nameof(DataTypeString), DataTypeString?.ToString() ?? string.Empty),
                new XAttribute(nameof(SetValue), SetValue ?? string.Empty),
                new XAttribute(nameof(Comment), Comment ?? string.Empty),
                new XAttribute(nameof(SizeUnit), SizeUnit ?? string.Empty),
                new XAttribute(nameof(DisplayFormat), DisplayFormat),
                new XAttribute(nameof(DisplayBit), DisplayBit),
                new XAttribute(nameof(IsReadOnly), IsReadOnly),
                new XAttribute(nameof(IsDutParent), IsDutParent));
            foreach (var child in ChildTable)
            {
                child.AppendXml(element);
            }

            source.Add(element);
        }

        /// <summary>Reads a row written by AppendXml; a missing or unreadable attribute keeps the current value.</summary>
        public void ParseXml(XElement element)
        {
            string Read(string attribute, string current) => element.Attribute(attribute)?.Value ?? current;

            if (Guid.TryParse(Read(nameof(GlobalId), null), out Guid globalId))
            {
                GlobalId = globalId;
            }

            Name = Read(nameof(Name), Name);
            Source = Read(nameof(Source), Source);
            Address = Read(nameof(Address), Address);
            DataTypeString = Read(nameof(DataTypeString), DataTypeString?.ToString());
            SetValue = Read(nameof(SetValue), SetValue);
            Comment = Read(nameof(Comment), Comment);
            SizeUnit = Read(nameof(SizeUnit), SizeUnit);
            string typeName = Read(nameof(DataType), string.Empty);
            if (typeName.Length > 0 && ProgrammingProject?.ProgrammingFactory?.VarTypeParser != null
                && ProgrammingProject.ProgrammingFactory.VarTypeParser.TryGetVariableTableType(typeName, out BaseType type))
            {
                DataType = type;
            }

            if (Enum.TryParse(Read(nameof(DisplayFormat), null), out DisplayFormat format))
            {
                DisplayFormat = format;
            }

            if (Enum.TryParse(Read(nameof(DisplayBit), null), out DisplayBit bit))
            {
                DisplayBit = bit;
            }

            if (bool.TryParse(Read(nameof(IsReadOnly), null), out bool readOnly))
            {
                IsReadOnly = readOnly;
            }

            if (bool.TryParse(Read(nameof(IsDutParent), null), out bool dutParent))
            {
                IsDutParent = dutParent;
            }

            displayFormatIndex = GetDisplayFormatIndex(DisplayFormat);
            ChildTable.Clear();
            foreach (var childElement in element.Elements(nameof(MonitorItem)))
            {
                var child = new MonitorItem(ProgrammingProject, undoableActionManager) { HasParentNode = true, MonitorTable = MonitorTable };
                child.ParseXml(childElement);
                ChildTable.Add(child);
            }
        }

        public void Dispose()
        {
            foreach (var child in ChildTable)
            {
                child.Dispose();
            }

            ChildTable.Clear();
            DetachPropertyChanged();
        }
    }
}
