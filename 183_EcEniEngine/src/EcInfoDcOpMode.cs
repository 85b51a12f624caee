/*
 * Holds one distributed-clock operation mode: the latch and sync-control register bytes, the cycle
 * and shift times for Sync0 and Sync1 with optional factors, and a list of sync managers with
 * their PDO indices. DeserializeXml builds an instance from an OpMode XPath node, and
 * SerializeToXml writes it back as an OpMode element. Every property setter except those of Name
 * and Desc ends by calling InformationDc.Update(), so the owning DC object is told about each
 * change. The constructor therefore has to receive the DC object before any of those properties is
 * assigned. The boolean enable flags are views onto single bits of the two register bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    class EcInfoDcOpMode
    {
        /// <summary>
        /// Must be non-null before any notifying setter runs; otherwise those setters throw a
        /// NullReferenceException when they call Update.
        /// </summary>
        public EcInfoDc InformationDc { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        
        /// <summary>
        /// Low byte of the AssignActivate value; the latch enable flags below are bits of this
        /// byte.
        /// </summary>
        byte _regLatch;
        public byte RegLatch 
        {
            get { return _regLatch; }
            set { _regLatch = value; InformationDc.Update(); } 
        }

        /// <summary>
        /// High byte of the AssignActivate value; the sync enable flags below are bits of this
        /// byte.
        /// </summary>
        byte _regSyncControl;
        public byte RegSyncControl 
        {
            get { return _regSyncControl; }
            set { _regSyncControl = value; InformationDc.Update(); }
        }

        /// <summary>
        /// Null means the CycleTimeSync0 element had no Factor attribute; the other nullable factor
        /// fields follow the same rule.
        /// </summary>
        int? _factorCycleTimeSync0;
        public int? FactorCycleTimeSync0 
        {
            get { return _factorCycleTimeSync0; }
            set { _factorCycleTimeSync0 = value; InformationDc.Update(); } 
        }
        
        uint _cycleTimeSync0;
        public uint CycleTimeSync0 
        {
            get { return _cycleTimeSync0; }
            set { _cycleTimeSync0 = value; InformationDc.Update(); }
        }
        
        int? _factorShiftTimeSync0;
        public int? FactorShiftTimeSync0 
        {
            get { return  _factorShiftTimeSync0; }
            set { _factorShiftTimeSync0 = value; InformationDc.Update(); } 
        }
        
        /// <summary>
        /// Set only when a ShiftTimeSync0 element carries an Input attribute; otherwise it keeps
        /// its default of false.
        /// </summary>
        bool  _inputShiftTimeSync0;
        public bool InputShiftTimeSync0 
        {
            get { return _inputShiftTimeSync0; }
            set { _inputShiftTimeSync0 = value; InformationDc.Update(); }
        }

        int _shiftTimeSync0;
        public int ShiftTimeSync0 
        {
            get { return _shiftTimeSync0; }
            set { _shiftTimeSync0 = value; InformationDc.Update(); }
        }
        
        int? _factorCycleTimeSync1;
        public int? FactorCycleTimeSync1 
        {
            get { return _factorCycleTimeSync1; }
            set { _factorCycleTimeSync1 = value; InformationDc.Update(); }
        }
        
        uint _cycleTimeSync1;
        public uint CycleTimeSync1 
        {
            get { return _cycleTimeSync1; }
            set { _cycleTimeSync1 = value; InformationDc.Update(); }
        }
        
        int? _factorShiftTimeSync1;
        public int? FactorShiftTimeSync1 
        {
            get { return _factorShiftTimeSync1; }
            set { _factorShiftTimeSync1 = value; InformationDc.Update(); }
        }
        
        bool _inputShiftTimeSync1;
        public bool InputShiftTimeSync1 
        {
            get { return _inputShiftTimeSync1; }
            set { _inputShiftTimeSync1 = value; InformationDc.Update(); } 
        }
        
        int _shiftTimeSync1;
        public int ShiftTimeSync1 
        {
            get { return _shiftTimeSync1; }
            set { _shiftTimeSync1 = value; InformationDc.Update(); }
        }
        /// <summary>
        /// Only replacing the whole list calls Update; adding to the returned list, as
        /// DeserializeXml does, does not.
        /// </summary>
        List<EcInfoDcOpMode.Sm> _smList;
        public List<EcInfoDcOpMode.Sm> SmList 
        {
            get { return _smList; }
            set { _smList = value; InformationDc.Update(); }
        }
        /// <summary>
        /// Bit 0 (value 1) of RegSyncControl; writing goes through the RegSyncControl setter, so
        /// Update runs once per change. Example: clearing from 0x03 gives 0x03 &amp; ~1 = 0x02; the
        /// cast is needed because ~1 is an int.
        /// </summary>
        public bool SyncOutEnabled 
        {
            get { return (RegSyncControl & 1) != 0; }
            set
            {
                if (value)
                {
                    RegSyncControl |= 1;
                }
                else
                {
                    RegSyncControl = (byte)(RegSyncControl & ~1);
                }
            }
        }

        /// <summary>
        /// Bit 1 (value 2) of RegSyncControl, e.g. 0x03 reads as enabled and 0x01 as disabled.
        /// </summary>
        public bool Sync0Enabled 
        {
            get { return (RegSyncControl & 2) != 0; }
            set
            {
                if (value)
                {
                    RegSyncControl |= 2;
                }
                else
                {
                    RegSyncControl = (byte)(RegSyncControl & ~2);
                }
            }
        }

        /// <summary>
        /// Bit 2 (value 4) of RegSyncControl; setting it on 0x03 yields 0x07.
        /// </summary>
        public bool Sync1Enabled 
        {
            get { return (RegSyncControl & 4) != 0; }
            set
            {
                if (value)
                {
                    RegSyncControl |= 4;
                }
                else
                {
                    RegSyncControl = (byte)(RegSyncControl & ~4);
                }
            }
        }

        /// <summary>
        /// Bit 4 (0x10) of RegLatch, set and cleared through the RegLatch setter so Update is
        /// called.
        /// </summary>
        public bool Latch0Enabled 
        {
            get { return (RegLatch & 0x10) != 0; }
            set 
            {
                if (value)
                {
                    RegLatch |= 0x10;
                }
                else
                {
                    RegLatch = (byte)(RegLatch & ~0x10);
                }
            }
        }

        /// <summary>
        /// Bit 5 (0x20) of RegLatch; clearing from 0x30 leaves 0x10, so Latch0 stays enabled.
        /// </summary>
        public bool Latch1Enabled 
        {
            get { return (RegLatch & 0x20) != 0; }
            set
            {
                if (value)
                {
                    RegLatch |= 0x20;
                }
                else
                {
                    RegLatch = (byte)(RegLatch & ~0x20);
                }
            }
        }

        /// <summary>
        /// Key used to identify the mode: a mode named "UserDefined" returns only its name, any
        /// other returns Name.Desc, e.g. "DC" and "Sync0" give "DC.Sync0". A null Name throws; a
        /// null Desc is concatenated as empty text, giving "DC.".
        /// </summary>
        public string SearchKey
        {
            get
            {
                if (Name.Equals("UserDefined"))
                {
                    return Name;
                }

                return Name + "." + Desc;
            }
        }

        public EcInfoDcOpMode(EcInfoDc dc)
        {
            InformationDc = dc;
            _smList = new List<EcInfoDcOpMode.Sm>();
        }
        /// <summary>
        /// Scans the list in order and returns the OsFac of the first entry whose Index equals the
        /// PDO's index and whose OsFac is set; matching entries without OsFac are passed over.
        /// Returns null when nothing matches or an argument check fails.
        /// </summary>
        public static int? LookupOsFacFirstOf(List<EcInfoDcOpMode.Sm.Pdo> pdos, EcInfoPdo pdo)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(pdos != null, "LookupFirstOf: pdos is null!"))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(pdo != null, "LookupFirstOf: pdo is null!"))
            {
                return null;
            }

            foreach (var p in pdos)
            {
                if (p.Index == pdo.Index && p.OsFac != null)
                {
                    return p.OsFac;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as above but ignores OsFac: true as soon as any entry has the PDO's index,
        /// false on no match or a failed argument check.
        /// </summary>
        public static bool LookupPdoFirstOf(List<EcInfoDcOpMode.Sm.Pdo> pdos, EcInfoPdo pdo)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(pdos != null, "LookupFirstOf: pdos is null!"))
            {
                return false;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(pdo != null, "LookupFirstOf: pdo is null!"))
            {
                return false;
            }

            foreach (var p in pdos)
            {
                if (p.Index == pdo.Index)
                {
                    return true;
                }
            }
            return false;
        }

        public static EcInfoDcOpMode DeserializeXml(EcSerializationInfo serInfo, XPathNavigator opmodeNode, EcInfoDc dc)
        {
            // The new instance gets the DC object first so that every property assignment below
            // can call Update.
            EcInfoDcOpMode opmode = new EcInfoDcOpMode(dc);

            // Name
            var nameNode = opmodeNode.SelectSingleNode("Name");
            // Name is required: if the element is missing, reading Value from the null node
            // throws.
            opmode.Name = nameNode.Value;
            var descNode = opmodeNode.SelectSingleNode("Desc");
            if (descNode != null)
            {
                opmode.Desc = descNode.Value;
            }

            // Assign Activate
            var assignActivateNode = opmodeNode.SelectSingleNode("AssignActivate");
            // Parsed as hex; uint.MaxValue marks a failed parse, which is reported but not
            // stopped, so both register bytes then become 0xFF. Example: 0x0300 gives RegLatch
            // 0x00 and RegSyncControl 0x03, enabling SyncOut and Sync0.
            uint regs = EcXmlUtility.ParseHexInt(serInfo, assignActivateNode);
            if (regs == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, assignActivateNode, "DC.AssignActivate");
            }
            opmode.RegLatch = (byte)regs;
            opmode.RegSyncControl = (byte)(regs >> 8);

            // Cycle Time Sync0
            var cycleTimeSync0Node = opmodeNode.SelectSingleNode("CycleTimeSync0");
            if (cycleTimeSync0Node != null)
            {
                // XPathNavigator.GetAttribute returns an empty string for an absent attribute, so
                // the factor stays null unless the attribute exists. An int.MaxValue result is
                // reported, but the value is still kept.
                string factorCycleTimeSync0Value = cycleTimeSync0Node.GetAttribute("Factor", "");
                if (factorCycleTimeSync0Value != string.Empty)
                {
                    opmode.FactorCycleTimeSync0 = EcXmlUtility.ParseInt(factorCycleTimeSync0Value, serInfo, cycleTimeSync0Node);
                    if (opmode.FactorCycleTimeSync0 == int.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync0Node, "DC.FactorCycleTimeSync0");
                    }
                }
                // The element text is required once the element exists; uint.MaxValue signals a
                // failed parse and is reported while the value is kept.
                opmode.CycleTimeSync0 = EcXmlUtility.ParseUint(cycleTimeSync0Node.Value);
                if (opmode.CycleTimeSync0 == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync0Node, "DC.CycleTimeSync0");
                }
            }

            // Shift Time Sync0
            var shiftTimeSync0Node = opmodeNode.SelectSingleNode("ShiftTimeSync0");
            if (shiftTimeSync0Node != null)
            {
                string factorShiftTimeSync0Value = shiftTimeSync0Node.GetAttribute("Factor", "");
                if (factorShiftTimeSync0Value != string.Empty)
                {
                    opmode.FactorShiftTimeSync0 = EcXmlUtility.ParseInt(factorShiftTimeSync0Value, serInfo, shiftTimeSync0Node);
                    if (opmode.FactorShiftTimeSync0 == int.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync0Node, "DC.FactorShiftTimeSync0");
                    }
                }
                // Only a present Input attribute changes the flag; its text goes through
                // ParseBoolean.
                string inpushiftTimeSync0value = shiftTimeSync0Node.GetAttribute("Input", "");
                if (inpushiftTimeSync0value != string.Empty)
                {
                    opmode.InputShiftTimeSync0 = EcXmlUtility.ParseBoolean(serInfo, inpushiftTimeSync0value);
                }
                // The shift time is a signed value; int.MaxValue is the parse failure mark and is
                // reported.
                opmode.ShiftTimeSync0 = EcXmlUtility.ParseInt(shiftTimeSync0Node.Value, serInfo, shiftTimeSync0Node);
                if (opmode.ShiftTimeSync0 == int.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync0Node, "DC.ShiftTimeSync0");
                }
            }

            // Cycle Time Sync1
            var cycleTimeSync1Node = opmodeNode.SelectSingleNode("CycleTimeSync1");
            // Same steps as Sync0: optional Factor attribute, then the required cycle time text,
            // each checked against its failure mark.
            if (cycleTimeSync1Node != null)
            {
                string factorCycleTimeSync1Value = cycleTimeSync1Node.GetAttribute("Factor", "");
                if (factorCycleTimeSync1Value != string.Empty)
                {
                    opmode.FactorCycleTimeSync1 = EcXmlUtility.ParseInt(factorCycleTimeSync1Value, serInfo, cycleTimeSync1Node);
                    if (opmode.FactorCycleTimeSync1 == int.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync1Node, "DC.FactorCycleTimeSync1");
                    }
                }
                opmode.CycleTimeSync1 = EcXmlUtility.ParseUint(cycleTimeSync1Node.Value);
                if (opmode.CycleTimeSync1 == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync1Node, "DC.CycleTimeSync1");
                }
            }

            // Shift Time Sync1
            var shiftTimeSync1Node = opmodeNode.SelectSingleNode("ShiftTimeSync1");
            // Same steps as ShiftTimeSync0: optional Factor, optional Input, then the shift time
            // text.
            if (shiftTimeSync1Node != null)
            {
                string factorShiftTimeSync1Value = shiftTimeSync1Node.GetAttribute("Factor", "");
                if (factorShiftTimeSync1Value != string.Empty)
                {
                    opmode.FactorShiftTimeSync1 = EcXmlUtility.ParseInt(factorShiftTimeSync1Value, serInfo, shiftTimeSync1Node);
                    if (opmode.FactorShiftTimeSync1 == int.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync1Node, "DC.FactorShiftTimeSync1");
                    }
                }
                string inputShiftTimeSync1Value = shiftTimeSync1Node.GetAttribute("Input", "");
                if (inputShiftTimeSync1Value != string.Empty)
                {
                    opmode.InputShiftTimeSync1 = EcXmlUtility.ParseBoolean(serInfo, inputShiftTimeSync1Value);
                }
                opmode.ShiftTimeSync1 = EcXmlUtility.ParseInt(shiftTimeSync1Node.Value, serInfo, shiftTimeSync1Node);
                if (opmode.ShiftTimeSync1 == int.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync1Node, "DC.ShiftTimeSync1");
                }
            }

            // Sync Managers
            var smNodeIter = opmodeNode.Select("Sm");
            // Each Sm child is converted and appended in document order; the appends bypass the
            // SmList setter, so no Update is raised for them.
            while (smNodeIter.MoveNext())
            {
                var sm = DeserializeXmlOpModeSm(serInfo, smNodeIter.Current);
                opmode.SmList.Add(sm);
            }

            return opmode;
        }

        /// <summary>
        /// Always writes all four timing elements, even when the source XML lacked them, so an
        /// absent element comes back with value 0 and no Factor. Desc is written as a CDATA
        /// section.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("OpMode");

            // Name
            writer.WriteElementString("Name", Name);
            writer.WriteStartElement("Desc");
            writer.WriteCData(Desc);
            writer.WriteEndElement();

            // Assign activate
            ushort reg = (ushort)((RegSyncControl << 8) | RegLatch);
            writer.WriteElementString("AssignActivate", reg.ToString());

            // Cycle Time Sync0
            writer.WriteStartElement("CycleTimeSync0");
            EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorCycleTimeSync0);
            writer.WriteValue(CycleTimeSync0);
            writer.WriteEndElement();

            // Shift Time Sync0
            writer.WriteStartElement("ShiftTimeSync0");
            EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorShiftTimeSync0);
            writer.WriteValue(ShiftTimeSync0);
            writer.WriteEndElement();

            // Cycle Time Sync1
            writer.WriteStartElement("CycleTimeSync1");
            EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorCycleTimeSync1);
            writer.WriteValue(CycleTimeSync1);
            writer.WriteEndElement();

            // Shift Time Sync1
            writer.WriteStartElement("ShiftTimeSync1");
            EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorShiftTimeSync1);
            writer.WriteValue(ShiftTimeSync1);
            writer.WriteEndElement();

            // One Sm element per list entry, in list order, nested inside the OpMode element.
            foreach (var sm in SmList)
            {
                SerializeToXmlOpModeSm(writer, sm);
            }

            // EOF
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the required No attribute, then every Pdo child; a failed number parse is reported
        /// under the matching DC.OpMode name, and the value is still stored.
        /// </summary>
        private static EcInfoDcOpMode.Sm DeserializeXmlOpModeSm(EcSerializationInfo serInfo, XPathNavigator opmodeSmNode)
        {
            Sm sm = new Sm();

            string smNoAttr = opmodeSmNode.GetAttribute("No", "");
            sm.No = EcXmlUtility.ParseInt(smNoAttr, serInfo, opmodeSmNode);
            if (sm.No == int.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, opmodeSmNode, "DC.OpMode.Sm.No");
            }

            // Pdo
            var pdoNodeIter = opmodeSmNode.Select("Pdo");
            while (pdoNodeIter.MoveNext())
            {
                if (pdoNodeIter.Current == null)
                {
                    continue;
                }
                var pdoNode = pdoNodeIter.Current;
                Sm.Pdo pdo = new Sm.Pdo();
                // The PDO index is the element text parsed as hex; uint.MaxValue marks a failure.
                pdo.Index = EcXmlUtility.ParseHexInt(pdoNode.Value, serInfo, pdoNode);
                if (pdo.Index == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, pdoNodeIter.Current, "DC.OpMode.Sm.Pdo.Index");
                }
                // OSFac is optional; an absent or empty attribute leaves OsFac null, which the
                // lookup methods above treat as "no factor".
                string osFac = pdoNode.GetAttribute("OSFac", "");
                if (!String.IsNullOrEmpty(osFac))
                {
                    pdo.OsFac = EcXmlUtility.ParseInt(osFac, serInfo, pdoNodeIter.Current);
                    if (pdo.OsFac == int.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, pdoNodeIter.Current, "DC.OpMode.Sm.Pdo.OSFac");
                    }
                }
                sm.Pdos.Add(pdo);
            }
            return sm;
        }

        /// <summary>
        /// Writes one Sm element with its No attribute and one Pdo child per entry, carrying OSFac
        /// through WriteOptionalIntAttr and the index as element text.
        /// </summary>
        private void SerializeToXmlOpModeSm(XmlWriter writer, Sm sm)
        {
            writer.WriteStartElement("Sm");
            writer.WriteAttributeString("No", sm.No.ToString());

            foreach (var pdo in sm.Pdos)
            {
                writer.WriteStartElement("Pdo");
                EcXmlUtility.WriteOptionalIntAttr(writer, "OSFac", pdo.OsFac);
                writer.WriteValue(pdo.Index.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        /// <summary>
        /// One sync manager entry of an operation mode; Pdos is created in the constructor and can
        /// be replaced only from this class or a derived one.
        /// </summary>
        public class Sm
        {
            public Sm() 
            {
                Pdos = new List<EcInfoDcOpMode.Sm.Pdo>();
            }
            public int No { get; set;  }
            public List<EcInfoDcOpMode.Sm.Pdo> Pdos { get; protected set; }
            /// <summary>
            /// A PDO reference inside a sync manager entry: Index is parsed from hex text, and
            /// OsFac is null when no OSFac attribute was given.
            /// </summary>
            public class Pdo
            {
                public uint Index { get; set; }
                public int? OsFac { get; set; }
            }
        }
    }
}
