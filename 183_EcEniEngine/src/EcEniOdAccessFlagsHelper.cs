using System;
using System.Linq;
using System.Text;
using System.Linq.Expressions;

using DraneZa.Logger;

namespace EcEniEngine
{
    /// <summary> Helper class to retreive string representations of the CoE access flags </summary>
    public static class EcEniOdAccessFlagsHelper
    {
        /// <summary> Returns readable access rights </summary>
        /// <param name="input">CoE access flags</param>
        /// <returns>Readable string with access rights. E.q. "RW" for read/write access.</returns>
        public static string GetName(this EcEniOdAccessFlags input)
        {
            // Only the three plain access values have labels. Any other or combined flag value
            // falls through to "--".
            switch (input)
            {
                case EcEniOdAccessFlags.EReadOnly:
                    return "RO";
                case EcEniOdAccessFlags.EWriteOnly:
                    return "WO";
                case EcEniOdAccessFlags.EReadWrite:
                    return "RW";
                default: return "--";
            }
        }
    }
}
