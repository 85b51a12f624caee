/*
 * Describes up to four ports, A to D, plus three untyped object fields; every member starts null
 * until a caller assigns it.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class InfoTypeInfo
    {
        public InfoTypePortInfo PortA { get; set; }
        public InfoTypePortInfo PortB { get; set; }
        public InfoTypePortInfo PortC { get; set; }
        public InfoTypePortInfo PortD { get; set; }
        public object DeviceFeature;
        public object VendorSpecific;
        public object ExecutionUnit;
    }
}
