namespace SolsaVel.Programming.CFC.GraphicObject
{
    /// <summary>
    /// Marks the objects that stand on their own on the CFC sheet: blocks, variables and comments.
    /// </summary>
    public interface IFBDObject : IBaseGraphObject
    {
    }
}
