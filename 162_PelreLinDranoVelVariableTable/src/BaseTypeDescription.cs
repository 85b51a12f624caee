/*
 * Pairs a base type with the text used to show it in a list.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using PelreLin.DranoVel.Tag.Type;

    public class BaseTypeDescription
    {
        public BaseType BaseType { get; set; }

        public string Description { get; set; }
    }
}
