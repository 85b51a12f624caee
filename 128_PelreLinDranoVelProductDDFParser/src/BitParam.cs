/*
 * Plain holder of ten public string fields with no logic or parsing; each stays null until a
 * caller assigns it.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class BitParam
    {
        public string Param_X;
        public string Name;
        public string LabelName;
        public string Size;
        public string Field;
        public string Max;
        public string Min;
        public string Default;
        public string BitAttr;
        public string FieldAttr;
    }
}
