/*
 * Turns a CustomTool description into a Semantic Kernel plugin. Each CustomToolFunction becomes a
 * KernelFunction whose parameter metadata comes from the tool's parameter list. Each function body
 * forwards the call's string arguments, together with the tool path, to ExecuteCommandAsync.
 */
using Microsoft.Extensions.Logging;
using Microsoft.SemanticKernel;

using System;
using System.Linq;

namespace Evtanix.DesktopAssistant.Client.Services;

public static class ToolFactory
{
    public static KernelPlugin CreateCustomTool(CustomTool Tool, string ToolName, string ToolPath)
    {
        // A tool with no functions throws before any plugin is built.
        if(Tool.Functions.Count == 0)
            throw new ArgumentNullException($"the custom tool {ToolName} does not have any functions");

        // Select is lazy; the functions are built when CreateFromFunctions enumerates them.
        var functions = Tool.Functions.Select(f => RegisterCustomToolFunction(ToolPath, f));
        
        // A blank description is passed as null rather than as whitespace.
        return KernelPluginFactory.CreateFromFunctions(
            ToolName,
            !string.IsNullOrWhiteSpace(Tool.Description) ? Tool.Description : null,
            functions);
    }
    
    private static KernelFunction RegisterCustomToolFunction(string ToolPath, CustomToolFunction Function)
    {
        // A required parameter described as "Input file" gets the description "Input file
        // (required)". A null default becomes an empty string.
        var parameters = Function.Parameters.Select(p => new KernelParameterMetadata(p.Name)
            {
                Description = p.Description + (p.IsRequired ? " (required)" : string.Empty),
                DefaultValue = p.DefaultValue ?? string.Empty,
                ParameterType = null!,
                IsRequired = p.IsRequired,
            })
            .ToList();

        return KernelFunctionFactory.CreateFromMethod(
            (KernelArguments context) =>
            {
                // On every call, toolPath overwrites any caller argument of that name. Only
                // string-valued arguments are then passed on, so arguments with non-string values
                // are dropped.
                context["toolPath"] = ToolPath;
                return Function.ExecuteCommandAsync(context
                    .Where(p => p.Value is string)
                    .ToDictionary(p => p.Key, p => p.Value as string)!);
            },
            Function.Name,
            Function.Description,
            parameters,
            null!, // @return
            null!); // @logFactory
    }
}
