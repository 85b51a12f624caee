/*
 * Models one EDS object entry. Parameter holds the raw text fields read from an object's section,
 * plus its index, sub-index and sub-entries. ParameterExtend adds values edited by the user or
 * read over communication, and raises OnPropertyChanged when they change. The user value setter
 * range-checks input against MinValue and MaxValue before storing it.
 */
using SolsaVel.Common.Utility;
using DevExpress.XtraEditors;
using Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using SolsaVel.Common.Utility.Extension;

namespace EdsParser
{
    public class Parameter : PropertyObservable
    {
        public string ParameterName { get; set; }
        public string ObjectType { get; set; }
        public string DataType { get; set; }
        public ushort Index { get; set; }
        public byte SubIndex { get; set; }
        public string LowLimit { get; set; }
        public string HighLimit { get; set; }
        public string AccessType { get; set; }
        public string DefaultValue { get; set; }
        public string PDOMapping { get; set; }
        public string ObjFlags { get; set; }
        public byte SubNumber { get; set; }

        /// <summary>
        /// Sub-entries of a composite object in sub-index order; EdsDataLoader fills it with
        /// ParameterExtend instances and casts them back when looking them up.
        /// </summary>
        public List<Parameter> SubParameters { get; set; }
    }

    public class ParameterExtend : Parameter
    {
        /// <summary>
        /// Backing text for UserSettingValue, starting at "0".
        /// </summary>
        private string _UserSettingValue { get; set; } = "0";
        public string UserSettingValue
        {
            get
            {
                if (ShowFormat == "0\\.0")
                    return TypeConverter.GetValueStrByCuture(_UserSettingValue);

                return _UserSettingValue;
            }
            set
            {
                
                // Without both limits the value is stored unchecked; with both limits, only the
                // Int16 and Int32 mapped types go through the range check below.
                if (!string.IsNullOrEmpty(MinValue) && !string.IsNullOrEmpty(MaxValue))
                {
                    if (EdsType.MappinType.FullName == "System.Int16" || EdsType.MappinType.FullName == "System.Int32")
                    {
                        // The limits are hex strings converted as the signed mapped type.
                        bool isInt16 = EdsType.MappinType.FullName == "System.Int16";
                        // Limits are read as hex in the signed type, so for Int16 "7FFF" gives
                        // 32767 and "FFFF" gives -1.
                        int highLimit = isInt16 ? Convert.ToInt16(MaxValue, 16) : Convert.ToInt32(MaxValue, 16);
                        int lowLimit = isInt16 ? Convert.ToInt16(MinValue, 16) : Convert.ToInt32(MinValue, 16);
                        try
                        {
                            string checkValue = value;
                            if (ShowFormat=="0\\.0")
                            {
                                char decimalSeparator = Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                                // For the one-decimal format the separator is removed, and the
                                // digits are checked as tenths, e.g. "12.5" is checked as 125
                                // and "12" as 120 against the limits.
                                if (checkValue.IndexOf(",") < 0 && checkValue.IndexOf(".") < 0) checkValue += "0";
                                if (checkValue.IndexOf(",")> 0) checkValue = checkValue.Remove(checkValue.IndexOf(","), 1);
                                if (checkValue.IndexOf(".")> 0) checkValue = checkValue.Remove(checkValue.IndexOf("."), 1);
                            }
                            // When the checker throws ArgumentException, the new value is not
                            // stored, no change is raised, and the message is shown prefixed with
                            // the parameter name.
                            NumericalStringChecker.IntegerStrValid(checkValue, lowLimit, highLimit, ShowFormat);
                            _UserSettingValue = value;
                            OnPropertyChanged("UserSettingValue");
                        }
                        catch (ArgumentException ex)
                        {
                            XtraMessageBox.Show("[" + ParameterName + "] " +  ex.Message, UtilsResource.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }

                }
                else
                {
                    _UserSettingValue = value;
                    OnPropertyChanged("UserSettingValue");
                }
               
            }
        }
        /// <summary>
        /// MinValue and MaxValue are hex strings; both must be non-empty for UserSettingValue to be
        /// range-checked.
        /// </summary>
        public string MinValue { get; set; } = string.Empty;
        public string MaxValue { get; set; } = string.Empty;
        private string _CommValue { get; set; } = string.Empty;

        /// <summary>
        /// Value last read over communication; unlike UserSettingValue, it is stored without any
        /// check and raises a CommValue change on each set.
        /// </summary>
        public string CommValue
        {
            get
            {
                return _CommValue;
            }
            set
            {
                _CommValue = value;
                OnPropertyChanged("CommValue");
            }
        }
        public string BackupValue { get; set; } = string.Empty;
        public string ShowFormat { get; set; } = string.Empty;
        public string CommDefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// Supplies MappinType, which decides whether the UserSettingValue limits apply; the setter
        /// reads it whenever both limits are set, so it must be assigned before then.
        /// </summary>
        public EdsDataType EdsType { get; set; }
    }
}
