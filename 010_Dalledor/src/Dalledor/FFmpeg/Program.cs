using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents a collection of multimedia streams with common timestamp generation.
/// </summary>
/// <remarks>Programs are identified by the <see cref="Id"/> property. A program
/// may be dynamic, eg. last for as long as a broadcast with new media streams added and old ones removed.</remarks>
internal unsafe class Program
{
    /// <summary>
    /// Native program owned by the enclosing format context; this wrapper never frees it.
    /// </summary>
    private readonly AVProgram* _program;
    private readonly ProgramMetadataPointer _metadataPointer;

    public Program(AVProgram* program)
    {
        _program = program;
        _metadataPointer = new ProgramMetadataPointer(program);
        // The metadata dictionary is given a pointer holder rather than the dictionary itself, so
        // it sees the program's current dictionary even if the native side replaces it; false
        // marks it as not owned here.
        Metadata = new NativeDictionary(_metadataPointer, false);
    }

    /// <summary>
    /// Gets the native pointer to the <c>AVProgram*</c> native structure.
    /// </summary>
    public AVProgram* Pointer => _program;

    /// <summary>
    /// Gets the program identifier.
    /// </summary>
    public int Id => _program->id;

    /// <summary>
    ///  Gets the discard flags, which determines which streams should be
    ///  kept and which ones should be discarded.
    /// </summary>
    /// <value>The discard flags.</value>
    /// <remarks>Used in <see cref="FormatContext.FindStreamInfo"/> and <see cref="InputFormatContext.ReadPacket"/>.</remarks>
    public Discard Discard => (Discard) _program->discard;

    /// <summary>
    /// Gets the program metadata (key-value pairs).
    /// </summary>
    public NativeDictionary Metadata { get; }
}
