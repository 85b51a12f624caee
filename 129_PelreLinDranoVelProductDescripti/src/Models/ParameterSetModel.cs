/*
 * Maps a parameter id to a mapping id.
 */
namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    public class ParameterSetModel
    {
        public ParameterSetModel() { }

        public int Id { get; internal set; }
        public int MappingId { get; internal set; }
    }
}
