/*
 * Wraps a TextWriter so that exceptions from writing, flushing and closing are swallowed. Count
 * tracks the bytes of each string written, measured in the wrapped writer's encoding. FileAppender
 * relies on Count to decide rollover and on Closed before disposing the writer.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace Dalledor.Diagnostics.Logs;

internal sealed class SafeTextWriter : TextWriter
{
    private readonly TextWriter _writer;

    public SafeTextWriter(TextWriter writer)
        : base(CultureInfo.InvariantCulture)
    {
        Verify.Argument.IsNotNull(writer, "writer");

        _writer = writer;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this._writer.Close();
        }
    }
    #region [.properties.]

    public long Count { get; set; }

    public override Encoding Encoding => this._writer.Encoding;

    public bool Closed { get; private set; }

    #endregion .properties
    #region [.override methods.]

    public override void Write(string value)
    {
        if (value == null)
        {
            return;
        }

        try
        {
            this._writer.Write(value);
            // Count grows only after a successful write, by the encoded byte length. For example,
            // "abc" in a single-byte encoding adds 3.
            Count += this.Encoding.GetByteCount(value);
        }
        catch
        {
        }
    }
    public override void WriteLine(string value)
    {
        if (value == null)
        {
            return;
        }

        try
        {
            this._writer.WriteLine(value);
            // Only the bytes of value are counted; the newline is not.
            Count += this.Encoding.GetByteCount(value);
        }
        catch
        {
        }
    }

    public override void Close()
    {
        try
        {
            this._writer.Close();
        }
        catch
        {
        }
        finally
        {
            // The finally block marks the writer Closed even if closing the wrapped writer threw.
            Closed = true;
        }
    }
    public override void Flush()
    {
        try
        {
            this._writer.Flush();
        }
        catch
        {
        }
    }

    #endregion .methods
}
