using System;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Represents the access parameters of an object dictionary entry.
    /// </summary>
    public class EcEsiInfoOdAccess
    {
        /// <summary>
        /// Access type member of the overall ESI flags.
        /// </summary>
        public EcEsiInfoOdAccessFlags AccessFlags { get; set; }

        /// <summary>
        /// Object Access (PO2SO Callbacks). Show restrictions for reading a variable, e.g. ReadRestrictions="PreOP_OP".
        /// </summary>
        public EcEsiInfoOdAccessRestrictions ReadRestrictions { get; set; }
        /// <summary>
        /// Object Access (PO2SO Callbacks). Show restrictions for writing a variable, e.g. WriteRestrictions="PreOP".
        /// </summary>
        public EcEsiInfoOdAccessRestrictions WriteRestrictions { get; set; }
    }
}
