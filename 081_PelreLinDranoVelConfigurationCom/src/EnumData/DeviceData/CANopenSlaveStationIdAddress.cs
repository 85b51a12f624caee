/*
 * Holds pairs of lower and upper CANopen station-id limits, grouped by device family. The fields
 * are public static ints, neither const nor readonly, so any code can read or reassign them at run
 * time.
 */
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    public static class SolradexNwRelatedParasAddress
    {
        public static int CANOPEN_SPECIAL_MODE_STATIONID_UPPER = 8;
        public static int CANOPEN_SPECIAL_MODE_STATIONID_LOWER = 1;
    }

    public static class OtherNwRelatedParasAddress
    {
        /// <summary>
        /// This group has two ranges, 16 to 20 and 29 to 64, each given as a LOWER and UPPER pair.
        /// </summary>
        public static int CANOPEN_SPECIAL_MODE_STATIONID_UPPER_1 = 20;
        public static int CANOPEN_SPECIAL_MODE_STATIONID_LOWER_1 = 16;
        public static int CANOPEN_SPECIAL_MODE_STATIONID_UPPER_2 = 64;
        public static int CANOPEN_SPECIAL_MODE_STATIONID_LOWER_2 = 29;
    }

    public static class SCMStationId
    {
        public static int CANOPEN_SCM_RTU_MODE_STATIONID_UPPER = 15;
        public static int CANOPEN_SCM_RTU_MODE_STATIONID_LOWER = 9;
    }

    public static class CANopenSlaveDS301ModeId
    {
        public static int CANOPEN_SLAVE_DS301_MODE_STATIONID_UPPER = 64;
        public static int CANOPEN_SLAVE_DS301_MODE_STATIONID_LOWER = 1;
    }

    public static class VfdNwRelatedParasAddress
    {
        public static int CANOPEN_SPECIAL_MODE_STATIONID_UPPER = 28;
        public static int CANOPEN_SPECIAL_MODE_STATIONID_LOWER = 21;
    }
}
