/*
 * Awaits a task inside a void method so callers need not await it; the catch runs only when an
 * onException handler is given, which then receives the exception.
 */
using System;
using System.Threading.Tasks;

namespace Songbook.Data
{
    public static class TaskExtensions
    {
        public static async void SafeFireAndForget(this Task task, bool returnToCallingContext, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(returnToCallingContext);
            }
            catch (Exception ex) when (onException != null)
            {
                onException?.Invoke(ex);
            }
        }
    }
}
