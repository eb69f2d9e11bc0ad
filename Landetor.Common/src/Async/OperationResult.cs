/*
 * Holds an operation's Result together with any Exception it produced.
 */
namespace Landetor.Common.Async
{
    using System;

    public class OperationResult<T>
    {
        public T Result { get; set; }

        public Exception Error { get; set; }
    }
}
