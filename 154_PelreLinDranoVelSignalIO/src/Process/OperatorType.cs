namespace PelreLin.DranoVel.SignalIO.Process
{
    // 提供兩個輸出入之間的算數運算方式
    public enum OperatorType
    { 
        // 相加
        Add,

        // 相減
        Minus
    }
}
