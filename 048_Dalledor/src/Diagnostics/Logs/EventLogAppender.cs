using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Security;
using System.Text;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Дописывает события в событийный журнал, если такой существует.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class EventLogAppender:Appender
{
    /// <summary>
    /// True only when this instance created the log itself. A log passed in by the caller is never
    /// disposed here.
    /// </summary>
    private readonly bool _ownsLogInstance;

    /// <summary>
    /// Создает экземпляр класса <see cref="EventLogAppender"/>.
    /// </summary>
    /// <param name="eventLog">
    /// Событийный журнал. Не может принимать значения <see langword="null"/>.
    /// </param>
    public EventLogAppender(EventLog eventLog)
        : base("")
    {
        Verify.Argument.IsNotNull(eventLog, nameof(eventLog));

        EventLog = eventLog;
    }

    /// <summary>
    /// Создает экземпляр класса <see cref="EventLogAppender"/>.
    /// Создает или открывает существующий системный журнал с указанным именем.
    /// Экземпляр журнала становится частной собственностью класса.
    /// </summary>
    /// <param name="logName">
    /// Имя системного журнала. Не может быть <see langword="null"/>, пустой строкой,
    /// а также состоять только из пробельных символов.
    /// </param>
    public EventLogAppender(string logName)
        : base("")
    {
        Verify.Argument.IsNeitherNullNorWhitespace(logName, nameof(logName));

        EventLog = new EventLog() { Log = logName, Source = logName };
        _ownsLogInstance = true;
    }

    /// <summary>
    /// Событийный журнал.
    /// </summary>
    [NotNull]
    public EventLog EventLog { get; }

    /// <summary>
    /// Определяет тип записи в в событийный журнал в зависимости от уровня события журнирования.
    /// </summary>
    static EventLogEntryType GetEntryType(Level level)
    {
        // Fatal and Error both become Error, and Debug becomes Information. Any level not listed
        // also falls back to Information.
        if (level == Level.Fatal) return EventLogEntryType.Error;
        if (level == Level.Error) return EventLogEntryType.Error;
        if (level == Level.Info) return EventLogEntryType.Information;
        if (level == Level.Debug) return EventLogEntryType.Information;
        if (level == Level.Warn) return EventLogEntryType.Warning;
        
        return EventLogEntryType.Information;
    }

    /// <summary>
    /// Формирует сообщения для журнала событий.
    /// </summary>
    /// <param name="evt">Событие.</param>
    private static string GetMessage(LogEvent evt)
    {
        var sb = new StringBuilder();

        var loggerName = evt.LoggerName;

        // A null, empty or whitespace logger name is replaced, so the source line is never blank.
        if (string.IsNullOrWhiteSpace(loggerName))
            loggerName = "Default";

        sb.Append("Event source: ");
        sb.Append(loggerName);
        sb.AppendLine();

        var message = evt.Message;

        if (message is null)
        {
            sb.AppendLine("<no message>");
        }
        else
        {
            string msg_text;
            // The message object's ToString may throw. Catching it keeps the event in the log with
            // a placeholder text instead of losing it.
            try
            {
                msg_text = message.ToString();
            }
            catch
            {
                msg_text = "<failed to retrieve the message>";
            }

            sb.AppendLine(msg_text);
        }

        if (evt.Exception != null)
        {
            sb.AppendLine();

            var exc = evt.Exception;

            // Walks the whole InnerException chain, outermost first. A null StackTrace (an
            // exception never thrown) just gives an empty line.
            while (exc != null)
            {
                sb.AppendLine();
                sb.AppendLine(exc.GetType().Name);
                sb.AppendLine(exc.Message);
                sb.AppendLine("Stack trace:");
                sb.AppendLine(exc.StackTrace);

                exc = exc.InnerException;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Добавляет событие в событийный журнал.
    /// </summary>
    /// <param name="logEvent">Событие.</param>
    protected override void Append(LogEvent logEvent)
    {
        // Win32Exception, SecurityException and ArgumentException (such as a missing source) are
        // swallowed, so a failure to write the system log does not reach the code that logged.
        try
        {
            // Every entry uses event ID 0 and category 0, with no raw data.
            EventLog.WriteEntry(GetMessage(logEvent), GetEntryType(logEvent.Level),
                eventID: 0, category: 0, rawData: default);
        }
        catch(Win32Exception) { }
        catch(SecurityException) { }
        catch(ArgumentException) { }
    }

    protected override void OnClose()
    {
        if (_ownsLogInstance)
            EventLog.Dispose();

        // The owned log is disposed before the base class finishes closing.
        base.OnClose();
    }
}
