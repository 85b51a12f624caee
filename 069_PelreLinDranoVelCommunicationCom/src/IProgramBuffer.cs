namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    /// <summary>
    /// Provides access to the data buffer and program type working with DLL operation.
    /// </summary>
    public interface IProgramBuffer
    {
        /// <summary>
        /// Gets the data working with DLL operation.
        /// </summary>
        byte[] Data { get; }

        /// <summary>
        /// Gets the program type of PLC to work with DLL operation.
        /// </summary>
        short ProgramType { get; }
    }
}
