namespace Obledex.GraphicEngine.CFC.UiSupport
{
    /// <summary>
    /// interface IOpApiItem
    /// </summary>
    public interface IOpApiItem
    {
        /// <summary>
        /// Both readable and writable, so any holder of the item can rename it.
        /// </summary>
        string Name { get; set; }
    }
}

namespace Obledex.GraphicEngine.CFC.UiSupport
{
    /// <summary>An operator the application offers in the editor's operator list.</summary>
    public class OpApiItem : IOpApiItem
    {
        public OpApiItem(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
