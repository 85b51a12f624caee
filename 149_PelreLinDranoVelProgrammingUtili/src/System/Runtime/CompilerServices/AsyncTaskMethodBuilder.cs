/*
 * Supplies the builder that Task-returning async methods run on. Create makes a completion source,
 * and Start runs the state machine's first step synchronously on the caller's thread. SetResult or
 * SetException then completes Task.
 */
using System.Threading.Tasks;

namespace System.Runtime.CompilerServices
{
    internal struct AsyncTaskMethodBuilder
    {
        TaskCompletionSource<object> tcs;

        public static AsyncTaskMethodBuilder Create()
        {
            AsyncTaskMethodBuilder builder = new AsyncTaskMethodBuilder();
            // A default instance of the struct has a null tcs, so builders must come from Create.
            builder.tcs = new TaskCompletionSource<object>();
            return builder;
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
          where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetResult()
        {
            tcs.SetResult(null);
        }

        public void SetException(Exception exception)
        {
            tcs.SetException(exception);
        }

        public Task Task
        {
            get { return tcs.Task; }
        }
    }
}
