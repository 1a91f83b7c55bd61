/*
 * Evaluates one or more math expressions with NCalc and returns their results as text.
 */
using NCalc;
using System.ComponentModel;
using Microsoft.SemanticKernel;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Do math calculations reliably")]
public class Calculator
{
    [KernelFunction]
    [Description("Evaluate a mathematical expression like \"Cos(0) + Pow(2, 3) / (Sqrt(16) + 1)\" to produce \"2.6\". You can enter several expressions separated by semicolon, in which case you will get a list of results.")]
    public string Eval(
        [Description("Expressions to evalutate, in NCalc syntax")]
        string expressions)
    {
        // Each piece between semicolons is trimmed and evaluated on its own, so "1+1; 2*3" yields
        // "2; 6" with results in input order.
        return string.Join("; ", expressions.Split(";").Select(e => new Expression(e.Trim()).Evaluate().ToString()));
    }
}
