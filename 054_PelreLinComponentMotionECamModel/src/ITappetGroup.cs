namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// A group of tappet points of a cam (see NodeTappetDataGroup).
    /// </summary>
    public interface ITappetGroup
    {
    }
}
