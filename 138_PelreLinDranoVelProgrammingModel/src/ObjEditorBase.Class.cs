using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Base of the in-place editor controls that the canvas lays over a part of a network while it is edited.
    /// </summary>
    public class ObjEditorBase : TextEdit, IObject
    {
        public ObjEditorBase(long id, double x, double y, double width, double height)
        {
            ID = id;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public long ID { get; set; }

        public long UID { get; } = Utilities.GetUUID();

        public virtual OBJECT_TYPE ObjectType { get; set; }

        public SolidColorBrush SelectedBrush { get; set; }

        public SolidColorBrush UnSelectedBrush { get; set; }

        public SolidColorBrush EnabledForegroundBrush { get; set; }

        public SolidColorBrush DisabledForegroundBrush { get; set; }

        /// <summary>
        /// The editor's place on the canvas.
        /// </summary>
        public double X
        {
            get { return Canvas.GetLeft(this); }
            set { Canvas.SetLeft(this, value); }
        }

        public double Y
        {
            get { return Canvas.GetTop(this); }
            set { Canvas.SetTop(this, value); }
        }

        /// <summary>
        /// The text is checked against the edited part's rules when the editor is left.
        /// </summary>
        public bool IsExecuteValidation { get; set; }

        /// <summary>
        /// The data types that the edited part accepts.
        /// </summary>
        public List<BaseType> AcceptVarTypeList { get; set; }
    }
}
