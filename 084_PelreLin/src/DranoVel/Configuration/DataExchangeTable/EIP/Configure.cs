/*
 * Models one row of a data exchange configuration table as a view-model: a row number, a name, a
 * value held as text, and a data type whose width in bytes is kept in ByteNumber. Most display
 * properties are stored through the base class's GetProperty/SetProperty, and two setters have
 * side effects: setting CfgValue rebuilds Hint, and setting CfgDataType recomputes ByteNumber.
 * Rows are saved either as XML Item elements (AppendXml/LoadXml) or as Project_exConfigItem
 * objects (GetProjectstructure/Load). Static helpers turn a row's value into bytes, either as raw
 * bytes or as a list of one-byte rows, and DeepClone copies a row by reflection.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using Project = PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// Implements INetworkFileInfo through the XML and project-structure members below, and
    /// IDisposable to release the value dictionary and the value range.
    /// </summary>
    public class Configure : ViewModelBase, PelreLin.DranoVel.Configuration.CommonModel.INetworkFileInfo, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Plain auto-property, not held in the base store; it is copied to and from
        /// Project_exConfigItem, but AppendXml does not write it, so it is lost on an XML round
        /// trip.
        /// </summary>
        public int Id { get; set; }

        public int RowNumber
        {
            get
            {
                return this.GetProperty(() => RowNumber);
            }
            set
            {
                this.SetProperty(() => RowNumber, value);
            }
        }

        public string CfgName
        {
            get
            {
                return this.GetProperty(() => CfgName);
            }
            set
            {
                this.SetProperty(() => CfgName, value);
            }
        }

        /// <summary>
        /// The setter updates Hint before storing the value, so Hint reflects IsComboStyle and
        /// CfgValueRange as they are at that moment; changing either of them later does not refresh
        /// Hint.
        /// </summary>
        public string CfgValue
        {
            get
            {
                return this.GetProperty(() => CfgValue);
            }
            set
            {
                if (!this.IsComboStyle)
                {
                    // With no CfgValueRange the null-conditional call yields null, so Hint becomes
                    // the value plus a trailing space, e.g. "12 ".
                    this.Hint = value + " " + this.CfgValueRange?.ShowValueRangeStyle3();
                }
                else
                {
                    this.Hint = null;
                }

                this.SetProperty(() => CfgValue, value);
            }
        }

        public bool IsDisplayCfgValue
        {
            get
            {
                return this.GetProperty(() => IsDisplayCfgValue);
            }
            set
            {
                this.SetProperty(() => IsDisplayCfgValue, value);
            }
        }

        public Dictionary<string, string> CfgValueDictionary
        {
            get
            {
                return this.GetProperty(() => CfgValueDictionary);
            }
            set
            {
                this.SetProperty(() => CfgValueDictionary, value);
            }
        }

        /// <summary>
        /// Plain property read by the CfgValue setter to build Hint; it must be assigned before
        /// CfgValue for the range text to appear in the hint.
        /// </summary>
        public ValueRange CfgValueRange { get; set; }

        public bool CanEditCfgName
        {
            get
            {
                return this.GetProperty(() => CanEditCfgName);
            }
            set
            {
                this.SetProperty(() => CanEditCfgName, value);
            }
        }

        public bool CanEditCfgValue
        {
            get
            {
                return this.GetProperty(() => CanEditCfgValue);
            }
            set
            {
                this.SetProperty(() => CanEditCfgValue, value);
            }
        }

        public string Hint
        {
            get
            {
                return this.GetProperty(() => Hint);
            }
            set
            {
                this.SetProperty(() => Hint, value);
            }
        }

        public ObservableCollection<DataTypeDescription> CfgDataTypeItemList
        {
            get
            {
                return this.GetProperty(() => CfgDataTypeItemList);
            }
            set
            {
                this.SetProperty(() => CfgDataTypeItemList, value);
            }
        }

        public DataTypeDescription CfgDataType
        {
            get
            {
                return this.GetProperty(() => CfgDataType);
            }
            set
            {
                this.SetProperty(() => CfgDataType, value);

                // ByteNumber is derived after the new type is stored; a null type or one other
                // than Byte, Word, DWord and LWord gives 1. Code that wants a different ByteNumber
                // must assign it after CfgDataType, as LoadXml and Load do.
                this.ByteNumber = this.GetByteNumberByDataType();
            }
        }

        /// <summary>
        /// DeepClone, LoadXml and Load can set this apart from CfgDataType, so the width and the
        /// type are not forced to agree.
        /// </summary>
        public int ByteNumber { get; set; }

        /// <summary>
        /// Decides whether the CfgValue setter writes a range hint (false) or clears Hint (true).
        /// </summary>
        public bool IsComboStyle { get; set; }

        /// <summary>
        /// Because the CfgValue setter runs here with IsComboStyle false and no range, Hint starts
        /// as a single space.
        /// </summary>
        public Configure()
        {
            this.CfgName = string.Empty;
            this.CfgValue = string.Empty;
        }

        /// <summary>
        /// Creates an object of opSource's runtime type with its parameterless constructor and
        /// copies every writable public or non-public instance property. Value types, enums and
        /// strings are copied by value, ValueRange through its Clone, and Dictionary&lt;string,
        /// string&gt; is rebuilt entry by entry. All other reference types, such as
        /// CfgDataTypeItemList and CfgDataType, are shared. Any exception ends the copy and returns
        /// what was built so far, or null if creation itself failed.
        /// </summary>
        public virtual object DeepClone(object opSource)
        {
            object objDest = null;
            try
            {
                // init the dest object
                Type t = opSource.GetType();
                objDest = Activator.CreateInstance(t);
                // get all properties
                PropertyInfo[] ps = t.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                // Setters run in the order reflection returns the properties, so their side
                // effects mix with the direct copies: if CfgDataType is set after ByteNumber,
                // ByteNumber is recomputed from the type, and Hint ends as either the copied value
                // or the one the CfgValue setter rebuilt.
                foreach (PropertyInfo p in ps)
                {
                    if (!p.CanWrite)
                    {
                        continue;
                    }
                    if (p.PropertyType.IsValueType || p.PropertyType.IsEnum || p.PropertyType.Equals(typeof(string)))
                    {
                        if (p.PropertyType.Equals(typeof(string)))
                        {
                            string strSource = p.GetValue(opSource, null) as string;
                            // A null source string is skipped, so the target keeps what its
                            // constructor set; a null CfgValue in the source therefore becomes an
                            // empty string in the clone.
                            if (strSource != null)
                            {
                                string strTarget = string.Copy(strSource);
                                p.SetValue(objDest, strTarget, null);
                            }
                        }
                        else
                        {
                            var value = p.GetValue(opSource, null);
                            p.SetValue(objDest, value, null);
                        }
                    }
                    else if (p.PropertyType.Equals(typeof(ValueRange)))
                    {
                        // A null range leaves the clone's range null, since the constructor does
                        // not set one.
                        ValueRange valueRangeSource = p.GetValue(opSource, null) as ValueRange;
                        if (valueRangeSource != null)
                        {
                            object valueRangeTarget = valueRangeSource.Clone();
                            p.SetValue(objDest, valueRangeTarget, null);
                        }
                    }
                    else if (p.PropertyType.Equals(typeof(Dictionary<string, string>)))
                    {
                        Dictionary<string, string> dictSource = p.GetValue(opSource, null) as Dictionary<string, string>;

                        if (dictSource != null)
                        {
                            // A fresh dictionary, so edits to the clone's entries do not reach the
                            // source; the keys are reused as they are.
                            Dictionary<string, string> dictTarget = new Dictionary<string, string>();
                            foreach (KeyValuePair<string, string> kvp in dictSource)
                            {
                                string strValueTarget = kvp.Value != null ? string.Copy(kvp.Value) : null;
                                dictTarget.Add(kvp.Key, strValueTarget);
                            }

                            p.SetValue(objDest, dictTarget, null);
                        }
                    }
                    else
                    {
                        // Null and non-null both end as a plain assignment, so collections and
                        // data-type descriptions are shared between the source and the clone.
                        var item = p.GetValue(opSource, null);
                        if (item == null)
                        {
                            p.SetValue(objDest, null, null);
                        }
                        else
                        {
                            p.SetValue(objDest, item, null);
                        }
                    }
                }
            }
            catch
            {
            }

            return objDest;
        }

        /// <summary>
        /// clone the current object
        /// </summary>
        /// <returns>the clone result</returns>
        public Configure DeepClone()
        {
            // Gives null when the copy failed at creation, because the as cast of a null result is
            // null.
            return this.DeepClone((object)this) as Configure;
        }
        #region INetworkFileInfo member

        /// <summary>
        /// Appends to source, which must be an XElement, one Item element with number, name, value,
        /// byte-number and type attributes; a null name or value is written as an empty string.
        /// </summary>
        public virtual void AppendXml(object source)
        {
            XElement element = new XElement(DataExchangeTableOpenXMLTag.Item);

            element.Add(new XAttribute(DataExchangeTableOpenXMLTag.No, this.RowNumber));
            element.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigName, this.CfgName ?? string.Empty));
            element.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigValue, this.CfgValue ?? string.Empty));
            element.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigValueByteNumber, this.ByteNumber));
            // With no data type the attribute is empty, and LoadXml skips empty type attributes,
            // so such a row reloads with its type unchanged.
            element.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigureType, this.CfgDataType?.CurDataType.ToString() ?? string.Empty));

            var xEleSource = source as XElement;
            xEleSource.Add(element);
        }

        /// <summary>
        /// ByteNumber is stored as text, and a missing data type falls back to Byte, so the project
        /// item never lacks a type.
        /// </summary>
        public virtual object GetProjectstructure()
        {
            return new Project_exConfigItem()
            {
                Id = this.Id,
                No = this.RowNumber,
                ConfigName = this.CfgName ?? string.Empty,
                ConfigValue = this.CfgValue ?? string.Empty,
                ConfigValueByteNumber = this.ByteNumber.ToString(),
                ConfigureType = this.CfgDataType?.CurDataType ?? ConfigureDataType.Byte,
            };
        }

        /// <summary>
        /// Reads the attributes that AppendXml writes. Convert.ToInt32 returns 0 for a null string,
        /// so a missing number attribute or a source that is not an XElement gives RowNumber 0,
        /// while name and value become null.
        /// </summary>
        public virtual void LoadXml(object source)
        {
            XElement node = source as XElement;
            this.RowNumber = Convert.ToInt32(node?.Attribute(DataExchangeTableOpenXMLTag.No)?.Value);
            this.CfgName = node?.Attribute(DataExchangeTableOpenXMLTag.ConfigName)?.Value;
            this.CfgValue = node?.Attribute(DataExchangeTableOpenXMLTag.ConfigValue)?.Value;

            // The type is applied before the byte-number attribute, so an explicit byte number
            // overrides the width the CfgDataType setter derives; e.g. type Word with byte number
            // 1 leaves ByteNumber 1.
            var cfgDataType = node?.Attribute(DataExchangeTableOpenXMLTag.ConfigureType)?.Value;
            if (!string.IsNullOrEmpty(cfgDataType))
            {
                // Enum.Parse throws for a name that is not a ConfigureDataType member, and
                // CfgDataTypeItemList must already be set because it is searched without a null
                // check. A type not in the list sets CfgDataType to null, and ByteNumber to 1.
                var cfgDataType_enum = (ConfigureDataType)Enum.Parse(typeof(ConfigureDataType), cfgDataType);
                this.CfgDataType = this.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == cfgDataType_enum);
            }
            if (node != null)
            {
                if (node.Attribute(DataExchangeTableOpenXMLTag.ConfigValueByteNumber)?.Value != null)
                {
                    this.ByteNumber = Convert.ToInt32(node.Attribute(DataExchangeTableOpenXMLTag.ConfigValueByteNumber)?.Value);
                }
            }
        }

        /// <summary>
        /// Copies a Project_exConfigItem into the row; a null source, or a source of any other
        /// type, leaves the row unchanged.
        /// </summary>
        public virtual void Load(object source)
        {
            var node = source as Project.Project_exConfigItem;

            if (node is null)
            {
                return;
            }

            this.Id = node.Id;
            this.RowNumber = node.No;
            this.CfgName = node.ConfigName;
            this.CfgValue = node.ConfigValue;
            // Without a type list the stored type is not applied, so CfgDataType and the derived
            // ByteNumber stay as they were.
            if (this.CfgDataTypeItemList != null)
            {
                this.CfgDataType = this.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == node.ConfigureType);
            }

            // An empty byte number keeps the width derived from the type; any other text must
            // parse as an integer, and null converts to 0.
            if (node.ConfigValueByteNumber != "")
            {
                this.ByteNumber = Convert.ToInt32(node.ConfigValueByteNumber);
            }
        }
        #endregion



        /// <summary>
        /// Inverse of GetByteNumberByDataType for the widths 1, 2, 4 and 8; any other width, such
        /// as 3 or 0, maps to Unknown.
        /// </summary>
        public Project.ConfigureDataType GetDataTypeByByteNumber()
        {
            Project.ConfigureDataType dataType = Project.ConfigureDataType.Unknown;
            if (this.ByteNumber == 1)
            {
                dataType = Project.ConfigureDataType.Byte;
            }
            else if (this.ByteNumber == 2)
            {
                dataType = Project.ConfigureDataType.Word;
            }
            else if (this.ByteNumber == 4)
            {
                dataType = Project.ConfigureDataType.DWord;
            }
            else if (this.ByteNumber == 8)
            {
                dataType = Project.ConfigureDataType.LWord;
            }

            return dataType;
        }

        public int GetByteNumberByDataType()
        {
            // Starting at 1 means a null CfgDataType, or a type other than the four handled here,
            // counts as one byte.
            int byteNumber = 1;
            if (this.CfgDataType?.CurDataType == Project.ConfigureDataType.Byte)
            {
                byteNumber = 1;
            }
            else if (this.CfgDataType?.CurDataType == Project.ConfigureDataType.Word)
            {
                byteNumber = 2;
            }
            else if (this.CfgDataType?.CurDataType == Project.ConfigureDataType.DWord)
            {
                byteNumber = 4;
            }
            else if (this.CfgDataType?.CurDataType == Project.ConfigureDataType.LWord)
            {
                byteNumber = 8;
            }

            return byteNumber;
        }

        /// <summary>
        /// Splits a multi-byte row into one-byte rows. Byte and any unhandled type return a list
        /// holding the same configure instance, not a copy. For Word, DWord and LWord the value is
        /// parsed as an unsigned integer of that width, and text that fails to parse, including
        /// null or an overflowing value, gives 0. BitConverter's bytes are then reversed, so on a
        /// little-endian machine the most significant byte comes first: Word "258" gives 2,1,
        /// reversed to rows "1" and "2".
        /// </summary>
        public static List<Configure> ToByteArrayExpression(Project.ConfigureDataType type, Configure configure)
        {
            List<Configure> byteArray = new List<Configure>();
            switch (type)
            {
                case Project.ConfigureDataType.Byte:
                    byteArray.Add(configure);
                    break;
                case Project.ConfigureDataType.Word:
                    ushort ushortValue = 0;
                    try
                    {
                        ushortValue = ushort.Parse(configure.CfgValue);
                    }
                    catch (Exception)
                    {
                        ushortValue = 0;
                    }

                    var arrayValue = BitConverter.GetBytes(ushortValue);
                    Array.Reverse(arrayValue);
                    for (int i = 0; i < 2; i++)
                    {
                        // New rows share configure's type list, which must not be null in these
                        // cases, and take its Byte entry, so the CfgDataType setter gives each row
                        // ByteNumber 1; RowNumber stays 0 for the caller to set.
                        byteArray.Add(new Configure()
                        {
                            CanEditCfgValue = true,
                            CfgValue = arrayValue[i].ToString(),
                            ByteNumber = 1,
                            CfgDataTypeItemList = configure.CfgDataTypeItemList,
                            CfgDataType = configure.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == ConfigureDataType.Byte),
                        });
                    }

                    break;
                case Project.ConfigureDataType.DWord:
                    uint dWordValue = 0;
                    try
                    {
                        dWordValue = uint.Parse(configure.CfgValue);
                    }
                    catch (Exception)
                    {
                        dWordValue = 0;
                    }

                    var dWordArrayValue = BitConverter.GetBytes(dWordValue);
                    // After the reversal on a little-endian machine, "16909060" becomes the rows
                    // 1, 2, 3 and 4 in that order.
                    Array.Reverse(dWordArrayValue);
                    for (int i = 0; i < 4; i++)
                    {
                        byteArray.Add(new Configure()
                        {
                            CanEditCfgValue = true,
                            CfgValue = dWordArrayValue[i].ToString(),
                            ByteNumber = 1,
                            CfgDataTypeItemList = configure.CfgDataTypeItemList,
                            CfgDataType = configure.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == ConfigureDataType.Byte),
                        });
                    }

                    break;
                case Project.ConfigureDataType.LWord:
                    ulong LwordValue = 0;
                    try
                    {
                        LwordValue = ulong.Parse(configure.CfgValue);
                    }
                    catch (Exception)
                    {
                        LwordValue = 0;
                    }

                    var LwordArrayValue = BitConverter.GetBytes(LwordValue);
                    Array.Reverse(LwordArrayValue);
                    for (int i = 0; i < 8; i++)
                    {
                        byteArray.Add(new Configure()
                        {
                            CanEditCfgValue = true,
                            CfgValue = LwordArrayValue[i].ToString(),
                            ByteNumber = 1,
                            CfgDataTypeItemList = configure.CfgDataTypeItemList,
                            CfgDataType = configure.CfgDataTypeItemList.FirstOrDefault(x => x.CurDataType == ConfigureDataType.Byte),
                        });
                    }

                    break;
                default:
                    byteArray.Add(configure);
                    break;
            }

            return byteArray;
        }

        /// <summary>
        /// Converts one row's value to the raw bytes of the given width without reversing them, so
        /// the byte order is BitConverter's native order: on a little-endian machine Word "258"
        /// gives 2,1, the reverse of the rows that ToByteArrayExpression builds. Each case falls
        /// back to 0 when parsing fails, so "256" as Byte or "70000" as Word yields zeros of that
        /// width.
        /// </summary>
        public static byte[] ToByteArray(Project.ConfigureDataType type, Configure item)
        {
            // declare a byte array
            IEnumerable<byte> byteArray = Enumerable.Empty<byte>();

            switch (type)
            {
                case Project.ConfigureDataType.Byte:

                    byte byteValue = 0;
                    try
                    {
                        byteValue = byte.Parse(item.CfgValue);
                    }
                    catch (Exception)
                    {
                        byteValue = 0;
                    }

                    byteArray = byteArray.Concat(new byte[] { byteValue });

                    break;
                case Project.ConfigureDataType.Word:
                    UInt16 ushortValue = 0;
                    try
                    {
                        ushortValue = ushort.Parse(item.CfgValue);
                    }
                    catch (Exception)
                    {
                        ushortValue = 0;
                    }

                    var arrayValue = BitConverter.GetBytes(ushortValue);
                    byteArray = byteArray.Concat(arrayValue);
                    break;
                case Project.ConfigureDataType.DWord:
                    UInt32 dWordValue = 0;
                    try
                    {
                        dWordValue = uint.Parse(item.CfgValue);
                    }
                    catch (Exception)
                    {
                        dWordValue = 0;
                    }

                    var dWordArrayValue = BitConverter.GetBytes(dWordValue);
                    byteArray = byteArray.Concat(dWordArrayValue);
                    break;
                case Project.ConfigureDataType.LWord:
                    ulong LwordValue = 0;
                    try
                    {
                        LwordValue = ulong.Parse(item.CfgValue);
                    }
                    catch (Exception)
                    {
                        LwordValue = 0;
                    }

                    var LwordArrayValue = BitConverter.GetBytes(LwordValue);
                    byteArray = byteArray.Concat(LwordArrayValue);
                    break;
                default:

                    // Any other type, including Unknown, is treated as a two-byte unsigned value.
                    ushort defaultUInt16 = 0;
                    try
                    {
                        defaultUInt16 = ushort.Parse(item.CfgValue);
                    }
                    catch (Exception)
                    {
                        defaultUInt16 = 0;
                    }

                    var defaultArray = BitConverter.GetBytes(defaultUInt16);
                    byteArray = byteArray.Concat(defaultArray);
                    break;
            }


            // Only one case runs, so the result has 1, 2, 4 or 8 bytes, depending on the type.
            return byteArray.ToArray();
        }

        /// <summary>
        /// Clears and drops the value dictionary and disposes the range, once only; the disposing
        /// flag is not read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Clearing before nulling also empties the dictionary for any other holder of the
                // same instance; DeepClone gives each clone its own dictionary, so disposing a
                // clone leaves the source's entries intact.
                this.CfgValueDictionary?.Clear();
                this.CfgValueDictionary = null;
                this.CfgValueRange?.Dispose();

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// No finalizer is declared, so the cleanup runs only when this is called.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
