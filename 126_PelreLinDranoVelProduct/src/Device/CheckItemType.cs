namespace PelreLin.DranoVel.Product.Device
{
    /// <summary>
    /// Kinds of check item. None is declared second, so it is not the default value (0).
    /// </summary>
    public enum CheckItemType
    {
        IOMappingReleaseAll,
        None,
        SaveAsWordFileForInfomationFromDevice,
        // used by the PLC device (123)
        ForceStatusCheck,
        // added for 123 (a close-check item carrying its own action)
        CustomAction
    }
}
