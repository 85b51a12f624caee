#region using directives
using System.Collections.Generic;
using System.Xml;
#endregion

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// <para> Class <see cref="EcEniCyclicCommand"/> for the command, </para>
    /// <para> which is registered and distributed by the slave. </para>
    /// </summary>
    public class EcEniCyclicCommand
    {
        #region Constructors
        public EcEniCyclicCommand()
        {
            State = new List<EcEniStateType>();
            CopyInfos = new List<EcEniCopyInfo>();
        }
        #endregion

        #region Public properties
        /// <summary> Member property State type of EcEniStateType  gets and sets </summary>
        public List<EcEniStateType> State { get; set; }

        /// <summary> Member property Comment of type string gets and sets </summary>
        public string Comment { get; set; }

        /// <summary> Member property Cmd of type EcEniCommandType gets and sets </summary>
        public EcEniCommandType Cmd { get; set; }

        /// <summary> Member property Adp gets and sets </summary>
        public uint? Adp { get; set; }

        /// <summary> Member property Ado gets and sets </summary>
        public uint? Ado { get; set; }

        /// <summary> Member property Addr gets and sets </summary>
        public uint? Addr { get; set; }

        /// <summary> Member property Data gets and sets </summary>
        public byte[] Data { get; set; }

        /// <summary> Member property DataLength gets and sets </summary>
        public uint DataLength { get; set; }

        /// <summary> Member property int? Cnt gets and sets </summary>
        public int? Cnt { get; set; }

        /// <summary> Member property InputOffset gets and sets </summary>
        public uint InputOffs { get; set; }

        /// <summary> Member property OutputOffset gets and sets </summary>
        public uint OutputOffs { get; set; }

        /// <summary> Member property CopyInfos in EcEniCopyInfo, as List gets and sets</summary>
        public List<EcEniCopyInfo> CopyInfos { get; set; }

        /// <summary> Member property MsuComment gets and sets </summary>
        public string MsuComment { get; set; }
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

            writer.WriteStartElement("Cmd");
            foreach (var state in State)
            {
                writer.WriteElementString("State", state.GetName());
            }
            if (Comment != null)
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            // The command type is written as its numeric value, not its name.
            writer.WriteElementString("Cmd", ((uint)Cmd).ToString());
            if (Adp != null) 
            {
                writer.WriteElementString("Adp", Adp.ToString());
            }
            // Writes Ado when it is set and otherwise falls back to Addr, so only one of the two
            // is written.
            if (Ado == null) 
            {
                writer.WriteElementString("Addr", Addr.ToString());
            }
            else
            {
                writer.WriteElementString("Ado", Ado.ToString());
            }
            // Writes Data as hex when there are bytes and otherwise only DataLength, so only one
            // of the two appears.
            if (Data == null || Data.Length == 0)
            {
                writer.WriteElementString("DataLength", DataLength.ToString());
            }
            else
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }
            if (Cnt != null)
            {
                writer.WriteElementString("Cnt", Cnt.ToString());
            }
            writer.WriteElementString("InputOffs", InputOffs.ToString());
            writer.WriteElementString("OutputOffs", OutputOffs.ToString());
            // The CopyInfos wrapper is written only when there is at least one rule; the opening
            // and closing checks must stay paired so the element nesting stays balanced.
            if (CopyInfos.Count>0) writer.WriteStartElement("CopyInfos");
            foreach (var copyInfo in CopyInfos)
            {
                copyInfo.GenerateXml(writer);
            }
            if (CopyInfos.Count>0) writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
