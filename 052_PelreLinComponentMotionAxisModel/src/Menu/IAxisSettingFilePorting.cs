namespace PelreLin.Component.Motion.Axis.Model.Menu
{
    /// <summary>
    /// Marks an axis pool whose axes can be imported from and exported to axis setting files
    /// (see FileManager.AxisSettingFile).
    /// </summary>
    public interface IAxisSettingFilePorting
    {
    }
}
