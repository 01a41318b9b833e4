/*
 * Writes statistic entries as text, one line per entry whose plate has at least one symbol; Save
 * and SaveAsync produce the same bytes and differ only in awaiting each line. A line starts with
 * the plate section: the symbol values joined together, the plate estimate to four decimals and
 * eight corner coordinates X0..Y3, closed by ":: ". Each symbol then follows in order with its own
 * value, estimate and corners, each closed by ":: ".
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Dalledor;
using CarControl.DataStorage;

namespace CarControl.Statistic
{
    public sealed class StatisticSaveService : IStatisticSaveService
    {
        public void Save(IReadOnlyList<StatisticEntry> statistic, Stream stream)
        {
            Verify.Argument.IsNotNull(statistic, nameof(statistic));
            Verify.Argument.IsNotNull(stream, nameof(stream));

            // Disposing the writer leaves the caller's stream open.
            using (StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false, true), 1024, true))
            {
                // The writer uses UTF-8 with no byte order mark and throwOnInvalidBytes set, so
                // unencodable text such as a lone surrogate throws instead of being replaced. An
                // empty list therefore leaves the stream untouched.
                foreach (StatisticEntry statisticEntry in statistic)
                {
                    // Entries with an empty symbol list are skipped completely, so the output can
                    // have fewer lines than the list has entries.
                    if (statisticEntry.PlateMetadata.Symbols.Count > 0)
                    {
                        var plateText = "Plate:";
                        var symbolsText = "";

                        foreach (var symbol in statisticEntry.PlateMetadata.Symbols)
                        {

                            // Builds the joined plate text one symbol at a time, e.g. symbols A,
                            // 1, B give "Plate:A1B".
                            plateText += symbol.Value;

                            symbolsText += "Smb:" + symbol.Value + "; ";

                            // {0:0.0000} always prints four decimals, e.g. 0.95 gives 0.9500;
                            // string.Format uses the current culture, so the decimal separator can
                            // be a comma.
                            symbolsText += string.Format("P:{0:0.0000}; ", symbol.Estimate);
                            symbolsText += string.Format("X0:{0}; ", symbol.X0);
                            symbolsText += string.Format("Y0:{0}; ", symbol.Y0);
                            symbolsText += string.Format("X1:{0}; ", symbol.X1);
                            symbolsText += string.Format("Y1:{0}; ", symbol.Y1);
                            symbolsText += string.Format("X2:{0}; ", symbol.X2);
                            symbolsText += string.Format("Y2:{0}; ", symbol.Y2);
                            symbolsText += string.Format("X3:{0}; ", symbol.X3);
                            symbolsText += string.Format("Y3:{0}; ", symbol.Y3);
                            symbolsText += ":: ";
                        }

                        // Closes the joined text before the plate's own estimate and corners.
                        plateText += "; ";

                        plateText += string.Format("P:{0:0.0000}; ", statisticEntry.PlateMetadata.Estimate);
                        plateText += string.Format("X0:{0}; ", statisticEntry.PlateMetadata.X0);
                        plateText += string.Format("Y0:{0}; ", statisticEntry.PlateMetadata.Y0);
                        plateText += string.Format("X1:{0}; ", statisticEntry.PlateMetadata.X1);
                        plateText += string.Format("Y1:{0}; ", statisticEntry.PlateMetadata.Y1);
                        plateText += string.Format("X2:{0}; ", statisticEntry.PlateMetadata.X2);
                        plateText += string.Format("Y2:{0}; ", statisticEntry.PlateMetadata.Y2);
                        plateText += string.Format("X3:{0}; ", statisticEntry.PlateMetadata.X3);
                        plateText += string.Format("Y3:{0}; ", statisticEntry.PlateMetadata.Y3);
                        plateText += ":: ";

                        // Plate section first, then all symbol sections, e.g. "Plate:A1; P:0.9500;
                        // X0:..; ... Y3:..; :: Smb:A; P:0.9800; ... :: Smb:1; ...".
                        sw.WriteLine(plateText + symbolsText);
                    }
                }
            }
        }

        public async Task SaveAsync(IReadOnlyList<StatisticEntry> statistic, Stream stream)
        {
            Verify.Argument.IsNotNull(statistic, nameof(statistic));
            Verify.Argument.IsNotNull(stream, nameof(stream));

            // Same writer settings as Save, leaving the caller's stream open; the final flush
            // happens when the writer is disposed at the end of this block.
            using (StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false, true), 1024, true))
            {
                foreach (StatisticEntry statisticEntry in statistic)
                {
                    if (statisticEntry.PlateMetadata.Symbols.Count > 0)
                    {
                        var plateText = "Plate:";
                        var symbolsText = "";

                        foreach (var symbol in statisticEntry.PlateMetadata.Symbols)
                        {

                            plateText += symbol.Value;

                            symbolsText += "Smb:" + symbol.Value + "; ";

                            symbolsText += string.Format("P:{0:0.0000}; ", symbol.Estimate);
                            symbolsText += string.Format("X0:{0}; ", symbol.X0);
                            symbolsText += string.Format("Y0:{0}; ", symbol.Y0);
                            symbolsText += string.Format("X1:{0}; ", symbol.X1);
                            symbolsText += string.Format("Y1:{0}; ", symbol.Y1);
                            symbolsText += string.Format("X2:{0}; ", symbol.X2);
                            symbolsText += string.Format("Y2:{0}; ", symbol.Y2);
                            symbolsText += string.Format("X3:{0}; ", symbol.X3);
                            symbolsText += string.Format("Y3:{0}; ", symbol.Y3);
                            symbolsText += ":: ";
                        }

                        plateText += "; ";
                        
                        plateText += string.Format("P:{0:0.0000}; ", statisticEntry.PlateMetadata.Estimate);
                        plateText += string.Format("X0:{0}; ", statisticEntry.PlateMetadata.X0);
                        plateText += string.Format("Y0:{0}; ", statisticEntry.PlateMetadata.Y0);
                        plateText += string.Format("X1:{0}; ", statisticEntry.PlateMetadata.X1);
                        plateText += string.Format("Y1:{0}; ", statisticEntry.PlateMetadata.Y1);
                        plateText += string.Format("X2:{0}; ", statisticEntry.PlateMetadata.X2);
                        plateText += string.Format("Y2:{0}; ", statisticEntry.PlateMetadata.Y2);
                        plateText += string.Format("X3:{0}; ", statisticEntry.PlateMetadata.X3);
                        plateText += string.Format("Y3:{0}; ", statisticEntry.PlateMetadata.Y3);
                        plateText += ":: ";

                        // Each line is awaited before the next entry is formatted, so lines reach
                        // the writer in list order.
                        await sw.WriteLineAsync(plateText + symbolsText).ConfigureAwait(false);

                    }
                }
            }
        }
    }
}
