namespace PelreLin.DranoVel.DevExpressExtention.Diagram
{
    /// <summary>
    /// Builds the object registered for a type from the given argument, for example a peer from its owner.
    /// </summary>
    public delegate T CreateObjectMethod<T>(object arg) where T : class;
}
