/*
 * Pairs a description string with the CFC graphic it refers to; the constructor sets both, and
 * both stay writable through public properties.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    using System.Windows.Forms;
    using AVCanvas.AVGraphics;

    class SearchCFCItem
    {
        public string description { get; set; }
        public CAVGraphic pGraphic { get; set; }

        public SearchCFCItem(string str, CAVGraphic pgrapbic)
        {
            description = str;
            pGraphic = pgrapbic;
        }
    }
}
