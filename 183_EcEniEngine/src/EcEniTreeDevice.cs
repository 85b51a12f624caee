/*
 * Identifies a tree device by a numeric id, which appears in debug text and in the names used in
 * tree entry strings.
 */
namespace EcEniEngine
{
    public class EcEniTreeDevice
    {
        public uint UniqueId { get; set; }

        public override string ToString()
        {
            return "Device [" + UniqueId + "]";
        }

        public virtual string ToTreeName()
        {
            return "DEVICE" + UniqueId;
        }
    }
}
