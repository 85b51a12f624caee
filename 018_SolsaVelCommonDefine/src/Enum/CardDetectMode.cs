namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Manual takes the implicit value 1, following AutoDetect at 0.
    /// </summary>
    public enum CardDetectMode : int
    {
        AutoDetect = 0,
        Manual,
        // Members that the network device model names.
        DetectCardAfterModuleTypeSetting = 2,
        // Members that the device views (007) name.
        None = 3,
    }
}
