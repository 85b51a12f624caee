namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// How an oscilloscope's logical trigger repeats: once (then it stays off until re-armed), or
    /// again each time the condition falls and rises. The name is saved in project files.
    /// </summary>
    public enum ConditionTriggerMode
    {
        OneTime,
        Continuous
    }
}
