/*
 * Exposes label text through two properties, Lable and Label.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDisplay
    {
        string Lable { get; }

        string Label { get; }
    }
}
