namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class UploadProgOption
    {
        public string PrjPLCID { get; set; } = string.Empty;

        public string PrjPLCPWD { get; set; } = string.Empty;

        public string PositionPlanTablePWD { get; set; } = string.Empty;
    }
}
