// Stand-in for DevExpress XtraEditors: the rules of a format rule: an expression, or a comparison with one or two values.
using DevExpress.Utils;
using DevExpress.XtraGrid;

namespace DevExpress.XtraEditors
{
    public abstract class FormatConditionRuleBase
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class FormatConditionRuleExpression : FormatConditionRuleBase
    {
        public string Expression { get; set; }
    }

    public class FormatConditionRuleValue : FormatConditionRuleBase
    {
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
    }
}
