namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>A connection point of an SFC element, by its index on the element (0: in, 1: out; lines: one per branch).</summary>
    public class ConnectionPointViewModel
    {
        public ConnectionPointViewModel(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
