/*
 * Base node whose GetNodeName returns "Unknown" unless a subclass overrides it.
 */
namespace EcEniEngine.Xml.Ebi
{
    public class EcEbiNode
    {
        public virtual string GetNodeName()
        {
            return "Unknown";
        }
    }
}
