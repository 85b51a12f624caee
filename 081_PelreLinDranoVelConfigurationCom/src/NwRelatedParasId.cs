/*
 * Gathers the parameter identifiers, as "Param-" strings, that the field names link to RS485
 * serial settings and IP address, mask, gateway and configuration settings. They are static
 * readonly fields, not const, so they cannot serve as switch case labels or attribute arguments.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public static class NwRelatedParasId
    {
        public static readonly string QUAMEVIK_RS485_ADDR = "Param-80";
        public static readonly string QUAMEVIK_RS485_BAUDRATE = "Param-82";
        public static readonly string QUAMEVIK_RS485_CUSTOM_BAUDRATE = "Param-83";
        public static readonly string QUAMEVIK_RS485_DATABIT = "Param-84";
        public static readonly string QUAMEVIK_RS485_PARITYBIT = "Param-85";
        public static readonly string QUAMEVIK_RS485_STOPBIT = "Param-86";
        public static readonly string QUAMEVIK_RS485_COMM_MODE = "Param-87";
        public static readonly string QUAMEVIK_IP_ADDR = "Param-106";
        public static readonly string QUAMEVIK_IP_MASK = "Param-107";
        public static readonly string QUAMEVIK_IP_GATEWAY = "Param-108";
        public static readonly string QUAMEVIK_IP_CONF = "Param-110";
    }
}
