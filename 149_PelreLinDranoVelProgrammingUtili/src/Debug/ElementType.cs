namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    /// None is 0 and is the default.
    /// </summary>
    public enum ElementType
    {
        None,
        FBName,
        FBInstance,
        FBJump,
        Transition,
        Action,
        InlineBlock,
        Other,
        outBlockOrInlineText,
        // A hit on a POU itself (its name), not on an element inside it.
        POU,
    }
}
