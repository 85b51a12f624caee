/*
 * Class with only a parameterless constructor whose body is empty.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas
{
    public class Prj
    {
        public Prj()
        {

        }
    }
}
