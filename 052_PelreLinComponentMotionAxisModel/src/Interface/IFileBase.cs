namespace PelreLin.Component.Motion.Axis.Model.Interface
{
    /// <summary>
    /// An axis pool that gives all of its axes as one XML document (see FileBaseImpCorner).
    /// </summary>
    public interface IFileBase
    {
        string FileBaseXml();
    }
}
