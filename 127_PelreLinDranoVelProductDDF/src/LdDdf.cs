/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace PelreLin.DranoVel.Product.DDF
{
    public class LdDdf
    {
        public LdDdf() { }
    }
}
