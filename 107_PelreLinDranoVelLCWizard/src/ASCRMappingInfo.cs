using PelreLin.DranoVel.LCWizard.Interface;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// The C&R mapping information for the AS G/C module.
    /// </summary>
    public class ASCRMappingInfo : ICRMappingInfo
    {
        #region Members

        /// <summary>
        /// Start address of the serial number.
        /// </summary>
        private ICRInfo cr_addr_module_serial_number;

        /// <summary>
        /// Start address of the firmware version.
        /// </summary>
        private ICRInfo cr_addr_module_firmware_version;

        /// <summary>
        /// Start address of the CPU blocker flag / error code.
        /// </summary>
        private ICRInfo cr_addr_module_cpu_blocker_flag;

        /// <summary>
        /// Start address of all setting.
        /// </summary>
        private ICRInfo cr_addr_module_all_setting;

        /// <summary>
        /// Start address of the monitor status.
        /// </summary>
        private ICRInfo cr_addr_module_monitor_status;

        /// <summary>
        /// Start address of the monitor tare.
        /// </summary>
        private ICRInfo cr_addr_module_monitor_tare;

        /// <summary>
        /// Start address of the monitor weigh.
        /// </summary>
        private ICRInfo cr_addr_module_monitor_weigh;

        /// <summary>
        /// Start address of the monitor dot.
        /// </summary>
        private ICRInfo cr_addr_module_monitor_dot;

        /// <summary>
        /// Start address of the user command.
        /// </summary>
        private ICRInfo cr_addr_module_user_command;
        #endregion Members

        #region Properties

        /// <summary>
        /// Start address of the serial number.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_SERIAL_NUMBER
        {
            get { return cr_addr_module_serial_number; }
        }

        /// <summary>
        /// Start address of the firmware version.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_FIRMWARE_VERSION
        {
            get { return cr_addr_module_firmware_version; }
        }

        /// <summary>
        /// Start address of the CPU blocker flag / error code.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_CPU_BLOCKER_FLAG
        {
            get { return cr_addr_module_cpu_blocker_flag; }
        }

        /// <summary>
        /// Start address of all setting.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_ALL_SETTING
        {
            get { return cr_addr_module_all_setting; }
        }

        /// <summary>
        /// Start address of the monitor status.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_MONITOR_STATUS
        {
            get { return cr_addr_module_monitor_status; }
        }

        /// <summary>
        /// Start address of the monitor tare.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_MONITOR_TARE
        {
            get { return cr_addr_module_monitor_tare; }
        }

        /// <summary>
        /// Start address of the monitor weigh.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_MONITOR_WEIGH
        {
            get { return cr_addr_module_monitor_weigh; }
        }

        /// <summary>
        /// Start address of the monitor dot.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_MONITOR_DOT
        {
            get { return cr_addr_module_monitor_dot; }
        }

        /// <summary>
        /// Start address of the user command.
        /// </summary>
        public ICRInfo CR_ADDR_MODULE_USER_COMMAND
        {
            get { return cr_addr_module_user_command; }
        }

        #endregion Properties

        /// <summary>
        /// Constructor of the ASCRMappingInfo class.
        /// </summary>
        public ASCRMappingInfo()
        {
            // Each entry is a start address and a data length; the two settings entries are
            // ordered so that the settings block ends where the CPU blocker flag begins.
            cr_addr_module_serial_number = new ASCRInfo(1000, 1);
            // The firmware version starts at 1001, immediately after the one-entry serial number
            // at 1000, so the two can be read as one span of three entries beginning at 1000.
            cr_addr_module_firmware_version = new ASCRInfo(1001, 2);
            cr_addr_module_cpu_blocker_flag = new ASCRInfo(121, 1);
            // The settings block covers addresses 0 through 120 (121 entries starting at 0), so it
            // ends just before the blocker flag at 121. Changing either value would make the two
            // ranges overlap or leave a gap.
            cr_addr_module_all_setting = new ASCRInfo(0, 121);
            // Status at 200 and user command at 201 are adjacent single entries; moving one
            // without the other breaks any combined read of 200 to 201.
            cr_addr_module_monitor_status = new ASCRInfo(200, 1);
            // The tare range covers 600 through 607 (8 entries starting at 600).
            cr_addr_module_monitor_tare = new ASCRInfo(600, 8);
            cr_addr_module_monitor_weigh = new ASCRInfo(2020, 4);
            // The dot range covers 118 and 119, which lies inside the settings block at 0 to 120.
            // A settings read therefore also returns these values.
            cr_addr_module_monitor_dot = new ASCRInfo(118, 2);
            cr_addr_module_user_command = new ASCRInfo(201, 1);
        }
    }

    /// <summary>
    /// Holds one fixed address range. Both values are set only through the internal constructor and
    /// are read-only afterwards, so a shared instance cannot be changed by callers.
    /// </summary>
    class ASCRInfo : ICRInfo
    {
        #region Members

        private int startAddress;

        private int dataLength;

        #endregion Members

        #region Properties

        /// <summary>
        /// Start address.
        /// </summary>
        public int StartAddress
        {
            get { return startAddress; }
        }

        /// <summary>
        /// Data length.
        /// </summary>
        public int DataLength
        {
            get { return dataLength; }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// No range check is done here; a negative start or a zero length is stored as given.
        /// </summary>
        internal ASCRInfo(int startAddress, int dataLength)
        {
            this.startAddress = startAddress;
            this.dataLength = dataLength;
        }
        #endregion Constructor
    }
}
