namespace SolsaVel.Define.Project
{
    /// <summary>
    /// An item of the project that can be shown as a tag.
    /// </summary>
    public interface ITag
    {
    }
}
