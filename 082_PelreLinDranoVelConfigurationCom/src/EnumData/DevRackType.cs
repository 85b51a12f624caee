/*
 * Rack kinds reported by IRack.RackType; UNKNOWN is the zero default.
 */
namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData
{
    /// <summary>
    /// Rack type
    /// </summary>
    public enum DevRackType
    {
        UNKNOWN = 0,
        MAINRACK = 1,
        EXTENSIONRACK = 2,
    }
}
