/*
 * Exposes one row of a log table to an editable property grid. Its properties read and write the
 * wrapped LogRowData directly and raise change notifications. Names are checked against the other
 * rows of the LogTable. Numeric fields are edited as text, validated as unsigned 16-bit values
 * within the row's own Min/Max range, and only then stored. Rows with low IDs stay read-only. The
 * public TryAndSet methods let a view obtain the failure message that the setters otherwise drop
 * silently.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
{
    public class UserControl_LogSetting_ViewModel : PropertyObservable
    {
        private LogTable _logTable;
        private LogRowData _logRowData;
        public UserControl_LogSetting_ViewModel(LogTable logTable,LogRowData logRowData)
        {
            _logTable = logTable;
            _logRowData = logRowData;
        }

        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "ColumnId")]
        public Byte RowID
        {
            get => _logRowData.ID;
            private set
            {
                _logRowData.ID = value;
                OnPropertyChanged(nameof(RowID));
            }
        }

        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "ColumnName")]
        public String Name
        {
            get => _logRowData.Name;
            set
            {
                // Rejected names leave the stored value unchanged with no notification; null or
                // empty names always pass the check.
                if (this.TryAndSetNameValue(value).Result == false)
                    return;
                _logRowData.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "RegisterType")]
        public SolsaVel.Define.Enum.RegisterType? RegisterType
        {
            get
            {
                // For fixed rows the getters return null or an empty string and the setters do
                // nothing, so these columns show blank and cannot be changed.
                if (this.CanEdit == false)
                    return null;
                return _logRowData.RegisterType;
            }
            set
            {
                if (this.CanEdit == false)
                    return;
                _logRowData.RegisterType = value.Value;
                OnPropertyChanged(nameof(RegisterType));
            }
        }

        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "RegisterAddress")]
        public string RegisterAddress
        {
            get
            {
                if (this.CanEdit == false)
                    return string.Empty;
                return _logRowData.RegisterAddress.Value.ToString();
            }
            set
            {
                if (this.CanEdit == false)
                    return;
                // Validation runs before parsing, so UInt16.Parse below only sees text known to
                // fit; "abc" or "70000" fail TryParse and leave the stored address untouched.
                if (this.TryAndSetRegisterAddressValue(value).Result == false)
                    return;
                _logRowData.RegisterAddress.Value = UInt16.Parse(value);
                OnPropertyChanged(nameof(RegisterAddress));
            }
        }
        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "DataType")]
        public SolsaVel.ProjectFile.V0008.Format? DataType
        {
            get
            {
                if (this.CanEdit == false)
                    return null;
                return _logRowData.DataType;
            }
            set
            {
                if (this.CanEdit == false)
                    return;
                _logRowData.DataType = value.Value;
                OnPropertyChanged(nameof(DataType));
            }
        }

        [Display(ResourceType = typeof(SolsaVel.Language.UserInterface), Name = "DecimalPlaces")]
        public string DecimalPlaces
        {
            get
            {
                if (this.CanEdit == false)
                    return string.Empty;
                return _logRowData.DecimalPlaces.Value.ToString();
            }
            set
            {
                if (this.CanEdit == false)
                    return;
                if (this.TryAndSetDecimalPlacesValue(value).Result == false)
                    return;
                // Same validate-then-parse order as RegisterAddress, checked against the
                // DecimalPlaces range.
                _logRowData.DecimalPlaces.Value = UInt16.Parse(value);
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        [Display(AutoGenerateField = false)]
        public Boolean CanEdit { get => this.RowID > 2; }
        public void SetId(byte id)
        {
            this.RowID = id;
        }
        public MyResult TryAndSetNameValue(String inputValue)
        {
            // A conflict needs another row, by ID, with exactly the same case-sensitive name; the
            // row's own entry is excluded, so re-entering its current name succeeds.
            if (String.IsNullOrEmpty(inputValue) == false &&
                _logTable.LogRowDataList.Any(x => x.ID != this._logRowData.ID && String.Equals(x.Name, inputValue)))
            {
                return MyResult.Failure(SolsaVel.Language.Message.NameDuplicate);
            }
            return MyResult.OK();
        }
        public MyResult TryAndSetRegisterAddressValue(String inputValue)
        {
            // Fails on text that is not an unsigned 16-bit number or lies outside the inclusive
            // range; e.g. with range 0..100, "100" passes and "101" fails.
            if (false == UInt16.TryParse(inputValue, out UInt16 value) ||
                value < _logRowData.RegisterAddress.MinimumValue || value > _logRowData.RegisterAddress.MaximumValue)
            {
                return MyResult.Failure(GetWarningMessage(inputValue, _logRowData.RegisterAddress.MinimumValue.ToString(), _logRowData.RegisterAddress.MaximumValue.ToString()));
            }
            return MyResult.OK();
        }
        public MyResult TryAndSetDecimalPlacesValue(String inputValue)
        {
            if (false == UInt16.TryParse(inputValue, out UInt16 value) ||
                value < _logRowData.DecimalPlaces.MinimumValue || value > _logRowData.DecimalPlaces.MaximumValue)
            {
                return MyResult.Failure(GetWarningMessage(inputValue, _logRowData.DecimalPlaces.MinimumValue.ToString(), _logRowData.DecimalPlaces.MaximumValue.ToString()));
            }
            return MyResult.OK();
        }
        /// <summary>
        /// Builds text of the form "label:min label:max" with localized labels, for showing the
        /// allowed range beside the input.
        /// </summary>
        public string GetRegisterAddressRangeInfo()
        {
            return $"{SolsaVel.Language.UserInterface.Min}:{_logRowData.RegisterAddress.MinimumValue} {SolsaVel.Language.UserInterface.Max}:{_logRowData.RegisterAddress.MaximumValue}";
        }

        public string GetDecimalPlacesRangeInfo()
        {
            return $"{SolsaVel.Language.UserInterface.Min}:{_logRowData.DecimalPlaces.MinimumValue} {SolsaVel.Language.UserInterface.Max}:{_logRowData.DecimalPlaces.MaximumValue}";
        }
        private string GetWarningMessage(string value, string min, string max)
        {
            // Three lines: the out-of-range notice, the allowed range filled into the localized
            // format, and the rejected input.
            return SolsaVel.Language.Message.ValueExceedsTheRange + Environment.NewLine + 
                String.Format(SolsaVel.Language.Message.ValueRange, min, max) + Environment.NewLine + 
                SolsaVel.Language.Message.InputValue + value;
        }
    }
}
