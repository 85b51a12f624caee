namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// A bool shared by reference, e.g. a cancel flag that a running task reads while the caller sets it.
    /// </summary>
    public class ReferenceBool
    {
        public bool Value { get; set; }
    }
}
