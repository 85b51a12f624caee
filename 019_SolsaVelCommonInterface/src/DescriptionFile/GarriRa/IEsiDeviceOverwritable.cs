/*
 * Shared by the overwrite, info and slave device interfaces as one common flag.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface IEsiDeviceOverwritable
    {
        /// <summary>
        /// true：這筆restriction不進行覆寫。
        /// </summary>
        bool UseOriginalSettingOfEsi { get; }
    }
}
