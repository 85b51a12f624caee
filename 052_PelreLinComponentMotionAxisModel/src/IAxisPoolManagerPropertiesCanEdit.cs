namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// Marks a pool whose properties the user can edit in a dialog on the pool node.
    /// </summary>
    public interface IAxisPoolManagerPropertiesCanEdit
    {
    }
}
