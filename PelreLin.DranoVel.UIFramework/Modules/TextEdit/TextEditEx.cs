namespace PelreLin.DranoVel.UIFramework.Modules.TextEdit
{
    /// <summary>The text editor that the grid cell templates of the designer views use.</summary>
    public class TextEditEx : DevExpress.Xpf.Editors.TextEdit
    {
    }
}
