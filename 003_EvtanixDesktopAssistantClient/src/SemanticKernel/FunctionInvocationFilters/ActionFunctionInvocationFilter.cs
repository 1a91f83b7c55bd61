/*
 * Semantic Kernel filter that runs optional callbacks before a function call, after it succeeds,
 * or when it throws, each posted to the synchronization context captured when the filter was built
 * and awaited before the pipeline continues.
 */
using Microsoft.SemanticKernel;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.FunctionInvocationFilters
{
    public class ActionFunctionInvocationFilter : IFunctionInvocationFilter
    {
        private readonly Action<FunctionInvocationContext> _onFunctionInvoking;
        private readonly Action<FunctionInvocationContext> _onFunctionInvoked;
        private readonly Action<FunctionInvocationContext, Exception> _onFunctionException;
        /// <summary>
        /// FromCurrentSynchronizationContext throws InvalidOperationException when the constructing
        /// thread has no synchronization context, so the filter must be created on such a thread,
        /// such as a UI thread.
        /// </summary>
        private TaskScheduler _taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        public ActionFunctionInvocationFilter(
            Action<FunctionInvocationContext>? OnFunctionInvoking = null,
            Action<FunctionInvocationContext>? OnFunctionInvoked = null,
            Action<FunctionInvocationContext, Exception>? OnFunctionException = null)
        {
            _onFunctionInvoking = OnFunctionInvoking;
            _onFunctionInvoked = OnFunctionInvoked;
            _onFunctionException = OnFunctionException;
        }

        public async Task OnFunctionInvocationAsync(FunctionInvocationContext Context, Func<FunctionInvocationContext, Task> Next)
        {
            await Task.Factory.StartNew(() => _onFunctionInvoking?.Invoke(Context), CancellationToken.None, TaskCreationOptions.None, _taskScheduler);

            try
            {
                await Next(Context);
            } catch(Exception ex)
            {
                // On failure the exception callback runs and the original exception is rethrown;
                // the after-call callback is skipped.
                await Task.Factory.StartNew(() => _onFunctionException?.Invoke(Context, ex), CancellationToken.None, TaskCreationOptions.None, _taskScheduler);
                throw;
            }
            
            await Task.Factory.StartNew(() => _onFunctionInvoked?.Invoke(Context), CancellationToken.None, TaskCreationOptions.None, _taskScheduler);
        }
    }
}
