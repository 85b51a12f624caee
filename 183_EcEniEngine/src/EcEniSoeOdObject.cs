using System;
using System.Collections.Generic;

namespace EcEniEngine {

    /// <summary>
    /// One SoE object: its encoded index, its name, its typed value and, optionally, its enum text.
    /// </summary>
    public class EcEniSoeOdObject {
        #region public members
        
        /// <summary>
        /// Link to the OD this object belongs to
        /// </summary>
        internal EcEniSoeOd Od { get; set; }

        /// <summary>
        /// Object index (1000-ffff)
        /// </summary>
        public uint Index { get; set; }
        /// <summary>
        /// Generates the index in xml cpecific format ((S|P)-n-mmmm)
        /// </summary>
        public string GenerateIndexToWrite() {
            // The new xml uses decimal formatted indices, while hex formatting was used before.
            uint hwUnit = (Index & 0x8000) >> 15;
            // Bit 15 selects P or S, bits 14..12 give the set and bits 11..0 the number. For
            // example, 0x9020 gives P-1-0032.
            uint modIdx = (Index >> 12) & 0x7;
            uint idx = Index & 0xFFF;

            string unitStr = hwUnit == 1 ? "P" : "S";
            return string.Format("{0}-{1}-{2:D4}", unitStr, modIdx, idx);
        }
            
        /// <summary>
        /// Textual name of that OD object
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// SoE datatype number (byte)
        /// </summary>
        public uint SoEDataTypeIdx { get; set; }
        /// <summary>
        /// SoE datatype description. Exported to file!
        /// </summary>
        public EcEniSoeOdEnumDtor SoeOdEnumDescription { get; set; }
        /// <summary>
        /// Value description
        /// </summary>
        public EcEniSoeOdValue Value { get; set; }
        /// <summary>
        /// Size of OD element in bits.
        /// </summary>
        public uint BitSize { get; set; }
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="od">Link to owning OD</param>
        public EcEniSoeOdObject(EcEniSoeOd od) {
            this.Od = od;
            this.Value = new EcEniSoeOdValue();
        }

        /// <summary>
        /// The base class does nothing; derived classes override it.
        /// </summary>
        public virtual void UpdateEntriesFromSlave(byte chn, uint size) {
            
        }

        public virtual bool UpdateEntryFromSlave(byte chn, uint size) {
            return false;
        }

        /// <summary>
        /// The base class reports failure with error code 0 and empty text.
        /// </summary>
        public virtual bool UpdateEntryToSlave(byte chn, out uint errorCode, out string errorText) {
            errorCode = 0;
            errorText = "";
            return false;
        }

        public override string ToString() {
            return Name;
        }

        #endregion public members

        /// <summary>
        /// Turns a master string buffer into text and cuts it at the first NUL. Null or empty input
        /// gives "".
        /// </summary>
        public virtual String ConvertMasterString(byte[] text, bool isUnicode)
        {
            if (null == text || 0 == text.Length)
            {
                return "";
            }

            if (isUnicode)
            {
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
                // UTF-16 input is re-encoded to UTF-8 and then read as ASCII, so characters
                // outside ASCII become '?'.
                text = System.Text.Encoding.Convert(unicode, utf8, text);
            }


            string myString = new System.Text.ASCIIEncoding().GetString(text);
            if (-1 != myString.IndexOf('\0'))
            {
                return myString.Substring(0, myString.IndexOf('\0'));
            }
            return myString;
        }
    }

    #region EcEniSoeOdEnumConstant
    
    public class EcEniSoeOdEnumConstant
    {
        public string Name { get; set; }
        /// <summary>
        /// Taken from the enum constant of the device description.
        /// </summary>
        public int Value { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }

    #endregion

    #region EcEniSoeOdEnumDtor
    
    /// <summary>
    /// The list is created in the constructor, so Constants is never null right after construction.
    /// </summary>
    public class EcEniSoeOdEnumDtor
    {
        public List<EcEniSoeOdEnumConstant> Constants { get; set; }

        public EcEniSoeOdEnumDtor()
        {
            Constants = new List<EcEniSoeOdEnumConstant>();
        }
    }

    #endregion
}
