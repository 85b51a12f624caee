namespace PelreLin.DranoVel.SignalIO.Channel
{
    /// <summary>
    /// How a trigger condition joins the result of the conditions before it.
    /// </summary>
    public enum ConditionLogicType
    {
        And,
        Or,
    }
}
