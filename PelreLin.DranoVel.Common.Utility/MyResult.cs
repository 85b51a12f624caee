namespace PelreLin.DranoVel.Common.Utility
{
    /// <summary>
    /// The outcome of an operation: success, or failure with its message. Converts to bool.
    /// </summary>
    public class MyResult
    {
        public MyResult()
        {
        }

        protected MyResult(bool isSuccess, string errorMessage)
        {
            IsSuccess = isSuccess;
            ErrorMessage = errorMessage;
        }

        public bool IsSuccess { get; set; }

        /// <summary>
        /// The same flag as IsSuccess, under the name that object initializers set.
        /// </summary>
        public bool Result { get => IsSuccess; set => IsSuccess = value; }

        public string ErrorMessage { get; set; }

        public static MyResult OK()
        {
            return new MyResult(true, null);
        }

        public static MyResult Failure(string errorMessage)
        {
            return new MyResult(false, errorMessage);
        }

        public static implicit operator bool(MyResult result)
        {
            return result != null && result.IsSuccess;
        }
    }

    /// <summary>
    /// A result that carries the value of a successful operation.
    /// </summary>
    public class MyResult<T> : MyResult
    {
        public MyResult()
        {
        }

        private MyResult(bool isSuccess, T returnValue, string errorMessage) : base(isSuccess, errorMessage)
        {
            ReturnValue = returnValue;
        }

        public T ReturnValue { get; set; }

        public static MyResult<T> OK(T returnValue)
        {
            return new MyResult<T>(true, returnValue, null);
        }

        public static new MyResult<T> Failure(string errorMessage)
        {
            return new MyResult<T>(false, default(T), errorMessage);
        }
    }
}
