namespace PelreLin.DranoVel.CommonComponentAdapter
{
    public enum CommuncationResult
    {
        /// <summary>
        /// None comes first, so it is this enum's default value.
        /// </summary>
        None,
        Success,
        Failure,
        // added for 117 (motion controller)
        Timeout
    }
}
