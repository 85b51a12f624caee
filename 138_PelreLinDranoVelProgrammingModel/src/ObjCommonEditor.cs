using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// In-place text editor of a network (comments, names, symbols).
    /// </summary>
    public class ObjCommonEditor : ObjEditorBase, IActiveEditor
    {
        public ObjCommonEditor(long id, TextWrapping textWrapping)
            : base(id, 0, 0, 0, 0)
        {
            TextWrapping = textWrapping;
        }

        /// <summary>
        /// The network that the editor stands on.
        /// </summary>
        public long NetworkID { get; set; }

        /// <summary>
        /// The symbol that the editor stood on before.
        /// </summary>
        public long PreSymbolID { get; set; }

        public string FullText => Text;

        public string OriginalText { get; set; }

        public string ReferenceName { get; set; }

        public int DecimalPlace { private get; set; }

        /// <summary>When true, text changes are written back to the edited object as they are typed.</summary>
        public bool IsSynToObj { get; set; }

        /// <summary>The editor was opened by the user's click rather than by the program.</summary>
        public bool IsUserHit { get; set; }

        public string SecondaryCmtAddress { get; set; }

        /// <summary>
        /// The addresses that the edited part accepts.
        /// </summary>
        public List<string> AcceptAddressList { get; set; }

        public string RemoveText(int startIndex, int count)
        {
            Text = Text.Remove(startIndex, count);
            return Text;
        }

        public string InsertText(int startIndex, string value)
        {
            Text = (Text ?? string.Empty).Insert(startIndex, value);
            return Text;
        }
    }
}
