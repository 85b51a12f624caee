using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Data types keyed by name. SortedDictionary keeps them in ordinal name order, and a duplicate
    /// name makes Add throw.
    /// </summary>
    public class EcEsiInfoOdDataTypeMap : SortedDictionary<string, EcEsiInfoOdDataType>
    {
        public EcEsiInfoOdDataTypeMap():base()
        {
        }

        /// <summary>
        /// Shallow copy: the new map shares the same data type instances as the source.
        /// </summary>
        public EcEsiInfoOdDataTypeMap(EcEsiInfoOdDataTypeMap copy):base(copy)
        {
        }

        public static EcEsiInfoOdDataTypeMap Create(EcEsiInfoOdDataTypeMap copy)
        {
            return new EcEsiInfoOdDataTypeMap(copy);
        }

        /// <summary>
        /// The data types in name order.
        /// </summary>
        public IEnumerable<EcEsiInfoOdDataType> Entries
        {
            get { return Values; }
        }

        public void Add(EcEsiInfoOdDataType dataType)
        {
            Add(dataType.Name, dataType);
        }

        public bool Remove(EcEsiInfoOdDataType dataType)
        {
            return Remove(dataType.Name);
        }
    }
}
