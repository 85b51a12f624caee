using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The head part of a macro block (OBJ_COIL_CONTROL): it holds what the macro opens and its size.
    /// </summary>
    public class MacroControl : ObjectBase
    {
        public MacroData MacroData { get; set; } = new MacroData();

        public MacroControl()
        {
            ObjectType = OBJECT_TYPE.OBJ_COIL_CONTROL;
        }
    }

    /// <summary>
    /// Kind and size of a macro. IsColChanged and IsRowChanged tell that the drawn size no longer
    /// matches the size the macro was made with.
    /// </summary>
    public class MacroData
    {
        public MacroType MacroType { get; set; }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public bool IsColChanged { get; set; }
        public bool IsRowChanged { get; set; }
    }
}
