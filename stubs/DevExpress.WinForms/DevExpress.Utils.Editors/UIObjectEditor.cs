// Stand-in for DevExpress Utils.Editors: the designer's editor for object-typed properties; the plain type editor.
using System.Drawing.Design;

namespace DevExpress.Utils.Editors
{
    public class UIObjectEditor : UITypeEditor
    {
    }
}
