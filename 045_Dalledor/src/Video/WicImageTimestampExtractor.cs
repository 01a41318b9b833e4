/*
 * Reads an image's capture time from its EXIF metadata using the WPF imaging decoder. The IFD
 * date-time tag is parsed in a fixed format as local time, and an optional sub-second tag is added
 * as milliseconds. Decoding failures and missing metadata or tags are logged as warnings and
 * reported as a false return; exceptions that IsCritical lists propagate.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using Dalledor.Diagnostics.Logs;
using Dalledor.Verify;

namespace Dalledor.Video
{
    internal sealed class WicImageTimestampExtractor : IImageTimestampExtractor
    {
        private static readonly ILog Log = LogManager.GetLog<WicImageTimestampExtractor>();

        public bool TryGetImageTimestamp(Stream imageStream, out DateTimeOffset timestamp)
        {
            Argument.IsNotNull(imageStream, nameof(imageStream));

            try
            {
                var frame = BitmapFrame.Create(imageStream);
                var meta = (BitmapMetadata) frame.Metadata;
                if (meta == null)
                {
                    // Thrown only to reach the catch below, so a missing metadata block is logged
                    // and the method returns false.
                    throw new FileFormatException("Изображение не содержит метаданных.");
                }

                // /app1/ifd/exif/subifd => Exif SubIFD
                // EsrDateTime = 36868 // {ushort=36868} Format: YYYY:MM:DD HH:MM:SS with time shown in 24-hour format, and the date and time separated by one blank character (0x2000). 
                // EsrSubSecTime = 37520 // {ushort=37520}

                // /app1/ifd/exif => IFD
                // DateTime = 306 // {ushort=306} The date and time of image creation.

                string dateTimeString = (string) meta.GetQuery("/app1/ifd/{ushort=306}");
                if (String.IsNullOrEmpty(dateTimeString))
                {
                    // Same route: a missing or empty date tag is logged and ends in a false
                    // return.
                    throw new FileFormatException(String.Format(
                        CultureInfo.InvariantCulture, "EXIF не содержит '{0}'.", "/app1/ifd/{ushort=306}"));
                }

                // AssumeLocal applies the machine's time-zone offset, so 2020:05:01 12:30:45
                // becomes that local time; a string in any other format falls through to the false
                // return without a log entry.
                if (DateTimeOffset.TryParseExact(
                    dateTimeString,
                    "yyyy:MM:dd HH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeLocal,
                    out DateTimeOffset timestampValue))
                {
                    string subsecString = (string) meta.GetQuery("/app1/ifd/exif/{ushort=37520}");
                    if (!String.IsNullOrEmpty(subsecString))
                    {
                        if (Int32.TryParse(subsecString, NumberStyles.Integer, CultureInfo.InvariantCulture,
                            out int subsec))
                        {
                            // The sub-second value is added as whole milliseconds, so 250 adds 250
                            // ms; a missing or unparsable value leaves the time unchanged.
                            timestampValue = timestampValue.AddTicks(TimeSpan.TicksPerMillisecond * subsec);
                        }
                    }

                    timestamp = timestampValue;
                    return true;
                }
            }
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Warn("Extract timestamp fail.", ex);
            }

            // Every failure path ends here with the default timestamp.
            timestamp = default;
            return false;
        }
    }
}
