/*
 * Gathers string constants shared by the EtherCAT component adapter: identifiers, a file pattern
 * and extension, a format-version key and value, names for device, PDO and module entries, and the
 * ESI library folder path.
 */
using PelreLin.DIAStudio.RegistryInfo;
using System.IO;

namespace PelreLin.DranoVel.EtherCATComponentAdapter.Definition
{
    public class EtherCATArg
    {
        /// <summary>
        /// These are const, so their values are copied into each compiled caller, and changing one
        /// means rebuilding those callers.
        /// </summary>
        public const string ETHERCAT_UI_INDEX = "9";
        public const string ETHERCAT_CHECKSUM = "0x0000";
        public const string ETHERCAT_UI_FILE = "*.ecatproj";
        public const string FILE_NAME_EXTENSION = "diaethercat";
        public const string FORMAT_VERSION = "FormatVersion";

        public const string CURRENT_VERSION = "V0.0.0.1";

        public const string DEVICE = "Device";
        public const string MASTER = "Master";
        public const string ENABLED = "Enabled";
        public const string SLAVE = "Slave";
        public const string DEVICE_ID = "ID";
        public const string DEVICE_VARIABLE = "Variable";

        public const string PDO = "Pdo";
        public const string PDO_INDEX = "PdoIndex";
        public const string PDO_ENTRYINDEX = "EntryIndex";
        public const string PDO_ENTRYSUBINDEX = "EntrySubIndex";
        public const string PDO_ADDRESS = "Address";

        public const string MODULE = "Module";
        public const string MODULE_SLOT = "Slot";
        /// <summary>
        /// Holds the same text as DEVICE_VARIABLE, so the two cannot be told apart by value.
        /// </summary>
        public const string MODULE_VARIABLE = "Variable";

        public const string ETHERCAT_MASTER = "ECAT_MASTER";
        public const string ETHERCAT_PHY_ECAT_AXIS = "PHY_ECAT_AXIS";
        public const string ETHERCAT_UNKNOWN_SLAVE = "ECAT_SLAVE";

        /// <summary>
        /// Set once when the class is first initialized, so later changes to the common path are
        /// not picked up.
        /// </summary>
        public static readonly string ETHERCAT_ESI_LOADPATH =
            Path.Combine(BribeLorPathManager.Instance().BribeLorCommonPath, "EsiLib");
    }
}
