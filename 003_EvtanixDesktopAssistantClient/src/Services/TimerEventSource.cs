/*
 * Publishes time-based events to an EventBroker. On construction it registers 32 subjects with
 * human-readable descriptions: 8 interval subjects under the "Timer" prefix and 24 hour-of-day
 * subjects under the "Clock" prefix. It then starts a one-minute Rx interval whose ticks are
 * observed on the ReactiveUI main-thread scheduler and call OnTimerTick. Each tick reads the local
 * wall-clock time and emits the minute event, plus every interval or hour event whose minute and
 * hour test matches. Dispose first stops the interval subscription and then unregisters every
 * subject.
 */
using System;
using System.Reactive.Linq;

using ReactiveUI;

namespace Evtanix.DesktopAssistant.Client.Services;

/// <summary>
/// Owns one interval subscription and a fixed set of broker subjects, and releases both in Dispose.
/// </summary>
public class TimerEventSource : IDisposable
{
    /// <summary>
    /// Serves as both the subject-name prefix and the display name sent with interval events, so
    /// the subjects become names such as "Timer.EveryMinute".
    /// </summary>
    private const string TIMER_DISPLAY_NAME = "Timer";
    private const string EVERY_MINUTE_SUBJECT = TIMER_DISPLAY_NAME + ".EveryMinute";
    private const string EVERY_15_MINUTES_SUBJECT = TIMER_DISPLAY_NAME + ".Every15Minutes";
    private const string EVERY_30_MINUTES_SUBJECT = TIMER_DISPLAY_NAME + ".Every30Minutes";
    private const string EVERY_HOUR_SUBJECT = TIMER_DISPLAY_NAME + ".EveryHour";
    private const string EVERY_3_HOURS_SUBJECT = TIMER_DISPLAY_NAME + ".Every3Hours";
    private const string EVERY_6_HOURS_SUBJECT = TIMER_DISPLAY_NAME + ".Every6Hours";
    private const string EVERY_12_HOURS_SUBJECT = TIMER_DISPLAY_NAME + ".Every12Hours";
    private const string EVERY_DAY_SUBJECT = TIMER_DISPLAY_NAME + ".EveryDay";

    /// <summary>
    /// Prefix and display name for the 24 hour-of-day subjects, giving names such as "Clock.Noon".
    /// </summary>
    private const string CLOCK_DISPLAY_NAME = "Clock";
    private const string EVERY_MIDNIGHT_SUBJECT = CLOCK_DISPLAY_NAME + ".Midnight";
    private const string EVERY_1AM_SUBJECT = CLOCK_DISPLAY_NAME + ".1AM";
    private const string EVERY_2AM_SUBJECT = CLOCK_DISPLAY_NAME + ".2AM";
    private const string EVERY_3AM_SUBJECT = CLOCK_DISPLAY_NAME + ".3AM";
    private const string EVERY_4AM_SUBJECT = CLOCK_DISPLAY_NAME + ".4AM";
    private const string EVERY_5AM_SUBJECT = CLOCK_DISPLAY_NAME + ".5AM";
    private const string EVERY_6AM_SUBJECT = CLOCK_DISPLAY_NAME + ".6AM";
    private const string EVERY_7AM_SUBJECT = CLOCK_DISPLAY_NAME + ".7AM";
    private const string EVERY_8AM_SUBJECT = CLOCK_DISPLAY_NAME + ".8AM";
    private const string EVERY_9AM_SUBJECT = CLOCK_DISPLAY_NAME + ".9AM";
    private const string EVERY_10AM_SUBJECT = CLOCK_DISPLAY_NAME + ".10AM";
    private const string EVERY_11AM_SUBJECT = CLOCK_DISPLAY_NAME + ".11AM";
    private const string EVERY_NOON_SUBJECT = CLOCK_DISPLAY_NAME + ".Noon";
    private const string EVERY_1PM_SUBJECT = CLOCK_DISPLAY_NAME + ".1PM";
    private const string EVERY_2PM_SUBJECT = CLOCK_DISPLAY_NAME + ".2PM";
    private const string EVERY_3PM_SUBJECT = CLOCK_DISPLAY_NAME + ".3PM";
    private const string EVERY_4PM_SUBJECT = CLOCK_DISPLAY_NAME + ".4PM";
    private const string EVERY_5PM_SUBJECT = CLOCK_DISPLAY_NAME + ".5PM";
    private const string EVERY_6PM_SUBJECT = CLOCK_DISPLAY_NAME + ".6PM";
    private const string EVERY_7PM_SUBJECT = CLOCK_DISPLAY_NAME + ".7PM";
    private const string EVERY_8PM_SUBJECT = CLOCK_DISPLAY_NAME + ".8PM";
    private const string EVERY_9PM_SUBJECT = CLOCK_DISPLAY_NAME + ".9PM";
    private const string EVERY_10PM_SUBJECT = CLOCK_DISPLAY_NAME + ".10PM";
    private const string EVERY_11PM_SUBJECT = CLOCK_DISPLAY_NAME + ".11PM";

    /// <summary>
    /// Supplied by the caller and never disposed here; this class only registers, posts to and
    /// unregisters its own subjects on it.
    /// </summary>
    private readonly EventBroker _eventBroker;
    /// <summary>
    /// Handle for the interval subscription; disposing it ends the ticks.
    /// </summary>
    private readonly IDisposable _timer;

    /// <summary>
    /// Set once Dispose has run, so later calls skip the subscription disposal and the
    /// unregistering.
    /// </summary>
    private bool disposedValue;

    /// <summary>
    /// The subjects are registered before the interval starts, so they already exist when the first
    /// tick posts to them.
    /// </summary>
    public TimerEventSource(EventBroker EventBroker)
    {

        // Logged at info level once per instance.
        AnotarLogger.Info("initializing timer event source" + "");

        this._eventBroker = EventBroker;

        // register event subjects with the broker
        _eventBroker.Register(EVERY_MINUTE_SUBJECT, "Every 60 seconds");
        _eventBroker.Register(EVERY_15_MINUTES_SUBJECT, "Every 15 minutes");
        _eventBroker.Register(EVERY_30_MINUTES_SUBJECT, "Every 30 minutes");
        _eventBroker.Register(EVERY_HOUR_SUBJECT, "Every 60 minutes");
        _eventBroker.Register(EVERY_3_HOURS_SUBJECT, "Every 3 hours");
        _eventBroker.Register(EVERY_6_HOURS_SUBJECT, "Every 6 hours");
        _eventBroker.Register(EVERY_12_HOURS_SUBJECT, "Every 12 hours");
        _eventBroker.Register(EVERY_DAY_SUBJECT, "Every 24 hours");
        _eventBroker.Register(EVERY_MIDNIGHT_SUBJECT, "Every day at midnight");
        _eventBroker.Register(EVERY_1AM_SUBJECT, "Every day at 1 a.m.");
        _eventBroker.Register(EVERY_2AM_SUBJECT, "Every day at 2 a.m.");
        _eventBroker.Register(EVERY_3AM_SUBJECT, "Every day at 3 a.m.");
        _eventBroker.Register(EVERY_4AM_SUBJECT, "Every day at 4 a.m.");
        _eventBroker.Register(EVERY_5AM_SUBJECT, "Every day at 5 a.m.");
        _eventBroker.Register(EVERY_6AM_SUBJECT, "Every day at 6 a.m.");
        _eventBroker.Register(EVERY_7AM_SUBJECT, "Every day at 7 a.m.");
        _eventBroker.Register(EVERY_8AM_SUBJECT, "Every day at 8 a.m.");
        _eventBroker.Register(EVERY_9AM_SUBJECT, "Every day at 9 a.m.");
        _eventBroker.Register(EVERY_10AM_SUBJECT, "Every day at 10 a.m.");
        _eventBroker.Register(EVERY_11AM_SUBJECT, "Every day at 11 a.m.");
        _eventBroker.Register(EVERY_NOON_SUBJECT, "Every day at noon");
        _eventBroker.Register(EVERY_1PM_SUBJECT, "Every day at 1 p.m.");
        _eventBroker.Register(EVERY_2PM_SUBJECT, "Every day at 2 p.m.");
        _eventBroker.Register(EVERY_3PM_SUBJECT, "Every day at 3 p.m.");
        _eventBroker.Register(EVERY_4PM_SUBJECT, "Every day at 4 p.m.");
        _eventBroker.Register(EVERY_5PM_SUBJECT, "Every day at 5 p.m.");
        _eventBroker.Register(EVERY_6PM_SUBJECT, "Every day at 6 p.m.");
        _eventBroker.Register(EVERY_7PM_SUBJECT, "Every day at 7 p.m.");
        _eventBroker.Register(EVERY_8PM_SUBJECT, "Every day at 8 p.m.");
        _eventBroker.Register(EVERY_9PM_SUBJECT, "Every day at 9 p.m.");
        _eventBroker.Register(EVERY_10PM_SUBJECT, "Every day at 10 p.m.");
        _eventBroker.Register(EVERY_11PM_SUBJECT, "Every day at 11 p.m.");

        // Observable.Interval fires first one period after subscription, so ticks are spaced from
        // construction time and not aligned to minute boundaries. ObserveOn makes OnTimerTick, and
        // so every broker call below, run on the UI thread.
        _timer = Observable.Interval(TimeSpan.FromMinutes(1)).ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => OnTimerTick());
    }

    /// <summary>
    /// The tests are independent ifs, so one tick can emit several events. For example, at 15:00 it
    /// emits the minute, 15-minute, 30-minute, hourly and 3-hourly events (15 % 3 == 0) plus
    /// Clock.3PM, but not the 6-hourly event (15 % 6 == 3). At 12:30 it emits only the minute,
    /// 15-minute and 30-minute events.
    /// </summary>
    private void OnTimerTick()
    {
        // A single reading is shared by all tests and passed as each event's timestamp, so every
        // event from one tick carries the same time.
        var now = DateTimeOffset.Now;

        // every 60 seconds
        _eventBroker.AddEvent(this, now, EVERY_MINUTE_SUBJECT, TIMER_DISPLAY_NAME, "Minute event");

        // every 15 minutes
        if (now.Minute % 15 == 0)
            _eventBroker.AddEvent(this, now, EVERY_15_MINUTES_SUBJECT, TIMER_DISPLAY_NAME, "15-minute event");

        // every 30 minutes
        if (now.Minute % 30 == 0)
            _eventBroker.AddEvent(this, now, EVERY_30_MINUTES_SUBJECT, TIMER_DISPLAY_NAME, "30-minute event");

        // every 60 minutes
        if (now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_HOUR_SUBJECT, TIMER_DISPLAY_NAME, "Hourly event");

        // every 3 hours
        if (now.Hour % 3 == 0 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_3_HOURS_SUBJECT, TIMER_DISPLAY_NAME, "3-hourly event");

        // every 6 hours
        if (now.Hour % 6 == 0 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_6_HOURS_SUBJECT, TIMER_DISPLAY_NAME, "6-hourly event");

        // every 12 hours
        if (now.Hour % 12 == 0 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_12_HOURS_SUBJECT, TIMER_DISPLAY_NAME, "12-hourly event");

        // every 24 hours
        if (now.Hour == 0 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_DAY_SUBJECT, TIMER_DISPLAY_NAME, "Daily event");

        // This uses the same test as the daily event, so at 00:00 both Timer.EveryDay and
        // Clock.Midnight are added, in that order. Because 0 is divisible by 3, 6 and 12, that
        // tick emits all eight interval events plus the midnight one.
        if (now.Hour == 0 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_MIDNIGHT_SUBJECT, CLOCK_DISPLAY_NAME, "It's Midnight");

        if (now.Hour == 1 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_1AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 1 AM");

        if (now.Hour == 2 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_2AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 2 AM");

        if (now.Hour == 3 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_3AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 3 AM");

        if (now.Hour == 4 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_4AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 4 AM");

        if (now.Hour == 5 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_5AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 5 AM");

        if (now.Hour == 6 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_6AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 6 AM");

        if (now.Hour == 7 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_7AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 7 AM");

        if (now.Hour == 8 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_8AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 8 AM");

        if (now.Hour == 9 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_9AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 9 AM");

        if (now.Hour == 10 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_10AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 10 AM");

        if (now.Hour == 11 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_11AM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 11 AM");

        // Hour is on a 24-hour scale. At 12:00 the 12-hourly interval event is also emitted, just
        // before this noon event.
        if (now.Hour == 12 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_NOON_SUBJECT, CLOCK_DISPLAY_NAME, "It's Noon");

        // Hours 13 through 23 map to the 1 PM to 11 PM subjects.
        if (now.Hour == 13 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_1PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 1 PM");

        if (now.Hour == 14 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_2PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 2 PM");

        if (now.Hour == 15 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_3PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 3 PM");

        if (now.Hour == 16 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_4PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 4 PM");

        if (now.Hour == 17 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_5PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 5 PM");

        if (now.Hour == 18 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_6PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 6 PM");

        if (now.Hour == 19 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_7PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 7 PM");

        if (now.Hour == 20 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_8PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 8 PM");

        if (now.Hour == 21 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_9PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 9 PM");

        if (now.Hour == 22 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_10PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 10 PM");

        // Hour ranges from 0 to 23, so any tick at minute 0 matches exactly one of the 24 Clock
        // tests.
        if (now.Hour == 23 && now.Minute == 0)
            _eventBroker.AddEvent(this, now, EVERY_11PM_SUBJECT, CLOCK_DISPLAY_NAME, "It's 11 PM");



    }

    /// <summary>
    /// When disposing is false, the subscription and broker are left untouched. The flag is set in
    /// both cases, so a repeated call does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // The interval is stopped before the subjects are removed, so no further ticks
                // post to subjects being unregistered.
                _timer.Dispose();

                // This list must match the 32 Register calls in the constructor; a subject added
                // there also needs removing here.
                _eventBroker.Unregister(EVERY_MINUTE_SUBJECT);
                _eventBroker.Unregister(EVERY_15_MINUTES_SUBJECT);
                _eventBroker.Unregister(EVERY_30_MINUTES_SUBJECT);
                _eventBroker.Unregister(EVERY_HOUR_SUBJECT);
                _eventBroker.Unregister(EVERY_3_HOURS_SUBJECT);
                _eventBroker.Unregister(EVERY_6_HOURS_SUBJECT);
                _eventBroker.Unregister(EVERY_12_HOURS_SUBJECT);
                _eventBroker.Unregister(EVERY_DAY_SUBJECT);
                _eventBroker.Unregister(EVERY_MIDNIGHT_SUBJECT);
                _eventBroker.Unregister(EVERY_1AM_SUBJECT);
                _eventBroker.Unregister(EVERY_2AM_SUBJECT);
                _eventBroker.Unregister(EVERY_3AM_SUBJECT);
                _eventBroker.Unregister(EVERY_4AM_SUBJECT);
                _eventBroker.Unregister(EVERY_5AM_SUBJECT);
                _eventBroker.Unregister(EVERY_6AM_SUBJECT);
                _eventBroker.Unregister(EVERY_7AM_SUBJECT);
                _eventBroker.Unregister(EVERY_8AM_SUBJECT);
                _eventBroker.Unregister(EVERY_9AM_SUBJECT);
                _eventBroker.Unregister(EVERY_10AM_SUBJECT);
                _eventBroker.Unregister(EVERY_11AM_SUBJECT);
                _eventBroker.Unregister(EVERY_NOON_SUBJECT);
                _eventBroker.Unregister(EVERY_1PM_SUBJECT);
                _eventBroker.Unregister(EVERY_2PM_SUBJECT);
                _eventBroker.Unregister(EVERY_3PM_SUBJECT);
                _eventBroker.Unregister(EVERY_4PM_SUBJECT);
                _eventBroker.Unregister(EVERY_5PM_SUBJECT);
                _eventBroker.Unregister(EVERY_6PM_SUBJECT);
                _eventBroker.Unregister(EVERY_7PM_SUBJECT);
                _eventBroker.Unregister(EVERY_8PM_SUBJECT);
                _eventBroker.Unregister(EVERY_9PM_SUBJECT);
                _eventBroker.Unregister(EVERY_10PM_SUBJECT);
                _eventBroker.Unregister(EVERY_11PM_SUBJECT);
            }


            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        // Cleanup has already run, so finalization is suppressed.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The logger is named after the full class name.
    /// </summary>
    static NLog.Logger AnotarLogger { get; } = NLog.LogManager.GetLogger("Evtanix.DesktopAssistant.Client.Services.TimerEventSource");
}
