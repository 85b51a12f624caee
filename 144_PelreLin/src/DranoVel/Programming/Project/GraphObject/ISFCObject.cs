namespace PelreLin.DranoVel.Programming.Project.GraphObject
{
    /// <summary>
    /// Marks the graph objects that may stand in an SFC chart (steps, transitions, divergences and the blocks and variables that may stand in one).
    /// </summary>
    public interface ISFCObject : IBaseGraphObject
    {
    }
}
