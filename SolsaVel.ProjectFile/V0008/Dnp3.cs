namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// DNP3 data exchange: the kind and the format of the remote data points.
    /// </summary>
    public static class Dnp3
    {
        /// <summary>
        /// The kind of the remote data points of a row (stored as 0 - 9).
        /// </summary>
        public enum RemoteDataType
        {
            BinaryInput16bit = 0,
            BinaryInput32bit = 1,
            BinaryOutput16bit = 2,
            BinaryOutput32bit = 3,
            Counter16bit = 4,
            Counter32bit = 5,
            AnalogInput16bit = 6,
            AnalogInput32bit = 7,
            AnalogOutput16bit = 8,
            AnalogOutput32bit = 9,
        }

        /// <summary>
        /// The format of the remote data points (stored as 0 - 3).
        /// </summary>
        public enum RemoteDataFormat
        {
            None = 0,
            TimeStamp24bit = 1,
            TimeStamp48bit = 2,
            PackedFlag8bit = 3,
        }

        /// <summary>
        /// The base kind of a remote data type, without its width.
        /// </summary>
        public enum RemoteBaseDataType
        {
            BinaryInput,
            BinaryOutput,
            Counter,
            AnalogInput,
            AnalogOutput,
        }

        public static RemoteBaseDataType GetDataType(this RemoteDataType type)
        {
            switch (type)
            {
                case RemoteDataType.BinaryInput16bit:
                case RemoteDataType.BinaryInput32bit:
                    return RemoteBaseDataType.BinaryInput;
                case RemoteDataType.BinaryOutput16bit:
                case RemoteDataType.BinaryOutput32bit:
                    return RemoteBaseDataType.BinaryOutput;
                case RemoteDataType.Counter16bit:
                case RemoteDataType.Counter32bit:
                    return RemoteBaseDataType.Counter;
                case RemoteDataType.AnalogInput16bit:
                case RemoteDataType.AnalogInput32bit:
                    return RemoteBaseDataType.AnalogInput;
                default:
                    return RemoteBaseDataType.AnalogOutput;
            }
        }

        public static bool IsInputType(this RemoteDataType type)
        {
            var dataType = type.GetDataType();
            return dataType == RemoteBaseDataType.BinaryInput || dataType == RemoteBaseDataType.Counter || dataType == RemoteBaseDataType.AnalogInput;
        }
    }

    /// <summary>
    /// The local device type of a DNP3 data exchange row as the project file keeps it.
    /// </summary>
    public enum Dnp3RegisterType
    {
        D = 0,
        DReceive = 1,
        CoilInput = 2,
        CoilOutput = 3,
        AnalogInput = 4,
        AnalogOutput = 5,
    }
}
