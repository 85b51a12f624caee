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

        /// <summary>The view that shows this side.</summary>
        object Content { get; set; }

        /// <summary>Moves to the next difference after selectLine (-1: after the caret).</summary>
        void OnNext(int selectLine = -1);

        /// <summary>Moves to the previous difference before selectLine (-1: before the caret).</summary>
        void OnPrevious(int selectLine = -1);
    }

    /// <summary>The side of a comparison: the old version stands on the left, the new one on the right.</summary>
    public enum DiffSide
    {
        Left = 0,
        Right = 1,
    }

    /// <summary>What a compared line is: only on the right, only on the left, or on both.</summary>
    public enum DiffContext
    {
        Added,
        Deleted,
        Context,
        // A line on both sides whose text differs.
        Modify,
    }

    /// <summary>Keeps the comparison view that is active.</summary>
    public class DiffManager
    {
        public DiffControlViewModel ActiveView { get; set; }
    }
}
