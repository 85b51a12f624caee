using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The text box the ladder canvas lays over a box (function block) parameter while it is edited:
    /// it carries the edited object's ID, network and type, sits at X/Y on the canvas and keeps the text as loaded.
    /// </summary>
    public class ObjBoxEditor : TextBox, IActiveEditor
    {
        public long ID { get; set; }

        public long NetworkID { get; set; }

        public OBJECT_TYPE ObjectType { get; set; }

        public string OriginalText { get; set; }

        public string FullText => Text;

        /// <summary>The value being edited is the box's text.</summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = value?.ToString(); }
        }

        public string ReferenceName { get; set; }

        public int DecimalPlace { private get; set; }

        public string RemoveText(int startIndex, int count)
        {
            return Text.Remove(startIndex, count);
        }

        public string InsertText(int startIndex, string value)
        {
            return (Text ?? string.Empty).Insert(startIndex, value);
        }

        /// <summary>When true, text changes are written back to the edited object as they are typed.</summary>
        public bool IsSynToObj { get; set; }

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

        /// <summary>A wheel turn over the canvas scrolls the editor's text by three lines a notch.</summary>
        public void EditorMouseWheel(MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
                LineUp();
            else if (e.Delta < 0)
                LineDown();
        }
    }
}
