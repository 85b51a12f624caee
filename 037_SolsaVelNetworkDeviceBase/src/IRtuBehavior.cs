/*
 * Controls a device acting as an RTU I/O slave. It covers which parameter holds the working mode,
 * the remote module count and its allowed range for a working mode, and removal of remote racks.
 * The count get and set methods come in pairs: one takes a working mode, the other omits it.
 */
namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Rtu（I/O）子站功能。
    /// </summary>
    public interface IRtuBehavior
    {
        bool IsRtuMode { get; }

        bool IsRtuCountParameter(int paramN);

        int GetWorkingModeParameterNo();

        bool GetRemoteModuleCountRangeLimit(int workingMode, out int min, out int max);

        bool GetRemoteModuleCount(int workingMode, out int count);

        bool GetRemoteModuleCount(out int count);

        uint GetMaxRemoteModuleCount();

        bool SetRemoteModuleCount(int workingMode, int count);

        bool SetRemoteModuleCount(int count);

        bool SetWorkingModeParameterNo(int workingMode);

        /// <summary>
        /// Removes the remote rack.
        /// </summary>
        /// <returns> Is success. </returns>
        bool RemoveRemoteRack();

        bool RemoveAllRemoteRack();
    }
}
