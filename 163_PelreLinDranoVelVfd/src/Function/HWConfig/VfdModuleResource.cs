
/*
 * Declares an empty resource class with only a parameterless constructor.
 */
namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public class VfdModuleResource
    {
        public VfdModuleResource()
        {

        }
    }
}
