namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// Position of a line within a sequence of lines.
    /// </summary>
    public enum SynFlag
    {
        /// <summary>
        /// It means it is first line
        /// </summary>
        E_START = 0,

        /// <summary>
        /// It means it there is only one line.
        /// </summary>
        E_ONLY_ONE = 1,

        /// <summary>
        /// It means it is not first line.
        /// </summary>
        E_DOING = 2,

        /// <summary>
        /// It means it is last line
        /// </summary>
        E_END = 3
    }
}
