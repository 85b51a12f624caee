using System;
using System.Linq;
using EcEniEngine.Xml.Esi;
using DraneZa.Logger;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// This class stores information read from module class items in ESI files.
    /// </summary>
    internal class EcInfoModuleClass
    {
        /// <summary>
        /// A string identifying the type of module.
        /// </summary>
        public string Class
        {
            get;
            set;
        }

        /// <summary>
        /// The vendor ID of the manufacturer of this module.
        /// </summary>
        public UInt32? VendorId
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the module class.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The virtual (16 x 14) module class image.
        /// </summary>
        public byte[] ImageData16X14
        {
            get;
            set;
        }

        /// <summary>
        /// Deserializes the contents of the XML module class descriptor.
        /// </summary>
        /// <param name="serInfo">An IDeserializationInfo object containing the deserialized data.</param>
        /// <param name="moduleClassNode">The XML node to be deserialized.</param>
        /// <returns>The deserialized module class data.</returns>
        public static EcInfoModuleClass DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoModuleClass moduleClassNode)
        {
            // When the assertion reports a failure the method returns null instead of an object,
            // so callers must check the result for null.
            if (InternalError.AssertArgument(serInfo != null, "EcInfoModuleClass.DeserializeXml: serInfo is null."))
                return null;

            var moduleClass = new EcInfoModuleClass();
            // Name is resolved through serInfo, which is why serInfo is checked above;
            // moduleClassNode itself is not checked and a null node throws here.
            moduleClass.Name       = EcEsiText.Get(serInfo, moduleClassNode.Name);

            moduleClass.Class      = moduleClassNode.Class;
            // VendorId stays null when the descriptor gives no vendor, so a missing vendor is not
            // confused with zero.
            moduleClass.VendorId   = moduleClassNode.VendorId;
            // The array is shared with the node, not copied.
            moduleClass.ImageData16X14 = moduleClassNode.ImageData16X14;

            return moduleClass;
        }

        /// <summary>
        /// Returns the name of the module as a default string representation.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    } // EcInfoModuleClass
} // namespace EcEniEngine.EniGenerator
