#region using directives
using System.Collections.Generic;
using System.Xml;
#endregion

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// <para> Class <see cref="EcEniCyclicTask"/> for storing </para>
    /// <para> the frames and information about the task list.  </para>
    /// </summary>
    public class EcEniCyclicTask
    {
        #region Constructors
        public EcEniCyclicTask()
        {
            Frames = new List<EcEniCyclicFrame>();
        }
        #endregion

        #region Public properties
        /// <summary> Member property Comment of type string gets and sets </summary>
        public string Comment { get; set; }

        /// <summary> Member property CycleTime gets and sets </summary>
        public uint? CycleTime { get; set; }

        /// <summary> Member property Priority gets and sets </summary>
        public uint? Priority { get; set; }

        /// <summary> Member property TaskId of type string gets and sets </summary>
        public string TaskId { get; set; }

        /// <summary> Member property Frames storing EcEniCyclicFrame as List gets and sets </summary>
        public List<EcEniCyclicFrame> Frames { get; set; }
        #endregion

        #region Internal methods
        #region GenerateXml
        /// <summary>
        /// <para> GenerateXml() generates an xml node for </para>
        /// <para> storing the ENI data.  </para>
        /// </summary>
        /// <param name="writer"> XmlWriter for storing the ENI </param>
        public void GenerateXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!"))
                return;

            writer.WriteStartElement("Cyclic");
            if (Comment != null)
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            if (CycleTime != null) writer.WriteElementString("CycleTime", CycleTime.ToString());
            if (Priority != null) writer.WriteElementString("Priority", Priority.ToString());
            if (TaskId != null) writer.WriteElementString("TaskId", TaskId);
            foreach (var frame in Frames)
            {
                frame.GenerateXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
