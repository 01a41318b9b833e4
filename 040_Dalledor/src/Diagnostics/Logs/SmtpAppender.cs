using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mail;
using System.Globalization;
using System.IO;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Log appender for writing log events to email.
/// </summary>
public class SmtpAppender : BufferingAppender
{    
    /// <summary>
    /// Gets or sets email address from.
    /// </summary> 
    [AllowNull]
    public string From { get; set; }

    /// <summary>
    /// Gets or sets email address to.
    /// </summary>
    [AllowNull]
    public string To { get; set; }

    /// <summary>
    /// Gets or sets email subject.
    /// </summary>
    [AllowNull]
    public string Subject { get; set; }

    /// <summary>
    /// Gets or sets email priority.
    /// </summary>
    public MailPriority MailPriority { get; set; }

    /// <summary>
    /// Gets or sets SMTP server address.
    /// </summary>
    [AllowNull]
    public string SmtpHost { get; set; }

    /// <summary>
    /// Gets or sets SMTP server port.
    /// </summary>
    public int SmtpPort { get; set; }

    /// <summary>
    /// Gets or sets SMTP authentication mode.
    /// </summary>
    public SmtpAuthentication Authentication { get; set; }
    
    /// <summary>
    /// Gets or sets SMTP user name.
    /// </summary>
    [AllowNull]
    public string User { get; set; }
    
    /// <summary>
    /// Gets or sets SMTP password.
    /// </summary>
    [AllowNull]
    public string Password { get; set; }

    /// <summary>
    /// The constructor sets SMTP defaults: port 25, no authentication, normal priority and a simple
    /// layout. The buffer size is passed on to the base class.
    /// </summary>
    public SmtpAppender(int bufferSize) : base(bufferSize)
    {
        SmtpPort = 25;
        Authentication = SmtpAuthentication.None;
        MailPriority = MailPriority.Normal;
        Layout = new SimpleLayout();
    }

    /// <summary>
    /// Builds one mail body from the whole buffer: layout header, then one line per event message,
    /// then layout footer.
    /// </summary>
    protected override void SendBuffer(LogEvent[] events)
    {
        // Any failure while building or sending is reported to LogLog and not rethrown, so a mail
        // problem never reaches the code that logged.
        try
        {
            using StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            string header = Layout.Header;
            
            // A null header or footer is skipped. An empty one writes nothing.
            if (header != null) 
                writer.Write(header);
            
            // Only each event's Message is written. Level, timestamp and exception are not part of
            // the body.
            foreach (LogEvent @event in events)
                writer.WriteLine(@event.Message);

            string footer = Layout.Footer;
            if (footer != null)
                writer.Write(footer);
            
            // Only send email if some text was written
            if (writer.GetStringBuilder().Length > 0)
            {
                // An empty buffer with no header or footer gives zero length, so no mail is sent.
                SendEmail(writer.ToString());
            }
        }
        catch (Exception ex)
        {
            LogLog.Error(this.GetType(), "Sending mail failed", ex);
        }
    }

    private void SendEmail(string body)
    {
        // A new client is created for each buffer flush.
        SmtpClient client = new SmtpClient();
        
        // A null or empty SmtpHost leaves the client's default host in place.
        if (!string.IsNullOrEmpty(SmtpHost))
            client.Host = SmtpHost;
        client.Port = SmtpPort;

        client.DeliveryMethod = SmtpDeliveryMethod.Network;

        // Credentials are set only for Basic. Any other mode sends without them.
        if (Authentication == SmtpAuthentication.Basic)        
            client.Credentials = new System.Net.NetworkCredential(User, Password);
        
        // new MailAddress throws when From is null or malformed. The catch in SendBuffer logs that
        // failure.
        MailMessage mailMessage = new MailMessage
        {
            Body = body,
            From = new MailAddress(From),
            Subject = Subject,
            Priority = MailPriority
        };
        // To is added as a string, so a comma-separated list gives several recipients.
        mailMessage.To.Add(To);

        client.Send(mailMessage);
    }
}
