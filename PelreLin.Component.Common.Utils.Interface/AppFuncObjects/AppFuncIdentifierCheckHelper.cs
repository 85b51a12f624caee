using System;

namespace PelreLin.Component.Common.Utils.AppFuncObjects
{
    /// <summary>
    /// Asks the application, through the events it subscribed, whether an identifier may be used.
    /// While the application hands in no rule, every name passes, none repeats and no expression is set.
    /// </summary>
    public class AppFuncIdentifierCheckHelper
    {
        public Func<string, bool> IsIdentifierNameRuleValidEvt;

        public Func<string, bool> IsIdentifierNameRepeatEvt;

        public Func<string, string, bool> IsIdentifierModifyValidEvt;

        public Func<string> GetIdentifierRegularExpressionEvt;

        public bool IsIdentifierNameRuleValid(string name)
        {
            return IsIdentifierNameRuleValidEvt == null || IsIdentifierNameRuleValidEvt(name);
        }

        public bool IsIdentifierNameRepeat(string name)
        {
            return IsIdentifierNameRepeatEvt != null && IsIdentifierNameRepeatEvt(name);
        }

        public bool IsIdentifierModifyValid(string oldName, string newName)
        {
            return IsIdentifierModifyValidEvt == null || IsIdentifierModifyValidEvt(oldName, newName);
        }

        public string GetIdentifierRegularExpression()
        {
            return GetIdentifierRegularExpressionEvt?.Invoke();
        }
    }
}
