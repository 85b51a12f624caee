namespace PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceOption
{
    /// <summary>
    /// What a quick-watch selection is taken for: the monitor table's own selection keeps the items as built;
    /// Special and Input take only the leaf items.
    /// </summary>
    public enum QuickWatchSupportType
    {
        SelectWatchValue,
        NotProgram,
        Special,
        Input
    }
}
