/*
 * Data model for a hardware configuration: a network type, a main rack and remote racks, each rack
 * holding a main device and a list of equipment that can carry nested function cards. The rack
 * constructors fill every member with a non-null default, so callers can add items without null
 * checks.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.AMLParser.Model
{
    public class AMLConfigRackList
    {
        public AMLConfigNetwork ConfigNW { get; set; }
        public AMLConfigRack MainRack { get; set; }

        public List<AMLConfigRack> RemoteRacks { get; set; }

        public AMLConfigRackList()
        {
            ConfigNW = AMLConfigNetwork.Unknown;
            MainRack = new AMLConfigRack();
            RemoteRacks = new List<AMLConfigRack>();
        }
    }

    public enum AMLConfigNetwork : Int16
    {
        EtherNetIP = 0,
        CANOpen = 1,
        /// <summary>
        /// Unknown is Int16.MinValue, well apart from the network values 0 and 1.
        /// </summary>
        Unknown = -32768
    }

    public class AMLConfigRack
    {
        public int Index { get; set; }
        public AMLConfigEquipment MainDevice { get; set; }
        public List<AMLConfigEquipment> Equipments { get; set; }

        public AMLConfigRack()
        {
            // Index -1 keeps a rack that was never given a position distinct from the rack at
            // index 0.
            Index = -1;
            MainDevice = new AMLConfigEquipment();
            Equipments = new List<AMLConfigEquipment>();
        }
    }

    /// <summary>
    /// Has no constructor, so FunctionCards stays null and Index stays 0 until they are set, unlike
    /// the rack classes.
    /// </summary>
    public class AMLConfigEquipment
    {
        public int Index { get; set; }
        public string ProductType { get; set; }
        public string QIPCode { get; set; }
        public List<AMLConfigEquipment> FunctionCards { get; set; }
    }
}
