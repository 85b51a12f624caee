using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IRackN
    {
        /// <summary>
        /// The N of the Rack{N} keyword.
        /// </summary>
        uint Number { get; }

        /// <summary>
        /// Vendor ID of the device will share a parameter set. Each Slot contains data describing an expected module.
        ///   MapVendor ID to vendor name using vendor list at www.odva.org.
        ///   Enter 0, if no module can be used in this slot.
        /// </summary>
        ushort VendorID { get; }

        ushort ProductType { get; }

        ushort ProductCode { get; }

        ushort MajorRevision { get; }

        ushort MinorRevision { get; }

        /// <summary>
        /// Slot numbers where this module is allowed to go.
        /// </summary>
        List<ushort> LegalSlot { get; }
    }
}
