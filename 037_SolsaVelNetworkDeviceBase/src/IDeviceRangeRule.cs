/*
 * Exposes fixed start and end bounds for device ranges: D ranges for CPU reads, CPU writes and RTU
 * use, X and Y ranges, a combined X-plus-Y count and a D range size.
 */
namespace SolsaVel.Network.DeviceBase
{
    public interface IDeviceRangeRule
    {
        uint START_DEVICERANGE_CPU_TYPE_D { get; }

        uint END_DEVICERANGE_CPU_TYPE_D { get; }

        uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get; }

        uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get; }

        uint START_DEVICERANGE_TYPE_X { get; }

        uint END_DEVICERANGE_TYPE_X { get; }

        uint START_DEVICERANGE_TYPE_Y { get; }

        uint END_DEVICERANGE_TYPE_Y { get; }

        uint START_DEVICERANGE_RTU_TYPE_D { get; }

        uint END_DEVICERANGE_RTU_TYPE_D { get; }

        uint TYPE_XADDY_DEVICERANGE_COUNT { get; }

        uint DEVICERANGE_D_SIZE { get; }
    }
}
