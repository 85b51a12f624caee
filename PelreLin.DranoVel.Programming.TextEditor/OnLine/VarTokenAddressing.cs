using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    /// <summary>
    /// A name in the code that is monitored while online: the token where it stands, the address
    /// (or, for an enum value, the value text) that is read for it, and its type.
    /// </summary>
    public class VarTokenAddressing
    {
        /// <param name="token">The token in the code.</param>
        /// <param name="address">The address read for it (upper case), or the constant's value.</param>
        /// <param name="isConstantVariable">A read-only variable or an enum value: it is shown, never set, forced or triggered.</param>
        public VarTokenAddressing(StToken token, string address, bool isConstantVariable)
        {
            StToken = token;
            Address = address;
            IsConstantVariable = isConstantVariable;
        }

        public StToken StToken { get; }

        /// <summary>The token's text.</summary>
        public string Text => StToken?.Text;

        public string Address { get; }

        public bool IsConstantVariable { get; }

        /// <summary>The type the value is shown as (from the variable or the address's size).</summary>
        public BaseType BaseType { get; set; }

        /// <summary>The value box may switch between 16- and 32-bit display (16-bit D registers).</summary>
        public bool CanSwithDisplaySize { get; set; }
    }
}
