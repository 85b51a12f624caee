/*
 * Wraps a Variable with the extra state that an oscilloscope channel or tracer entry keeps:
 * whether it is selected, which worksheet kind it came from, its dotted source path, and a size
 * unit with four sub-type choices. Each notifying property goes through GetProperty/SetProperty
 * and raises a change only when the value differs. Changing SizeUnit on a Global item recomputes
 * DataType from the unit and the current sub-types, so every loader sets the sub-types first and
 * SizeUnit last. The item is saved in two ways: as XML attributes next to the base Variable XML,
 * and as fields on Project_Channel or Project_TracerData objects.
 */
using System;
using System.Xml.Linq;

using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class VariableItem : Variable
    {
        #region Properties

        public bool IsSelected
        {
            get => GetProperty(() => IsSelected);
            set
            {
                // The equality check stops SetProperty from raising a change notification when the
                // same value is assigned again. The other notifying properties in this class
                // follow the same pattern.
                if (IsSelected != value)
                {
                    SetProperty(() => IsSelected, value);
                }
            }
        }

        public MainWorkSheetType MainWorkSheetType
        {
            get => GetProperty(() => MainWorkSheetType);
            set
            {
                if (MainWorkSheetType != value)
                {
                    SetProperty(() => MainWorkSheetType, value);
                }
            }
        }

        public bool IsTypeEnabled
        {
            // True only for Global items, which is the same condition under which a SizeUnit
            // change rewrites DataType.
            get => MainWorkSheetType == MainWorkSheetType.Global;
        }

        public string AddressStr
        {
            get
            {
                // Gives Address only when IsShowAddress is set, and an empty string otherwise.
                // Only the name and type constructor turns IsShowAddress on, so items copied from
                // an existing Variable show no address unless a caller sets it.
                if(IsShowAddress)
                    return Address;
                return string.Empty;
            }
        }

        public uint CommAddress
        {
            get => GetProperty(() => CommAddress);
            set
            {
                if (CommAddress != value)
                {
                    SetProperty(() => CommAddress, value);
                }
            }
        }

        public string SourcePath
        {
            get
            {
                // A null stored value reads back as an empty string. This keeps AppendXml from
                // passing null to the XAttribute constructor, which throws ArgumentNullException
                // on a null value.
                if (string.IsNullOrEmpty(GetProperty(() => SourcePath)))
                    return string.Empty;
                return GetProperty(() => SourcePath);
            }
            set
            {
                if (SourcePath != value)
                {
                    SetProperty(() => SourcePath, value);
                }
            }
        }

        public string SizeUnit
        {
            get
            {
                // As with SourcePath, null reads back as empty. An empty unit falls into the WORD
                // default of the conversion.
                if (string.IsNullOrEmpty(GetProperty(() => SizeUnit)))
                    return string.Empty;
                return GetProperty(() => SizeUnit);
            }
            set
            {
                if (SizeUnit != value)
                {
                    SetProperty(() => SizeUnit, value);
                    // The conversion runs only on a real change and only for Global items. Setting
                    // the same unit again, or setting any unit on a Variable-kind item, leaves
                    // DataType as it was.
                    if (MainWorkSheetType == MainWorkSheetType.Global)
                        convertSizeUnitToDataType(value);
                }
            }
        }

        /// <summary>
        /// BitType is stored and saved but never read by convertSizeUnitToDataType, because the "X"
        /// unit always gives BOOL.
        /// </summary>
        public BitType BitType
        {
            get => GetProperty(() => BitType);
            set
            {
                if (BitType != value)
                {
                    SetProperty(() => BitType, value);
                }
            }
        }

        /// <summary>
        /// WordType, BitWordType and BitDwordType pick the data type under the units "W", "XW" and
        /// "XD". Changing one of them alone does not recompute DataType; that happens only when
        /// SizeUnit changes.
        /// </summary>
        public WordType WordType
        {
            get => GetProperty(() => WordType);
            set
            {
                if (WordType != value)
                {
                    SetProperty(() => WordType, value);
                }
            }
        }

        public BitWordType BitWordType
        {
            get => GetProperty(() => BitWordType);
            set
            {
                if (BitWordType != value)
                {
                    SetProperty(() => BitWordType, value);
                }
            }
        }

        public BitDwordType BitDwordType
        {
            get => GetProperty(() => BitDwordType);
            set
            {
                if (BitDwordType != value)
                {
                    SetProperty(() => BitDwordType, value);
                }
            }
        }

        public string TotalPath
        {
            // Joins with a dot even when SourcePath is empty. For example, SourcePath
            // "Main.Timer1" with Name "ET" gives "Main.Timer1.ET", while an empty SourcePath gives
            // ".ET".
            get => SourcePath + "." + Name;
        }

        public string DataTypeText
        {
            get
            {
                if (DataType == null)
                    return string.Empty;
                return DataType.ToString();
            }
        }

        /// <summary>
        /// A plain auto-property: setting it raises no change notification, either for itself or
        /// for AddressStr.
        /// </summary>
        public bool IsShowAddress { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Copies the base Variable and records where the item sits in the worksheet tree. SizeUnit
        /// and the sub-types keep their defaults here, so DataType stays the copied one.
        /// </summary>
        public VariableItem(Variable copy, bool isSelected, MainWorkSheetType mainWorkSheetType, string sourcePath) : base(copy)
        {
            IsSelected = isSelected;
            MainWorkSheetType = mainWorkSheetType;
            SourcePath = sourcePath;
        }

        public VariableItem(Variable copy, bool isSelected, MainWorkSheetType mainWorkSheetType) : base(copy)
        {
            IsSelected = isSelected;
            MainWorkSheetType = mainWorkSheetType;
        }

        /// <summary>
        /// Builds a new variable instead of copying one, and is the only constructor that shows the
        /// address.
        /// </summary>
        public VariableItem(string name, BaseType dataType, VarScope variableClass, bool isSelected, MainWorkSheetType mainWorkSheetType) : base(name, dataType, variableClass)
        {
            IsSelected = isSelected;
            MainWorkSheetType = mainWorkSheetType;
            IsShowAddress = true;
        }

        #endregion

        #region Method

        /// <summary>
        /// Maps the size unit and the sub-type that matches it to an elementary type. Any unit that
        /// is not listed, empty included, falls back to WORD. The sub-type must already be set
        /// before this runs, because only the unit change triggers it. For example, "W" with
        /// WordType.DWORD gives DWORD, and "XD" with BitDwordType.BOOL gives BOOL.
        /// </summary>
        public void convertSizeUnitToDataType(string sizeUnit)
        {
            // WORD is also the result for any unit not listed. Every branch below assigns type
            // again anyway.
            BaseType type = new ElementaryType(ElementaryDataType.WORD);
            switch (sizeUnit)
            {
                case "X":
                    type = new ElementaryType(ElementaryDataType.BOOL);
                    break;
                // Under "W", WordType.WORD and the default case both give WORD.
                case "W":
                    switch (WordType)
                    {
                        case WordType.WORD:
                            type = new ElementaryType(ElementaryDataType.WORD);
                            break;
                        case WordType.DWORD:
                            type = new ElementaryType(ElementaryDataType.DWORD);
                            break;
                        case WordType.REAL:
                            type = new ElementaryType(ElementaryDataType.REAL);
                            break;
                        default:
                            type = new ElementaryType(ElementaryDataType.WORD);
                            break;
                    }
                    break;
                case "XW":
                    switch(BitWordType)
                    {
                        case BitWordType.BOOL:
                            type = new ElementaryType(ElementaryDataType.BOOL);
                            break;
                        case BitWordType.WORD:
                            type = new ElementaryType(ElementaryDataType.WORD);
                            break;
                        default:
                            type = new ElementaryType(ElementaryDataType.WORD);
                            break;
                    }
                    break;
                case "XD":
                    switch (BitDwordType)
                    {
                        case BitDwordType.BOOL:
                            type = new ElementaryType(ElementaryDataType.BOOL);
                            break;
                        case BitDwordType.DWORD:
                            type = new ElementaryType(ElementaryDataType.DWORD);
                            break;
                        default:
                            type = new ElementaryType(ElementaryDataType.DWORD);
                            break;
                    }
                    break;
                default:
                    type = new ElementaryType(ElementaryDataType.WORD);
                    break;
            }
            // A new ElementaryType instance replaces DataType on every call, even when the
            // resulting type is the same as before.
            DataType = type;
        }

        /// <summary>
        /// Declared with new, so it hides the base method instead of overriding it: a call through
        /// a Variable reference writes only the base XML. The base content is written first, then
        /// the eight channel attributes go on the same element. Enums are written by name, which is
        /// the form Enum.Parse reads back in ParseXml.
        /// </summary>
        public new void AppendXml(XElement source)
        {
            base.AppendXml(source);

            source.Add(new XAttribute("IsSelected", IsSelected));
            source.Add(new XAttribute("MainWorkSheetType", MainWorkSheetType));
            source.Add(new XAttribute("SourcePath", SourcePath));
            source.Add(new XAttribute("SizeUnit", SizeUnit));
            source.Add(new XAttribute("BitType", BitType));
            source.Add(new XAttribute("WordType", WordType));
            source.Add(new XAttribute("BitWordType", BitWordType));
            source.Add(new XAttribute("BitDwordType", BitDwordType));
        }

        public new void ParseXml(XElement source)
        {
            // Any attribute that is missing makes the matching .Value access below throw
            // NullReferenceException. Unparsable text makes bool.Parse or Enum.Parse throw, and
            // any properties already assigned keep their new values.
            XAttribute isSelectedXAttribute = source.Attribute("IsSelected");
            XAttribute mainWorkSheetTypeXAttribute = source.Attribute("MainWorkSheetType");
            XAttribute sourcePathXAttribute = source.Attribute("SourcePath");
            XAttribute sizeUnitXAttribute = source.Attribute("SizeUnit");
            XAttribute bitTypeXAttribute = source.Attribute("BitType");
            XAttribute wordTypeXAttribute = source.Attribute("WordType");
            XAttribute bitWordTypeXAttribute = source.Attribute("BitWordType");
            XAttribute bitDwordTypeXAttribute = source.Attribute("BitDwordType");

            IsSelected = bool.Parse(isSelectedXAttribute.Value);
            MainWorkSheetType = (MainWorkSheetType)Enum.Parse(typeof(MainWorkSheetType), mainWorkSheetTypeXAttribute.Value);
            SourcePath = sourcePathXAttribute.Value;
            BitType = (BitType)Enum.Parse(typeof(BitType), bitTypeXAttribute.Value);
            WordType = (WordType)Enum.Parse(typeof(WordType), wordTypeXAttribute.Value);
            BitWordType = (BitWordType)Enum.Parse(typeof(BitWordType), bitWordTypeXAttribute.Value);
            BitDwordType = (BitDwordType)Enum.Parse(typeof(BitDwordType), bitDwordTypeXAttribute.Value);
            // SizeUnit is assigned last so that, for a Global item, the conversion sees the
            // MainWorkSheetType and sub-types just read. If the stored unit equals the current
            // one, no conversion runs.
            SizeUnit = sizeUnitXAttribute.Value;
        }

        #region Output File Method
        /// <summary>
        /// Writes the base Variable into a temporary "temp" element and keeps only its child named
        /// PLCopenXMLTag.Variable. If there is no such child, Element returns null and Variable is
        /// set to null. Enums are converted to the ProjectFile.Latest types by integer value, so
        /// both enum sets must keep matching numbers.
        /// </summary>
        public void GetLatestProjectStructure(Project_Channel projectChannel)
        {
            XElement varRoot = new XElement("temp");
            base.AppendXml(varRoot);

            projectChannel.ProjectVariable = new Project_Variable() { Variable = varRoot.Element(PLCopenXMLTag.Variable) };
            projectChannel.IsSelected = IsSelected;
            projectChannel.MainWorkSheetType = MainWorkSheetType;
            projectChannel.SourcePath = SourcePath;
            projectChannel.SizeUnit = SizeUnit;
            projectChannel.BitType = (PelreLin.DranoVel.ProjectFile.Latest.BitType)(int)BitType;
            projectChannel.WordType = (PelreLin.DranoVel.ProjectFile.Latest.WordType)(int)WordType;
            projectChannel.BitWordType = (PelreLin.DranoVel.ProjectFile.Latest.BitWordType)(int)BitWordType;
            projectChannel.BitDwordType = (PelreLin.DranoVel.ProjectFile.Latest.BitDwordType)(int)BitDwordType;
        }

        /// <summary>
        /// Applies the same mapping as the Project_Channel overload to a tracer entry.
        /// </summary>
        public void GetLatestProjectStructure(Project_TracerData projectTracerData)
        {
            XElement varRoot = new XElement("temp");
            base.AppendXml(varRoot);

            projectTracerData.ProjectVariable = new Project_Variable() { Variable = varRoot.Element(PLCopenXMLTag.Variable) };
            projectTracerData.IsSelected = IsSelected;
            projectTracerData.MainWorkSheetType = MainWorkSheetType;
            projectTracerData.SourcePath = SourcePath;
            projectTracerData.SizeUnit = SizeUnit;
            projectTracerData.BitType = (PelreLin.DranoVel.ProjectFile.Latest.BitType)(int)BitType;
            projectTracerData.WordType = (PelreLin.DranoVel.ProjectFile.Latest.WordType)(int)WordType;
            projectTracerData.BitWordType = (PelreLin.DranoVel.ProjectFile.Latest.BitWordType)(int)BitWordType;
            projectTracerData.BitDwordType = (PelreLin.DranoVel.ProjectFile.Latest.BitDwordType)(int)BitDwordType;
        }

        /// <summary>
        /// The integer casts do not check range, so a number outside the local enum is kept as an
        /// undefined value without error. As in ParseXml, SizeUnit is set last so that a Global
        /// item derives its DataType from the loaded sub-types.
        /// </summary>
        public void LoadFromProjectStructure(Project_Channel projectChannel)
        {
            IsSelected = projectChannel.IsSelected;
            MainWorkSheetType = projectChannel.MainWorkSheetType;
            SourcePath = projectChannel.SourcePath;
            BitType = (BitType)(int)projectChannel.BitType;
            WordType = (WordType)(int)projectChannel.WordType;
            BitWordType = (BitWordType)(int)projectChannel.BitWordType;
            BitDwordType = (BitDwordType)(int)projectChannel.BitDwordType;
            SizeUnit = projectChannel.SizeUnit;
        }

        /// <summary>
        /// The tracer counterpart of the loader above, with the same field order and the same
        /// reason for setting SizeUnit last.
        /// </summary>
        public void LoadFromProjectStructure(Project_TracerData projectTracerData)
        {
            IsSelected = projectTracerData.IsSelected;
            MainWorkSheetType = projectTracerData.MainWorkSheetType;
            SourcePath = projectTracerData.SourcePath;
            BitType = (BitType)(int)projectTracerData.BitType;
            WordType = (WordType)(int)projectTracerData.WordType;
            BitWordType = (BitWordType)(int)projectTracerData.BitWordType;
            BitDwordType = (BitDwordType)(int)projectTracerData.BitDwordType;
            SizeUnit = projectTracerData.SizeUnit;
        }
        #endregion

        #endregion
    }
}
