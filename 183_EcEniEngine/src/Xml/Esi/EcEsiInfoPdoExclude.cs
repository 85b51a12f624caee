using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoPdoExclude
    {
        public uint Index
        {
            get; set;
        }
        public bool DependOnSlot
        {
            get; set;
        }
        public bool DependOnSlotGroup
        {
            get; set;
        }

        /// <summary>
        /// MemberwiseClone is sufficient because all fields are value types.
        /// </summary>
        public EcEsiInfoPdoExclude Clone()
        {
            return (EcEsiInfoPdoExclude)this.MemberwiseClone();
        }
    }
}
