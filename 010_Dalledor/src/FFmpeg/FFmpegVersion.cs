using System;

namespace FFmpeg;

/// <summary>
/// Represents the version information for the FFmpeg native library.
/// </summary>
/// <param name="Value">The value to use for the version.</param>
internal readonly record struct FFmpegVersion(uint Value) {
    /// <summary>
    /// Creates a new instance of the <see cref="FFmpegVersion"/> structure, using the values provided.
    /// </summary>
    /// <param name="major">The major version of the value.</param>
    /// <param name="minor">The minor version of the value.</param>
    /// <param name="micro">The micro version of the value.</param>
    public FFmpegVersion(ushort major, byte minor, byte micro) : this(ComposeVersion(major, minor, micro)) { }

    /// <summary>
    /// Packs major into bits 16 and up, minor into bits 8-15 and micro into bits 0-7. For example,
    /// 56.0.100 becomes 56*65536 + 100 = 3670116. Because the fields never overlap, comparing
    /// packed values orders versions by major, then minor, then micro.
    /// </summary>
    private static uint ComposeVersion(ushort major, byte minor, byte micro)
        => ((uint)major << 16) | ((uint)minor << 8) | micro;

    /// <summary>
    /// Gets the major version of the value.
    /// </summary>
    public ushort Major => (ushort)(Value >> 16);

    /// <summary>
    /// Gets the minor version of the value.
    /// </summary>
    public byte Minor => (byte)((Value >> 8) & byte.MaxValue);

    /// <summary>
    /// Gets the micro version of the value.
    /// </summary>
    public byte Micro => (byte)(Value & byte.MaxValue);

    /// <summary>
    /// Creates a new <see cref="Version"/> instance from the value of this <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <returns>A new <see cref="Version"/> instance.</returns>
    public Version ToVersion() => new(Major, Minor, Micro);

    /// <summary>
    /// Initializes a new <see cref="FFmpegVersion"/> instance with the version formatted as the passed-in values.
    /// </summary>
    /// <param name="major">The major version.</param>
    /// <param name="minor">The minor version.</param>
    /// <param name="micro">The micro version.</param>
    public static FFmpegVersion Exact(ushort major, byte minor, byte micro) =>
        new(ComposeVersion(major, minor, micro));

    /// <summary>
    /// Initializes a new <see cref="FFmpegVersion"/> instance with the version just below the formatted as the passed-in values.
    /// </summary>
    /// <param name="major">The major version.</param>
    /// <param name="minor">The minor version.</param>
    /// <param name="micro">The micro version.</param>
    public static FFmpegVersion Below(ushort major, byte minor, byte micro) =>
        new(ComposeVersion(major, minor, micro) - 1);

    /// <summary>
    /// Initializes a new <see cref="FFmpegVersion"/> instance with the version just above the formatted as the passed-in values.
    /// </summary>
    /// <param name="major">The major version.</param>
    /// <param name="minor">The minor version.</param>
    /// <param name="micro">The micro version.</param>
    public static FFmpegVersion Above(ushort major, byte minor, byte micro) =>
        new(ComposeVersion(major, minor, micro) + 1);

    /// <inheritdoc cref="ToString"/>
    public override string ToString() => $"{Major}.{Minor}.{Micro}";

    #region Operators

    /// <summary>
    /// Implicitly converts a <see cref="FFmpegVersion"/> to a native <see cref="uint"/> value.
    /// </summary>
    /// <param name="version">The <see cref="FFmpegVersion"/> to convert.</param>
    public static implicit operator uint(FFmpegVersion version) => version.Value;

    /// <summary>
    /// Implicitly converts a native <see cref="uint"/> value to a new <see cref="FFmpegVersion"/> instance.
    /// </summary>
    /// <param name="value">The native value to convert.</param>
    public static implicit operator FFmpegVersion(uint value) => new(value);

    /// <summary>
    /// Gets whether the left <see cref="FFmpegVersion"/> is lower than (but is not equal to) the right <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <param name="left">The left <see cref="FFmpegVersion"/> to compare.</param>
    /// <param name="right">The right <see cref="FFmpegVersion"/> to compare.</param>
    public static bool operator <(FFmpegVersion left, FFmpegVersion right) => left.Value < right.Value;

    /// <summary>
    /// Gets whether the left <see cref="FFmpegVersion"/> is higher than (but is not equal to) the right <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <param name="left">The left <see cref="FFmpegVersion"/> to compare.</param>
    /// <param name="right">The right <see cref="FFmpegVersion"/> to compare.</param>
    public static bool operator >(FFmpegVersion left, FFmpegVersion right) => left.Value > right.Value;

    /// <summary>
    /// Gets whether the left <see cref="FFmpegVersion"/> is lower than or equal to the right <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <param name="left">The left <see cref="FFmpegVersion"/> to compare.</param>
    /// <param name="right">The right <see cref="FFmpegVersion"/> to compare.</param>
    public static bool operator <=(FFmpegVersion left, FFmpegVersion right) => left.Value <= right.Value;

    /// <summary>
    /// Gets whether the left <see cref="FFmpegVersion"/> is higher than or equal to the right <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <param name="left">The left <see cref="FFmpegVersion"/> to compare.</param>
    /// <param name="right">The right <see cref="FFmpegVersion"/> to compare.</param>
    public static bool operator >=(FFmpegVersion left, FFmpegVersion right) => left.Value >= right.Value;

    #endregion

    #region Number operators

    /// <summary>
    /// Gets whether the left <see cref="FFmpegVersion"/> is equal to the right <see cref="uint"/>.
    /// </summary>
    /// <param name="left">The left <see cref="FFmpegVersion"/> to compare.</param>
    /// <param name="right">The right <see cref="uint"/> to compare.</param>
    public static bool operator ==(FFmpegVersion left, uint right) => left.Value == right;

    /// <summary>
    /// Gets whether the left <see cref="FFmpegVersion"/> is not equal to the right <see cref="uint"/>.
    /// </summary>
    /// <param name="left">The left <see cref="FFmpegVersion"/> to compare.</param>
    /// <param name="right">The right <see cref="uint"/> to compare.</param>
    public static bool operator !=(FFmpegVersion left, uint right) => left.Value != right;

    /// <inheritdoc cref="op_LessThan(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator <(FFmpegVersion left, uint right) => left.Value < right;

    /// <inheritdoc cref="op_GreaterThan(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator >(FFmpegVersion left, uint right) => left.Value > right;

    /// <inheritdoc cref="op_LessThanOrEqual(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator <=(FFmpegVersion left, uint right) => left.Value <= right;

    /// <inheritdoc cref="op_GreaterThanOrEqual(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator >=(FFmpegVersion left, uint right) => left.Value >= right;

    #endregion

    #region Reversed number operators

    /// <summary>
    /// Gets whether the left <see cref="uint"/> is equal to the right <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <param name="left">The left <see cref="uint"/> to compare.</param>
    /// <param name="right">The right <see cref="FFmpegVersion"/> to compare.</param>
    public static bool operator ==(uint left, FFmpegVersion right) => left == right.Value;

    /// <summary>
    /// Gets whether the left <see cref="uint"/> is not equal to the right <see cref="FFmpegVersion"/>.
    /// </summary>
    /// <param name="left">The left <see cref="uint"/> to compare.</param>
    /// <param name="right">The right <see cref="FFmpegVersion"/> to compare.</param>
    public static bool operator !=(uint left, FFmpegVersion right) => left != right.Value;

    /// <inheritdoc cref="op_LessThan(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator <(uint left, FFmpegVersion right) => left < right.Value;

    /// <inheritdoc cref="op_GreaterThan(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator >(uint left, FFmpegVersion right) => left > right.Value;

    /// <inheritdoc cref="op_LessThanOrEqual(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator <=(uint left, FFmpegVersion right) => left <= right.Value;

    /// <inheritdoc cref="op_GreaterThanOrEqual(FFmpegVersion, FFmpegVersion)"/>
    public static bool operator >=(uint left, FFmpegVersion right) => left >= right.Value;

    #endregion
}
