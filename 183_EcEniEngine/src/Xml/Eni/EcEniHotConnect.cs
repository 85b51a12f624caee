/*
 * Describes a hot-connect group and writes it as a HotConnect XML element, emitting the optional
 * group name, the member count and one identify command per list entry, in that order.
 */
using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    public class EcEniHotConnect
    {
        #region generation data

        public uint GroupMemberCnt { get; set; }
        public string Name { get; set; }

        public List<EcEniInitCommand> IdentifyInitCommands { get; set; }

        public EcEniHotConnect()
        {
            IdentifyInitCommands = new List<EcEniInitCommand>();
        }

        #endregion

        public void GenerateXml(EcEniFile eniFile, XmlWriter writer)
        {
            // internal consistency check
            if (DraneZa.Logger.InternalError.AssertArgument(eniFile != null, "GenerateXml: eniFile is null!"))
                return;
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!"))
                return;
            writer.WriteStartElement("HotConnect");
            // GroupName is omitted both in V1.0 mode and when Name is null or empty; e.g. Name ""
            // gives only GroupMemberCnt and the commands.
            if (!eniFile.CompatibleToEniSpecV100 && !string.IsNullOrEmpty(Name))
            {
                // not supported in old ENI spec V1.0
                writer.WriteElementString("GroupName", Name);
            }
            writer.WriteElementString("GroupMemberCnt", GroupMemberCnt.ToString());
            foreach (EcEniInitCommand idInitCmd in IdentifyInitCommands)
            {
                // Each command receives the shared eniFile and the IdentifyCmd name, in list
                // order; an empty list writes no commands.
                idInitCmd.GenerateXml(eniFile, writer, "IdentifyCmd");
            }
            writer.WriteEndElement();
        }
    }
}
