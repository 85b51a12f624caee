namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class UploadProgOption
    {
    }
}
