// Small local replacement of the Anotar.NLog package (not available here): the static LogTo
// methods the callers use, written to an NLog logger named after the calling class.
using System.Diagnostics;
using System.Runtime.CompilerServices;
using NLog;

namespace Anotar.NLog;

public static class LogTo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Trace(string message) => Write(LogLevel.Trace, message, null);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Info(string message) => Write(LogLevel.Info, message, null);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Error(string message) => Write(LogLevel.Error, message, null);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void WarnException(string message, Exception exception) => Write(LogLevel.Warn, message, exception);

    // Frame 0 is Write, frame 1 the LogTo method, frame 2 the caller. Compiler-generated types
    // (async state machines, lambda closures) are walked out to the class that holds them.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Write(LogLevel level, string message, Exception exception)
    {
        var type = new StackFrame(2, false).GetMethod()?.DeclaringType;
        while (type?.DeclaringType != null && type.IsDefined(typeof(CompilerGeneratedAttribute), false))
            type = type.DeclaringType;
        var logger = LogManager.GetLogger(type?.FullName ?? "Anotar");
        logger.Log(new LogEventInfo(level, logger.Name, message) { Exception = exception });
    }
}
