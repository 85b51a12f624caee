using System;

namespace PelreLin.Component.Common.Utils.Interface
{
    /// <summary>
    /// One change of a component's data, handed on to the application.
    /// </summary>
    public interface IDataChangeAction
    {
    }

    /// <summary>
    /// The component calls this to tell the application that its data changed.
    /// </summary>
    public interface ICommponentDataChangedMethod
    {
        void InformApplicationDataChanged(IDataChangeAction action);
    }

    /// <summary>
    /// The application subscribes here to the component's data-changed notices.
    /// </summary>
    public interface IAppImpDataChangedEventHandler
    {
        event Action<IDataChangeAction> InformDataChangeEvent;
    }

    /// <summary>
    /// The application hands in its identifier rules through these events.
    /// </summary>
    public interface IAppImpIdentifeCheck_EventHandler
    {
        event Func<string, bool> IsIdentifierNameRuleValidEvent;

        event Func<string, bool> IsIdentifierNameRepeatEvent;

        event Func<string, string, bool> IsIdentifierModifyValidEvent;

        event Func<string> GetIdentifierRegularExpressionEvent;
    }
}
