/*
 * Holds one object dictionary sub-entry read from ESI data: its subindex, name, data type index,
 * bit size, optional unit, optional enum description, value, limits and flags. The constructor
 * creates empty value, minimum, maximum and flags objects, so those four members are non-null from
 * the start. Their setters are protected, so outside code changes their contents rather than
 * swapping the objects.
 */
using System;
using System.Xml;
using System.Xml.XPath;

#pragma warning disable 1591
//==============================================================================
namespace EcEniEngine.Xml.Esi
{
    public class EcEsiOdEntry : IEcEsiOdEntry
    {
            //------------------------------------------------------------------
            /// <summary>Object dictionary subindex.</summary>
            public UInt32 SubIndex { get; set; }
            /// <summary>Object dictionary name.</summary>
            public String Name { get; set; }
            /// <summary>Object dictionary data type id.</summary>
            public UInt32 DataTypeIdx { get; set; }
            /// <summary>Object dictionary otional enum description.</summary>
            public EcEsiOdEnumDtor OdEnumDescription { get; set; }

            public UInt32 BitSize { get; set; }
            public EcEsiOdValue Value { get; protected set; }
            public EcEsiOdValue MinValue { get; protected set; }
            public EcEsiOdValue MaxValue { get; protected set; }
            /// <summary>
            /// Nullable, so an entry with no unit differs from one whose unit is zero.
            /// </summary>
            public UInt32? Unit { get; set; }
            public EcEsiOdFlags Flags { get; protected set; }

            /// <summary>Enum description. </summary>
            public EcEsiOdEnumDtor EnumDescription { get { return OdEnumDescription; } }

            //==================================================================
            public EcEsiOdEntry()
            {
                // Creating these up front lets callers fill Value, MinValue and MaxValue without
                // checking them for null first.
                Value        = new EcEsiOdValue();
                MinValue     = new EcEsiOdValue();
                MaxValue     = new EcEsiOdValue();
                Flags        = new EcEsiOdFlags();
            }
            /// <summary>
            /// Returns Name as is, which is null until a name is assigned.
            /// </summary>
            public override String ToString() { return Name; }
    }
}
