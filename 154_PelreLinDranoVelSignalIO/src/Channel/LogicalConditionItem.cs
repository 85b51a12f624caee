/*
 * Evaluates one comparison of a double sample against CompareValue and stores the outcome in
 * CompareResult. The level operators judge each sample on its own. The edge operators remember the
 * previous comparison in _lastConditionResult, so their results depend on call order until
 * ResetConditionResult clears that memory. Clone builds a fresh item from another item's settings.
 */
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.SignalIO.Channel
{
    public class LogicalConditionItem : ILogicalConditionItem<double>
    {
        /// <summary>
        /// Shared by both edge operators; null means no sample has been seen since creation or the
        /// last reset.
        /// </summary>
        private bool? _lastConditionResult = null;

        public int ChannelId { get; set; } = 1;

        public LogicalConditionItem(int index)
        {
            this.Index = index;
        }

        /// <summary>
        /// Copies from the argument, not from this instance, and does not copy the edge memory, so
        /// the copy behaves as if just reset.
        /// </summary>
        public ILogicalConditionItem<double> Clone(ILogicalConditionItem<double> instance)
        {
            LogicalConditionItem newInstance = new LogicalConditionItem(instance.Index);
            newInstance.IsEnable = instance.IsEnable;
            newInstance.LogicOperator = instance.LogicOperator;
            newInstance.ChannelId = instance.ChannelId;
            newInstance.CompareOperator = instance.CompareOperator;
            newInstance.CompareValue = instance.CompareValue;
            newInstance.CompareResult = instance.CompareResult;
            foreach (var item in instance.SupportedLogicOperatorList)
                newInstance.SupportedLogicOperatorList.Add(item);
            foreach (var item in instance.SupportedCompareOperatorList)
                newInstance.SupportedCompareOperatorList.Add(item);

            return newInstance;
        }

        public int Index { get; set; }
        public bool IsEnable { get; set; }
        public ConditionLogicType LogicOperator { get; set; }
        /// <summary>
        /// Rebuilt from every value of the enum on each read.
        /// </summary>
        public System.Collections.Generic.IList<ConditionLogicType> SupportedLogicOperatorList => System.Enum.GetValues(typeof(ConditionLogicType)).OfType<ConditionLogicType>().ToList();
        public ValueCheckerOperatorType CompareOperator { get; set; }
        public System.Collections.Generic.IList<ValueCheckerOperatorType> SupportedCompareOperatorList => System.Enum.GetValues(typeof(ValueCheckerOperatorType)).OfType<ValueCheckerOperatorType>().ToList();
        public double CompareValue { get; set; }
        public bool CompareResult { get; private set; } = false;

        public bool CheckCondition(double value)
        {
            // A disabled item returns false and leaves both CompareResult and the edge memory
            // unchanged.
            if (!IsEnable) return false;

            bool conditionResult;
            switch (CompareOperator)
            {
                case ValueCheckerOperatorType.MoreThan:
                    conditionResult = value.CompareTo(CompareValue) == 1;
                    break;

                case ValueCheckerOperatorType.LessThan:
                    conditionResult = value.CompareTo(CompareValue) == -1;
                    break;

                case ValueCheckerOperatorType.Equal:
                    // Exact equality with no tolerance.
                    conditionResult = value.Equals(CompareValue);
                    break;

                case ValueCheckerOperatorType.NotEqual:
                    conditionResult = !value.Equals(CompareValue);
                    break;

                // True only when the sample is above CompareValue and the previous sample was not.
                // With CompareValue 5 and samples 3, 7, 8: 3 gives false because there is no
                // history, 7 gives true, and 8 gives false.
                case ValueCheckerOperatorType.RisingEdge:
                    bool compareResultAsRising = value.CompareTo(CompareValue) == 1;
                    conditionResult = _lastConditionResult == null ? (false) : (bool)(_lastConditionResult ^ compareResultAsRising) & compareResultAsRising;
                    _lastConditionResult = compareResultAsRising;
                    break;

                case ValueCheckerOperatorType.FallingEdge:
                    // Mirrors the rising case using "below CompareValue"; the first sample after a
                    // reset only records state and returns false.
                    bool compareResultAsFalling = value.CompareTo(CompareValue) == -1;
                    conditionResult = _lastConditionResult == null ? (false) : (bool)(_lastConditionResult ^ compareResultAsFalling) & compareResultAsFalling;
                    _lastConditionResult = compareResultAsFalling;
                    break;

                default:
                    throw new System.NotSupportedException("Unknown Condition Operator");
            }

            CompareResult = conditionResult;
            return conditionResult;
        }

        /// <summary>
        /// Call this before reusing the item on a new data stream, so the first edge sample is not
        /// compared with stale history.
        /// </summary>
        public void ResetConditionResult()
        {
            CompareResult = false;
            _lastConditionResult = null;
        }
    }
}
