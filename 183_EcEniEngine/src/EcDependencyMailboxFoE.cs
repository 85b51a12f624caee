/*
 * Keeps the given EcInfoMailboxFoE; its Update and GenerateXml are empty, so it writes no XML.
 */
namespace EcEniEngine
{
	internal class EcDependencyMailboxFoE
	{
		public EcInfoMailboxFoE Information { get; set; }

		public EcDependencyMailboxFoE(EcInfoMailboxFoE info)
		{
			Information = info;
		}

		public void Update()
		{
		}

		public void GenerateXml(System.Xml.XmlWriter writer)
		{
		}
	}
}
