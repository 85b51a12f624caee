/*
 * Plain holder with two public fields: a canvas and another Pou.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas
{
    public class Pou
    {
        public CAVCanvas m_pCfcCanvas;
        public Pou SFCPou;
    }
}
