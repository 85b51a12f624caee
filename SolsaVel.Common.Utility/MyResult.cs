namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The outcome of an operation: Result tells success, ErrorMessage why it failed. A new
    /// result is a success until it is set to false (callers return a plain new MyResult() for
    /// success and set Result = false on a failure).
    /// </summary>
    public class MyResult
    {
        public bool Result { get; set; } = true;

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Details that go with the error, e.g. the lowest and highest value allowed.
        /// </summary>
        public object ErrorInfo1 { get; set; }

        public object ErrorInfo2 { get; set; }

        public static implicit operator bool(MyResult result) => result != null && result.Result;

        public static MyResult OK()
        {
            return new MyResult { Result = true };
        }

        public static MyResult Failure(string errorMessage)
        {
            return new MyResult { Result = false, ErrorMessage = errorMessage };
        }

        /// <summary>
        /// A failure with several messages, one a line.
        /// </summary>
        public static MyResult Failure(System.Collections.Generic.IEnumerable<string> errorMessages)
        {
            return Failure(string.Join(System.Environment.NewLine, errorMessages));
        }
    }

    /// <summary>
    /// A result that carries the value of a successful operation in ReturnValue.
    /// </summary>
    public class MyResult<T> : MyResult
    {
        public T ReturnValue { get; set; }

        public static MyResult<T> OK(T returnValue)
        {
            return new MyResult<T> { Result = true, ReturnValue = returnValue };
        }

        public static new MyResult<T> Failure(string errorMessage)
        {
            return new MyResult<T> { Result = false, ErrorMessage = errorMessage };
        }

        public static MyResult<T> Failure(System.Exception exception)
        {
            return Failure(exception.Message);
        }

        public MyResult()
        {
        }

        /// <summary>
        /// A result with the outcome and message of another one, and no value.
        /// </summary>
        public MyResult(MyResult source)
        {
            Result = source.Result;
            ErrorMessage = source.ErrorMessage;
        }

        /// <summary>
        /// A failure that still carries a value (such as -1 or an empty id) for callers that read it.
        /// </summary>
        public static MyResult<T> Failure(string errorMessage, T returnValue)
        {
            return new MyResult<T> { Result = false, ErrorMessage = errorMessage, ReturnValue = returnValue };
        }

        public static MyResult<T> Good(T returnValue) => OK(returnValue);

        public static MyResult<T> Bad(string errorMessage) => Failure(errorMessage);
    }
}
