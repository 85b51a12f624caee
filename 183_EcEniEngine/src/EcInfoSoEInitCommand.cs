/*
 * Holds one SoE init command: an IDN, a channel, the data bytes, the transitions it applies to,
 * and Fixed and Disabled flags. It converts the command from and to an InitCmd XML element. The
 * collection overload of DeserializeXml appends only commands that are not disabled.
 * SerializeToXml writes Fixed, Chn, the transitions, IDN, Data and Comment, but not Disabled or
 * DriveNo, so a command that is read and written back keeps its channel only as the Chn attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Linq;


namespace EcEniEngine
{
    internal class EcInfoSoEInitCommand : IEcInfoInitCommand
    {
        public Boolean Fixed { get; set; }
        public UInt32 Chn { get; set; }
        public Boolean Disabled { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public UInt32 Idn { get; set; }
        public Byte[] Data { get; set; }
        public String Comment { get; set; }
                
        public String DisplayName
        {
            get
            {
                // The IDN is split into bit 15, bits 12 to 14 and bits 0 to 11, and the channel
                // becomes a letter counted from 'A'. For example, Idn 0x8025 with Chn 1 gives
                // "P-0-0037 (B)": bit 15 is set so the letter is P, the drive is 0, and index
                // 0x025 = 37 is padded to four digits.
                UInt32 type = (this.Idn & 0x8000);          // 15
                UInt32 driveNo = (this.Idn & 0x7000) >> 12; // 12..14
                UInt32 index = (this.Idn & 0x0FFF);         // 0..11

                return String.Format("{0}-{1}-{2:D4} ({3})", 
                    (type != 0) ? "P" : "S", 
                    (int)driveNo, 
                    (int)index, 
                    (char)('A' + (char)this.Chn));
            }
        }

        public String Type
        {
            get
            {
                return "SoE";
            }
        }

        public EcInfoSoEInitCommand()
        {
            this.Transition = new List<EcTransitionType>();
        }

        public List<EcTransitionType> GetTransitions()
        {
            // Returns the stored list itself, so changes made through it change this command.
            return this.Transition;
        }

        internal EcInfoSoEInitCommand Clone()
        {
            // The transition list and Data array are copied so the clone does not share them. Data
            // must be non-null here.
            EcInfoSoEInitCommand clone = (EcInfoSoEInitCommand)MemberwiseClone();
            clone.Transition = new List<EcTransitionType>(this.Transition);
            clone.Data = (Byte[])this.Data.Clone();
            return clone;
        }

        internal static void DeserializeXml(EcSerializationInfo serInfo, List<EcInfoSoEInitCommand> soeInitCmds, XPathNodeIterator soeInitCmdNodeIt)
        {
            while (soeInitCmdNodeIt.MoveNext())
            {
                EcInfoSoEInitCommand soeInitCmd = DeserializeXml(serInfo, soeInitCmdNodeIt.Current);
                if (!soeInitCmd.Disabled)
                {
                    soeInitCmds.Add(soeInitCmd);
                }
            }
        }
        
        internal static EcInfoSoEInitCommand DeserializeXml(EcSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            EcInfoSoEInitCommand result = new EcInfoSoEInitCommand();

            String attrFixed = initCmdNode.GetAttribute("Fixed", "");
            if (attrFixed != String.Empty)
            {
                result.Fixed = EcXmlUtility.ParseBoolean (attrFixed);
            }

            String attrChn = initCmdNode.GetAttribute("Chn", "");
            if (attrChn != String.Empty)
            {
                // The Chn attribute sets the channel first, and a DriveNo element read further
                // down overrides it.
                result.Chn = EcXmlUtility.ParseUint(attrChn, serInfo, initCmdNode);
            }
                        
            XPathNodeIterator transitionIt = initCmdNode.Select("Transition");
            while (transitionIt.MoveNext())
            {
                EcTransitionType transition = EcTransitionType.EUndef;
                transition = EcTransitionTypeHelper.Parse (transition, transitionIt.Current.Value);
                result.Transition.Add(transition);
            }

            XPathNavigator idnNode = initCmdNode.SelectSingleNode("IDN");
            // IDN is required. A parse result of UInt32.MaxValue is reported as an ESI error under
            // the Index key, and the value is kept.
            result.Idn = EcXmlUtility.ParseUint(serInfo, idnNode);
            if(result.Idn == UInt32.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, idnNode, "Mailbox.SoE.InitCmd.Index");
            }

            XPathNavigator dataNode = initCmdNode.SelectSingleNode ("Data");
            // Data is dereferenced without a null check, so the element must be present.
            result.Data = EcXmlUtility.ParseHexBinary (dataNode.Value);

            XPathNavigator commentNode = initCmdNode.SelectSingleNode ("Comment");
            if (commentNode != null) 
            {
                result.Comment = commentNode.Value;
            }

            XPathNavigator chnNode = initCmdNode.SelectSingleNode("DriveNo");
            if(chnNode != null)
            {
                result.Chn = EcXmlUtility.ParseUint(chnNode.Value, null, null);
            }

            // Disabled is false unless a Disabled element says otherwise. Both collection readers
            // drop disabled commands.
            XPathNavigator disabledNode = initCmdNode.SelectSingleNode("Disabled");
            if(disabledNode != null)
            {
                result.Disabled = EcXmlUtility.ParseBoolean(disabledNode.Value);
            }
            else
            {
                result.Disabled = false;
            }

            return result;
        }
        
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement ("InitCmd");
            // Fixed is written as Boolean.ToString text ("True"/"False"), and IDN is written in
            // decimal.
            writer.WriteAttributeString ("Fixed", this.Fixed.ToString ());

            EcXmlUtility.WriteOptionalIntAttr (writer, "Chn", this.Chn);

            foreach (EcTransitionType transition in this.Transition) 
            {
                writer.WriteElementString ("Transition", EcTransitionTypeHelper.GetName(transition));
            }

            writer.WriteElementString ("IDN", this.Idn.ToString ());
            writer.WriteElementString ("Data", EcXmlUtility.ToHexBinary (this.Data));

            if (!string.IsNullOrEmpty (this.Comment)) 
            {
                writer.WriteStartElement ("Comment");
                writer.WriteCData (this.Comment);
                writer.WriteEndElement ();
            }

            writer.WriteEndElement ();
        }
    }
}
