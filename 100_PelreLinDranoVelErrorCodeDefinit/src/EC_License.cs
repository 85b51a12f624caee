namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// EC_License
    /// </summary>
    public class EC_License
    {
    }
}
