namespace MNTR_Library
{
    /// <summary>
    /// Most values name the command or step that failed. None, which is zero, means no error.
    /// </summary>
    public enum ErrorState
    {
        None = 0,
        Not_MNTR_SerialPort = 1,
        Cmd0x08 = 2,
        Cmd0x70 = 3,
        Cmd0x71 = 4,
        Cmd0x72 = 5,
        Cmd0x74_1 = 6,
        Cmd0x74_2 = 7,
        Cmd0x75 = 8,
        Cmd0x76 = 9,
        Cmd0x77 = 10,
        CmdToLowSpeed = 11,
        SetHighSpeed = 12,
        InitHandShake = 13,
        NonScopeMode = 14,
        PortClose = 15,
        /// <summary>
        /// Set when the sampling timer catches an exception.
        /// </summary>
        Exception = 16,
        OutRange = 17,
        // named by the VFD oscilloscope (163); the library does not set it yet
        BaudRateMisMatch = 18
    }
}
