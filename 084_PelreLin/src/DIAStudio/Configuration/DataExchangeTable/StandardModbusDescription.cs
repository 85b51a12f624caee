/*
 * Attaches a read description and a write description to StandardModbus members and converts in
 * both directions. GetDescription reads the attribute from an enum value by reflection.
 * GetEnumType walks every member name and calls GetDescription until the text matches.
 */
using PelreLin.DranoVel.IO;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Configuration.DataExchangeTable;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable
{
    public class StandardModbusDescription : DescriptionAttribute
    {
        #region Properties

        public string ReadItemDescription { get; set; }
        public string WriteItemDescription { get; set; }
        #endregion

        #region Constructors and Destructor

        public StandardModbusDescription(string readItemDescription, string writeItemDescription)
        {
            this.ReadItemDescription = readItemDescription;
            this.WriteItemDescription = writeItemDescription;
        }
        #endregion
        public static string GetDescription(StandardModbus enumValue, RWAttribute rw)
        {
            string result = string.Empty;
            try
            {
                // The member is found by its ToString name. A value that is no named member makes
                // First throw. A member without this attribute leaves attribute null, so the next
                // access throws. Both failures reach the catch below.
                StandardModbusDescription attribute = enumValue.GetType().GetMember(enumValue.ToString()).First()
                    .GetCustomAttribute<StandardModbusDescription>();
                if (rw == RWAttribute.Read)
                {
                    result = attribute.ReadItemDescription;
                }
                else
                {
                    result = attribute.WriteItemDescription;
                }
            }
            catch(Exception ex)
            { 
                // After a logged failure the method returns string.Empty.
                LogService.Error("Parse StandardModbus Description Error!", ex);
            }
            return result;
        }

        /// <summary>
        /// 根據輸入值判斷對應的enum
        /// </summary>
        /// <param name="inputValue">輸入的名稱</param>
        /// <param name="rw">讀寫</param>
        /// <returns></returns>
        public static StandardModbus GetEnumType(string inputValue,RWAttribute rw)
        {
            // The match is an exact, case-sensitive Equals on inputValue, which therefore must not
            // be null. The first member whose description for rw matches wins; INVAILD comes back
            // when none does. An empty inputValue also matches a member whose lookup failed,
            // because GetDescription returns an empty string then.
            foreach (string description in Enum.GetNames(typeof(StandardModbus)))
            {
                StandardModbus getEnum;
                Enum.TryParse(description, out getEnum);
                string getEnumDescription = GetDescription(getEnum, rw);
                if (inputValue.Equals(getEnumDescription))
                {
                    return getEnum;
                }
            }
            return StandardModbus.INVAILD;
        }        
    }
}
