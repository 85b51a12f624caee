/*
 * Writes a Cyclic element for one task. It writes the optional comment as CDATA, then the cycle
 * time: the task's own, or the device's CycleTimeUs when the task has none or there are no
 * settings. Optional priority and task id follow, then each frame's XML in list order.
 */
using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine
{
	class EcDependencyCyclicTask
	{
		public EcConfigDeviceCyclicTask Settings { get; private set; }
		public EcConfigDevice DeviceConfig { get; set; }
		public List<EcDependencyFrame> Frames { get; set; }

		public EcDependencyCyclicTask(EcConfigDevice deviceCfg, EcConfigDeviceCyclicTask settings)
		{
			this.DeviceConfig = deviceCfg;
			this.Settings = settings;
			Frames = new List<EcDependencyFrame>();
		}

		public void GenerateXml(XmlWriter writer)
		{
			writer.WriteStartElement("Cyclic");
			if (this.Settings != null)
			{
				if (this.Settings.Comment != null)
				{
					writer.WriteStartElement("Comment");
					writer.WriteCData(this.Settings.Comment);
					writer.WriteEndElement();
				}

				// Every path writes CycleTime exactly once, so the element is never absent.
				if(this.Settings.CycleTime.HasValue)
					writer.WriteElementString("CycleTime", this.Settings.CycleTime.ToString());
				else
					writer.WriteElementString("CycleTime", DeviceConfig.Settings.CycleTimeUs.ToString());

				if(this.Settings.Priority.HasValue)
					writer.WriteElementString("Priority", this.Settings.Priority.ToString());
				if (this.Settings.TaskId != null)
					writer.WriteElementString("TaskId", this.Settings.TaskId);
			}
			else
				writer.WriteElementString("CycleTime", DeviceConfig.Settings.CycleTimeUs.ToString());
			
			foreach(var e in this.Frames)
				e.GenerateXml(writer);
			
			writer.WriteEndElement();
		}
	};
}
