/*
 * Models one DC operation mode of a slave: the two AssignActivate register bytes, optional SYNC0
 * and SYNC1 cycle and shift times with their factors, and per-Sm lists of Pdo entries.
 * DeserializeXml reads an OpMode element into these fields, and SerializeToXml writes them back in
 * a fixed element order. Each property setter stores its value and then calls Update on the owning
 * EcEsiInfoDc. InformationDc must therefore be set before any property is assigned, which the
 * constructor does. The Sync and Latch flag properties read and write single bits of the two
 * register bytes through those same setters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoDcOpMode
    {
        /// <summary>
        /// Low byte of AssignActivate; Latch0Enabled and Latch1Enabled work on its bits 0x10 and
        /// 0x20.
        /// </summary>
        byte _regLatch;
        /// <summary>
        /// High byte of AssignActivate; SyncOutEnabled, Sync0Enabled and Sync1Enabled work on its
        /// bits 0x01, 0x02 and 0x04.
        /// </summary>
        byte _regSyncControl;

        /// <summary>
        /// Nullable so an absent element or Factor attribute stays null; SerializeToXml writes a
        /// Sync element only when its time value is non-null.
        /// </summary>
        int? _factorCycleTimeSync0;
        uint? _cycleTimeSync0;
        int? _factorShiftTimeSync0;
        bool _inputShiftTimeSync0;
        int? _shiftTimeSync0;
        int? _factorCycleTimeSync1;
        uint? _cycleTimeSync1;
        int? _factorShiftTimeSync1;
        bool _inputShiftTimeSync1;
        int? _shiftTimeSync1;

        List<Sm> _smList;

        /// <summary>
        /// One Sm child of the op mode: its No attribute and the Pdo entries listed under it, in
        /// document order.
        /// </summary>
        public class Sm
        {
            public class Pdo
            {
                /// <summary>
                /// Parsed from hexadecimal text in DeserializeXmlOpModeSm and compared against
                /// EcEsiInfoPdo.Index by the two lookup helpers.
                /// </summary>
                public uint Index { get; set; }
                /// <summary>
                /// Null when the Pdo element has no OSFac attribute or an empty one.
                /// </summary>
                public int? OsFac { get; set; }
            }

            public int No { get; set; }
            public List<Pdo> Pdos { get; protected set; }

            public Sm()
            {
                Pdos = new List<Pdo>();
            }

        }

        public EcEsiInfoDc InformationDc { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }

        /// <summary>
        /// Set directly or through a Latch/Sync flag property; either way InformationDc.Update is
        /// called, so InformationDc must not be null.
        /// </summary>
        public byte RegLatch { get { return _regLatch; } set { _regLatch = value; InformationDc.Update(); } }
        public byte RegSyncControl { get { return _regSyncControl; } set { _regSyncControl = value; InformationDc.Update(); } }

        public int? FactorCycleTimeSync0 { get { return _factorCycleTimeSync0; } set { _factorCycleTimeSync0 = value; InformationDc.Update(); } }
        public uint? CycleTimeSync0 { get { return _cycleTimeSync0; } set { _cycleTimeSync0 = value; InformationDc.Update(); } }
        public int? FactorShiftTimeSync0 { get { return _factorShiftTimeSync0; } set { _factorShiftTimeSync0 = value; InformationDc.Update(); } }
        public bool InputShiftTimeSync0 { get { return _inputShiftTimeSync0; } set { _inputShiftTimeSync0 = value; InformationDc.Update(); } }
        public int? ShiftTimeSync0 { get { return _shiftTimeSync0; } set { _shiftTimeSync0 = value; InformationDc.Update(); } }
        public int? FactorCycleTimeSync1 { get { return _factorCycleTimeSync1; } set { _factorCycleTimeSync1 = value; InformationDc.Update(); } }
        public uint? CycleTimeSync1 { get { return _cycleTimeSync1; } set { _cycleTimeSync1 = value; InformationDc.Update(); } }
        public int? FactorShiftTimeSync1 { get { return _factorShiftTimeSync1; } set { _factorShiftTimeSync1 = value; InformationDc.Update(); } }
        public bool InputShiftTimeSync1 { get { return _inputShiftTimeSync1; } set { _inputShiftTimeSync1 = value; InformationDc.Update(); } }
        public int? ShiftTimeSync1 { get { return _shiftTimeSync1; } set { _shiftTimeSync1 = value; InformationDc.Update(); } }

        public List<Sm> SmList { get { return _smList; } set { _smList = value; InformationDc.Update(); } }

        /// <summary>
        /// Example: with RegSyncControl 0x03, SyncOutEnabled and Sync0Enabled read true and
        /// Sync1Enabled false; setting Sync1Enabled true gives 0x07, then clearing SyncOutEnabled
        /// gives 0x06.
        /// </summary>
        public bool SyncOutEnabled
        {
            get { return (RegSyncControl & 0x01) != 0; }
            set
            {
                // Clearing uses ~0x01, an int expression, so the result is cast back to byte; all
                // other bits are kept. Both branches assign through RegSyncControl, so Update runs
                // even when the bit was already in the requested state.
                if (value) RegSyncControl |= 0x01;
                else RegSyncControl = (byte)(RegSyncControl & ~0x01);

            }
        }

        public bool Sync0Enabled
        {
            get { return (RegSyncControl & 0x02) != 0; }
            set
            {
                if (value) RegSyncControl |= 0x02;
                else RegSyncControl = (byte)(RegSyncControl & ~0x02);

            }
        }
        public bool Sync1Enabled
        {
            get { return (RegSyncControl & 0x04) != 0; }
            set
            {
                if (value) RegSyncControl |= 0x04;
                else RegSyncControl = (byte)(RegSyncControl & ~0x04);

            }
        }

        public bool Latch0Enabled
        {
            get { return (RegLatch & 0x10) != 0; }
            set
            {
                if (value) RegLatch |= 0x10;
                else RegLatch = (byte)(RegLatch & ~0x10);

            }
        }

        public bool Latch1Enabled
        {
            get { return (RegLatch & 0x20) != 0; }
            set
            {
                if (value) RegLatch |= 0x20;
                else RegLatch = (byte)(RegLatch & ~0x20);

            }
        }

        /// <summary>
        /// Name null gives null; "UserDefined" is returned alone; otherwise Name and Desc are
        /// joined with a dot, e.g. "A" and "B" give "A.B", and a null Desc gives "A.".
        /// </summary>
        public string SearchKey
        {
            get
            {
                if (Name == null) return null;
                if (Name.Equals("UserDefined")) return Name;
                return Name + "." + Desc;
            }
        }

        /// <summary>
        /// The Sm list starts empty here, so DeserializeXml can append to it without creating it
        /// first.
        /// </summary>
        public EcEsiInfoDcOpMode(EcEsiInfoDc dc)
        {
            InformationDc = dc;
            _smList = new List<Sm>();
        }


        /// <summary>
        /// Returns the OsFac of the first entry whose Index equals pdo.Index and whose OsFac is
        /// set; returns null when none qualifies or an argument check fails.
        /// </summary>
        public static int? LookupOsFacFirstOf(List<Sm.Pdo> pdos, EcEsiInfoPdo pdo)
        {
            if (DraneZa.Logger.InternalError.AssertListArgument(pdos, "LookupFirstOf: pdos is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(pdo != null, "LookupFirstOf: pdo is null!")) return null;

            foreach (Sm.Pdo sm in pdos)
            {
                // An entry with a matching Index but no OsFac is passed over, so a later entry
                // with the same Index can still supply the value.
                if (sm.Index != pdo.Index) continue;

                if (sm.OsFac != null)
                    return sm.OsFac;
            }

            return null;
        }

        /// <summary>
        /// True as soon as any entry's Index equals pdo.Index; false for an empty list, no match,
        /// or a failed argument check.
        /// </summary>
        public static bool LookupPdoFirstOf(List<Sm.Pdo> pdos, EcEsiInfoPdo pdo)
        {
            if (DraneZa.Logger.InternalError.AssertListArgument(pdos, "LookupFirstOf: pdos is null!")) return false;
            if (DraneZa.Logger.InternalError.AssertArgument(pdo != null, "LookupFirstOf: pdo is null!")) return false;

            foreach (Sm.Pdo sm in pdos)
            {
                if (sm.Index != pdo.Index) continue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null if either argument check fails; otherwise builds the op mode with dc as
        /// owner, so every setter used below reaches dc.Update.
        /// </summary>
        public static EcEsiInfoDcOpMode DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator opmodeNode, EcEsiInfoDc dc)
        {

            if (DraneZa.Logger.InternalError.AssertArgument(opmodeNode != null, "DeserializeXml: opmodeNode is null!")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(dc != null, "DeserializeXml: dc is null!")) return null;

            var opMode = new EcEsiInfoDcOpMode(dc);

            var nameNode = opmodeNode.SelectSingleNode("Name");
            // Name is required: the assert is only active in debug builds, and the next line reads
            // nameNode.Value in every build.
            System.Diagnostics.Debug.Assert(nameNode != null, "nameNode != null");
            opMode.Name = nameNode.Value;

            var descNode = opmodeNode.SelectSingleNode("Desc");
            if (descNode != null)
            {
                opMode.Desc = descNode.Value;
            }

            var assignactivateNode = opmodeNode.SelectSingleNode("AssignActivate");
            System.Diagnostics.Debug.Assert(assignactivateNode != null, "assignactivateNode != null");
            var regs = EcXmlUtility.ParseHexInt(serInfo, assignactivateNode);


            // A result of uint.MaxValue is reported as an ESI error, but parsing continues and the
            // truncated bytes below are still stored.
            if (regs == uint.MaxValue)
                EcXmlUtility.ReportEsiError(serInfo, assignactivateNode, "DC.AssignActivate");

            // The low byte goes to RegLatch and the next byte to RegSyncControl; higher bits are
            // dropped. Example: 0x0300 gives RegLatch 0x00 and RegSyncControl 0x03.
            opMode.RegLatch = (byte)regs;
            opMode.RegSyncControl = (byte)(regs >> 8);

            // Each of the four Sync sections is optional and read the same way: an optional Factor
            // attribute, then the element text as the time; a MaxValue result is reported as an
            // ESI error and still stored.
            var cycleTimeSync0Node = opmodeNode.SelectSingleNode("CycleTimeSync0");

            if (cycleTimeSync0Node != null)
            {
                var attr = cycleTimeSync0Node.GetAttribute("Factor", "");

                if (attr != string.Empty)
                {
                    opMode.FactorCycleTimeSync0 = EcXmlUtility.ParseInt(attr, serInfo, cycleTimeSync0Node);
                    if (opMode.FactorCycleTimeSync0 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync0Node, "DC.FactorCycleTimeSync0");
                }

                // The cycle time is parsed as unsigned and without the serialization info or node
                // passed to the other parses.
                opMode.CycleTimeSync0 = EcXmlUtility.ParseUint(cycleTimeSync0Node.Value, null, null);
                if (opMode.CycleTimeSync0 == uint.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync0Node, "DC.CycleTimeSync0");
            }

            var shiftTimeSync0Node = opmodeNode.SelectSingleNode("ShiftTimeSync0");

            if (shiftTimeSync0Node != null)
            {
                var attr = shiftTimeSync0Node.GetAttribute("Factor", "");

                if (attr != string.Empty)
                {
                    opMode.FactorShiftTimeSync0 = EcXmlUtility.ParseInt(attr, serInfo, shiftTimeSync0Node);
                    if (opMode.FactorShiftTimeSync0 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync0Node, "DC.FactorShiftTimeSync0");
                }

                // Input is read only on the shift elements; a missing attribute leaves the flag
                // false.
                attr = shiftTimeSync0Node.GetAttribute("Input", "");

                if (attr != string.Empty)
                {
                    opMode.InputShiftTimeSync0 = EcXmlUtility.ParseBoolean(serInfo, attr);
                }

                // Shift times are signed ints, so a negative shift can be held, unlike the
                // unsigned cycle times.
                opMode.ShiftTimeSync0 = EcXmlUtility.ParseInt(shiftTimeSync0Node.Value, serInfo, shiftTimeSync0Node);

                if (opMode.ShiftTimeSync0 == int.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync0Node, "DC.ShiftTimeSync0");
            }
            var cycleTimeSync1Node = opmodeNode.SelectSingleNode("CycleTimeSync1");

            if (cycleTimeSync1Node != null)
            {
                var attr = cycleTimeSync1Node.GetAttribute("Factor", "");

                if (attr != string.Empty)
                {
                    opMode.FactorCycleTimeSync1 = EcXmlUtility.ParseInt(attr, serInfo, cycleTimeSync1Node);
                    if (opMode.FactorCycleTimeSync1 == int.MaxValue) 
                        EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync1Node, "DC.FactorCycleTimeSync1");
                }
                opMode.CycleTimeSync1 = EcXmlUtility.ParseUint(cycleTimeSync1Node.Value, null, null);
                if (opMode.CycleTimeSync1 == uint.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, cycleTimeSync1Node, "DC.CycleTimeSync1");
            }

            var shiftTimeSync1Node = opmodeNode.SelectSingleNode("ShiftTimeSync1");

            if (shiftTimeSync1Node != null)
            {
                var attr = shiftTimeSync1Node.GetAttribute("Factor", "");

                if (attr != string.Empty)
                {
                    opMode.FactorShiftTimeSync1 = EcXmlUtility.ParseInt(attr, serInfo, shiftTimeSync1Node);
                    if (opMode.FactorShiftTimeSync1 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync1Node, "DC.FactorShiftTimeSync1");
                }

                attr = shiftTimeSync1Node.GetAttribute("Input", "");

                if (attr != string.Empty)
                {
                    opMode.InputShiftTimeSync1 = EcXmlUtility.ParseBoolean(serInfo, attr);
                }

                opMode.ShiftTimeSync1 = EcXmlUtility.ParseInt(shiftTimeSync1Node.Value, serInfo, shiftTimeSync1Node);
                if (opMode.ShiftTimeSync1 == int.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, shiftTimeSync1Node, "DC.ShiftTimeSync1");
            }

            // Each Sm child becomes one Sm entry, appended in document order.
            var smNodeIterator = opmodeNode.Select("Sm");
            while (smNodeIterator.MoveNext())
            {
                var sm = DeserializeXmlOpModeSm(serInfo, smNodeIterator.Current);
                opMode.SmList.Add(sm);
            }

            return opMode;
        }

        /// <summary>
        /// Writes Name, Desc as CDATA, AssignActivate, then only the Sync elements whose time is
        /// non-null, then each Sm, in the same order DeserializeXml reads them.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!")) return;

            writer.WriteStartElement("OpMode");
            writer.WriteElementString("Name", Name);
            writer.WriteStartElement("Desc"); writer.WriteCData(Desc); writer.WriteEndElement();
            // Recombines the two bytes split during deserialization: RegSyncControl 0x03 and
            // RegLatch 0x00 give 0x0300.
            var r = (ushort)((RegSyncControl << 8) | RegLatch);
            writer.WriteElementString("AssignActivate", EcXmlUtility.ToHexDec(r));

            if (CycleTimeSync0 != null)
            {
                writer.WriteStartElement("CycleTimeSync0");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorCycleTimeSync0);
                writer.WriteValue(CycleTimeSync0.Value);
                writer.WriteEndElement();
            }

            if (ShiftTimeSync0 != null)
            {
                writer.WriteStartElement("ShiftTimeSync0");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorShiftTimeSync0);
                writer.WriteValue(ShiftTimeSync0.Value);
                writer.WriteEndElement();
            }

            if (CycleTimeSync1 != null)
            {
                writer.WriteStartElement("CycleTimeSync1");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorCycleTimeSync1);
                writer.WriteValue(CycleTimeSync1.Value);
                writer.WriteEndElement();
            }

            if (ShiftTimeSync1 != null)
            {
                writer.WriteStartElement("ShiftTimeSync1");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorShiftTimeSync1);
                writer.WriteValue(ShiftTimeSync1.Value);
                writer.WriteEndElement();
            }

            foreach (var sm in SmList)
            {
                SerializeToXmlOpModeSm(writer, sm);
            }

            writer.WriteEndElement();
        }

        private static EcEsiInfoDcOpMode.Sm DeserializeXmlOpModeSm(EcEsiSerializationInfo serInfo, XPathNavigator opmodeSmNode)
        {
            EcEsiInfoDcOpMode.Sm sm = new EcEsiInfoDcOpMode.Sm();

            var smNoStr = opmodeSmNode.GetAttribute("No", "");
            // GetAttribute returns an empty string, not null, for a missing No attribute, so this
            // assert does not catch that case and the empty string reaches ParseInt.
            System.Diagnostics.Debug.Assert(smNoStr != null, "smNoAttr != null");
            sm.No = EcXmlUtility.ParseInt(smNoStr, serInfo, opmodeSmNode);

            if (sm.No == int.MaxValue)
                EcXmlUtility.ReportEsiError(serInfo, opmodeSmNode, "DC.OpMode.Sm.No");

            var pdoNodeIterator = opmodeSmNode.Select("Pdo");
            while (pdoNodeIterator.MoveNext())
            {
                if (pdoNodeIterator.Current == null)
                    continue;
                var pdoNode = pdoNodeIterator.Current;
                var pdo = new Sm.Pdo();
                // Index is parsed as hexadecimal; a uint.MaxValue result is reported, and the
                // entry is still added below.
                pdo.Index = EcXmlUtility.ParseHexInt(pdoNode.Value, serInfo, pdoNode);
                if (pdo.Index == uint.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, pdoNodeIterator.Current, "DC.OpMode.Sm.Pdo.Index");
                var osfac = pdoNode.GetAttribute("OSFac", "");

                // An empty or missing OSFac leaves OsFac null, so LookupOsFacFirstOf passes over
                // this entry.
                if (!string.IsNullOrEmpty(osfac))
                {
                    pdo.OsFac = EcXmlUtility.ParseInt(osfac, serInfo, pdoNodeIterator.Current);
                    if (pdo.OsFac == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, pdoNodeIterator.Current, "DC.OpMode.Sm.Pdo.OSFac");
                }

                sm.Pdos.Add(pdo);
            }

            return sm;
        }

        /// <summary>
        /// No is written with the invariant culture so the output does not depend on the current
        /// locale; each Pdo gets its optional OSFac attribute and its Index as element text.
        /// </summary>
        private void SerializeToXmlOpModeSm(XmlWriter writer, Sm sm)
        {
            writer.WriteStartElement("Sm");
            writer.WriteAttributeString("No", sm.No.ToString(CultureInfo.InvariantCulture));

            foreach (var pdo in sm.Pdos)
            {
                writer.WriteStartElement("Pdo");
                EcXmlUtility.WriteOptionalIntAttr(writer, "OSFac", pdo.OsFac);
                writer.WriteValue(pdo.Index.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

    }
}
