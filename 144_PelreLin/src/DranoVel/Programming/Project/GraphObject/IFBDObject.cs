namespace PelreLin.DranoVel.Programming.Project.GraphObject
{
    /// <summary>
    /// Marks the graph objects that may stand in an FBD network (blocks, variables, jumps, labels and returns).
    /// </summary>
    public interface IFBDObject : IBaseGraphObject
    {
    }
}
