using DevExpress.XtraDiagram;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal static class DiagramItemExtensions
    {
        /// <summary>The item as the given kind of item, or null when it is another kind.</summary>
        public static T As<T>(this DiagramItem item) where T : DiagramItem => item as T;
    }
}
