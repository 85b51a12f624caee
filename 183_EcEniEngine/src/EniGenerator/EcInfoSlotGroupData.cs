using System;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// This class stores configuration data of a slot group.
    /// </summary>
    internal class EcInfoSlotGroupData
    {
        /// <summary>
        /// The slot group the module is assigned to.
        /// </summary>
        public UInt32 SlotGroup
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the slot group.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Deserializes the contents of the XML slot group descriptor.
        /// </summary>
        /// <param name="serInfo">An IDeserializationInfo object containing the deserialized data.</param>
        /// <param name="slotGroupDataNode">The XML node to be deserialized.</param>
        /// <returns>The deserialized slot group data.</returns>
        public static EcInfoSlotGroupData DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoSlotGroupData slotGroupDataNode)
        {
            // The result is always a new instance; no null check is made on serInfo or
            // slotGroupDataNode, so a null node throws here.
            var slotGroupData = new EcInfoSlotGroupData();

            slotGroupData.SlotGroup = slotGroupDataNode.SlotGroup;
            slotGroupData.Name      = EcEsiText.Get(serInfo, slotGroupDataNode.Name);
            // The image byte array is assigned, not copied, so the node and this object hold the
            // same array.
            slotGroupData.ImageData = slotGroupDataNode.ImageData;

            return slotGroupData;
        }

        /// <summary>
        /// Raw image bytes from the slot group descriptor, as stored on the node.
        /// </summary>
        public byte[] ImageData
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the name of the slot group as a default string representation.
        /// </summary>
        public override string ToString()
        {
            // Name may be null when the descriptor has no name text, so callers that display this
            // must allow for null.
            return Name;
        }
    } // EcInfoSlotGroupData
} // namespace EcEniEngine.EniGenerator
