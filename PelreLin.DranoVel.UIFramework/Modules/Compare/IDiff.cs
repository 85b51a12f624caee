namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    /// <summary>One side of a comparison.</summary>
    public interface IDiff
    {
    }

    /// <summary>What a compared line is: only on the right, only on the left, or on both.</summary>
    public enum DiffContext
    {
        Added,
        Deleted,
        Context
    }

    /// <summary>Keeps the comparison view that is active.</summary>
    public class DiffManager
    {
        public DiffControlViewModel ActiveView { get; set; }
    }
}
