namespace SolsaVel.Common.Utility
{
    /// <summary>A view that names itself: the dock panel or tab that shows it takes this as its title.</summary>
    public interface ICaption
    {
        string Caption { get; }
    }

    /// <summary>A view or diagram item that repaints itself in the colours of the current skin when the skin changes.</summary>
    public interface ISkinChangeable
    {
        void ChangeSkin();
    }
}
