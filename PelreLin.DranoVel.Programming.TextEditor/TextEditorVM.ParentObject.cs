using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM
    {
        /// <summary>The POU that owns the edited SFC action or transition (null for a POU's own text).</summary>
        public POU ParentObject { get; set; }
    }
}
