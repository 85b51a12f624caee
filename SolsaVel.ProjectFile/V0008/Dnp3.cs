namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// DNP3 data exchange: the kind and the format of the remote data points.
    /// </summary>
    public static class Dnp3
    {
        public enum RemoteDataType
        {
        }

        public enum RemoteDataFormat
        {
        }
    }

    /// <summary>
    /// The local device type of a DNP3 data exchange row.
    /// </summary>
    public enum Dnp3RegisterType
    {
    }
}
