/*
 * Stores the VoE mailbox info handed to its constructor in a settable property, and keeps no other
 * state.
 */
using System.Xml;

namespace EcEniEngine
{
    class EcDependencyMailboxVoE
    {
        public EcInfoMailboxVoE Information { get; set; }

        public EcDependencyMailboxVoE(EcInfoMailboxVoE info)
        {
            Information = info;
        }

        public void Update()
        {
        }

        public void GenerateXml(XmlWriter writer)
        {
        }
    }
}
