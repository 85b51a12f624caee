using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// <para> Class <see cref="EcEniCopyInfo"/> for each copy info, </para>
    /// <para> which is relevant for the associated cyclic command. </para>
    /// </summary>
    public class EcEniCopyInfo
    {
        #region Public properties
        /// <summary> Member property SrcBitOffs gets and sets </summary>
        public uint SrcBitOffs
        {
            set;
            get;
        }

        /// <summary> Member property DstBitOffs gets and sets </summary>
        public uint DstBitOffs
        {
            set;
            get;
        }

        /// <summary> Member property BitSize gets and sets </summary>
        public uint BitSize
        {
            set;
            get;
        }
        #endregion

        #region Public methods
        #region ToString
        /// <summary>
        /// <para> ToString() creates a string representation </para>
        /// <para> of the set source, destination and size. </para>
        /// </summary>
        /// <returns>
        /// <para> Returns the string representation of the class </para>
        /// <para> configuration. </para>
        /// </returns>
        public override string ToString()
        {
            return "Src " + SrcBitOffs.ToString() + ", Dst " + DstBitOffs.ToString() + ", Size " + BitSize.ToString();
        }
        #endregion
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
            // A null writer is reported and nothing is written.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!"))
                return;

            writer.WriteStartElement("CopyInfo");
            writer.WriteElementString("SrcBitOffs", SrcBitOffs.ToString());
            writer.WriteElementString("DstBitOffs", DstBitOffs.ToString());
            writer.WriteElementString("BitSize", BitSize.ToString());
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
