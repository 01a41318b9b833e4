// Stand-in for the non-generic System.Threading.Tasks.TaskCompletionSource that .NET 5+ has and
// that .NET Framework 4.8 and mono lack (see shared/BUILD.md). It wraps
// TaskCompletionSource<object> and has only the members the parts call.
namespace System.Threading.Tasks
{
    internal class TaskCompletionSource
    {
        private readonly TaskCompletionSource<object> _source;

        public TaskCompletionSource()
        {
            _source = new TaskCompletionSource<object>();
        }

        public TaskCompletionSource(TaskCreationOptions creationOptions)
        {
            _source = new TaskCompletionSource<object>(creationOptions);
        }

        public Task Task => _source.Task;

        public bool TrySetResult() => _source.TrySetResult(null);

        public bool TrySetException(Exception exception) => _source.TrySetException(exception);

        public bool TrySetCanceled() => _source.TrySetCanceled();
    }
}
