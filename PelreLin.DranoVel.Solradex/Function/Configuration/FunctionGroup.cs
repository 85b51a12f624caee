namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>Parameter group numbers the configuration tools name (the basic property group is P1).</summary>
    public static class FunctionGroup
    {
        public const int FUN_05_PROPERTY = 1;
    }

    /// <summary>Item numbers of the torque control loop's parameters: P1-07, the torque command low-pass filter.</summary>
    public static class eConfigTorqueControlLoop
    {
        public const int Filter = 7;
    }
}
