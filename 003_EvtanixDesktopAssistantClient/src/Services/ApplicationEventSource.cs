/*
 * Publishes application start and close events through the event broker. The constructor registers
 * the status subject and, five seconds later on a thread-pool task, adds the started event.
 * Dispose adds the closing event and then unregisters the subject.
 */
using MongoDB.Bson;
using System;
using System.Threading.Tasks;

namespace Evtanix.DesktopAssistant.Client.Services;

public class ApplicationEventSource : IDisposable
{
    private static readonly NLog.Logger AnotarLogger = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.ApplicationEventSource");

    private bool disposedValue;
    private readonly EventBroker _eventBroker;

    private const string APP_STATUS_SUBJECT = "Application.Status";
    private const string APP_STATUS_DISPLAY_NAME = "BrainSoup";

    public ApplicationEventSource(EventBroker EventBroker)
    {
        var logMessage = "initializing application event source"; AnotarLogger.Info(logMessage);
        _eventBroker = EventBroker;
        _eventBroker.Register(APP_STATUS_SUBJECT, "When the application is started or closed");

        // This is fire-and-forget: the constructor returns at once, and nothing awaits or cancels
        // the delayed event.
        Task.Run(async () =>
        {
            await Task.Delay(5000);
            _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, APP_STATUS_SUBJECT, APP_STATUS_DISPLAY_NAME, "The application has started", "");
        });
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls do nothing, so the closing event is added only
        // once.
        if (!disposedValue)
        {
            if (disposing)
            {
                // The closing event is added before unregistering, while the subject is still
                // registered.
                _eventBroker.AddEvent(this, DateTimeOffset.UtcNow, APP_STATUS_SUBJECT, APP_STATUS_DISPLAY_NAME, "The application is closing", "");
                _eventBroker.Unregister(APP_STATUS_SUBJECT);
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
