/*
 * Builds and parses a binary EEPROM image for a slave device. The nested helper holds a 128-byte
 * header and a set of typed categories. It fills them either from the slave's ESI-based
 * configuration (ReadFromSlave) or from a raw image (SetData), and turns them back into bytes with
 * GetData. Each category class owns its own byte layout through GetData and SetData, and the
 * helper keeps them in five lists whose order sets both the write order and the order Equals
 * compares. The string category is shared: the general, DC and PDO categories store 1-based
 * indices from its Add, so the order in which ReadFromSlave fills categories decides those
 * indices. CreateFromSlave produces the image for a slave and cuts it to the configured EEPROM
 * size, while the Test methods check that parsing, writing and regenerating an image all give the
 * same content.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraneZa;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{
    /// <summary>
    /// Static entry points. CreateFromSlave produces image bytes for a slave, and TestDir/Test run
    /// round-trip checks on image files. They write new files next to each input.
    /// </summary>
    public class EcEsiToEeprom
    {
        /// <summary>
        /// Runs Test on every .bin file in testDir and stops at the first file that fails, so the
        /// remaining files are not checked. It returns nothing, so a failure shows only through the
        /// logger and the output files.
        /// </summary>
        public static void TestDir(EcEniDevice device, string testDir)
        {
            if (Logger.InternalError.AssertArgument(device != null, "TestDir: device is null!")) { return; }
            if (Logger.InternalError.AssertArgument(!String.IsNullOrEmpty(testDir), "TestDir: testDir is null!")) { return; }

            // Directory.GetFiles returns names in no guaranteed order, so which file stops the run
            // can differ between file systems.
            var files = System.IO.Directory.GetFiles(testDir, "*.bin");
            foreach(var f in files)
            {
                if(!Test(device, f))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true only if both the file round trip (Test1) and the regeneration from the
        /// device description (Test2) give content equal to the file. Test2 runs only after Test1
        /// has passed.
        /// </summary>
        public static bool Test(EcEniDevice device, string testFile)
        {
            if (Logger.InternalError.AssertArgument(device != null, "EcEniEsiToEeprom.Test: device is null!")) { return false; }
            if (Logger.InternalError.AssertArgument(!String.IsNullOrEmpty(testFile), "EcEniEsiToEeprom.Test: testFile is null!")) { return false; }

            // Test1 runs first. If the file cannot be parsed at all, Test2 is never reached.
            if(!Test1(testFile)) { return false; }

            if (!Test2(device, testFile)) { return false; }


            return true;
        }

        private static bool Test1(string binFile)
        {
            var data = EsiToEepromHelper.ReadFromFile(binFile);
            if (data == null) { return false; }
            // The return value of WriteToFile is not checked. If the write fails, the read on the
            // next line works on a missing or stale file and the comparison decides the result.
            EsiToEepromHelper.WriteToFile(data, binFile + ".fromBin");
            var data2 = EsiToEepromHelper.ReadFromFile(binFile + ".fromBin");
            // Equals compares parsed fields and category bytes, not raw file bytes. Differences in
            // the alias, the reserved areas or the trailing fill therefore do not count.
            return data.Equals(data2);
        }

        private static bool Test2(EcEniDevice device, string binFile)
        {
            var data = EsiToEepromHelper.ReadFromFile(binFile);
            // The slave is created from vendor ID, product code and revision only. Any other
            // header values in the file, such as the serial number, must come out the same from
            // the description for Equals to succeed.
            EcEniSlave slave = device.CreateSlave(data.VendorId, data.ProductCode, data.RevisionNo, false);
            var data2 = EsiToEepromHelper.ReadFromSlave(slave);
            EsiToEepromHelper.WriteToFile(data2, binFile + ".fromEsi");
            var data3 = EsiToEepromHelper.ReadFromFile(binFile + ".fromEsi");

            return data.Equals(data3);
        }

        /// <summary>
        /// Builds the image from the slave's description with ReadFromSlave, which already retries
        /// without PDO names when the image is too large. If the image is still too large, the
        /// bytes past the EEPROM size are cut off here.
        /// </summary>
        public static byte[] CreateFromSlave(EcEniSlave slave)
        {
            if (Logger.InternalError.AssertArgument(slave != null, "CreateFromSlave: slave is null!")) { return null; }
            var data = EsiToEepromHelper.ReadFromSlave(slave);
            if (data == null) { return null; }
            var bytes = data.GetData();
            var byteSize = slave.SlaveConfig.Information.Eeprom.ByteSize;
            // Example: with ByteSize 2048, a 2300-byte image keeps its first 2048 bytes, so
            // trailing categories are lost. A shorter image is returned unchanged, since GetData
            // already filled it to the full size with 0xFF.
            if (bytes.Length > byteSize)
            {
                var truncated = new byte[byteSize];
                Array.Copy(bytes, truncated, byteSize);
                return truncated;
            }
            return bytes;
        }

        /// <summary>
        /// In-memory model of one EEPROM image. Its header properties map one-to-one onto the first
        /// 128 bytes, and the category objects hold everything after them. One instance is filled
        /// either by SetData from raw bytes or by ReadFromSlave from a slave description.
        /// </summary>
        private class EsiToEepromHelper
        {
            /// <summary>
            /// ConfigArea, HardwareDelays and BootstrapConfig are each written as exactly 8 bytes,
            /// and Reserved2 as 66 bytes. Align pads or cuts them, so arrays of other lengths do
            /// not shift the fields that follow.
            /// </summary>
            public byte[] ConfigArea { get; set; }
            public UInt16 ConfiguredStationAlias { get; set; }
            public UInt32 Reserved { get; set; }
            /// <summary>
            /// Stored as 16 bits, but CalcCheckSum yields one byte, so the high byte is written as
            /// zero.
            /// </summary>
            public UInt16 Checksum { get; set; }
            public UInt32 VendorId { get; set; }
            public UInt32 ProductCode { get; set; }
            public UInt32 RevisionNo { get; set; }
            public UInt32 SerialNo { get; set; }
            public byte[] HardwareDelays { get; set; }
            public byte[] BootstrapConfig { get; set; }
            public MboxSyncManConfig MboxSyncMan { get; set; }
            public byte[] Reserved2 { get; set; }
            /// <summary>
            /// EEPROM size in kilobits minus one. GetData uses it to fill the image to its full
            /// byte length, and ReadFromSlave derives it from the configured byte size.
            /// </summary>
            public UInt16 Size { get; set; }
            public UInt16 Version { get; set; }

            /// <summary>
            /// These fixed category objects are also members of the main list built in the
            /// constructor. Filling them through these properties therefore changes what GetData
            /// writes.
            /// </summary>
            public CategoryString Strings { get; set; }
            public CategoryFmmu Fmmus { get; set; }
            public CategorySyncManager SyncManagers { get; set; }
            public CategoryPdo TxPdos { get; set; }
            public CategoryPdo RxPdos { get; set; }
            public CategoryGeneral General { get; set; }
            public CategorySyncUnit SyncUnit { get; set; }
            public CategoryDc Dc { get; set; }

            /// <summary>
            /// Contract for every category: Type is the 16-bit category number written in the
            /// header, GetData returns the payload without header or null when there is nothing to
            /// write, and SetData rebuilds the object from a payload that may end in 0xFF fill.
            /// </summary>
            public abstract class CategoryBase
            {
                protected CategoryBase() { }
                public abstract UInt16 Type { get; }

                public abstract void SetData(byte[] data);

                public abstract byte[] GetData();
 
            }

            /// <summary>
            /// Groups categories. SetData on the helper sends a payload to the first list whose
            /// CheckType accepts the type. In this base list, a type is accepted only if a member
            /// with that exact type already exists.
            /// </summary>
            public class CategoryList : List<CategoryBase>
            {
                public virtual bool CheckType(UInt16 type)
                {
                    return this.Any(c => c.Type == type);
                }

                /// <summary>
                /// Hands the payload to the first member with the matching type and replaces its
                /// content. A second payload of the same type later in the image overwrites the
                /// first.
                /// </summary>
                public virtual void SetData(UInt16 type, byte[] data)
                {
                    var cat = this.FirstOrDefault(c => c.Type == type);
                    if (cat == null) { return; }
                    cat.SetData(data);
                }
            }

            /// <summary>
            /// List that accepts any type within an inclusive number range, even when no member
            /// exists yet. It creates opaque CategoryUnknown entries on demand.
            /// </summary>
            public class CategoryListByRange : CategoryList
            {
                private readonly UInt32 _begin;
                private readonly UInt32 _end;

                public CategoryListByRange(UInt32 begin, UInt32 end)
                {
                    _begin = begin;
                    _end = end;
                }

                public override bool CheckType(UInt16 type)
                {
                    return type >= _begin && type <= _end;
                }

                /// <summary>
                /// Keeps only the first payload of each type. A later duplicate with the same
                /// number is dropped rather than stored or merged.
                /// </summary>
                public override void SetData(UInt16 type, byte[] data)
                {
                    var cat = this.FirstOrDefault(c => c.Type == type);
                    if (cat != null) { return; }
                    this.Add(new CategoryUnknown(type, data));
                }
            }

            /// <summary>
            /// Holds a category whose layout is not modelled, as raw bytes. Its type and payload
            /// pass through unchanged.
            /// </summary>
            public class CategoryUnknown : CategoryBase
            {
                private readonly UInt16 _type;
                private byte[] Data { get; set; }

                public override ushort Type
                {
                    get { return _type; }
                }

                public CategoryUnknown(UInt16 type, byte[] data)
                {
                    _type = type;
                    Data = data;
                }

                /// <summary>
                /// Returns a copy of the stored bytes, or null when there are none, so empty
                /// unknown categories are not written.
                /// </summary>
                public override byte[] GetData()
                {
                    if (Data == null || Data.Length == 0) { return null; }
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        writer.Write(Data);
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                    
                }

                public override void SetData(byte[] data)
                {
                    Data = data;
                }
            }

            /// <summary>
            /// String table with category number 10. Other categories refer to an entry by its
            /// 1-based position, and index 0 means "no string".
            /// </summary>
            public class CategoryString : CategoryBase
            {
                private List<string> Strings { get; set; }

                public override ushort Type
                {
                    get { return 10; }
                }

                public CategoryString()
                {
                    Strings = new List<string>();
                }

                /// <summary>
                /// Layout: one count byte, then for each string a length byte followed by its
                /// bytes. Example: "AB" and "C" become 02 02 41 42 01 43, six bytes or three words.
                /// </summary>
                public override byte[] GetData()
                {
                    if (Strings.Count == 0) { return null; }
                    using(var writer = new BinaryWriter(new MemoryStream()))
                    {
                        writer.Write((byte)Strings.Count);
                        // Code page 1252 encodes each character as one byte, so the length byte
                        // equals the character count. SetData uses the same code page, so a round
                        // trip keeps the text.
                        var encoder = Encoding.GetEncoding(1252);
                        foreach(var s in Strings)
                        {
                            var bytes = encoder.GetBytes(s);
                            writer.Write((byte)bytes.Length);
                            writer.Write(bytes);
                        }
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Clears the table first, so the indices from a previous fill are invalid after
                /// this call. Trailing fill bytes after the last string are not read.
                /// </summary>
                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        Strings.Clear();
                        byte count = reader.ReadByte();
                        var decoder = Encoding.GetEncoding(1252);
                        for (int i = 0; i < count; i++)
                        {
                            byte length = reader.ReadByte();
                            var bt = reader.ReadBytes(length);
                            Strings.Add(decoder.GetString(bt));
                        }
                    }
                }

                /// <summary>
                /// Returns the 1-based index of the string and adds it only when it is not already
                /// present. Example: Add("A") gives 1, Add("B") gives 2, and Add("A") again gives
                /// 1. Null or empty gives 0 and adds nothing.
                /// </summary>
                public byte Add(string s)
                {
                    if (String.IsNullOrEmpty(s)) { return 0; }
                    for (int i = 0; i < Strings.Count; i++)
                    {
                        if (Strings[i].Equals(s)) { return (byte)(i + 1); }
                    }
                    Strings.Add(s);
                    return (byte)Strings.Count;
                }

                public int Count()
                {
                    return Strings.Count;
                }
            }

            /// <summary>
            /// FMMU list with category number 40, one byte per FMMU: 1 for outputs, 2 for inputs
            /// and 3 for mailbox state.
            /// </summary>
            public class CategoryFmmu : CategoryBase
            {
                public enum EFmmu
                {
                    EOutputs,
                    EInputs,
                    EMboxstate
                }

                public List<EFmmu> Fmmus { get; private set; }
                public override ushort Type
                {
                    get { return 40; }
                }

                public CategoryFmmu()
                {
                    Fmmus = new List<EFmmu>();
                }

                /// <summary>
                /// The order of the list is kept as the byte order. For example, outputs, inputs,
                /// mailbox state gives 01 02 03.
                /// </summary>
                public override byte[] GetData()
                {
                    if(Fmmus.Count == 0) { return null; }
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var f in Fmmus)
                        {
                            byte val = 0x00;
                            if(f == EFmmu.EOutputs) { val |= 0x01; }
                            if(f == EFmmu.EInputs) { val |= 0x02; }
                            if (f == EFmmu.EMboxstate) { val |= 0x03; }
                            writer.Write(val);
                        }
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Bytes other than 1, 2 and 3 are skipped. This drops the 0xFF fill byte that
                /// GetData's word alignment adds after an odd count, such as the fourth byte when
                /// there are three FMMUs.
                /// </summary>
                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        Fmmus.Clear();
                        // The loop reads while at least one byte is left.
                        while (reader.BaseStream.Position < reader.BaseStream.Length)
                        {
                            byte val = reader.ReadByte();
                            if (val == 0x01) { Fmmus.Add(EFmmu.EOutputs); }
                            if (val == 0x02) { Fmmus.Add(EFmmu.EInputs); }
                            if (val == 0x03) { Fmmus.Add(EFmmu.EMboxstate); }
                        }
                    }
                }
            }

            /// <summary>
            /// Sync manager list with category number 41. Each entry is eight bytes: start address,
            /// default size, control byte, a zero byte, an enable/flag byte and a type byte.
            /// </summary>
            public class CategorySyncManager : CategoryBase
            {
                public enum EType
                {
                    EMboxOut,
                    EMboxIn,
                    EOutputs,
                    EInputs
                }

                public class SyncManager
                {
                    public UInt16 StartAddress { get; set; }
                    public UInt16 DefaultSize { get; set; }
                    public byte ControlByte { get; set; }
                    public bool Enable { get; set; }
                    public bool Virtual { get; set; }
                    public bool OpOnly { get; set; }
                    public EType Type { get; set; }
                }

                public List<SyncManager> SyncManagers { get; private set; }
                public override ushort Type
                {
                    get { return 41; }
                }

                public CategorySyncManager()
                {
                    SyncManagers = new List<SyncManager>();
                }

                /// <summary>
                /// Example: a sync manager at 0x1000, size 128, control 0x26, enabled, of type
                /// outputs, is written as 00 10 80 00 26 00 01 03 (little-endian words).
                /// </summary>
                public override byte[] GetData()
                {
                    if(SyncManagers.Count == 0) { return null; }
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var sm in SyncManagers)
                        {
                            writer.Write(sm.StartAddress);
                            writer.Write(sm.DefaultSize);
                            writer.Write(sm.ControlByte);
                            writer.Write((byte)0x00);
                            int val = 0;
                            // Bit 0 holds Enable, bit 2 holds Virtual and bit 3 holds OpOnly.
                            // SetData reads the same bit positions back.
                            val = sm.Enable ? EcByteArrayReader.SetBits(val, 0, true) : val;
                            val = sm.Virtual ? EcByteArrayReader.SetBits(val, 2, true) : val;
                            val = sm.OpOnly ? EcByteArrayReader.SetBits(val, 3, true) : val;
                            writer.Write((byte)val);
                            byte type = 0x00;
                            if(sm.Type == EType.EMboxOut) { type |= 0x01; }
                            if (sm.Type == EType.EMboxIn) { type |= 0x02; }
                            if (sm.Type == EType.EOutputs) { type |= 0x03; }
                            if (sm.Type == EType.EInputs) { type |= 0x04; }
                            writer.Write(type);
                        }
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Clears the list, then reads eight-byte entries. Type bytes other than 1 to 4
                /// leave the entry with the enum's default value.
                /// </summary>
                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        SyncManagers.Clear();
                        // An entry is read only while more than six bytes remain after the current
                        // position.
                        while ((reader.BaseStream.Position + 6) < reader.BaseStream.Length)
                        {
                            var sm = new SyncManager();
                            sm.StartAddress = reader.ReadUInt16();
                            sm.DefaultSize = reader.ReadUInt16();
                            sm.ControlByte = reader.ReadByte();
                            reader.ReadByte();
                            byte val = reader.ReadByte();
                            sm.Enable = EcByteArrayReader.GetBits(val, 0);
                            sm.Virtual = EcByteArrayReader.GetBits(val, 2);
                            sm.OpOnly = EcByteArrayReader.GetBits(val, 3);
                            val = reader.ReadByte();
                            if (val == 0x01) { sm.Type = EType.EMboxOut; }
                            if (val == 0x02) { sm.Type = EType.EMboxIn; }
                            if (val == 0x03) { sm.Type = EType.EOutputs; }
                            if (val == 0x04) { sm.Type = EType.EInputs; }
                            SyncManagers.Add(sm);
                        }
                    }
                }
            }

            /// <summary>
            /// Sync unit list with category number 43, one byte per unit: bit 0 is a separate sync
            /// unit and bit 1 is a separate frame.
            /// </summary>
            public class CategorySyncUnit : CategoryBase
            {
                public class SyncUnit
                {
                    public bool SeparateSu { get; set; }
                    public bool SeparateFrame { get; set; }
                }

                public List<SyncUnit> SyncUnits { get; private set; }
                public override ushort Type
                {
                    get { return 43; }
                }

                public CategorySyncUnit()
                {
                    SyncUnits = new List<SyncUnit>();
                }

                /// <summary>
                /// A unit with both flags false is written as 0x00. It still occupies a byte, so
                /// the count of units survives a round trip.
                /// </summary>
                public override byte[] GetData()
                {
                    if (SyncUnits.Count == 0) { return null; }
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var su in SyncUnits)
                        {
                            byte val = 0x00;
                            if (su.SeparateSu) { val |= 0x01; }
                            if (su.SeparateFrame) { val |= 0x02; }
                            writer.Write(val);
                        }
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        SyncUnits.Clear();
                        while (reader.BaseStream.Position < reader.BaseStream.Length)
                        {
                            var su = new SyncUnit();
                            byte val = reader.ReadByte();
                            // 0xFF is the fill byte that pads the payload to whole words.
                            if (val == 0xFF) { break; }
                            if(EcByteArrayReader.GetBits(val, 0)) { su.SeparateSu = true; }
                            if (EcByteArrayReader.GetBits(val, 1)) { su.SeparateFrame = true; }
                            SyncUnits.Add(su);
                        }
                    }
                }
            }

            /// <summary>
            /// Distributed clock operation modes with category number 60. Each mode is 24 bytes:
            /// three 32-bit times, two 16-bit factors around the 16-bit assign-activate value, two
            /// string indices and four zero bytes.
            /// </summary>
            public class CategoryDc : CategoryBase
            {
                public class OpMode
                {
                    public UInt32 CycleTimeSync0 { get; set; }
                    public UInt32 ShiftTimeSync0 { get; set; }
                    public UInt32 ShiftTimeSync1 { get; set; }
                    public Int16 FactorCycleTimeSync1 { get; set; }
                    public UInt16 AssignActivate { get; set; }
                    public Int16 FactorCycleTimeSync0 { get; set; }
                    public byte NameIdx { get; set; }
                    public byte DescIdx { get; set; }
                }

                public List<OpMode> OpModes { get; private set; }
                public override ushort Type
                {
                    get { return 60; }
                }

                public CategoryDc()
                {
                    OpModes = new List<OpMode>();
                }

                /// <summary>
                /// 4 + 4 + 4 + 2 + 2 + 2 + 1 + 1 + 4 = 24 bytes per mode. This is a whole number of
                /// words, so no 0xFF fill is added.
                /// </summary>
                public override byte[] GetData()
                {
                    if (OpModes.Count == 0) { return null; }
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var opm in OpModes)
                        {
                            writer.Write(opm.CycleTimeSync0);
                            writer.Write(opm.ShiftTimeSync0);
                            writer.Write(opm.ShiftTimeSync1);
                            writer.Write(opm.FactorCycleTimeSync1);
                            writer.Write(opm.AssignActivate);
                            writer.Write(opm.FactorCycleTimeSync0);
                            writer.Write(opm.NameIdx);
                            writer.Write(opm.DescIdx);
                            writer.Write(new byte[4]);
                        }
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        OpModes.Clear();
                        // Reads only complete 24-byte records, so a shorter remainder is ignored.
                        while ((reader.BaseStream.Position + 24) <= reader.BaseStream.Length)
                        {
                            var opm = new OpMode();
                            opm.CycleTimeSync0 = reader.ReadUInt32();
                            opm.ShiftTimeSync0 = reader.ReadUInt32();
                            opm.ShiftTimeSync1 = reader.ReadUInt32();
                            opm.FactorCycleTimeSync1 = reader.ReadInt16();
                            opm.AssignActivate = reader.ReadUInt16();
                            opm.FactorCycleTimeSync0 = reader.ReadInt16();
                            opm.NameIdx = reader.ReadByte();
                            opm.DescIdx = reader.ReadByte();
                            reader.ReadUInt32();
                            OpModes.Add(opm);
                        }
                    }
                }
            }

            /// <summary>
            /// General category with number 30. It holds string indices, supported mailbox
            /// features, flag bits, bus current, port types and a physical memory address, in a
            /// fixed 32-byte payload.
            /// </summary>
            public class CategoryGeneral : CategoryBase
            {
                public enum EFeature
                {
                    EMailbox,
                    ECoe,
                    ECoeSdoInfo,
                    ECoePdoAssign,
                    ECoePdoConfig,
                    ECoePdoUpload,
                    ECoeCompleteAccess,
                    EFoe,
                    EEoe
                }

                public enum EFlags
                {
                    EEnableSafeOp = 1,
                    EEnableNotLrw = 2,
                    EMboxDataLinkLayer = 4,
                    EIdentAlSts = 8,
                    EIdentPhyM = 16
                }

                public enum EPort
                {
                    EUnused,
                    EEthernet,
                    EEbus,
                    EHotConnect
                }

                public byte GroupIdx { get; set; }
                public byte ImgIdx { get; set; }
                public byte OrderIdx { get; set; }
                public byte NameIdx { get; set; }
                public List<EFeature> Features { get; set; }
                public List<EFlags> Flags { get; set; }
                public Int16 CurrentOnEBus { get; set; }
                public byte DuplicateGroupIdx { get; set; }
                public EPort[] Ports { get; set; }
                public UInt16 PhysMemAddr { get; set; }

                public override ushort Type
                {
                    get { return 30; }
                }

                public CategoryGeneral()
                {
                    Flags = new List<EFlags>();
                    Features = new List<EFeature>();
                    Ports = new EPort[4];
                }

                private bool IsEnabled(EFeature feature)
                {
                    return Features.Any(f => f == feature);
                }

                /// <summary>
                /// Always returns a payload, even when nothing is set, so the general category is
                /// always written. The payload is 4 + 1 + 3 + 3 + 1 + 2 + 1 + 1 + 2 + 2 + 12 = 32
                /// bytes.
                /// </summary>
                public override byte[] GetData()
                {
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        writer.Write(GroupIdx);
                        writer.Write(ImgIdx);
                        writer.Write(OrderIdx);
                        writer.Write(NameIdx);
                        writer.Write((byte)12);
                        int mailboxProtocols = 0;
                        int foeDetails = 0;
                        int eoeDetails = 0;
                        // The CoE, FoE and EoE bits are produced only when EMailbox is in the
                        // list. A feature added without EMailbox writes nothing.
                        if (IsEnabled(EFeature.EMailbox))
                        {
                            if (IsEnabled(EFeature.ECoe))
                            {
                                mailboxProtocols = EcByteArrayReader.SetBits(mailboxProtocols, 0, true);
                                if (IsEnabled(EFeature.ECoeSdoInfo)) { mailboxProtocols = EcByteArrayReader.SetBits(mailboxProtocols, 1, true); }
                                if (IsEnabled(EFeature.ECoePdoAssign)) { mailboxProtocols = EcByteArrayReader.SetBits(mailboxProtocols, 2, true); }
                                if (IsEnabled(EFeature.ECoePdoConfig)) { mailboxProtocols = EcByteArrayReader.SetBits(mailboxProtocols, 3, true); }
                                if (IsEnabled(EFeature.ECoePdoUpload)) { mailboxProtocols = EcByteArrayReader.SetBits(mailboxProtocols, 4, true); }
                                if (IsEnabled(EFeature.ECoeCompleteAccess)) { mailboxProtocols = EcByteArrayReader.SetBits(mailboxProtocols, 5, true); }
                            }
                            if (IsEnabled(EFeature.EFoe))
                            {
                                foeDetails = EcByteArrayReader.SetBits(foeDetails, 0, true);
                            }
                            if (IsEnabled(EFeature.EEoe))
                            {
                                eoeDetails = EcByteArrayReader.SetBits(eoeDetails, 0, true);
                            }
                        }
                        writer.Write((byte)mailboxProtocols);
                        writer.Write((byte)foeDetails);
                        writer.Write((byte)eoeDetails);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        // The enum values are single bits, so OR-ing them gives the flag byte. For
                        // example, EEnableNotLrw (2) and EIdentAlSts (8) give 0x0A.
                        byte val = Flags.Aggregate((byte)0, (current, flag) => (byte)(current | (byte)flag));
                        writer.Write(val);
                        writer.Write(CurrentOnEBus);
                        writer.Write(DuplicateGroupIdx);                        
                        writer.Write(new byte[1]);
                        // Each port adds four bits: Ethernet adds true,false,false,false, EBus
                        // adds true,true,false,false and hot-connect adds false,false,true,false.
                        // EUnused adds nothing, so the bits of later ports move down by four.
                        var physPorts = new List<bool>();
                        foreach (var p in Ports)
                        {
                            if(p == EPort.EEthernet)
                            {
                                physPorts.Add(true);
                                physPorts.Add(false);
                                physPorts.Add(false);
                                physPorts.Add(false);
                            }
                            if (p == EPort.EEbus)
                            {
                                physPorts.Add(true);
                                physPorts.Add(true);
                                physPorts.Add(false);
                                physPorts.Add(false);
                            }
                            if (p == EPort.EHotConnect)
                            {
                                physPorts.Add(false);
                                physPorts.Add(false);
                                physPorts.Add(true);
                                physPorts.Add(false);
                            }
                        }
                        var physProps = EcByteArrayReader.WriteBits(physPorts.ToArray());
                        writer.Write((UInt16)physProps);
                        writer.Write(PhysMemAddr);
                        // Trailing zeros fill the payload to its fixed size of 32 bytes.
                        writer.Write(new byte[12]);
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Parses the 32-byte payload. Features is cleared first, but Flags is not, so
                /// flags found here are added to any flags already in the list.
                /// </summary>
                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        Features.Clear();
                        // A record is read only while more than 30 bytes remain. A 32-byte payload
                        // is read exactly once: 0 + 30 < 32 passes, and 32 + 30 < 32 fails.
                        while ((reader.BaseStream.Position + 30) < reader.BaseStream.Length)
                        {
                            GroupIdx = reader.ReadByte();
                            ImgIdx = reader.ReadByte();
                            OrderIdx = reader.ReadByte();
                            NameIdx = reader.ReadByte();
                            reader.ReadByte();
                            byte mailboxProtocols = reader.ReadByte();
                            byte foeDetails = reader.ReadByte();
                            byte eoeDetails = reader.ReadByte();
                            // Any non-zero protocol byte adds ECoe without testing bit 0. The
                            // sub-features are then taken from bits 1 to 5, matching GetData.
                            if(mailboxProtocols > 0)
                            {
                                if(!IsEnabled(EFeature.EMailbox)) { Features.Add(EFeature.EMailbox); }
                                Features.Add(EFeature.ECoe);
                                if (EcByteArrayReader.GetBits(mailboxProtocols, 1)) { Features.Add(EFeature.ECoeSdoInfo); }
                                if (EcByteArrayReader.GetBits(mailboxProtocols, 2)) { Features.Add(EFeature.ECoePdoAssign); }
                                if (EcByteArrayReader.GetBits(mailboxProtocols, 3)) { Features.Add(EFeature.ECoePdoConfig); }
                                if (EcByteArrayReader.GetBits(mailboxProtocols, 4)) { Features.Add(EFeature.ECoePdoUpload); }
                                if (EcByteArrayReader.GetBits(mailboxProtocols, 5)) { Features.Add(EFeature.ECoeCompleteAccess); }
                            }
                            if(foeDetails > 0)
                            {
                                if (!IsEnabled(EFeature.EMailbox)) { Features.Add(EFeature.EMailbox); }
                                Features.Add(EFeature.EFoe);
                            }
                            if(eoeDetails > 0)
                            {
                                if (!IsEnabled(EFeature.EMailbox)) { Features.Add(EFeature.EMailbox); }
                                Features.Add(EFeature.EEoe);
                            }
                            reader.ReadByte();
                            reader.ReadByte();
                            reader.ReadByte();
                            // Bits 0 to 4 map back onto the five EFlags values, which are the
                            // powers of two that GetData OR-ed together.
                            byte flags = reader.ReadByte();
                            if(flags > 0)
                            {
                                if (EcByteArrayReader.GetBits(flags, 0)) { Flags.Add(EFlags.EEnableSafeOp); }
                                if (EcByteArrayReader.GetBits(flags, 1)) { Flags.Add(EFlags.EEnableNotLrw); }
                                if (EcByteArrayReader.GetBits(flags, 2)) { Flags.Add(EFlags.EMboxDataLinkLayer); }
                                if (EcByteArrayReader.GetBits(flags, 3)) { Flags.Add(EFlags.EIdentAlSts); }
                                if (EcByteArrayReader.GetBits(flags, 4)) { Flags.Add(EFlags.EIdentPhyM); }
                            }
                            CurrentOnEBus = reader.ReadInt16();
                            DuplicateGroupIdx = reader.ReadByte();
                            reader.ReadBytes(1);
                            // The 16-bit port value is split into four 4-bit fields for ports 0 to
                            // 3. Field values 1, 3 and 4 become Ethernet, EBus and hot-connect,
                            // and any other value becomes unused.
                            UInt16 physicalPort = reader.ReadUInt16();
                            UInt32[] values = new UInt32[4];
                            values[0] = EcByteArrayReader.ReadBits(physicalPort, 0, 3);
                            values[1] = EcByteArrayReader.ReadBits(physicalPort, 4, 7);
                            values[2] = EcByteArrayReader.ReadBits(physicalPort, 8, 11);
                            values[3] = EcByteArrayReader.ReadBits(physicalPort, 12, 15);
                            for (int i = 0; i < 4; i++)
                            {
                                if (values[i] == 1) {
                                    Ports[i] = EPort.EEthernet;
                                } else if (values[i] == 3) {
                                    Ports[i] = EPort.EEbus;
                                } else if (values[i] == 4) {
                                    Ports[i] = EPort.EHotConnect;
                                } else {
                                    Ports[i] = EPort.EUnused;
                                }
                            }
                            PhysMemAddr = reader.ReadUInt16();
                            reader.ReadBytes(12);
                        }
                    }
                }
            }

            /// <summary>
            /// PDO list. With forInput true it is the transmit list, category 50, built from input
            /// PDOs; otherwise it is the receive list, category 51, built from output PDOs.
            /// </summary>
            public class CategoryPdo : CategoryBase
            {
                public class PdoEntry
                {
                    public UInt16 Index { get; set; }
                    public byte Subindex { get; set; }
                    public byte NameIdx { get; set; }
                    public byte DataType { get; set; }
                    public byte BitLen { get; set; }
                }

                public class Pdo
                {
                    public Pdo()
                    {
                        Flags = new List<EFlags>();
                        PdoEntries = new List<PdoEntry>();
                    }
                    public UInt16 Index { get; set; }
                    public byte NameIdx { get; set; }
                    public byte Sm { get; set; }
                    public List<EFlags> Flags { get; set; }
                    public List<PdoEntry> PdoEntries { get; private set; }
                }

                /// <summary>
                /// The values are the bit positions of the 16-bit PDO flag field. SetData finds the
                /// low three in the first byte (bits 0, 4 and 5) and the high three in the second
                /// byte (bits 1, 2 and 3).
                /// </summary>
                [Flags]
                public enum EFlags
                {
                    EMandatory = 1,
                    EFixed = 16,
                    EVirtual = 32,
                    EDependOnSlot = 512,
                    EDependOnSlotGroup = 1024,
                    EOverwrittenByModule = 2048
                }

                private readonly bool _forInput;
                public List<Pdo> Pdos { get; set; }

                public override ushort Type
                {
                    get { return (ushort)(_forInput ? 50 : 51); }
                }

                public CategoryPdo(bool forInput)
                {
                    _forInput = forInput;
                    Pdos = new List<Pdo>();
                }

                /// <summary>
                /// Each PDO is an eight-byte header (index, entry count, sync manager, zero, name
                /// index, flags) followed by eight bytes per entry (index, subindex, name index,
                /// data type, bit length, two zero bytes).
                /// </summary>
                public override byte[] GetData()
                {
                    if (Pdos.Count == 0) { return null; }
                    using (var writer = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var pdo in Pdos)
                        {
                            writer.Write(pdo.Index);
                            writer.Write((byte)pdo.PdoEntries.Count);
                            writer.Write(pdo.Sm);
                            writer.Write((byte)0);
                            writer.Write(pdo.NameIdx);
                            // Example: EMandatory and EDependOnSlot give 1 | 512 = 0x0201, written
                            // as 01 02.
                            UInt16 flags = pdo.Flags.Aggregate((ushort)0, (current, flag) => (ushort)(current | (ushort)flag));
                            writer.Write(flags);
                            foreach (var pdoEntry in pdo.PdoEntries)
                            {
                                writer.Write(pdoEntry.Index);
                                writer.Write(pdoEntry.Subindex);
                                writer.Write(pdoEntry.NameIdx);
                                writer.Write(pdoEntry.DataType);
                                writer.Write(pdoEntry.BitLen);
                                writer.Write((UInt16)0x00);
                            }
                        }
                        if (writer.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)writer.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Reads PDO headers while more than seven bytes remain, then reads as many entries
                /// as the header's count states.
                /// </summary>
                public override void SetData(byte[] data)
                {
                    using (var reader = new BinaryReader(new MemoryStream(data)))
                    {
                        Pdos.Clear();
                        while ((reader.BaseStream.Position + 7) < reader.BaseStream.Length)
                        {
                            var pdo = new Pdo();
                            pdo.Index = reader.ReadUInt16();
                            byte pdoEntryCount = reader.ReadByte();
                            pdo.Sm = reader.ReadByte();
                            reader.ReadByte();
                            pdo.NameIdx = reader.ReadByte();
                            var val = reader.ReadUInt16();
                            if(val > 0)
                            {
                                // Example: a flag value of 0x0411 has first byte 0x11 (bits 0 and
                                // 4, so EMandatory and EFixed) and second byte 0x04 (bit 2, so
                                // EDependOnSlotGroup).
                                byte firstByte = (byte)(val & 0xFF);
                                if (firstByte > 0)
                                {
                                    if (EcByteArrayReader.GetBits(firstByte, 0)) { pdo.Flags.Add(EFlags.EMandatory); }
                                    if (EcByteArrayReader.GetBits(firstByte, 4)) { pdo.Flags.Add(EFlags.EFixed); }
                                    if (EcByteArrayReader.GetBits(firstByte, 5)) { pdo.Flags.Add(EFlags.EVirtual); }
                                }
                                byte secondByte = (byte)((val & 0xFF00) >> 8);
                                if (secondByte > 0)
                                {
                                    if (EcByteArrayReader.GetBits(secondByte, 1)) { pdo.Flags.Add(EFlags.EDependOnSlot); }
                                    if (EcByteArrayReader.GetBits(secondByte, 2)) { pdo.Flags.Add(EFlags.EDependOnSlotGroup); }
                                    if (EcByteArrayReader.GetBits(secondByte, 3)) { pdo.Flags.Add(EFlags.EOverwrittenByModule); }
                                }
                            }
                            for(int i = 0; i < pdoEntryCount; i++)
                            {
                                // Stops reading entries when fewer than seven bytes remain. If the
                                // payload is cut short, the PDO keeps only the entries that were
                                // complete.
                                if (!((reader.BaseStream.Position + 6) < reader.BaseStream.Length)) { break; }
                                var pdoEntry = new PdoEntry();
                                pdoEntry.Index = reader.ReadUInt16();
                                pdoEntry.Subindex = reader.ReadByte();
                                pdoEntry.NameIdx = reader.ReadByte();
                                pdoEntry.DataType = reader.ReadByte();
                                pdoEntry.BitLen = reader.ReadByte();
                                reader.ReadUInt16();
                                pdo.PdoEntries.Add(pdoEntry);
                            }
                            Pdos.Add(pdo);
                        }
                    }
                }
            }

            /// <summary>
            /// The mailbox fields of the header: receive offset and size, send offset and size, and
            /// a protocol bit mask, each 16 bits and written in this order.
            /// </summary>
            public class MboxSyncManConfig
            {
                public UInt16 ReceiveOffset { get; set; }
                public UInt16 ReceiveSize { get; set; }
                public UInt16 SendOffset { get; set; }
                public UInt16 SendSize { get; set; }
                public UInt16 Protocols { get; set; }

                public bool Equals(MboxSyncManConfig config)
                {
                    if (ReceiveOffset != config.ReceiveOffset) { return false; }
                    if (ReceiveSize != config.ReceiveSize) { return false; }
                    if (SendOffset != config.SendOffset) { return false; }
                    if (SendSize != config.SendSize) { return false; }
                    if (Protocols != config.Protocols) { return false; }
                    return true;
                }
            }

            /// <summary>
            /// Category lists in the order set in the constructor. Both GetData and SetData go
            /// through this order, and SetData uses the first list that accepts a type.
            /// </summary>
            public List<CategoryList> CategoryLists { get; private set; }

            /// <summary>
            /// Builds a new flat list on every call, walking CategoryLists in order. Equals relies
            /// on this order to pair categories from two images.
            /// </summary>
            public List<CategoryBase> CategoriesAsList
            {
                get
                {
                    var catAsList = new List<CategoryBase>();
                    foreach (CategoryList l in CategoryLists)
                    {
                        catAsList.AddRange(l);
                    }
                    return catAsList;
                }
            }

            public CategoryList CategoriesDeviceSpecific { get; private set; }
            public CategoryList CategoriesVendorSpecific { get; private set; }
            public CategoryList CategoriesApplicationSpecific { get; private set; }
            public CategoryList CategoriesVendorSpecific2 { get; private set; }

            /// <summary>
            /// Creates the fixed categories and registers them in the main list. The range lists
            /// start empty and are filled by SetData or AddVendorSpecificCategory.
            /// </summary>
            public EsiToEepromHelper()
            {
                MboxSyncMan = new MboxSyncManConfig();
                Strings = new CategoryString();
                Fmmus = new CategoryFmmu();
                SyncManagers = new CategorySyncManager();
                TxPdos = new CategoryPdo(true);
                RxPdos = new CategoryPdo(false);
                General = new CategoryGeneral();
                SyncUnit = new CategorySyncUnit();
                Dc = new CategoryDc();

                // The order of this main list is the order in which its categories are written and
                // compared, so strings come before general, FMMU, sync manager, PDO, sync unit and
                // DC data.
                var catMain = new CategoryList
                {
                    Strings,
                    General,
                    Fmmus,
                    SyncManagers,
                    TxPdos,
                    RxPdos,
                    SyncUnit,
                    Dc
                };
                CategoriesDeviceSpecific = new CategoryListByRange(0x01, 0x09); //Cat.No. 001-009
                CategoriesVendorSpecific = new CategoryListByRange(0x800, 0x1FFF); //Cat.No. 2048-8191
                CategoriesApplicationSpecific = new CategoryListByRange(0x2000, 0x2FFF); //Cat.No. 8192-12287
                CategoriesVendorSpecific2 = new CategoryListByRange(0x3000, 0x3FFE); //Cat.No. 12288-16382
                // The range lists come before the main list, so their categories are written
                // first. Because their ranges do not include 10, 30, 40, 41, 43, 50, 51 or 60,
                // those types always reach the main list in SetData.
                CategoryLists = new List<CategoryList>
                {
                    CategoriesDeviceSpecific,
                    CategoriesVendorSpecific,
                    CategoriesApplicationSpecific,
                    CategoriesVendorSpecific2,
                    catMain
                };
            }

            /// <summary>
            /// Writes the 128-byte header, then every non-empty category as type, word count and
            /// word-aligned payload, then 0xFF up to the size given by Size. It returns null if any
            /// required header array is missing.
            /// </summary>
            public byte[] GetData()
            {
                if (Logger.InternalError.AssertArgument(ConfigArea != null, "GetData: ConfigArea is null!")) { return null; }
                if (Logger.InternalError.AssertArgument(HardwareDelays != null, "GetData: HardwareDelays is null!")) { return null; }
                if (Logger.InternalError.AssertArgument(BootstrapConfig != null, "GetData: BootstrapConfig is null!")) { return null; }
                if (Logger.InternalError.AssertArgument(MboxSyncMan != null, "GetData: MboxSyncMan is null!")) { return null; }

                using (var writer = new BinaryWriter(new MemoryStream()))
                {
                    var data = this;
                    // Header offsets: config area 0–7, alias 8–9, reserved 10–13, checksum 14–15,
                    // vendor 16–19, product 20–23, revision 24–27, serial 28–31, hardware delays
                    // 32–39, bootstrap 40–47, mailbox 48–57, reserved 58–123, size 124–125,
                    // version 126–127.
                    writer.Write(Align(data.ConfigArea, 8));
                    writer.Write(data.ConfiguredStationAlias);
                    writer.Write(data.Reserved);
                    writer.Write(data.Checksum);
                    writer.Write(data.VendorId);
                    writer.Write(data.ProductCode);
                    writer.Write(data.RevisionNo);
                    writer.Write(data.SerialNo);
                    writer.Write(Align(data.HardwareDelays, 8));
                    writer.Write(Align(data.BootstrapConfig, 8));
                    writer.Write(data.MboxSyncMan.ReceiveOffset);
                    writer.Write(data.MboxSyncMan.ReceiveSize);
                    writer.Write(data.MboxSyncMan.SendOffset);
                    writer.Write(data.MboxSyncMan.SendSize);
                    writer.Write(data.MboxSyncMan.Protocols);
                    // Reserved2 is null after ReadFromSlave, and Align then turns it into 66 zero
                    // bytes.
                    writer.Write(Align(data.Reserved2, 66));
                    writer.Write(data.Size);
                    writer.Write(data.Version);

                    var lists = data.CategoryLists;
                    foreach (var cl in lists)
                    {
                        foreach (var cat in cl)
                        {
                            var dat = cat.GetData();
                            if (dat == null) { continue ; }
                            // The length is counted in 16-bit words, rounding up. For example, a
                            // 5-byte payload gives 3 words and is padded with one 0xFF byte to 6
                            // bytes.
                            UInt16 len = (UInt16)((dat.Length + 1) / 2);
                            writer.Write(cat.Type);
                            writer.Write(len);
                            writer.Write(Align(dat, len * 2, 0xFF));
                        }
                    }

                    // Size counts kilobits minus one. For example, Size 15 gives (15 + 1) * 1024 /
                    // 8 = 2048 bytes. The 0xFF fill after the last category reads back as type
                    // 0xFFFF. An image already at or over this length gets no fill.
                    int targetLength = (data.Size + 1) * 1024 / 8;
                    if(writer.BaseStream.Length < targetLength)
                    {
                        byte[] buffer = new byte[targetLength - writer.BaseStream.Length];
                        for(int i = 0; i < buffer.Length; i++)
                        {
                            buffer[i] = 0xFF;
                        }
                        writer.Write(buffer);
                    }

                    return ((MemoryStream)writer.BaseStream).ToArray();
                }
            }

            /// <summary>
            /// Parses a raw image into this object. It reads the fixed 128-byte header, then walks
            /// the category headers and hands each payload to the first list that accepts its type.
            /// Types that no list accepts are skipped.
            /// </summary>
            public void SetData(byte[] data)
            {
                if (Logger.InternalError.AssertArgument(data != null, "SetData: data is null!")) { return ; }
                // The header alone takes 128 bytes, so at least one byte past it is required
                // before parsing starts.
                if (Logger.InternalError.AssertArgument(data.Length > 128, "SetData: data is too small!")) { return; }

                using (var reader = new BinaryReader(new MemoryStream(data)))
                {
                    var obj = this;
                    obj.ConfigArea = reader.ReadBytes(8);
                    obj.ConfiguredStationAlias = reader.ReadUInt16();
                    obj.Reserved = reader.ReadUInt32();
                    obj.Checksum = reader.ReadUInt16();
                    obj.VendorId = reader.ReadUInt32();
                    obj.ProductCode = reader.ReadUInt32();
                    obj.RevisionNo = reader.ReadUInt32();
                    obj.SerialNo = reader.ReadUInt32();
                    obj.HardwareDelays = reader.ReadBytes(8);
                    obj.BootstrapConfig = reader.ReadBytes(8);
                    obj.MboxSyncMan.ReceiveOffset = reader.ReadUInt16();
                    obj.MboxSyncMan.ReceiveSize = reader.ReadUInt16();
                    obj.MboxSyncMan.SendOffset = reader.ReadUInt16();
                    obj.MboxSyncMan.SendSize = reader.ReadUInt16();
                    obj.MboxSyncMan.Protocols = reader.ReadUInt16();
                    obj.Reserved2 = reader.ReadBytes(66);
                    obj.Size = reader.ReadUInt16();
                    obj.Version = reader.ReadUInt16();
                    var lists = obj.CategoryLists;
                    // A category header is read only while more than four bytes remain. In 0xFF
                    // fill, type 0xFFFF is accepted by no list, and its word count of 0xFFFF makes
                    // ReadBytes consume the rest of the stream.
                    while (((reader.BaseStream.Position + 4) < (reader.BaseStream.Length))) 
                    {
                        UInt16 type = reader.ReadUInt16();
                        UInt16 words = reader.ReadUInt16();
                        // ReadBytes returns fewer bytes when the stream ends early, so a category
                        // whose word count runs past the end gets a short payload instead of
                        // throwing.
                        byte[] d = reader.ReadBytes(words*2);
                        foreach (var l in lists)
                        {
                            // Because of the list order, device-specific and vendor range lists
                            // are asked first and the main list last. Once a list has taken the
                            // payload, the break stops it from going to any other list.
                            if (!l.CheckType(type)) { continue; }
                            l.SetData(type, d);
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Compares two images field by field and then category by category, by their written
            /// bytes. The alias, Reserved and Reserved2 are left out, so images that differ only
            /// there count as equal.
            /// </summary>
            public bool Equals(EsiToEepromHelper data)
            {
                #region
                if (Logger.InternalError.AssertArgument(data != null, "EsiToEepromHelper.Equals: data is null!")) { return false; }
                if (Logger.InternalError.AssertArgument(data.ConfigArea != null, "EsiToEepromHelper.Equals: data.ConfigArea is null!")) { return false; }
                if (Logger.InternalError.AssertArgument(data.HardwareDelays != null, "EsiToEepromHelper: data.HardwareDelays is null!")) { return false; }
                if (Logger.InternalError.AssertArgument(data.BootstrapConfig != null, "EsiToEepromHelper: data.BootstrapConfig is null!")) { return false; }
                if (Logger.InternalError.AssertArgument(data.MboxSyncMan != null, "EsiToEepromHelper.Equals: data.MboxSyncMan is null!")) { return false; }

                if (!ConfigArea.SequenceEqual(data.ConfigArea)) { return false; }
                if (Checksum != data.Checksum) { return false; }
                if (VendorId != data.VendorId) { return false; }
                if (ProductCode != data.ProductCode) { return false; }
                if (RevisionNo != data.RevisionNo) { return false; }
                if (SerialNo != data.SerialNo) { return false; }
                if (!HardwareDelays.SequenceEqual(data.HardwareDelays)) { return false; }
                if (!BootstrapConfig.SequenceEqual(data.BootstrapConfig)) { return false; }
                if (!MboxSyncMan.Equals(data.MboxSyncMan)) { return false; }
                if (Size != data.Size) { return false; }
                if (Version != data.Version) { return false; }

                // Categories are paired by position in the flattened list. Two images with the
                // same categories in a different order, or with a different number of range-list
                // entries, are unequal. Two empty categories that both return null count as equal.
                var cats = CategoriesAsList;
                var catsData = data.CategoriesAsList;
                if(cats.Count != catsData.Count) { return false; }
                for(int i = 0; i < cats.Count; i++)
                {
                    var cat = cats[i].GetData();
                    var catData = catsData[i].GetData();

                    if (cat == null && catData == null) { continue; }
                    if(cat == null) { return false; }
                    if (catData == null) { return false; }
                    if (!cat.SequenceEqual(catData)) { return false;}
                }
                #endregion
                return true;
            }

            /// <summary>
            /// Returns a parsed helper, or null for an empty file or when parsing throws.
            /// File.ReadAllBytes runs outside the try, so a missing or locked file raises its
            /// exception to the caller.
            /// </summary>
            public static EsiToEepromHelper ReadFromFile(string fileName)
            {
                if (Logger.InternalError.AssertArgument(!String.IsNullOrEmpty(fileName), "ReadFromFile: fileName is null!")) { return null; }

                var bytes = System.IO.File.ReadAllBytes(fileName);
                if (bytes.Length == 0) { return null; }
                try
                {
                    EsiToEepromHelper data = new EsiToEepromHelper();
                    data.SetData(bytes);
                    return data;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Returns true only when GetData produced bytes and the file was written. Any
            /// exception, including one from a null helper, is caught and gives false.
            /// </summary>
            public static bool WriteToFile(EsiToEepromHelper eepromData, string fileName)
            {
                try
                {
                    var bytes = eepromData.GetData();
                    if(bytes != null)
                    {
                        System.IO.File.WriteAllBytes(fileName, bytes);
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Returns an array of exactly size bytes. Null or empty input gives size zero bytes,
            /// whatever defaultValue is. An array of the right length is returned as-is. Otherwise
            /// the result is filled with defaultValue and overlaid with the input, cut at size.
            /// Example: Align([1,2,3], 4, 0xFF) gives [1,2,3,0xFF].
            /// </summary>
            private static byte[] Align(byte[] bytes, int size, byte defaultValue = 0)
            {
                if((bytes == null) || (bytes.Length == 0)) {
                    return new byte[size];
                }
                if(bytes.Length == size) { return bytes; }
                var res = new byte[size];
                for(int i = 0; i < res.Length; i++) {
                    res[i] = defaultValue;
                }
                Array.Copy(bytes, 0, res, 0, Math.Min(bytes.Length, size));

                return res;
            }

            /// <summary>
            /// Builds an image model from the slave's configuration: header values, mailbox sync
            /// managers and protocols, size, then the vendor, general, DC, FMMU, sync manager, sync
            /// unit and PDO categories. If the result is larger than the EEPROM, it rebuilds once
            /// without PDO names.
            /// </summary>
            public static EsiToEepromHelper ReadFromSlave(EcEniSlave slave, bool skipPdoNames = false)
            {
                if (Logger.InternalError.AssertArgument(slave != null, "ReadFromSlave: slave is null!")) { return null; }
                if (Logger.InternalError.AssertArgument(slave.IsEsiInfoValid, "ReadFromSlave: ESI info not valid!")) { return null; }
                var data = new EsiToEepromHelper();
                // Alias and Reserved keep their default zero, so the checksum computed a few lines
                // below covers the config area and fourteen bytes' worth of zeros and config data.
                data.ConfigArea = Align(slave.SlaveConfig.Information.Eeprom.ConfigData, 8);
                data.VendorId = slave.VendorId;
                data.ProductCode = slave.ProductCode;
                data.RevisionNo = slave.RevisionNo;
                data.SerialNo = slave.SlaveConfig.Information.SerialNo;
                data.HardwareDelays = new byte[8];
                data.BootstrapConfig = slave.SlaveConfig.Information.Eeprom.BootStrap ?? new byte[8];
                // The checksum depends only on ConfigArea, the alias and Reserved, which are all
                // set at this point. Any later change to those fields would need a new call.
                data.CalcCheckSum();
                
                // The first mailbox-out sync manager gives the receive window and the first
                // mailbox-in one gives the send window. Without one, that window stays zero.
                var mboxOut = slave.SlaveConfig.Information.SyncManagers.FirstOrDefault(sm => sm.Type == EcSyncManagerType.EMboxOut);
                if(mboxOut != null)
                {
                    data.MboxSyncMan.ReceiveOffset = (ushort)mboxOut.StartAddress;
                    data.MboxSyncMan.ReceiveSize = (ushort)(mboxOut.DefaultSize ?? 0);
                } 
                var mboxIn = slave.SlaveConfig.Information.SyncManagers.FirstOrDefault(sm => sm.Type == EcSyncManagerType.EMboxIn);
                if(mboxIn != null)
                {
                    data.MboxSyncMan.SendOffset = (ushort)mboxIn.StartAddress;
                    data.MboxSyncMan.SendSize = (ushort)(mboxIn.DefaultSize ?? 0);
                }

                if (slave.SlaveConfig.Information.Mailbox != null)
                {
                    var m = slave.SlaveConfig.Information.Mailbox;
                    // One bit per mailbox protocol present in the description: AoE 0x01, EoE 0x02,
                    // CoE 0x04, FoE 0x08, SoE 0x10 and VoE 0x20.
                    if (m.Aoe != null) { data.MboxSyncMan.Protocols |= 0x01; };
                    if (m.Eoe != null) { data.MboxSyncMan.Protocols |= 0x02; };
                    if (m.Coe != null) { data.MboxSyncMan.Protocols |= 0x04; };
                    if (m.Foe != null) { data.MboxSyncMan.Protocols |= 0x08; };
                    if (m.Soe != null) { data.MboxSyncMan.Protocols |= 0x10; };
                    if (m.Voe != null) { data.MboxSyncMan.Protocols |= 0x20; };
                }
                
                // Converts bytes to kilobits minus one. For example, 2048 bytes gives 2048 * 8 /
                // 1024 - 1 = 15, and GetData turns 15 back into 2048 bytes.
                data.Size = (ushort)((slave.SlaveConfig.Information.Eeprom.ByteSize * 8 / 1024) - 1);
                data.Version = 0x01;

                //Vendor specific categories
                data.AddVendorSpecificCategory(slave);

                //General category
                data.AddGeneralCategory(slave);
                
                //DC category
                data.AddDcCategory(slave);

                //FMMU category
                foreach (var fmmu in slave.SlaveConfig.Information.Fmmus)
                {
                    // FMMU types other than these three are not written.
                    if (fmmu.Type == EcFmmuType.EOutputs) { data.Fmmus.Fmmus.Add(CategoryFmmu.EFmmu.EOutputs); }
                    else if (fmmu.Type == EcFmmuType.EInputs) { data.Fmmus.Fmmus.Add(CategoryFmmu.EFmmu.EInputs); }
                    else if (fmmu.Type == EcFmmuType.EMboxstate) { data.Fmmus.Fmmus.Add(CategoryFmmu.EFmmu.EMboxstate); }
                }

                //Sync Manager category
                foreach(var sm in slave.SlaveConfig.Information.SyncManagers)
                {
                    // Sync managers are copied in description order. An unset size counts as 0,
                    // and unset enable or virtual flags count as false.
                    var section = new CategorySyncManager.SyncManager
                    {
                        StartAddress = (ushort)sm.StartAddress,
                        DefaultSize = (ushort)(sm.DefaultSize ?? 0),
                        ControlByte = sm.ControlByte,
                        Enable = sm.Enable ?? false,
                        Virtual = sm.Virtual ?? false,
                        OpOnly = sm.OpOnly
                    };
                    if (sm.Type == EcSyncManagerType.EMboxOut) { section.Type = CategorySyncManager.EType.EMboxOut; }
                    else if (sm.Type == EcSyncManagerType.EMboxIn) { section.Type = CategorySyncManager.EType.EMboxIn; }
                    else if (sm.Type == EcSyncManagerType.EOutputs) { section.Type = CategorySyncManager.EType.EOutputs; }
                    else if (sm.Type == EcSyncManagerType.EInputs) { section.Type = CategorySyncManager.EType.EInputs; }
                    data.SyncManagers.SyncManagers.Add(section);
                }

                //SU category
                foreach(var s in slave.SlaveConfig.Information.SyncUnits)
                {
                    // Default sync units are skipped, so only explicitly defined units go into the
                    // sync unit category.
                    if(s.IsDefaultSyncUnit) { continue; }
                    var su = new CategorySyncUnit.SyncUnit
                    {
                        SeparateSu = s.SeparateSu ?? false,
                        SeparateFrame = s.SeparateFrame ?? false
                    };
                    data.SyncUnit.SyncUnits.Add(su);
                }

                //PDO categories
                data.AddPdoCategory(slave, true, skipPdoNames);
                // Input PDOs go to the transmit list and output PDOs to the receive list. Their
                // names are added to the string table after all general and DC strings.
                data.AddPdoCategory(slave, false, skipPdoNames);

                // PDO and entry names can fill the string table. If the full image is larger than
                // the EEPROM byte size, the whole model is rebuilt with PDO names left out.
                if (!skipPdoNames)
                {
                    var dataBytes = data.GetData();
                    if (dataBytes != null)
                    {
                        if (dataBytes.Length > slave.SlaveConfig.Information.Eeprom.ByteSize)
                        {
                            // The retry passes skipPdoNames = true, which skips this check, so
                            // there is at most one extra build. The result can still be too large,
                            // and CreateFromSlave then cuts it.
                            return ReadFromSlave(slave, true);
                        }
                    }
                }
                
                return data;
            }

            /// <summary>
            /// Computes the checksum over the 14 bytes that come before it in the header: the
            /// 8-byte config area, the 2-byte alias and the 4-byte Reserved field.
            /// </summary>
            private void CalcCheckSum()
            {
                using (var writer = new BinaryWriter(new MemoryStream()))
                {
                    var data = this;
                    writer.Write(Align(data.ConfigArea, 8));
                    writer.Write(data.ConfiguredStationAlias);
                    writer.Write(data.Reserved);
                    Checksum = CalcCheckSum(((MemoryStream)writer.BaseStream).ToArray());
                }
            }

            /// <summary>
            /// CRC-8 with polynomial 0x07, starting value 0xFF, no final XOR, processed most
            /// significant bit first.
            /// </summary>
            private static byte CalcCheckSum(byte[] pbyData)
            {
                byte bCRC = 0xFF;

                for (int i = 0; i < pbyData.Length; i++)
                {
                    bCRC ^= pbyData[i];
                    for (int j = 0; j < 8; j++)
                        if ((bCRC & 0x80) > 0)
                        {
                            // When the top bit is set before the shift, XOR with 0x07 after
                            // shifting the byte left by one. Otherwise only the shift is done.
                            bCRC = (byte)((bCRC << 1) ^ 0x07);
                        }
                        else
                        {
                            bCRC <<= 1;
                        }
                }
                return (bCRC);
            }

            /// <summary>
            /// Adds one DC record per operation mode of the description, except the one named
            /// "UserDefined". Nothing is added when the slave does not support DC.
            /// </summary>
            private void AddDcCategory(EcEniSlave slave)
            {
                if (!slave.SlaveConfig.Information.DcSupported) { return; }
                foreach(var opm in slave.SlaveConfig.Information.Dc.OpModes)
                {
                    if(opm.Name.Equals("UserDefined")) { continue; }
                    // AssignActivate puts the sync control register value in the high byte and the
                    // latch value in the low byte. For example, 0x03 and 0x00 give 0x0300. Unset
                    // cycle factors count as 0.
                    var dcOpMode = new CategoryDc.OpMode
                    {
                        CycleTimeSync0 = opm.CycleTimeSync0,
                        ShiftTimeSync0 = (UInt32)opm.ShiftTimeSync0,
                        ShiftTimeSync1 = (UInt32)opm.ShiftTimeSync1,
                        FactorCycleTimeSync1 = (Int16)((opm.FactorCycleTimeSync1 ?? 0)),
                        AssignActivate = (ushort)((opm.RegSyncControl << 8) | (opm.RegLatch)),
                        FactorCycleTimeSync0 = (Int16)((opm.FactorCycleTimeSync0 ?? 0)),
                        NameIdx = Strings.Add(opm.Name),
                        DescIdx = 0x00
                    };
                    Dc.OpModes.Add(dcOpMode);
                }
            }

            /// <summary>
            /// Copies each EEPROM category from the description as an opaque payload, keeping its
            /// category number.
            /// </summary>
            private void AddVendorSpecificCategory(EcEniSlave slave)
            {
                if(slave.SlaveConfig.Information.Eeprom == null) { return; }
                foreach(var c in slave.SlaveConfig.Information.Eeprom.Categories)
                {
                    byte[] data;
                    // The payload comes from the first available source: raw bytes, then the ASCII
                    // bytes of the string, then the bytes of the 16-bit or 32-bit value as
                    // produced by BitConverter. A category with none of these is skipped.
                    if(c.Data != null) { data = c.Data; }
                    else if(c.DataString != null) { 
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        data = encoding.GetBytes(c.DataString);
                    }
                    else if (c.DataUint != null) { data = BitConverter.GetBytes(c.DataUint.Value); }
                    else if (c.DataUdint != null) { data = BitConverter.GetBytes(c.DataUdint.Value); }
                    else {
                        continue;
                    }
                    // Every such category goes into the vendor-specific list, whatever its number,
                    // and is written with its own number.
                    CategoriesVendorSpecific.Add(new CategoryUnknown((UInt16)c.CatNo, data));
                }
            }

            /// <summary>
            /// Fills the general category and adds its strings to the table in a fixed order:
            /// device type, group ID, group name, device name, then the image name for
            /// digital-input groups.
            /// </summary>
            private void AddGeneralCategory(EcEniSlave slave)
            {
                byte eepromGroupIdx = 0;
                byte eepromDuplicateGroupIdx = 0;
                bool isDigitalInput = false;
                // The device type string becomes the order index, and the device name added later
                // becomes the name index. Because Add removes duplicates, both indices can be the
                // same.
                byte eepromNameIdx = Strings.Add(slave.SlaveConfig.Information.Type);
                // The group ID and group name are found only if the ESI manager knows this exact
                // vendor, product and revision and lists a group with the device's group ID.
                // Otherwise both indices stay 0.
                var esiDev = EcEsiManager.Create(slave.Device.ConfigDevice.EniEngine).GetDevice(slave.VendorId, slave.ProductCode, slave.RevisionNo);
                if(esiDev != null)
                {
                    var groups = EcEsiManager.Create(slave.Device.ConfigDevice.EniEngine).GetDeviceGroupsOfVendor(slave.VendorId, null);
                    if(groups != null)
                    {
                        var grp = groups.FirstOrDefault(g => g.Id == esiDev.GroupId);
                        if(grp != null)
                        {
                            eepromGroupIdx = Strings.Add(grp.Id);
                            eepromDuplicateGroupIdx = Strings.Add(grp.Name);
                            if (grp.Id.Equals("DigIn")) { isDigitalInput = true; }
                        }
                    }
                }
                var eepromStr = Strings.Add(slave.SlaveConfig.Information.Name);
                byte eepromImgIdx = 0x00;
                if (isDigitalInput)
                {
                    eepromImgIdx = Strings.Add("TERM_DI");
                }
                General.GroupIdx = eepromGroupIdx;
                General.ImgIdx = eepromImgIdx;
                General.OrderIdx = eepromNameIdx;
                General.NameIdx = eepromStr;
                // UseLrdLwr sets the "not LRW" flag. Register-134 identification sets EIdentPhyM,
                // and otherwise an identification address other than 0x12 sets EIdentAlSts.
                if (slave.SlaveConfig.Information.UseLrdLwr)
                {
                    General.Flags.Add(CategoryGeneral.EFlags.EEnableNotLrw);
                }
                if (slave.SlaveConfig.Information.IdentificationReg134)
                {
                    General.Flags.Add(CategoryGeneral.EFlags.EIdentPhyM);
                } else if (slave.SlaveConfig.Information.IdentificationAdo != 0x12)
                {
                    General.Flags.Add(CategoryGeneral.EFlags.EIdentAlSts);
                }
                // Mailbox features are added only when the description has a mailbox, which also
                // meets GetData's requirement that EMailbox be present.
                if(slave.SlaveConfig.Information.Mailbox != null)
                {
                    General.Features.Add(CategoryGeneral.EFeature.EMailbox);
                    if (slave.SlaveConfig.Information.Mailbox.Coe != null)
                    {
                        var coe = slave.SlaveConfig.Information.Mailbox.Coe;
                        General.Features.Add(CategoryGeneral.EFeature.ECoe);
                        if (coe.SdoInfo) { General.Features.Add(CategoryGeneral.EFeature.ECoeSdoInfo); }
                        if (coe.PdoAssign) { General.Features.Add(CategoryGeneral.EFeature.ECoePdoAssign); }
                        if (coe.PdoConfig) { General.Features.Add(CategoryGeneral.EFeature.ECoePdoConfig); }
                        if (coe.PdoUpload) { General.Features.Add(CategoryGeneral.EFeature.ECoePdoUpload); }
                        if (coe.CompleteAccess) { General.Features.Add(CategoryGeneral.EFeature.ECoeCompleteAccess); }
                    }
                    if(slave.SlaveConfig.Information.Mailbox.Foe != null)
                    {
                        General.Features.Add(CategoryGeneral.EFeature.EFoe);
                    }
                    if (slave.SlaveConfig.Information.Mailbox.Eoe != null)
                    {
                        General.Features.Add(CategoryGeneral.EFeature.EEoe);
                    }
                    if ((slave.SlaveConfig.Information.Mailbox.DataLinkLayer != null) && (slave.SlaveConfig.Information.Mailbox.DataLinkLayer.Value))
                    {
                        General.Flags.Add(CategoryGeneral.EFlags.EMboxDataLinkLayer);
                    }
                }
                // The bus current is cast to 16 bits and written as a signed value.
                General.CurrentOnEBus = (Int16)slave.SlaveConfig.Information.EbusCurrent;
                General.DuplicateGroupIdx = eepromDuplicateGroupIdx;

                // sort ports by A,B,C,D
                var sortedPorts = new List<EcEniSlave.SlavePort.PortName>
                {
                    EcEniSlave.SlavePort.PortName.EPortA, EcEniSlave.SlavePort.PortName.EPortB, 
                    EcEniSlave.SlavePort.PortName.EPortC, EcEniSlave.SlavePort.PortName.EPortD 
                };
                // Ports are placed in A, B, C, D order, and missing ports are dropped. For
                // example, a slave with only ports A and C fills Ports[0] from A and Ports[1] from
                // C.
                var ports = sortedPorts.Select(sortedPort => slave.Ports.FirstOrDefault(p => p.Name == sortedPort)).Where(port => port != null).ToList();

                // A port type that matches none of the three cases leaves the slot at EUnused.
                for (int i = 0; i < ports.Count; i++)
                {
                    var portCfg = ports[i];
                    if (portCfg.Type == EcEniSlave.SlavePort.PortType.EEthernet)
                    {
                        General.Ports[i] = CategoryGeneral.EPort.EEthernet;
                    }
                    if (portCfg.Type == EcEniSlave.SlavePort.PortType.EEbus)
                    {
                        General.Ports[i] = CategoryGeneral.EPort.EEbus;
                    }
                    if (portCfg.Type == EcEniSlave.SlavePort.PortType.EHotConnect)
                    {
                        General.Ports[i] = CategoryGeneral.EPort.EHotConnect;
                    }
                }
                // The same 0x12 value that leaves out EIdentAlSts above also writes a physical
                // memory address of 0. Any other identification address is stored as is.
                General.PhysMemAddr = (slave.SlaveConfig.Information.IdentificationAdo == 0x12) ? (ushort)0x00 : slave.SlaveConfig.Information.IdentificationAdo;
            }

            /// <summary>
            /// Converts the description's input or output PDOs into PDO records. Each name becomes
            /// a string index unless skipNames is true, in which case the index is 0.
            /// </summary>
            private void AddPdoCategory(EcEniSlave slave, bool forInput, bool skipNames)
            {
                var pdos = forInput ? slave.SlaveConfig.Information.InputPdos : slave.SlaveConfig.Information.OutputPdos;
                foreach(var p in pdos)
                {
                    var cat = new CategoryPdo.Pdo();
                    cat.Index = (ushort)p.Index;
                    // A PDO without a sync manager gets 0xFF.
                    cat.Sm = (byte)(p.Sm ?? 0xff);
                    // With skipNames false, each distinct PDO and entry name adds a string, which
                    // is what can push the image past the EEPROM size.
                    cat.NameIdx = skipNames ? (byte)0x00 : Strings.Add(p.Name);
                    if ((p.Mandatory != null) && (p.Mandatory.Value)) { cat.Flags.Add(CategoryPdo.EFlags.EMandatory); }
                    if (p.Fixed) { cat.Flags.Add(CategoryPdo.EFlags.EFixed); }
                    if ((p.Virtual != null) && (p.Virtual.Value)) { cat.Flags.Add(CategoryPdo.EFlags.EVirtual); }
                    if ((p.DependOnSlot)) { cat.Flags.Add(CategoryPdo.EFlags.EDependOnSlot); }
                    if (p.DependOnSlotGroup) { cat.Flags.Add(CategoryPdo.EFlags.EDependOnSlotGroup); }
                    if ((p.OverwrittenByModule)) { cat.Flags.Add(CategoryPdo.EFlags.EOverwrittenByModule); }
                    foreach(var e in p.PdoEntries)
                    {
                        byte dataType = 0x00;
                        if (!String.IsNullOrEmpty(e.Datatype))
                        {
                            // The data type code is the index of the entry in the generated
                            // data-type table whose name matches exactly. A missing or unmatched
                            // name leaves 0.
                            var dataTypes = EcEniSlaveCoe.OdIndex.CoeGenOdIndexOfDataTypes();
                            if (dataTypes.Count > 0)
                            {
                                foreach (var d in dataTypes)
                                {
                                    if (!d.Name.Equals(e.Datatype)) { continue ; }
                                    dataType = (byte)d.Index;
                                    break;
                                }
                            }
                        }

                        var pdoEntry = new CategoryPdo.PdoEntry
                        {
                            Index = (ushort)e.Index,
                            Subindex = (byte) (e.Subindex ?? 0),
                            NameIdx = skipNames? (byte)0x00 : Strings.Add(e.Name),
                            DataType = dataType,
                            BitLen = (byte)e.BitLen
                        };
                        cat.PdoEntries.Add(pdoEntry);
                    }
                    // Each PDO is appended in description order to the list chosen by forInput.
                    if(forInput) { TxPdos.Pdos.Add(cat); } else { RxPdos.Pdos.Add(cat); }
                }
            }
        }
    }
}
