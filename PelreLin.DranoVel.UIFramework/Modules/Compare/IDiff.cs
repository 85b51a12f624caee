namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    /// <summary>One side of a comparison.</summary>
    public interface IDiff
    {
        /// <summary>The compared lines of this side, in document order.</summary>
        System.Collections.Generic.List<LineInfo> DiffContent { get; set; }

        /// <summary>Which side of the comparison this is.</summary>
        DiffSide DiffSide { get; set; }

        /// <summary>The view of this side: its scrolling and splitter, for scrolling both sides together.</summary>
        IDiffEventHandler EventHandlerController { get; set; }
    }

    /// <summary>The side of a comparison: the old version stands on the left, the new one on the right.</summary>
    public enum DiffSide
    {
        Left = 0,
        Right = 1,
        Old = Left,
        New = Right,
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
