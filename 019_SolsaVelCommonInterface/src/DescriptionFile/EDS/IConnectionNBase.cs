namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Fields shared by every connection entry. Each untyped value has a matching ...Field enum
    /// that tells how to read it.
    /// </summary>
    public interface IConnectionNBase
    {
        /// <summary>
        /// Name taken from the file entry.
        /// </summary>
        string Name { get; }        
        /// <summary>
        /// Index taken from the connection keyword.
        /// </summary>
        uint Number { get; }
        /// <summary>
        /// Kept as the raw bit field from the file.
        /// </summary>
        uint TriggerAndTransport { get; }
        /// <summary>
        /// Kept as the raw bit field from the file.
        /// </summary>
        uint ConnectionParameters { get; }
        /// <summary>
        /// {RPI_OT IN UDINT}
        /// </summary>
        object OtoTRPI { get; }
        /// <summary>
        /// Tells how to read OtoTRPI.
        /// </summary>
        ConnectionManager_ConnectionN_RPI OtoTRPIField { get; }
        /// <summary>
        /// {SIZE_OT IN UINT}
        /// </summary>
        object OtoTSize { get; }
        /// <summary>
        /// Tells how to read OtoTSize.
        /// </summary>
        ConnectionManager_ConnectionN_Size OtoTSizeField { get; }
        /// <summary>
        /// {PATH_OT IN PACKED_EPATH}
        /// </summary>
        object OtoTFormat { get; }
        /// <summary>
        /// Tells how to read OtoTFormat.
        /// </summary>
        ConnectionManager_ConnectionN_Format OtoTFormatField { get; }
        /// <summary>
        /// {RPI_TO OUT UDINT}
        /// </summary>
        object TtoORPI { get; }
        /// <summary>
        /// Tells how to read TtoORPI.
        /// </summary>
        ConnectionManager_ConnectionN_RPI TtoORPIField { get; }
        /// <summary>
        /// {SIZE_TO OUT UINT}
        /// </summary>
        object TtoOSize { get; }
        /// <summary>
        /// Tells how to read TtoOSize.
        /// </summary>
        ConnectionManager_ConnectionN_Size TtoOSizeField { get; }
        /// <summary>
        /// {PATH_TO OUT PACKED_EPATH}
        /// </summary>
        object TtoOFormat { get; }
        /// <summary>
        /// Tells how to read TtoOFormat.
        /// </summary>
        ConnectionManager_ConnectionN_Format TtoOFormatField { get; }
        /// <summary>
        /// {SIZE_PROXY IN UINT}
        /// </summary>
        object ProxyConfigSize { get; }
        /// <summary>
        /// Tells how to read ProxyConfigSize.
        /// </summary>
        ConnectionManager_ConnectionN_Size ProxyConfigSizeField { get; }
        /// <summary>
        /// {PATH_PROXY OUT PACKED_EPATH}
        /// </summary>
        object ProxyConfigFormat { get; }
        /// <summary>
        /// Tells how to read ProxyConfigFormat.
        /// </summary>
        ConnectionManager_ConnectionN_Format ProxyConfigFormatField { get; }
        /// <summary>
        /// {SIZE_Target IN UINT}
        /// </summary>
        object TargetConfigSize { get; }
        /// <summary>
        /// Tells how to read TargetConfigSize.
        /// </summary>
        ConnectionManager_ConnectionN_Size TargetConfigSizeField { get; }
        /// <summary>
        /// {PATH_Target OUT PACKED_EPATH}
        /// </summary>
        object TargetConfigFormat { get; }
        /// <summary>
        /// Tells how to read TargetConfigFormat.
        /// </summary>
        ConnectionManager_ConnectionN_Format TargetConfigFormatField { get; }
        /// <summary>
        /// Display string for the connection; it is separate from Name.
        /// </summary>
        string ConnectionNameString { get; }
        string HelpString { get; }
        string Path { get; }
    }
}
