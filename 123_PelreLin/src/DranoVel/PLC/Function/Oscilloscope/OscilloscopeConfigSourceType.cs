using System;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary> SDCard Config Source Type.
    /// </summary>
    public enum SDCardAction
    {
        /// <summary>
        /// Explicit values 0 to 3 keep card actions stable when stored or compared as integers.
        /// </summary>
        NoAction = 0,
        Initial = 1,
        Wtite = 2, 
        /// <summary>
        /// Check_Completed is the last defined value, 3.
        /// </summary>
        Check_Completed = 3
    }

    //decide SelectVariableItemNode with single or multiple

    /// <summary> SelectVariableItem Type.
    /// </summary>
    public enum SelectVariableItemType
    {
        /// <summary>
        /// Single is 0, the default, so an unset field means single selection.
        /// </summary>
        Single = 0,
        /// <summary>
        /// Multiple takes the implicit value 1.
        /// </summary>
        Multiple
    }
}
