namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// How the configurator was started: with a project of its own, from outside (another
    /// program's command), or by an external software that hosts it.
    /// </summary>
    public enum AppStartupMethod
    {
        Project,
        OutSide,
        ExternalSoftware,
    }
}
