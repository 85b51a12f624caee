/*
 * Describes one CANopen slave node and builds its configuration from an EDS file. CANopenSlave
 * holds identity, node guarding, heartbeat, emergency COB-ID and the receive and transmit PDO
 * lists. Its NodeId setter moves the node-relative COB-IDs along whenever the node number changes.
 * InitByEds needs EdsFileName and NodeId set first: it reads a batch of default values through
 * EdsParser and derives the guarding and heartbeat settings. It then calls LoadPdoInfo for each
 * candidate PDO index, which reads the communication record and walks the mapping record entry by
 * entry. CheckProperties chooses which identity fields are checked, and the size methods total
 * enabled PDO data in bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PelreLin.DranoVel.Core.IO;
using Math = System.Math;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class CheckProperties
    {
        public bool ChkVendorID { get; set; }
        public bool ChkDeviceType { get; set; }
        public bool ChkProdcutCode { get; set; }
        public bool ChkRevision { get; set; }

        public CheckProperties()
        {
            Reset();
        }

        public CheckProperties(IdentityObject identity)
        {
            AdjustChecked(identity);
        }

        public void Reset()
        {
            ChkVendorID = true;
            ChkDeviceType = true;
            ChkProdcutCode = true;
            ChkRevision = true;
        }

        /// <summary>
        /// A zero vendor ID, product code or revision turns that check off, while device type is
        /// checked in every case. Example: VendorID 0x1A, ProductCode 0, Revision 3 gives checks
        /// on, off and on.
        /// </summary>
        public void AdjustChecked(IdentityObject identity)
        {
            ChkVendorID = (identity.VendorID > 0) ? true : false;
            ChkProdcutCode = (identity.ProductCode > 0) ? true : false;
            ChkRevision = (identity.Revision > 0) ? true : false;
            ChkDeviceType = true;
        }
    }

    /// <summary>
    /// One node whose heartbeat this slave consumes. CANopenNetwork removes such entries by their
    /// DeviceId when a slave is deleted.
    /// </summary>
    public class HeartbeatConsumer
    {
        public object DeviceId { get; set; }
        public byte NodeId { get; set; }
        public ushort Timeout { get; set; }

        public HeartbeatConsumer()
        {

        }

        public HeartbeatConsumer(byte nodeId, ushort timeout)
        {
            NodeId = nodeId;
            Timeout = timeout;
        }
    }

    public class CANopenSlave
    {
        #region members

        /// <summary>
        /// MaxPDONumInEDS bounds how many indexes InitByEds probes in each direction. The two
        /// MaxPDONumByMaster values cap the PDO counts read from DeviceInfo.
        /// </summary>
        readonly int MaxPDONumInEDS = 512;
        /// <summary>
        /// Passed to SetCobIdByEds when the EDS gives no default value for object 1014.
        /// </summary>
        readonly string EmergencyDefaultCobID = "$NodeID + 0x80";
        readonly int MaxRxPDONumByMaster = 598;
        readonly int MaxTxPDONumByMaster = 598;
        // Device Node Info
        public object DeviceId { get; set; }
        public uint Baudrate { get; set; } //default:3, it is 250K

        private uint nodeId;
        public uint NodeId
        {
            get { return nodeId; }
            // The emergency COB-ID and every PDO COB-ID are updated from the old to the new node
            // number before the new value is stored, since UpdateID needs both numbers. The null
            // checks matter because Init assigns NodeId before these objects exist.
            set
            {
                var lastNodeId = nodeId;

                if (EmergencyCobId != null)
                    EmergencyCobId.UpdateID(lastNodeId, value);

                if (TxPdos != null)
                {
                    foreach (var pdo in TxPdos)
                    {
                        if (pdo?.CobId != null)
                            pdo.CobId.UpdateID(lastNodeId, value);
                    }
                }

                if (RxPdos != null)
                {
                    foreach (var pdo in RxPdos)
                    {
                        if (pdo?.CobId != null)
                            pdo.CobId.UpdateID(lastNodeId, value);
                    }
                }
                nodeId = value;
            }
        }
        public string Name { get; set; }
        public IdentityObject IdentityObj { get; set; }
        public IdentityObjectExistence HasIdentityObj { get; set; } // For import from XML

        // Check option for slave
        public CheckProperties CheckOptions { get; set; }

        // NodeGuard protocol
        public bool SupportNodeGuard { get; set; }
        public bool CheckedNodeGuard { get; set; }
        public ushort GuardTime { get; set; }    //non-block
        public COBID GuardCobId { get; set; }
        public byte LifeTimeFactor { get; set; }

        // Heartbeat
        public bool SupportHeartbeat { get; set; }
        public bool CheckedHeartbeat { get; set; }
        public ushort HBProducerTime { get; set; }
        public ushort MasterHBConsumTimeout { get; set; }
        public List<HeartbeatConsumer> Consumers { get; set; }
        // Heartbeat for non-EDS device
        public ushort maxConsumeNodeNum { get; set; }

        // Emergency 
        public COBID EmergencyCobId { get; set; }

        // PDO Communication Configuration
        public ObservableCollection<PDO> TxPdos { get; set; }
        public ObservableCollection<PDO> RxPdos { get; set; }

        //use for import from xml
        public int TxPdoStartOffset { get; set; }
        /// <summary>
        /// Init sets both offsets to -1.
        /// </summary>
        public int RxPdoStartOffset { get; set; }

        /// <summary>
        /// On the comparing side, only slaves with this flag take part in CANopenNetwork.Equals. It
        /// starts false.
        /// </summary>
        public bool EnableDataExchangement { get; set; }

        public List<SDO> InitSdos { get; set; }
        public string EdsFileName { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Node 0, no device ID and an identity built from four zeros.
        /// </summary>
        public CANopenSlave()
        {
            Init(null, 0, null);
        }

        /// <summary>
        /// IdentityObj is a new IdentityObject built from info through its ref constructor, not
        /// info itself.
        /// </summary>
        public CANopenSlave(object deviceId, uint nodeId, ref IdentityObject info)
        {
            Init(deviceId, nodeId, info);
        }

        public CANopenSlave(object deviceId, uint nodeId, string name, ref IdentityObject info)
        {
            Name = name;
            Init(deviceId, nodeId, info);
        }

        /// <summary>
        /// Needs the collections and sub-objects created by Init, because it clears and resets them
        /// instead of creating new ones. Clear runs first, so when NodeId changes to 1 only the
        /// emergency COB-ID is moved, and that ID is then set to 0x80 as an offset anyway.
        /// </summary>
        public void Reset()
        {
            Clear();

            Name = string.Empty;
            NodeId = 1;
            IdentityObj.Reset();
            CheckOptions.Reset();
            HasIdentityObj.Reset();

            SupportNodeGuard = false;
            CheckedNodeGuard = false;
            GuardTime = 0;
            GuardCobId.ID = 0;
            LifeTimeFactor = 0;

            SupportHeartbeat = true;
            CheckedHeartbeat = true;
            HBProducerTime = 0;
            MasterHBConsumTimeout = 300;
            maxConsumeNodeNum = 1;

            EmergencyCobId.ID = 0x0080;
            EmergencyCobId.IsOffset = true;
        }

        /// <summary>
        /// Empties the consumers, both PDO lists and the init SDOs. Scalar settings stay as they
        /// are.
        /// </summary>
        public void Clear()
        {
            Consumers.Clear();
            TxPdos.Clear();
            RxPdos.Clear();
            InitSdos.Clear();
        }

        /// <summary>
        /// NodeId is assigned while EmergencyCobId and the PDO lists are still null, so the setter
        /// changes nothing. The guard COB-ID is set relative to the node from base 0x700, and the
        /// check options follow which identity fields are non-zero.
        /// </summary>
        private void Init(object deviceId, uint nodeId, IdentityObject info)
        {
            DeviceId = deviceId;
            NodeId = nodeId;
            if (info == null)
                IdentityObj = new IdentityObject(0, 0, 0, 0);
            else
                IdentityObj = new IdentityObject(ref info);

            Consumers = new List<HeartbeatConsumer>();
            TxPdos = new ObservableCollection<PDO>();
            RxPdos = new ObservableCollection<PDO>();
            InitSdos = new List<SDO>();

            EmergencyCobId = new COBID();
            EmergencyCobId.IsOffset = true;

            GuardCobId = new COBID();
            GuardCobId.SetCobIdByEds(NodeId, 0x700);
            MasterHBConsumTimeout = 300;

            SupportHeartbeat = true;
            CheckedHeartbeat = true;
            CheckedNodeGuard = false;

            CheckOptions = new CheckProperties(IdentityObj);
            HasIdentityObj = new IdentityObjectExistence();

            EdsFileName = string.Empty;
            TxPdoStartOffset = -1;
            RxPdoStartOffset = -1;

            EnableDataExchangement = false;
        }


        /// <summary>
        /// Orders by NodeId only.
        /// </summary>
        public int CompareTo(CANopenSlave other)
        {
            return NodeId.CompareTo(other.NodeId);
        }

        #endregion Constructors

        // Setup necessary configuration from eds file
        public void InitByEds()
        {
            // Reads the slave defaults from the EDS file. keys and tagNames are parallel lists,
            // and defaultValues comes back in the same order. So defaultValues[0] to [6] are guard
            // time, life time factor, producer heartbeat, consumer count, NrOfRXPDO, NrOfTXPDO and
            // emergency COB-ID. A failed read returns early and leaves every setting unchanged.
            List<string> keys = new List<string>();
            List<string> tagNames = new List<string>();
            List<string> defaultValues = new List<string>();

            keys.Add("100C"); //Guard Time
            tagNames.Add("DefaultValue");
            keys.Add("100D"); //Life Time Factor
            tagNames.Add("DefaultValue");
            keys.Add("1017"); //Producer Heartbeat
            tagNames.Add("DefaultValue");
            keys.Add("1016sub0"); //Consumer Heartbeat Number
            tagNames.Add("DefaultValue");
            keys.Add("DeviceInfo");
            tagNames.Add("NrOfRXPDO");
            keys.Add("DeviceInfo");
            tagNames.Add("NrOfTXPDO");
            keys.Add("1014"); //Emergency Cob ID
            tagNames.Add("DefaultValue");

            // enumerate all of the keys
            if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(EdsFileName, ref keys, ref tagNames, ref defaultValues))
                return;

            // A value containing 0x is parsed as hex after dropping its first two characters; any
            // other value is parsed as decimal. An empty value keeps the current field. Example:
            // "0x3E8" gives 1000. The same pattern repeats for the fields below.
            if (defaultValues[0].IndexOf("0x") > -1)
                GuardTime = ushort.Parse(defaultValues[0].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            else if (defaultValues[0].Length > 0)
                GuardTime = ushort.Parse(defaultValues[0]);
            if (defaultValues[1].IndexOf("0x") > -1)
                LifeTimeFactor = Byte.Parse(defaultValues[1].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            else if (defaultValues[1].Length > 0)
                LifeTimeFactor = Byte.Parse(defaultValues[1]);
            // Node guarding counts as supported only when guard time and life time factor are both
            // non-zero.
            SupportNodeGuard = (GuardTime > 0 && LifeTimeFactor > 0) ? true : false;

            if (defaultValues[2].IndexOf("0x") > -1)
                HBProducerTime = ushort.Parse(defaultValues[2].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            else if (defaultValues[2].Length > 0)
                HBProducerTime = ushort.Parse(defaultValues[2]);
            // The master's heartbeat consumer timeout is 1.5 times the producer time, so 1000
            // gives 1500. Convert.ToUInt16 rounds halves to even, so 101 gives 151.5 and then 152.
            // Producer times above 43690 exceed the ushort range and throw OverflowException.
            MasterHBConsumTimeout = Convert.ToUInt16(HBProducerTime * 1.5);

            if (defaultValues[3].IndexOf("0x") > -1)
                maxConsumeNodeNum = ushort.Parse(defaultValues[3].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            else if (defaultValues[3].Length > 0)
                maxConsumeNodeNum = ushort.Parse(defaultValues[3]);


            int rxPdoNum = 0;
            int txPdoNum = 0;
            if (defaultValues[4].IndexOf("0x") > -1)
                rxPdoNum = int.Parse(defaultValues[4].Remove(0, 2), NumberStyles.HexNumber); //NrOfRXPDO
            else if (defaultValues[4].Length > 0)
                rxPdoNum = int.Parse(defaultValues[4]);

            if (defaultValues[5].IndexOf("0x") > -1)
                txPdoNum = int.Parse(defaultValues[5].Remove(0, 2), NumberStyles.HexNumber); //NrOfTXPDO
            else if (defaultValues[5].Length > 0)
                txPdoNum = int.Parse(defaultValues[5]);

            // An empty NrOfRXPDO or NrOfTXPDO leaves the count at 0, and then no PDO of that
            // direction is loaded.
            rxPdoNum = Math.Min(MaxRxPDONumByMaster, rxPdoNum);
            txPdoNum = Math.Min(MaxTxPDONumByMaster, txPdoNum);

            string emergenCobID = EmergencyDefaultCobID;
            if (defaultValues[6].Length > 0)
            {
                emergenCobID = defaultValues[6];
            }
            // The emergency COB-ID is resolved against the current NodeId, so the node number must
            // be set before InitByEds runs.
            EmergencyCobId.SetCobIdByEds(NodeId, emergenCobID);// 1014
            // Probes indexes from 0x1400 upward and keeps only the PDOs LoadPdoInfo accepts, so
            // gaps in the EDS are skipped. The loop stops once rxPdoNum PDOs are loaded or after
            // 512 indexes. cnt + 1 is the number used in generated names.
            for (uint cnt = 0; cnt < MaxPDONumInEDS; ++cnt) // Pdo will be limited up to NrOfRXPdo
            {
                PDO rxPdo = new PDO();
                if (RxPdos.Count() >= rxPdoNum)
                    break;

                if (LoadPdoInfo((ushort)(0x1400 + cnt), ref rxPdo, cnt + 1))
                {
                    rxPdo.PdoType = PdoDirection.RxPDO;
                    RxPdos.Add(rxPdo);
                }
            }

            // Same probing for transmit PDOs, starting at 0x1800.
            for (uint cnt = 0; cnt < MaxPDONumInEDS; cnt++)  // Pdo will be limited up to NrOfTXPdo
            {
                PDO txPdo = new PDO();
                if (TxPdos.Count() >= txPdoNum)
                    break;

                if (LoadPdoInfo((ushort)(0x1800 + cnt), ref txPdo, cnt + 1))
                {
                    txPdo.PdoType = PdoDirection.TxPDO;
                    TxPdos.Add(txPdo);
                }
            }

        }

        /// <summary>
        /// Adds the byte size of each mapping in enabled transmit PDOs, counting only lengths that
        /// are non-zero multiples of 8 bits. The total is then rounded up to a multiple of
        /// granulity. Example: mappings of 16, 8 and 8 bits give 4 bytes; granulity 4 keeps 4,
        /// while granulity 3 gives 6. granulity is used as a divisor, so it must be non-zero.
        /// </summary>
        public uint GetTxPdoMappingSize(byte granulity)
        {
            uint dataLength = 0;
            for (int i = 0; i < TxPdos.Count(); i++)
            {
                if (TxPdos[i].Enable)
                {
                    var pdoMappings = TxPdos[i].PdoMappings;
                    for (int j = 0; j < pdoMappings.Count(); j++)
                    {
                        if (pdoMappings[j].Length != 0 && pdoMappings[j].Length % 8 == 0)
                        {
                            byte byteSize = pdoMappings[j].Length;
                            dataLength += (uint)(byteSize / 8);
                        }
                    }
                }
            }

            if (dataLength % granulity > 0)
            {
                dataLength = ((dataLength / granulity) + 1) * granulity;
            }

            return dataLength;
        }

        /// <summary>
        /// Same calculation over enabled receive PDOs.
        /// </summary>
        public uint GetRxPdoMappingSize(byte granulity)
        {
            uint dataLength = 0;
            for (int i = 0; i < RxPdos.Count(); i++)
            {
                if (RxPdos[i].Enable)
                {
                    var pdoMappings = RxPdos[i].PdoMappings;
                    for (int j = 0; j < pdoMappings.Count(); j++)
                    {
                        if (pdoMappings[j].Length != 0 && pdoMappings[j].Length % 8 == 0)
                        {
                            byte byteSize = pdoMappings[j].Length;
                            dataLength += (uint)(byteSize / 8);
                        }
                    }
                }
            }

            if (dataLength % granulity > 0)
            {
                dataLength = ((dataLength / granulity) + 1) * granulity;
            }

            return dataLength;
        }

        // Assign pdo cob-id and pdo mapping by working with EDS
        private bool LoadPdoInfo(ushort index, ref PDO pdo, uint prefixNumber)
        {
            // Returns false, so that InitByEds leaves the PDO out, in three cases: the index is
            // outside the PDO ranges, an EDS read fails, or the index has no ParameterName. Fields
            // already written to pdo stay written even when false is returned.
            pdo.Index = index;
            if (!pdo.IsIndexValid())
                return false;

            List<string> keys = new List<string>();
            List<string> tagNames = new List<string>();
            List<string> defaultValues = new List<string>();

            // Keys look like "1800sub1". Transmit PDOs also request sub3 and sub5, so the values
            // at positions 2 and 3 exist only for them, and ParameterName is always the last
            // value.
            keys.Add(String.Format("{0}sub1", index.ToString("X4"))); //Cob-id
            tagNames.Add("DefaultValue");
            keys.Add(String.Format("{0}sub2", index.ToString("X4"))); //Transmittype
            tagNames.Add("DefaultValue");

            if (pdo.IsTxPdo())
            {
                keys.Add(String.Format("{0}sub3", index.ToString("X4"))); //Inhibit time
                tagNames.Add("DefaultValue");
                keys.Add(String.Format("{0}sub5", index.ToString("X4"))); //event time
                tagNames.Add("DefaultValue");
            }
            keys.Add(String.Format("{0}", index.ToString("X4"))); //PDO identify
            tagNames.Add("ParameterName");

            if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(EdsFileName, ref keys, ref tagNames, ref defaultValues))
                return false;

            // An empty ParameterName is taken to mean the object is not in the EDS.
            if (defaultValues[defaultValues.Count - 1] == String.Empty)
                return false;

            //cob-id
            pdo.CobId.SetCobIdByEds(NodeId, defaultValues[0]);
            // A set bit 31 in the EDS COB-ID makes the PDO disabled. The bit is then cleared, so
            // CobId keeps only the identifier while Enable carries the state. An empty
            // transmission type below becomes 0.
            if (pdo.CobId.IsBit31On())
            {
                pdo.Enable = false;
                pdo.CobId.SetBit31Off();
            }
            else
                pdo.Enable = true;
            //transmit type
            if (defaultValues[1].IndexOf("0x") > -1)
                pdo.TransmittedType = Byte.Parse(defaultValues[1].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            else if (defaultValues[1].Length > 0)
                pdo.TransmittedType = Byte.Parse(defaultValues[1]);
            else
                pdo.TransmittedType = 0;

            if (pdo.IsTxPdo())
            {
                if (defaultValues[2].IndexOf("0x") > -1)
                    pdo.InhibitTime = ushort.Parse(defaultValues[2].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
                else if (defaultValues[2].Length > 0)
                    pdo.InhibitTime = ushort.Parse(defaultValues[2]);
                if (defaultValues[3].IndexOf("0x") > -1)
                    pdo.EventTime = ushort.Parse(defaultValues[3].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
                else if (defaultValues[3].Length > 0)
                    pdo.EventTime = ushort.Parse(defaultValues[3]);
            }

            // For one specific vendor ID, the EDS names are replaced with generated ones built
            // from prefixNumber, such as "transmit_pdo_para2".
            if (IdentityObj.VendorID != IdentityObj.DeltaVendorID) //param name
            {
                pdo.Name = defaultValues[defaultValues.Count - 1];
            }
            else
            {
                pdo.Name = pdo.IsRxPdo() ? "receive_pdo_para" : "transmit_pdo_para";
                pdo.Name += prefixNumber.ToString();
            }

            //load mapping objects, entries 0x1600+, 0x1A00+
            pdo.PdoMappings.Clear();
            pdo.Length = 0;
            // Example: communication index 0x1801 reads its mapping count from key "1A01sub0".
            ushort objIndex = pdo.StartIndexPdoMapping();

            keys.Clear();
            tagNames.Clear();
            defaultValues.Clear();

            keys.Add(String.Format("{0}sub0", objIndex.ToString("X4"))); //get the number of entries
            tagNames.Add("DefaultValue");

            if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(EdsFileName, ref keys, ref tagNames, ref defaultValues))
                return false;

            //get mapping entries
            Int32 entries = 0;
            // An empty count leaves entries at 0. The PDO is then returned as loaded with no
            // mappings.
            if (defaultValues[0].IndexOf("0x") > -1)
                entries = Int32.Parse(defaultValues[0].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            else if (defaultValues[0].Length > 0)
                entries = Int32.Parse(defaultValues[0]);
            for (int i = 1; i <= entries; i++)
            {
                keys.Clear();
                tagNames.Clear();
                defaultValues.Clear();

                keys.Add(String.Format("{0}sub{1}", objIndex.ToString("X4"), i));
                tagNames.Add("DefaultValue");

                // A failed read skips this entry and moves on to the next one.
                if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(EdsFileName, ref keys, ref tagNames, ref defaultValues))
                    continue;

                if (defaultValues[0].Length != 0)
                {
                    uint defaultValue = 0;
                    if (defaultValues[0].IndexOf("0x") > -1)
                        defaultValue = uint.Parse(defaultValues[0].Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
                    else if (defaultValues[0].Length > 0)
                        defaultValue = uint.Parse(defaultValues[0]);

                    PdoMapping pdoMapping = new PdoMapping();
                    // A mapping value packs index, sub-index and bit length into 32 bits. For
                    // example, 0x20000108 gives index 0x2000, sub-index 1 and length 8.
                    pdoMapping.Index = (ushort)((defaultValue >> 16) & 0xFFFF);
                    pdoMapping.SubIndex = (byte)((defaultValue >> 8) & 0xFF);
                    pdoMapping.Length = (byte)(defaultValue & 0xFF);
                    // pdo.Length accumulates the mapped bits in a single byte.
                    pdo.Length += (pdoMapping.Length);      //calculate total data length for pdo

                    //parameter name
                    string mappingKey = pdoMapping.Index.ToString("X4");
                    // The mapped object's name is looked up under its index alone for sub-index 0.
                    // Otherwise the sub-index is appended in hex, so sub-index 10 of 0x2000 gives
                    // "2000subA".
                    if (pdoMapping.SubIndex > 0)
                        mappingKey = string.Format("{0}sub{1}", mappingKey, pdoMapping.SubIndex.ToString("X"));

                    keys.Clear();
                    tagNames.Clear();
                    defaultValues.Clear();

                    keys.Add(mappingKey);
                    tagNames.Add("ParameterName");

                    if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(EdsFileName, ref keys, ref tagNames, ref defaultValues))
                        continue;

                    pdoMapping.Name = defaultValues[0];

                    pdo.PdoMappings.Add(pdoMapping);
                }
            }
            return true;
        }

        /// <summary>
        /// First compares node ID, identity, heartbeat check and producer time, emergency COB-ID,
        /// PDO counts and the data exchange flag. Then each PDO is compared with the one at the
        /// same position using PDO.Equals, so the same PDOs in a different order count as
        /// different.
        /// </summary>
        public bool Equals(CANopenSlave slave)
        {
            bool result = true;

            if (NodeId != slave.NodeId || !IdentityObj.Equals(slave.IdentityObj) || CheckedHeartbeat != slave.CheckedHeartbeat || HBProducerTime != slave.HBProducerTime ||
                EmergencyCobId.ID != slave.EmergencyCobId.ID || EmergencyCobId.IsOffset != slave.EmergencyCobId.IsOffset ||
                 TxPdos.Count != slave.TxPdos.Count || RxPdos.Count != slave.RxPdos.Count ||
                EnableDataExchangement != slave.EnableDataExchangement)
            {
                result = false;
                return result;
            }

            for (int i = 0; i < TxPdos.Count; i++)
            {
                if (!(TxPdos[i].Equals(slave.TxPdos[i])))
                {
                    result = false;
                    return result;
                }

            }

            for (int i = 0; i < RxPdos.Count; i++)
            {
                if (!(RxPdos[i].Equals(slave.RxPdos[i])))
                {
                    result = false;
                    return result;
                }

            }


            return result;
        }
    }
}
