namespace Landetor.Common.Async
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The IAsyncResult of a Begin/End method pair whose work ends with a value of type T.
    /// </summary>
    public class AsyncResult<T> : IAsyncResult
    {
        private readonly TaskCompletionSource<T> _completion;
        private readonly AsyncCallback _callback;
        private bool _completedSynchronously;

        public AsyncResult(AsyncCallback callback, object state)
        {
            _callback = callback;
            _completion = new TaskCompletionSource<T>(state);
        }

        /// <summary>
        /// The value the work ended with; waits until it is set.
        /// </summary>
        public T Result
        {
            get { return _completion.Task.GetAwaiter().GetResult(); }
        }

        public object AsyncState
        {
            get { return _completion.Task.AsyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return ((IAsyncResult)_completion.Task).AsyncWaitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return _completedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return _completion.Task.IsCompleted; }
        }

        /// <summary>
        /// Stores the result, releases the waiters and then calls the callback given to the
        /// constructor.
        /// </summary>
        public void SetComplete(T result, bool completedSynchronously)
        {
            _completedSynchronously = completedSynchronously;
            _completion.SetResult(result);

            if (_callback != null)
                _callback(this);
        }

        /// <summary>
        /// Stores the exception the work ended with, to be rethrown by End, and then calls the
        /// callback.
        /// </summary>
        public void SetComplete(Exception exception, bool completedSynchronously)
        {
            _completedSynchronously = completedSynchronously;
            _completion.SetException(exception);

            if (_callback != null)
                _callback(this);
        }

        /// <summary>
        /// Waits for the work to end and casts <paramref name="asyncResult"/> back, so a result
        /// of another type throws InvalidCastException; a stored exception is rethrown.
        /// </summary>
        public static AsyncResult<T> End(IAsyncResult asyncResult)
        {
            var typedResult = (AsyncResult<T>)asyncResult;
            typedResult._completion.Task.GetAwaiter().GetResult();
            return typedResult;
        }
    }
}
