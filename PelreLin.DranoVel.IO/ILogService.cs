namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// A log written at five levels (the log4net-based Log4NetLogService of the main program is one).
    /// </summary>
    public interface ILogService
    {
        void Debug(object message);

        void Info(object message);

        void Warn(object message);

        void Error(object message);

        void Fatal(object message);
    }
}
