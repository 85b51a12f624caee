/*
 * Models the editable log configuration: a set of log tables, each holding an observable list of
 * rows that say which register to log and how to format it. LogSettingInformation builds the
 * tables, and each LogTable seeds two fixed Date/Time rows. The tables then add, replace, delete,
 * reorder and renumber rows, and deletes and moves keep row IDs in step with list positions. Each
 * row ties its address range and data type to its register type, and its decimal places to its
 * data type. Both of those values are UshortModel values, which refuse writes outside their
 * current range.
 */
using RegisterType = SolsaVel.Define.Enum.RegisterType;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// One row of a log table; every setter raises a change notification, and the RegisterType and
    /// DataType setters also reset the values that depend on them.
    /// </summary>
    public sealed class LogRowData : Common.Utility.PropertyObservable
    {
        #region Field

        private byte _id;
        private string _name;
        private RegisterType _registerType;
        private UshortModel _registerAddress;
        private Format _dataType;
        private UshortModel _decimalPlaces;
        #endregion Field

        #region Constructor
        public LogRowData(byte id)
        {
            _id = id;
            _name = string.Empty;
            _registerType = RegisterType.HR;
            // Starts consistent with the default HR type: range 0..29999 with default 0, the same
            // rule ChangeRegisterType sets for HR.
            _registerAddress = new UshortModel(0, 0, 29999);
            _dataType = Format.UINT16;
            // Fixed at 0 because UINT16 has no decimal places; DataTypeChanging widens it to 1..5
            // when SINGLE or STRING is chosen.
            _decimalPlaces = new UshortModel(0, 0, 0);
        }
        #endregion Constructor

        #region Public Property
        public byte ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(ID));
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public RegisterType RegisterType
        {
            get { return _registerType; }
            set
            {
                _registerType = value;
                // Runs before the notification, so listeners see the address and data type already
                // reset; setting the same type again still resets the address to its default.
                ChangeRegisterType(_registerType);
                OnPropertyChanged(nameof(RegisterType));
            }
        }
        public UshortModel RegisterAddress
        {
            get { return _registerAddress; }
            set
            {
                _registerAddress = value;
                OnPropertyChanged(nameof(RegisterAddress));
            }
        }
        public Format DataType
        {
            get { return _dataType; }
            set
            {
                // Called before the field is assigned because it compares the current type with
                // the incoming one; after the assignment both would be equal and nothing would
                // change.
                DataTypeChanging(_dataType, value);
                _dataType = value;
                OnPropertyChanged(nameof(DataType));
            }
        }
        public UshortModel DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                _decimalPlaces = value;
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }
        /// <summary>
        /// Log將預留2row做為Date/Time用，所以不允許User編輯
        /// </summary>
        public bool CanEdit
        {
            get { return ID != (byte)1 && ID != (byte)2; }
        }
        #endregion Public Property

        #region Public Method
        /// <summary>
        /// Replaces the address range, resets the address to the new default and picks the matching
        /// data type; a type other than HR or Bit leaves everything as it is. Example: switching to
        /// Bit narrows the address to 0..8191, sets it to 0 and sets DataType to BOOLEAN, which in
        /// turn runs DataTypeChanging.
        /// </summary>
        public void ChangeRegisterType(RegisterType registerType)
        {
            switch (registerType)
            {
                case RegisterType.HR:
                    RegisterAddress.ChangeValueRule(0, 0, 29999);
                    RegisterAddress.SetDefaultValueToValue();
                    DataType = Format.UINT16;
                    break;
                case RegisterType.Bit:
                    RegisterAddress.ChangeValueRule(0, 0, 8191);
                    RegisterAddress.SetDefaultValueToValue();
                    DataType = Format.BOOLEAN;
                    break;
            }
        }
        /// <summary>
        /// Acts only when the type crosses between having and not having decimal places: UINT16 to
        /// SINGLE gives range 1..5 and value 1, SINGLE to BOOLEAN gives 0..0 and value 0, and
        /// SINGLE to STRING keeps the current value.
        /// </summary>
        public void DataTypeChanging(Format oldValue, Format newValue)
        {
            if (HasDecimalPlaces(oldValue) && !HasDecimalPlaces(newValue))
            {
                // The rule is changed before the value is reset so the new default passes
                // UshortModel's range check; with the old 1..5 range a 0 would be refused.
                DecimalPlaces.ChangeValueRule(0, 0, 0);
                DecimalPlaces.SetDefaultValueToValue();
            }
            else if (!HasDecimalPlaces(oldValue) && HasDecimalPlaces(newValue))
            {
                DecimalPlaces.ChangeValueRule(1, 1, 5);
                DecimalPlaces.SetDefaultValueToValue();
            }
        }
        #endregion Public Method

        #region Private Method
        private bool HasDecimalPlaces(Format dataType)
        {
            return dataType == Format.SINGLE || dataType == Format.STRING;
        }
        #endregion Private Method
    }
    /// <summary>
    /// Log Setting基底物件
    /// </summary>
    public class LogSettingInformation
    {
        private List<LogTable> _logTableList;
        /// <summary>
        /// Creates logTableCount tables with IDs counting up from 1; a count of zero or less leaves
        /// the list empty.
        /// </summary>
        public LogSettingInformation(int logTableCount)
        {
            _logTableList = new List<LogTable>();
            for (byte i = 1; i <= logTableCount; i++)
            {
                LogTable logTable = new LogTable(i);
                _logTableList.Add(logTable);
            }
        }

        public IEnumerable<LogTable> LogTableList
        {
            get { return _logTableList; }
        }
    }
    /// <summary>
    /// Log Table物件
    /// </summary>
    public sealed class LogTable
    {
        public readonly string LogRowDateName = "Date";
        public readonly string LogRowTimeName = "Time";
        public LogTable(byte logId)
        {
            ID = logId;
            LogRowDataList = new Common.Utility.ObservableCollectionEx<LogRowData>();
            // IDs 1 and 2 are the rows CanEdit reports as not editable, so delete and move skip
            // them.
            LogRowDataList.Add(new LogRowData(1) { Name = LogRowDateName });
            LogRowDataList.Add(new LogRowData(2) { Name = LogRowTimeName });
        }
        public byte ID { get; set; }
        public string TableName
        {
            get { return $"Log {ID}"; }
        }

        public Common.Utility.ObservableCollectionEx<LogRowData> LogRowDataList { get; private set; }
        /// <summary>
        /// Log預設包含一筆Date/Time
        /// 所以Data出來必須60筆
        /// </summary>
        public byte LogDataCount
        {
            // Upper bound on rows, counting the two Date/Time rows; both add methods check it.
            get { return 60; }
        }
        public void AddLogRowData()
        {
            // On an empty list the first row gets ID 1; otherwise the new ID is one above the
            // highest, e.g. rows 1..5 give a new row 6. At 60 rows nothing is added.
            if (LogRowDataList.Count == 0)
            {
                LogRowDataList.Add(new LogRowData(1));
            }
            else if (LogRowDataList.Count < LogDataCount)
            {
                byte nextId = (byte)(LogRowDataList.Max(x => x.ID) + 1);
                LogRowDataList.Add(new LogRowData(nextId));
            }
        }
        /// <summary>
        /// Replaces the row with the same ID at its position, or appends the row if no row has that
        /// ID.
        /// </summary>
        public void AddLogRowData(LogRowData logRowData)
        {
            if (LogRowDataList.Count == 0)
            {
                LogRowDataList.Add(logRowData);
            }
            else
            {
                var foundLogRowData = LogRowDataList.FirstOrDefault(x => x.ID == logRowData.ID);
                int foundIndex = foundLogRowData != null ? LogRowDataList.IndexOf(foundLogRowData) : -1;
                // The old row is removed before the name and count checks, so a replacement is not
                // blocked by the 60-row cap and its unchanged name is not seen as a duplicate.
                if (foundLogRowData != null) { LogRowDataList.Remove(foundLogRowData); }

                // A name already used by another row is cleared with a case-sensitive compare,
                // e.g. adding a new row named Date gives an unnamed row.
                if ((!string.IsNullOrEmpty(logRowData.Name)) && LogRowDataList.Any(x => string.Equals(x.Name, logRowData.Name)))
                {
                    logRowData.Name = string.Empty;
                }

                // When no row was replaced and the table already holds 60 rows, the row is dropped
                // without notice.
                if (LogRowDataList.Count < LogDataCount)
                {
                    if (foundIndex >= 0) { LogRowDataList.Insert(foundIndex, logRowData); }
                    else { LogRowDataList.Add(logRowData); }
                }
            }
        }
        /// <summary>
        /// Missing IDs and reserved rows are ignored; after removal IDs are renumbered, so deleting
        /// 3 from rows 1..5 turns rows 4 and 5 into 3 and 4.
        /// </summary>
        public void DeleteLogRowData(byte rowId)
        {
            var foundLogRowData = LogRowDataList.FirstOrDefault(x => x.ID == rowId);
            if (foundLogRowData == null) { return; }
            if (!foundLogRowData.CanEdit) { return; }
            LogRowDataList.Remove(foundLogRowData);
            RefreshLogRowDataId();
        }
        public void DeleteAllLogRowData()
        {
            // Keeps only the Date/Time rows 1 and 2.
            var itmes = LogRowDataList.Where(x => x.ID > 2);
            LogRowDataList.RemoveRange(itmes);
        }
        public bool MoveUpLogRowDataItem(byte currentId)
        {
            // Row 3 is the first editable row, so it cannot move up into the Time row's place.
            if (currentId >= 4)
            {
                byte lastId = (byte)(currentId - 1);
                return Swap(currentId, lastId);
            }
            return false;
        }
        public bool MoveDownLogRowDataItem(byte currentId)
        {
            // Rows 1 and 2 never move; moving the last row down returns false from Swap because no
            // row has the next ID.
            if (currentId >= 3)
            {
                byte nextId = (byte)(currentId + 1);
                return Swap(currentId, nextId);
            }
            return false;
        }
        /// <summary>
        /// Exchanges both the IDs and the list positions of the two rows, so ID order stays the
        /// same as list order; returns false without changes if either ID is missing.
        /// </summary>
        private bool Swap(byte idSource, byte idTarget)
        {
            var sourceLogRowData = LogRowDataList.FirstOrDefault(x => x.ID == idSource);
            if (sourceLogRowData == null) { return false; }

            var targetLogRowData = LogRowDataList.FirstOrDefault(x => x.ID == idTarget);
            if (targetLogRowData == null) { return false; }

            int idxSource = LogRowDataList.IndexOf(sourceLogRowData);
            int idxTarget = LogRowDataList.IndexOf(targetLogRowData);
            sourceLogRowData.ID = idTarget;
            targetLogRowData.ID = idSource;
            LogRowDataList.SwapItems(idxSource, idxTarget);
            return true;
        }
        private void RefreshLogRowDataId()
        {
            // Sets each row's ID to its position plus one.
            for (byte i = 0; i < LogRowDataList.Count; i++)
            {
                LogRowData logRowData = LogRowDataList[i];
                byte logRowDataId = (byte)(i + 1);
                logRowData.ID = logRowDataId;
            }
        }
    }

    /// <summary>
    /// A ushort with a default and an inclusive range; writes outside the range are refused.
    /// </summary>
    public sealed class UshortModel : Common.Utility.PropertyObservable
    {
        #region Field
        private ushort _value;
        #endregion Field

        #region Constructor
        public UshortModel(ushort defaultValue, ushort minimumValue, ushort maximumValue)
        {
            DefaultValue = defaultValue;
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
            _value = defaultValue;
        }
        #endregion Constructor

        #region Public Property
        public ushort DefaultValue { get; private set; }
        public ushort MinimumValue { get; private set; }
        public ushort MaximumValue { get; private set; }
        public ushort Value
        {
            get { return _value; }
            set
            {
                // Out-of-range input is logged as a warning and discarded, keeping the old value
                // and raising no notification; e.g. with range 0..8191, 9000 is refused.
                if (value < MinimumValue || value > MaximumValue)
                {
                    Common.Logger.Log.Write(Define.Enum.Level.Warning, GetWarningMessage(value.ToString(), MinimumValue.ToString(), MaximumValue.ToString()));
                }
                else
                {
                    _value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
        #endregion Public Property

        #region Public Method
        /// <summary>
        /// Replaces only the bounds and the default; the current value is not rechecked, so callers
        /// follow with SetDefaultValueToValue to bring it into range.
        /// </summary>
        public void ChangeValueRule(ushort defaultValue, ushort minimumValue, ushort maximumValue)
        {
            DefaultValue = defaultValue;
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
        }
        public void SetDefaultValueToValue()
        {
            // Goes through the Value setter, so a default outside the range is refused and logged
            // like any other input.
            Value = DefaultValue;
        }
        #endregion Public Method

        #region Private Method
        private string GetWarningMessage(string value, string min, string max)
        {
            // Builds three lines from localized texts: the range error, the allowed range filled
            // in with min and max, and the input label followed by the value.
            return Language.Message.ValueExceedsTheRange + Environment.NewLine +
                   string.Format(Language.Message.ValueRange, min, max) + Environment.NewLine +
                   Language.Message.InputValue + value;
        }
        #endregion Private Method
    }
}
