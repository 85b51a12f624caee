namespace EcEniEngine
{
	using System.Collections.Generic;

	/// <summary>
	/// Slave XML data of an EL6631-0010; its module mapping is built as for the EL6731-0010.
	/// </summary>
	internal class EcEniSlaveXmlEl66310010 : EcEniSlaveXml.XmlSlave
	{
		private readonly EcEniSlaveXml _slave;

		public EcEniSlaveXmlEl66310010(EcEniSlaveXml slave)
		{
			_slave = slave;
		}

		public static void GenerateModuleMapping(EcEniSlave slave, List<EcEniSlaveXml.XmlData.Module> modules)
		{
			EcEniSlaveXmlEl67310010.GenerateModuleMapping(slave, modules);
		}
	}
}
