/*
 * Holds the PDO part of a CANopen slave configuration: the communication settings of one PDO
 * (COB-ID, index, transmission type, timers, enable flag) and its ordered list of mapped objects.
 * PdoMapping describes one mapped entry, and PDO owns an ObservableCollection of them that its
 * copy constructor rebuilds entry by entry. The Index decides the direction: 0x1400 to 0x15FF is
 * receive and 0x1800 to 0x19FF is transmit, and the matching mapping record sits 0x200 above it.
 * The equality methods compare fields and mappings in list order. The overload with three outputs
 * reports mapping configuration, mapping effect and the other attributes separately.
 */
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// One mapped object of a PDO. Index and SubIndex address the mapped entry, and Length is its
    /// size in bits, which the slave's size methods divide by 8.
    /// </summary>
    public class PdoMapping
    {
        public string Name { get; set; }
        public ushort Index { get; set; }
        public byte SubIndex { get; set; }
        public byte Length { get; set; }
        public string TagName { get; set; }

        public PdoMapping()
        {
            Name = string.Empty;
            Index = 0;
            SubIndex = 0;
            Length = 0;
            TagName = string.Empty;
        }

        public PdoMapping(PdoMapping mapping)
        {
            Name = mapping.Name;
            Index = mapping.Index;
            SubIndex = mapping.SubIndex;
            Length = mapping.Length;
            TagName = mapping.TagName;
        }

        public PdoMapping(string name, ushort index, byte subIndex, byte length)
        {
            Name = name;
            Index = index;
            SubIndex = subIndex;
            Length = length;
            TagName = string.Empty;
        }

        /// <summary>
        /// Compares Name, Index, SubIndex and Length only, so TagName never affects the result. A
        /// null argument throws a NullReferenceException.
        /// </summary>
        public bool Equals(PdoMapping mapping)
        {
            bool result = true;

            if (Name != mapping.Name || Index != mapping.Index || SubIndex != mapping.SubIndex || Length != mapping.Length)
            {
                result = false;
            }

            return result;
        }
    }

    public class PDO
    {
        public COBID CobId { get; set; }
        public string Name { get; set; }
        public PdoDirection PdoType { get; set; }

        // communication parameter record

        public ushort Index { get; set; }
        public byte TransmittedType { get; set; }
        public ushort EventTime { get; set; }
        public ushort InhibitTime { get; set; }
        public bool Enable { get; set; }

        // mapping parameter record
        public byte Length { get; set; }
        public ObservableCollection<PdoMapping> PdoMappings { get; }

        /// <summary>
        /// Starts as a disabled PDO at the first receive index 0x1400, with transmission type 0xFF
        /// and zero event and inhibit times.
        /// </summary>
        public PDO()
        {
            PdoMappings = new ObservableCollection<PdoMapping>();
            CobId = new COBID();
            Enable = false;
            Index = 0x1400;
            TransmittedType = 0xFF;
            EventTime = 0;
            InhibitTime = 0;
        }

        /// <summary>
        /// Copies every field and fills a new collection with PdoMapping copies of the source
        /// entries, so adding to or removing from one PDO's list leaves the other's list unchanged.
        /// </summary>
        public PDO(PDO pdo)
        {
            CobId = new COBID(pdo.CobId);
            Name = pdo.Name;
            PdoType = pdo.PdoType;

            Index = pdo.Index;
            TransmittedType = pdo.TransmittedType;
            EventTime = pdo.EventTime;
            InhibitTime = pdo.InhibitTime;
            Enable = pdo.Enable;
            Length = pdo.Length;
            PdoMappings = new ObservableCollection<PdoMapping>();
            foreach (var mapping in pdo.PdoMappings)
            {
                PdoMappings.Add(new PdoMapping(mapping));
            }
        }

        /// <summary>
        /// True only for the receive range 0x1400 to 0x15FF or the transmit range 0x1800 to 0x19FF.
        /// LoadPdoInfo uses this check to reject all other indexes.
        /// </summary>
        public bool IsIndexValid()
        {
            if ((Index >= 0x1400 && Index < 0x1600) || (Index >= 0x1800 && Index < 0x1A00))
                return true;
            else
                return false;
        }

        public bool IsRxPdo()
        {
            return (Index >= 0x1400 && Index < 0x1600);
        }

        public bool IsTxPdo()
        {
            return (Index >= 0x1800 && Index < 0x1A00);
        }

        /// <summary>
        /// Keeps the offset within the range: 0x1803 gives 0x1A03 and 0x1402 gives 0x1602. Every
        /// index that is not transmit, even an invalid one, goes through the receive formula.
        /// </summary>
        public ushort StartIndexPdoMapping()
        {
            ushort pdoIndex = 0;
            if (IsTxPdo())
                pdoIndex = (ushort)(Index - 0x1800 + 0x1A00);
            else
                pdoIndex = (ushort)(Index - 0x1400 + 0x1600);

            return pdoIndex;
        }

        /// <summary>
        /// Reduces the comparison to the effect flag only, which is what Equals(PDO) needs.
        /// </summary>
        private bool EqualEnable(PDO pdo)
        {
            bool samePdoMappingConfig = false;
            bool samePdoMappingEffect = false;

            EqualEnable(pdo, out samePdoMappingConfig, out samePdoMappingEffect);

            return (samePdoMappingEffect);
        }

        /// <summary>
        /// Two disabled PDOs behave the same whatever they map, so sameEffect is true and only
        /// sameConfig depends on the mappings. When just one PDO is enabled, the configurations
        /// differ, but the effect is the same if the enabled one maps nothing. When both are
        /// enabled, both flags follow the mapping comparison.
        /// </summary>
        private void EqualEnable(PDO pdo, out bool sameConfig, out bool sameEffect)
        {
            sameConfig = false;
            sameEffect = false;
            if (Enable == false && pdo.Enable == false)
            {
                sameEffect = true;
                sameConfig = ComparePdoMapping(pdo.PdoMappings);
            }
            else if (Enable == false && pdo.Enable == true)
            {
                sameConfig = false;
                if (pdo.PdoMappings.Count == 0)
                    sameEffect = true;
                else
                    sameEffect = false;
            }
            else if (Enable == true && pdo.Enable == false)
            {
                sameConfig = false;
                if (PdoMappings.Count == 0)
                    sameEffect = true;
                else
                    sameEffect = false;
            }
            else if (Enable == true && pdo.Enable == true)
            {
                bool isEqual = ComparePdoMapping(pdo.PdoMappings);
                sameEffect = isEqual;
                sameConfig = isEqual;
            }
        }

        /// <summary>
        /// Compares the COB-ID value and offset flag, name, direction, index, transmission type and
        /// event time, then requires the same mapping effect. Two disabled PDOs with different
        /// mappings therefore still compare equal.
        /// </summary>
        public bool Equals(PDO pdo)
        {
            if (CobId.ID != pdo.CobId.ID || CobId.IsOffset != pdo.CobId.IsOffset || Name != pdo.Name || PdoType != pdo.PdoType ||
                Index != pdo.Index || TransmittedType != pdo.TransmittedType || EventTime != pdo.EventTime ||
                                 !EqualEnable(pdo))
                return false;

            return true;
        }

        /// <summary>
        /// The two mapping flags come from EqualEnable. samePdoAttribute uses the same field list
        /// as Equals(PDO) plus InhibitTime.
        /// </summary>
        public void Equals(PDO pdo, out bool samePdoMappingConfig, out bool samePdoMappingEffect, out bool samePdoAttribute)
        {
            EqualEnable(pdo, out samePdoMappingConfig, out samePdoMappingEffect);

            if (CobId.ID != pdo.CobId.ID || CobId.IsOffset != pdo.CobId.IsOffset || Name != pdo.Name || PdoType != pdo.PdoType ||
               Index != pdo.Index || TransmittedType != pdo.TransmittedType || EventTime != pdo.EventTime ||
               InhibitTime != pdo.InhibitTime)
            {
                samePdoAttribute = false;
                return;
            }

            samePdoAttribute = true;
            return;
        }

        /// <summary>
        /// Compares position by position, so the same entries in a different order count as
        /// different. Two empty lists are equal.
        /// </summary>
        public bool ComparePdoMapping(ObservableCollection<PdoMapping> pdoMappings)
        {
            if (PdoMappings.Count != pdoMappings.Count)
                return false;

            for (int i = 0; i < PdoMappings.Count; i++)
            {
                if (!(PdoMappings[i].Equals(pdoMappings[i])))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
