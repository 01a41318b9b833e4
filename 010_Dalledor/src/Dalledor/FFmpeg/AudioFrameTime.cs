/*
 * Positional record struct bundling a serial, timestamp and duration, compared by value.
 */
using System;

namespace Dalledor.FFmpeg;

public readonly record struct AudioFrameTime(
    int Serial,
    long Timestamp,
    TimeSpan Duration
);
