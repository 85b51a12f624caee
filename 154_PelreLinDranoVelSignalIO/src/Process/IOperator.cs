/*
 * Contract for an operation that exposes its OperatorType and does its work through Run.
 */
namespace PelreLin.DranoVel.SignalIO.Process
{
    public interface IOperator
    {
        OperatorType operatorType {get;}

        // 讓輸入口依據運算子
        void Run();
    }
}
