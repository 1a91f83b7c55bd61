/*
 * Copies a fixed set of kernel arguments into every function call's arguments before passing the
 * call on.
 */
using Microsoft.SemanticKernel;
using System;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.FunctionInvocationFilters
{
    public class ContextEnricherFunctionInvocationFilter : IFunctionInvocationFilter
    {
        private readonly KernelArguments _arguments;

        public ContextEnricherFunctionInvocationFilter(KernelArguments Arguments) { 
            _arguments = Arguments;
        }

        public async Task OnFunctionInvocationAsync(FunctionInvocationContext Context, Func<FunctionInvocationContext, Task> Next)
        {
            foreach (var argument in _arguments)
            {
                // An existing argument with the same key is overwritten, so these stored values
                // win over the call's own.
                Context.Arguments[argument.Key] = argument.Value;
            }

            await Next(Context);
        }
    }
}
