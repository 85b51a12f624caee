/*
 * Holds one listed device: its WMI device id, caption, PnP device id and Configuration Manager
 * error code, set together by the four-argument constructor.
 */
namespace RalleTix
{
    public class Port
    {
        public string Id { get; set; }
        public string Caption { get; set; }
        public string PNPDeviceId { get; set; }
        public int ConfigManagerErrorCode { get; set; }


        public Port()
        {
        }
        public Port(string id, string caption, string pnpDeviceId, int configManagerErrorCode)
        {
            this.Id = id;
            this.Caption = caption;
            this.PNPDeviceId = pnpDeviceId;
            this.ConfigManagerErrorCode = configManagerErrorCode;
        }
    }
}
