namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// it is variables qualifier needs.
    /// </summary>
    public enum VarQualifier
    {
        /// <summary>
        /// RETAIN qualifier
        /// </summary>
        RETAIN = 0,

        /// <summary>
        /// NON_RETAIN qualifier
        /// </summary>
        NON_RETAIN = 1,

        /// <summary>
        /// PROTECTED qualifier
        /// </summary>
        PROTECTED = 2,

        /// <summary>
        /// CONSTANT qualifier
        /// </summary>
        CONSTANT = 3,

        /// <summary>
        /// PUBLIC qualifier
        /// </summary>
        PUBLIC = 4,

        /// <summary>
        /// PRIVATE qualifier
        /// </summary>
        PRIVATE = 5,

        /// <summary>
        /// INTERNAL qualifier
        /// </summary>
        INTERNAL = 6,

        /// <summary>
        /// STATIC qualifier
        /// </summary>
        STATIC = 7,

        /// <summary>
        /// PERSISTENT qualifier
        /// </summary>
        PERSISTENT = 8,

        /// <summary>
        /// NON_PERSISTENT qualifier
        /// </summary>
        NON_PERSISTENT = 9
    }
}
