using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Implements a sorted dictionary for 32-bit index keys and entries of type EcEsiInfoOdObject.
    /// </summary>
    /// <remarks>
    /// The Xml ESI definitions contain an object index list with attributes from EcEsiInfoOdObject.
    /// </remarks>
    public class EcEsiInfoOdItemMap : SortedDictionary<UInt32, EcEsiInfoOdObject>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EcEsiInfoOdItemMap()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="copy">EcEsiInfoOdItemMap instance to copy the entries from.</param>
        private EcEsiInfoOdItemMap(EcEsiInfoOdItemMap copy)
            : base(copy)
        {
        }

        /// <summary>
        /// Factory method to create a new instance from an existing one by copying its entries.
        /// </summary>
        /// <param name="copy">EcEsiInfoOdItemMap instance to copy the entries from.</param>
        /// <returns>Copy of copy, sharing the entry objects.</returns>
        public static EcEsiInfoOdItemMap Create(EcEsiInfoOdItemMap copy)
        {
            if (Logger.InternalError.AssertArgument(copy != null, "EcEsiInfoOdItemMap: copy is null."))
                return null;

            // The new map shares the same EcEsiInfoOdObject instances, so changing an entry object
            // affects both maps.
            return new EcEsiInfoOdItemMap(copy);
        }

        /// <summary>
        /// Makes a depth copy of the object.
        /// </summary>
        /// <returns>A new deeply cloned SortedDictionary (access typing information). Type of entry data is EcEsiInfoOdObject, not EcEsiInfoOdItemMap.</returns>
        public EcEsiInfoOdItemMap DepthCopy()
        {
            EcEsiInfoOdItemMap odCopy = new EcEsiInfoOdItemMap();

            foreach (var kvObj in this)
            {
                // Each entry is copied through EcEsiInfoOdObject.DepthCopy, which uses
                // MemberwiseClone, so reference members such as Name, Info, Flags and Properties
                // remain shared with the source.
                EcEsiInfoOdObject objCopy = kvObj.Value.DepthCopy();

                // Keys come from an existing sorted map and are unique, so Add cannot throw on a
                // duplicate here.
                odCopy.Add(kvObj.Key, objCopy);
            }

            return odCopy;
        }
    }
}
