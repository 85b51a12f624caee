namespace PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport
{
    public class UpdateDeviceReportSummary
    {
    }

    public class UpdateDeviceReportChartData
    {
    }
}
