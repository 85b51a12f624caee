/*
 * Class whose constructor takes a name string and a Prj, with empty body.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas
{
    public class TLibSelMgr
    {
        public TLibSelMgr(string FBName, Prj aPrj)
        {

        }
    }
}
