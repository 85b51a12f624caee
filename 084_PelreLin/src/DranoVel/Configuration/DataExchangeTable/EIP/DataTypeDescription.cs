/*
 * Describes one configurable data type for the EIP data exchange table. It holds the enum value
 * the type stands for, a localized description looked up by key, a minimum and maximum kept as
 * text, and the CLR type and byte size of its values. The constructor sets only the enum and the
 * lookup key, and the caller assigns the other properties afterwards.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Text;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public class DataTypeDescription
    {
        private string keyword;
        private string descriptionKey;

        /// <summary>
        /// Settable after construction, and Keyword follows whatever value it holds at the time of
        /// reading.
        /// </summary>
        public ConfigureDataType CurDataType { get; set; }

        /// <summary>
        /// Built from the enum member name of CurDataType on each read, so reassigning CurDataType
        /// changes the keyword.
        /// </summary>
        public string Keyword
        {
            get
            {
                return CurDataType.ToString();
            }
        }

        /// <summary>
        /// Resolved through the language manager on every read, so it follows the active UI
        /// language, while descriptionKey stays fixed from construction.
        /// </summary>
        public string Description
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(descriptionKey);
            }
        }

        /// <summary>
        /// Bounds are kept as text rather than as ValueType values, and nothing here parses them or
        /// checks one against the other.
        /// </summary>
        public string MinValue { get; set; }
        public string MaxValue { get; set; }

        /// <summary>
        /// The constructor sets neither of these, so they stay null and 0 until a caller assigns
        /// them.
        /// </summary>
        public Type ValueType { get; set; }
        public int ByteSize { get; set; }

        public DataTypeDescription(ConfigureDataType dataType, string keyword, string descriptionKey)
        {
            CurDataType = dataType;
            this.keyword = keyword;
            this.descriptionKey = descriptionKey;
        }

        private void InitialValueRange()
        {
            switch (Type.GetTypeCode(ValueType))
            {
                case TypeCode.Boolean:
                    {
                        break;
                    }
                case TypeCode.Char:
                    {
                        break;
                    }
                case TypeCode.SByte:
                    {
                        break;
                    }
                case TypeCode.Byte:
                    {
                        break;
                    }
                case TypeCode.Int16:
                    {
                        break;
                    }
                case TypeCode.UInt16:
                    {
                        break;
                    }
                case TypeCode.Int32:
                    {
                        break;
                    }
                case TypeCode.UInt32:
                    {
                        break;
                    }
                case TypeCode.Int64:
                    {
                        break;
                    }
                case TypeCode.UInt64:
                    {
                        break;
                    }
                case TypeCode.Single:
                    {
                        break;
                    }
                case TypeCode.Double:
                    {
                        break;
                    }
                case TypeCode.Decimal:
                    break;
                case TypeCode.DateTime:
                    break;
                case TypeCode.String:
                    {
                        var test = this.ByteSize;
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
