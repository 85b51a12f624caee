namespace PelreLin.Component.Common.Utils.Interface
{
    /// <summary>
    /// A component's model manager (axis pool, E-CAM manager): the application reaches its
    /// implemented-function object and its API object through it.
    /// </summary>
    public interface IComponentManager
    {
        IAppImpFuncObject AppImpFuncObj { get; }

        IMotionAPIObject APIFuncObj { get; }
    }

    /// <summary>
    /// Functions that the application implements for a component (identifier checks, data-changed notices).
    /// </summary>
    public interface IAppImpFuncObject
    {
    }

    /// <summary>
    /// Functions that a motion component offers to the application.
    /// </summary>
    public interface IMotionAPIObject
    {
        bool IsIdentifierExists(string identifier);

        void SetProjectModifiedToFalse();

        void SetOnlineState(bool enable);
    }
}
