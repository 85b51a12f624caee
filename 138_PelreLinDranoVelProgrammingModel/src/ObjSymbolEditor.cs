using System.Windows;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// In-place editor of a symbol (variable or address).
    /// </summary>
    public class ObjSymbolEditor : ObjCommonEditor
    {
        public ObjSymbolEditor(long id)
            : base(id, TextWrapping.NoWrap)
        {
        }

        /// <summary>
        /// Who opened the editor (the error list opens it on the part in error).
        /// </summary>
        public HandlerSource GotoSource { get; set; }

        /// <summary>
        /// The variable that the edited symbol names, and its ID.
        /// </summary>
        public Variable VarInstance { get; set; }

        public long VarID { get; set; }

        /// <summary>
        /// The edited part takes a variable or an address (not a constant).
        /// </summary>
        public bool IsVarOrAddr { get; set; }
    }
}
