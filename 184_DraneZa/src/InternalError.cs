using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using DraneZa.Logger;

namespace DraneZa.Logger
{
    /// <summary>
    /// Derives from ArgumentException so callers that catch argument errors also catch internal
    /// errors.
    /// </summary>
    [Serializable]
    public class InternalErrorException : ArgumentException
    {
        public InternalErrorException(string message) :
            base(message)
        {
        }
    }


    public class InternalError
    {
        /// <summary>
        /// These flags are static, so changing them affects every caller in the process.
        /// </summary>
        public static bool ThrowException { get; set; }
        public static uint ExceptionCount { get; set; }
        public static bool SystemAssert { get; set; }
        public static bool PexMode { get; private set; }

        static InternalError()
        {
            ThrowException = true;
            SystemAssert = true;
            PexMode = false;
        }

        /// <summary>
        /// Switches failures from throwing and system asserts to logging; loggers then also skip
        /// null entries.
        /// </summary>
        public static void EnablePexMode()
        {
            PexMode = true;
            ThrowException = false;
            SystemAssert = false;
        }

        public static void ShowAssertion(string message=null)
        {
            DebugAssert(false, message);
        }

        [AssertionMethod]
        public static bool DebugAssert(
            [AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string message = null)
        {
            // Returns true when the check fails, so callers can write "if (DebugAssert(...))
            // return;".
            if (condition) return false;
             
            if (SystemAssert)
            {
                message = message ?? "Debug Error";

                // Shows the system assertion only; unlike Assert it never throws or logs.
                Debug.Assert(condition, message);
            }
            return true;
        }

        public static void ShowError(string message = null)
        {
            if (SystemAssert)
            {
                message = message ?? "Error";

                Debug.Assert(false, message);
            }
        }


        [AssertionMethod]
        public static bool AssertArgument(
            [AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string message = null)
        {
            return Assert(condition, message);
        }


        [AssertionMethod]
        public static bool AssertStreamArgument(Stream data, bool write, string message = null)
        {
            // The checks run in order and stop at the first failure, so data is never dereferenced
            // while null.
            if (AssertArgument(data != null, message)) return true;
            if (AssertArgument(!write || data.CanWrite, message)) return true;
            if (AssertArgument(write || data.CanRead, message)) return true;
            return false;
        }

        [AssertionMethod]
        public static bool AssertPathArgument(string data, string message = null)
        {
            if (AssertArgument(!string.IsNullOrEmpty(data), message)) return true;

            try
            {
                // Called only so that invalid path characters raise an exception; the result is
                // discarded.
                Path.IsPathRooted(data);
            }
            catch (Exception)
            {
                return AssertArgument(false, message);
            }

            return false;
        }

        [AssertionMethod]
        public static bool AssertListArgument(IEnumerable data, string message = null)
        {
            if (AssertArgument(data != null, message))
            {
                return true;
            }

            // A dictionary enumerates as entries, which are never null, so its keys and values are
            // checked separately below.
            foreach (object o in data)
            {
                if (AssertArgument(o != null, message))
                {
                    return true;
                }
            }

            var dict = data as IDictionary;
            if (dict != null)
            {
                foreach (object key in dict.Keys)
                {
                    if (AssertArgument(key != null, message))
                    {
                        return true;
                    }
                }

                foreach (object value in dict.Values)
                {
                    if (AssertArgument(value != null, message))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [AssertionMethod]
        public static bool Assert(
            [AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition, string message = null)
        {
            if (!condition)
            {
                message = message ?? "Internal Error";

                if (SystemAssert)
                {
                    Debug.Assert(condition, message);
                }

                // The exception is thrown and caught at once so it carries a stack trace when it
                // is only logged.
                try
                {
                    throw new InternalErrorException(message);
                }
                catch (Exception e)
                {
                    if (ThrowException)
                    {
                        throw;
                    }

                    // With ThrowException off, the failure is logged and counted in
                    // ExceptionCount, and false flows on to the caller.
                    LogManager.GlobalLogger.LogException("InternalError()", e);
                }
            }

            // True means the condition failed, which matches the return of the other Assert
            // helpers.
            return !condition;
        }

        /// <summary>
        /// Indicates that the marked method is assertion method, i.e. it halts the control flow if
        /// one of the conditions is satisfied. To set the condition, mark one of the parameters with
        /// <see cref="AssertionConditionAttribute"/> attribute
        /// </summary>
        [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
        public sealed class AssertionMethodAttribute : Attribute
        {
        }

        /// <summary>
        /// Indicates the condition parameter of the assertion method. The method itself should be
        /// marked by [<see cref="AssertionMethodAttribute"/>] attribute. The mandatory argument of
        /// the attribute is the assertion type.
        /// </summary>
        [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
        public sealed class AssertionConditionAttribute : Attribute
        {
            public AssertionConditionAttribute(AssertionConditionType conditionType)
            {
                ConditionType = conditionType;
            }

            public AssertionConditionType ConditionType { get; private set; }
        }

        /// <summary>
        /// Specifies assertion type. If the assertion method argument satisfies the condition, then the
        /// execution continues. Otherwise, execution is assumed to be halted
        /// </summary>
        public enum AssertionConditionType
        {
            /// <summary>
            /// Marked parameter should be evaluated to true
            /// </summary>
            IS_TRUE = 0,

            /// <summary>
            /// Marked parameter should be evaluated to false
            /// </summary>
            IS_FALSE = 1,

            /// <summary>
            /// Marked parameter should be evaluated to null value
            /// </summary>
            IS_NULL = 2,

            /// <summary>
            /// Marked parameter should be evaluated to not null value
            /// </summary>
            IS_NOT_NULL = 3,
        }
    }
}
