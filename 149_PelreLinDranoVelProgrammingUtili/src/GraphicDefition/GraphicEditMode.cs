namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    // Display Mode
    public enum PRG_EDIT_MODE
    {
        /// <summary>
        /// OP_INSERT is 0 and is the default.
        /// </summary>
        OP_INSERT,
        OP_OVERWRITE
    };

    public enum CMS_EDIT_MODE
    {
        /// <summary>
        /// OP_ADD is 0 and is the default.
        /// </summary>
        OP_ADD,
        OP_INSERT,
        // Names that the monitor table uses: add or insert rows, add or edit by the option, or the option's automatic mode.
        ADD_EDIT,
        AUTO
    };
}
