namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    
    /// <summary>
    /// Motor Gain
    /// </summary>
    public enum GainTuningMode : short
    {
        /// <summary>
        /// ManualMode
        /// </summary>
        ManualMode = 0,        
        
        /// <summary>
        /// Mode1
        /// </summary>
        Mode1 = 1,
        
        /// <summary>
        /// Mode2
        /// </summary>
        Mode2 = 2,
        
        /// <summary>
        /// Mode3
        /// </summary>
        Mode3 = 3,
    }
}
