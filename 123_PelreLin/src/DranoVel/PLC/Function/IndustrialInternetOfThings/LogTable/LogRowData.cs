/*
 * View-model for one row of a log table, storing each value through ViewModelBase's GetProperty
 * and SetProperty so the UI is notified. Setting RegisterType rebuilds the data-type choices and,
 * through ChangeRegisterType, resets the address rule and the data type. Setting DataType passes
 * through DataTypeChanging, which switches the decimal-places rule when moving into or out of a
 * float format. Both setters then refresh the range texts. Rows named "Date" or "Time" are fixed:
 * their register fields read as empty or null, address and decimal writes are ignored, and CanEdit
 * is false.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    public sealed class LogRowData : ViewModelBase
    {
        /// <summary>
        /// Called with this row's ID and a proposed name; a true result rejects the name and
        /// reports a duplicate.
        /// </summary>
        private Func<int, string, bool> _isLogRowNameDuplicate;
        public LogRowData(int id, Func<int, string, bool> isLogRowNameDuplicate)
        {
            ID = id;
            _isLogRowNameDuplicate = isLogRowNameDuplicate;
            Name = string.Empty;
            // Starts with the same address rule that ChangeRegisterType applies to holding
            // registers, and a decimal rule fixed at zero to match the non-float default data
            // type.
            RegisterAddress = new UshortModel(0, 0, 29999);
            DecimalPlaces = new UshortModel(0, 0, 0);
            // RegisterType and DataType go through their setters, which already read
            // RegisterAddress and DecimalPlaces, so both models must exist before these lines.
            RegisterType = PelreLin.DranoVel.ProjectFile.Latest.RegisterType.HoldingRegister.ToString();
            DataType = PelreLin.DranoVel.ProjectFile.Latest.Format.Signed_16b_abcd.ToString();
            SetIsEnableDecimalPlaces(PelreLin.DranoVel.ProjectFile.Latest.Format.Signed_16b_abcd);
            SetDataTypeComboBoxItemSource(PelreLin.DranoVel.ProjectFile.Latest.RegisterType.HoldingRegister);
            SetRangeMessage();
        }

        public int ID
        {
            get
            {
                return GetProperty(() => ID);
            }
            set
            {
                SetProperty(() => ID, value);
            }
        }

        public string DisplayColumn
        {
            get
            {
                // ID 1 shows as "A", 26 as "Z" and 27 as "AA".
                return ConvertToExcelColumn(ID);
            }
        }

        public string Name
        {
            get
            {
                return GetProperty(() => Name);
            }
            set
            {
                // Blank and unchanged names are ignored, so this setter never stores a blank name.
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                if (Name == value)
                {
                    return;
                }

                // A name made only of characters in U+4E00–U+9FA5 fails the outer test and is
                // dropped without an error; a mixed name such as "A中" goes on to the duplicate
                // check.
                string pattern = @"^[\u4E00-\u9fa5]+$";
                if (!Regex.IsMatch(value.ToString(), pattern))
                {
                    if (_isLogRowNameDuplicate(ID, value.ToString()))
                    {
                        // On a duplicate, the error list gets a compiler error and is shown, and
                        // the old name is kept.
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Compiler, ErrorListItemType.Error, description: UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_NamedDuplicate"),
                        program: string.Empty, position: UIFrameworkManager.LanguageManager.GetString("BOP_COLUMN_NAME"), errorCode: string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                        return;
                    }

                    SetProperty(() => Name, value);
                }
            }
        }

        public string RegisterType
        {
            get
            {
                // Date and Time rows have no register, so they report an empty type;
                // RegisterAddress, DataType and DecimalPlaces follow the same rule.
                if (Name == "Date")
                {
                    return string.Empty;
                }

                if (Name == "Time")
                {
                    return string.Empty;
                }

                return GetProperty(() => RegisterType);
            }

            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                // There is no unchanged-value check, so every assignment, even of the same type,
                // resets the address and data type through ChangeRegisterType.
                SetProperty(() => RegisterType, value);
                // The string is turned back into the enum by its description, the same lookup
                // LogSettingInformation uses when saving.
                RegisterType type = EnumHelper.GetEnumFromDescription<PelreLin.DranoVel.ProjectFile.Latest.RegisterType>(value);
                SetDataTypeComboBoxItemSource(type);
                ChangeRegisterType(type);
                SetRangeMessage();
            }
        }

        public UshortModel RegisterAddress
        {
            get
            {
                if (Name == "Date")
                {
                    return null;
                }

                if (Name == "Time")
                {
                    return null;
                }

                return GetProperty(() => RegisterAddress);
            }
            set
            {
                // Writes to Date and Time rows are dropped, so a loaded value cannot give them an
                // address.
                if (Name == "Date")
                {
                    return;
                }

                if (Name == "Time")
                {
                    return;
                }

                SetProperty(() => RegisterAddress, value);
            }
        }

        public string RegisterRange
        {
            get
            {
                return GetProperty(() => RegisterRange);
            }
            set
            {
                SetProperty(() => RegisterRange, value);
            }
        }

        public string DataType
        {
            get
            {
                if (Name == "Date")
                {
                    return string.Empty;
                }

                if (Name == "Time")
                {
                    return string.Empty;
                }

                return GetProperty(() => DataType);
            }

            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                // When the current DataType is empty, as on the first assignment or for Date and
                // Time rows, both values stay Signed_16b_abcd. DataTypeChanging then sees no
                // change and never touches DecimalPlaces, which is null for those rows.
                Format oldDataType = Format.Signed_16b_abcd;
                Format newDataType = Format.Signed_16b_abcd;
                if (!string.IsNullOrWhiteSpace(DataType))
                {
                    oldDataType = EnumHelper.GetEnumFromDescription<PelreLin.DranoVel.ProjectFile.Latest.Format>(DataType);
                    newDataType = EnumHelper.GetEnumFromDescription<PelreLin.DranoVel.ProjectFile.Latest.Format>(value);
                }

                // Runs before SetProperty so DataType still holds the old value; for example,
                // going from Signed_16b_abcd to Float_32b_cdab switches the decimal rule to (1, 1,
                // 5) and resets the value.
                DataTypeChanging(oldDataType, newDataType);
                SetProperty(() => DataType, value);
                SetRangeMessage();
            }
        }

        public UshortModel DecimalPlaces
        {
            get
            {
                if (Name == "Date")
                {
                    return null;
                }

                if (Name == "Time")
                {
                    return null;
                }

                return GetProperty(() => DecimalPlaces);
            }
            set
            {
                if (Name == "Date")
                {
                    return;
                }

                if (Name == "Time")
                {
                    return;
                }

                SetProperty(() => DecimalPlaces, value);
            }
        }

        public string DeciamalRange
        {
            get
            {
                return GetProperty(() => DeciamalRange);
            }
            set
            {
                SetProperty(() => DeciamalRange, value);
            }
        }

        public List<RegisterType> RegisterTypeComboBoxItemSource
        {
            get
            {
                // A new list of every RegisterType value is built on each read.
                return EnumHelper.GetEnumList<RegisterType>();
            }
        }

        public List<Format> DataTypeComboBoxItemSource
        {
            get
            {
                return GetProperty(() => DataTypeComboBoxItemSource);
            }
            set
            {
                SetProperty(() => DataTypeComboBoxItemSource, value);
            }
        }

        public bool IsEnableDecimalPlaces
        {
            get
            {
                return GetProperty(() => IsEnableDecimalPlaces);
            }
            set
            {
                SetProperty(() => IsEnableDecimalPlaces, value);
            }
        }

        public bool CanEdit
        {
            get
            {
                // Only the fixed Date and Time rows are read-only; SetIsEnableDecimalPlaces uses
                // this to keep their decimal places disabled.
                if (Name == "Date")
                {
                    return false;
                }

                if (Name == "Time")
                {
                    return false;
                }

                return true;
            }
        }

        public void ChangeRegisterType(RegisterType registerType)
        {
            // Only HoldingRegister and Flag change anything; other register types leave the
            // address and data type as they are. The ?. skips Date and Time rows, whose address
            // reads as null. Assigning DataType re-enters its setter, so the decimal places and
            // range texts follow.
            switch (registerType)
            {
                case PelreLin.DranoVel.ProjectFile.Latest.RegisterType.HoldingRegister:
                    RegisterAddress?.ChangeValueRule(0, 0, 29999);
                    RegisterAddress?.SetDefaultValueToValue();
                    DataType = PelreLin.DranoVel.ProjectFile.Latest.Format.Signed_16b_abcd.ToString();
                    break;
                case PelreLin.DranoVel.ProjectFile.Latest.RegisterType.Flag:
                    RegisterAddress?.ChangeValueRule(0, 0, 8191);
                    RegisterAddress?.SetDefaultValueToValue();
                    DataType = PelreLin.DranoVel.ProjectFile.Latest.Format.Flag.ToString();
                    break;
            }
        }

        public void DataTypeChanging(Format oldValue, Format newValue)
        {
            // Only a move across the float/non-float boundary changes the rule. Float_32b_cdab to
            // Float_32b_dabc keeps the chosen decimal count, while a float to Signed_16b_abcd
            // fixes decimals at (0, 0, 0) and resets them.
            if (HasDecimalPlaces(oldValue))
            {
                if (!HasDecimalPlaces(newValue))
                {
                    DecimalPlaces.ChangeValueRule(0, 0, 0);
                    DecimalPlaces.SetDefaultValueToValue();
                }
            }
            else
            {
                if (HasDecimalPlaces(newValue))
                {
                    DecimalPlaces.ChangeValueRule(1, 1, 5);
                    DecimalPlaces.SetDefaultValueToValue();
                }
            }

            SetIsEnableDecimalPlaces(newValue);
        }

        private bool HasDecimalPlaces(Format dataType)
        {
            // Only these two float formats carry decimal places.
            return dataType == Format.Float_32b_cdab || dataType == Format.Float_32b_dabc;
        }

        private void SetDataTypeComboBoxItemSource(RegisterType type)
        {
            List<Format> list = new List<Format>();
            // Flag registers allow only the Flag format; any other register type gets the four
            // 16-bit integer formats plus Float_32b_cdab.
            if (type == PelreLin.DranoVel.ProjectFile.Latest.RegisterType.Flag)
            {
                list.Add(Format.Flag);
            }
            else
            {
                list.Add(Format.Signed_16b_abcd);
                list.Add(Format.Signed_16b_cdab);
                list.Add(Format.Unsigned_16b);
                list.Add(Format.Unsigned_16b_reversed);
                list.Add(Format.Float_32b_cdab);
            }

            DataTypeComboBoxItemSource = list;
        }

        private void SetIsEnableDecimalPlaces(Format dataType)
        {
            // Decimal places are enabled only for editable rows with a float data type.
            if (CanEdit)
            {
                if (HasDecimalPlaces(dataType))
                {
                    IsEnableDecimalPlaces = true;
                    return;
                }

                IsEnableDecimalPlaces = false;
                return;
            }

            IsEnableDecimalPlaces = false;
        }

        private void SetRangeMessage()
        {
            // For Date and Time rows both models read as null, so the texts come out as "Max: Min:
            // Default:".
            DeciamalRange = $"Max:{DecimalPlaces?.MaximumValue} Min:{DecimalPlaces?.MinimumValue} Default:{DecimalPlaces?.DefaultValue}";
            RegisterRange = $"Max:{RegisterAddress?.MaximumValue} Min:{RegisterAddress?.MinimumValue} Default:{RegisterAddress?.DefaultValue}";
        }

        private string ConvertToExcelColumn(int number)
        {
            string result = string.Empty;

            // Bijective base 26: subtracting 1 before each step makes 1 map to A and 26 to Z. For
            // 28, 27 % 26 gives B and 27 / 26 leaves 1, which gives A, so the result is "AB". Zero
            // or a negative number yields an empty string.
            while (number > 0)
            {
                int remainder = (number - 1) % 26;
                char character = (char)('A' + remainder);
                result = character + result;
                number = (number - 1) / 26;
            }

            return result;
        }
    }
}
