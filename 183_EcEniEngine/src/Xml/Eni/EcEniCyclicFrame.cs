#region using directives
using System.Collections.Generic;
using System.Xml;
#endregion

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// <para> Class <see cref="EcEniCyclicFrame"/> for generating and </para> 
    /// <para> storing the list of commands. </para> 
    /// </summary>
    public class EcEniCyclicFrame
    {
        #region Constructors
        public EcEniCyclicFrame()
        {
            Commands = new List<EcEniCyclicCommand>();
        }
        #endregion

        #region Public properties
        /// <summary> Member property Commands of type EcEniCyclicCommand as List gets and sets </summary>
        public List<EcEniCyclicCommand> Commands { get; set; }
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

            writer.WriteStartElement("Frame");
            foreach (var command in Commands)
            {
                // An MsuComment is written as an XML comment just before its command, outside the
                // Cmd element.
                if (command.MsuComment != null)
                {
                    EcXmlUtility.WriteXmlComment(writer, command.MsuComment);
                }
                command.GenerateXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
