/*
 * Register kinds, as used by IModule.RegOutputType; UNKNOWN is the zero default.
 */
namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData
{
    /// <summary>
    /// Register type
    /// </summary>
    public enum RegisterType
    {
        UNKNOWN = 0,
        X = 1,
        Y = 2,
        M = 3,
        D = 4,
        SR = 5,
    }
}
