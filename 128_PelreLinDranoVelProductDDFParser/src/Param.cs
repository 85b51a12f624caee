/*
 * Plain holder of five strings; each stays null until assigned.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class Param
    {
        public string Param_X;
        public string Name;
        public string Field;
        public string Max;
        public string Min;
    }
}
