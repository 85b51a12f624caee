using System.Collections.Generic;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.SignalIO.Channel
{
    /// <summary>
    /// One trigger condition on a channel's samples, joined to the others by LogicOperator.
    /// </summary>
    public interface ILogicalConditionItem<T>
    {
        int Index { get; set; }

        int ChannelId { get; set; }

        bool IsEnable { get; set; }

        ConditionLogicType LogicOperator { get; set; }

        IList<ConditionLogicType> SupportedLogicOperatorList { get; }

        ValueCheckerOperatorType CompareOperator { get; set; }

        IList<ValueCheckerOperatorType> SupportedCompareOperatorList { get; }

        T CompareValue { get; set; }

        bool CompareResult { get; }

        bool CheckCondition(T value);

        void ResetConditionResult();

        ILogicalConditionItem<T> Clone(ILogicalConditionItem<T> instance);
    }
}
