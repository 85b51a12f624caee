namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// it is SignalValue interface.
    /// </summary>
    public interface ISignalValue
    {
        /// <summary>
        /// Gets signal id
        /// </summary>
        long SignalID { get; }

        /// <summary>
        /// Get value of <see cref="ISignalValue"/>.
        /// </summary>
        BaseOnlineValue Value { get; }
    }
}
