namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    /// <summary>
    /// Matches the EipProduced and EipConsumed sheet kinds.
    /// </summary>
    public enum EipModel
    {
        Produced,
        Consumed,
        // used by the data exchange tables (084): the EtherNet/IP roles (scanner = originator, target = adapter)
        Scanner, Target
    }
}
