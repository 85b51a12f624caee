using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using System.Xml.XPath;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Tree view presentation of a slot.
    /// </summary>
    /// <exclude />
    internal enum EcTreeviewType : uint
    {
        /// <summary>
        /// ESlotgroup is 0, so it is both the default value and the fallback for unknown names.
        /// </summary>
        ESlotgroup = 0,
        ESlot = 1,
        EPdo = 2
    };
}
