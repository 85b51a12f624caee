namespace PelreLin.DranoVel.Programming.Project.GraphObject
{
    /// <summary>
    /// Marks the graph objects that may stand in a ladder network (contacts, coils, rails, blocks and variables).
    /// </summary>
    public interface ILDObject : IBaseGraphObject
    {
    }
}
