namespace PelreLin.Component.Common.Utils.Error
{
    public enum ErrorType
    {
        None,
        Warning,
        Error
    }
}
