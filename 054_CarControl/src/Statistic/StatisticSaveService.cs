using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Dalledor;
using CarControl.DataStorage;

namespace CarControl.Statistic
{
    /// <summary>
    /// Writes one text line per entry that has recognised symbols; entries with no symbols produce
    /// no output.
    /// </summary>
    public sealed class StatisticSaveService : IStatisticSaveService
    {
        public void Save(IReadOnlyList<StatisticEntry> statistic, Stream stream)
        {
            Verify.Argument.IsNotNull(statistic, nameof(statistic));
            Verify.Argument.IsNotNull(stream, nameof(stream));

            // Disposing the writer leaves the caller's stream open.
            using (StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false, true), 1024, true))
            {
                foreach (StatisticEntry statisticEntry in statistic)
                {
                    if (statisticEntry.PlateMetadata.Symbols.Count > 0)
                    {
                        // The first part holds the whole plate text followed by plate-level
                        // estimate and corner coordinates.
                        var inputText1 = "Plate:";
                        // The second part holds one block per symbol, each ending with "::".
                        var inputText2 = "";

                        foreach (var symbol in statisticEntry.PlateMetadata.Symbols)
                        {

                            // Appending each symbol value builds the plate text, for example
                            // "Plate:AB12".
                            inputText1 += symbol.Value;

                            inputText2 += "Smb:" + symbol.Value + "; ";

                            // Estimate is printed with four decimals, for example 0.93 becomes
                            // 0.9300; the decimal separator follows the current culture.
                            inputText2 += string.Format("P:{0:0.0000}; ", symbol.Estimate);
                            inputText2 += string.Format("X0:{0}; ", symbol.X0);
                            inputText2 += string.Format("Y0:{0}; ", symbol.Y0);
                            inputText2 += string.Format("X1:{0}; ", symbol.X1);
                            inputText2 += string.Format("Y1:{0}; ", symbol.Y1);
                            inputText2 += string.Format("X2:{0}; ", symbol.X2);
                            inputText2 += string.Format("Y2:{0}; ", symbol.Y2);
                            inputText2 += string.Format("X3:{0}; ", symbol.X3);
                            inputText2 += string.Format("Y3:{0}; ", symbol.Y3);
                            inputText2 += ":: ";
                        }

                        // Appended after the loop so the separator follows the complete plate
                        // text.
                        inputText1 += "; ";

                        inputText1 += string.Format("P:{0:0.0000}; ", statisticEntry.PlateMetadata.Estimate);
                        inputText1 += string.Format("X0:{0}; ", statisticEntry.PlateMetadata.X0);
                        inputText1 += string.Format("Y0:{0}; ", statisticEntry.PlateMetadata.Y0);
                        inputText1 += string.Format("X1:{0}; ", statisticEntry.PlateMetadata.X1);
                        inputText1 += string.Format("Y1:{0}; ", statisticEntry.PlateMetadata.Y1);
                        inputText1 += string.Format("X2:{0}; ", statisticEntry.PlateMetadata.X2);
                        inputText1 += string.Format("Y2:{0}; ", statisticEntry.PlateMetadata.Y2);
                        inputText1 += string.Format("X3:{0}; ", statisticEntry.PlateMetadata.X3);
                        inputText1 += string.Format("Y3:{0}; ", statisticEntry.PlateMetadata.Y3);
                        inputText1 += ":: ";

                        // Final line: plate text, plate estimate and corners, then every symbol
                        // block in recognition order.
                        var inputText = inputText1 + inputText2;

                        sw.WriteLine(inputText);
                    }
                }
            }
        }

        /// <summary>
        /// Produces exactly the same text as Save, but awaits each line write.
        /// </summary>
        public async Task SaveAsync(IReadOnlyList<StatisticEntry> statistic, Stream stream)
        {
            Verify.Argument.IsNotNull(statistic, nameof(statistic));
            Verify.Argument.IsNotNull(stream, nameof(stream));

            using (StreamWriter sw = new StreamWriter(stream, new UTF8Encoding(false, true), 1024, true))
            {
                foreach (StatisticEntry statisticEntry in statistic)
                {
                    if (statisticEntry.PlateMetadata.Symbols.Count > 0)
                    {
                        var inputText1 = "Plate:";
                        var inputText2 = "";

                        foreach (var symbol in statisticEntry.PlateMetadata.Symbols)
                        {

                            inputText1 += symbol.Value;

                            inputText2 += "Smb:" + symbol.Value + "; ";

                            inputText2 += string.Format("P:{0:0.0000}; ", symbol.Estimate);
                            inputText2 += string.Format("X0:{0}; ", symbol.X0);
                            inputText2 += string.Format("Y0:{0}; ", symbol.Y0);
                            inputText2 += string.Format("X1:{0}; ", symbol.X1);
                            inputText2 += string.Format("Y1:{0}; ", symbol.Y1);
                            inputText2 += string.Format("X2:{0}; ", symbol.X2);
                            inputText2 += string.Format("Y2:{0}; ", symbol.Y2);
                            inputText2 += string.Format("X3:{0}; ", symbol.X3);
                            inputText2 += string.Format("Y3:{0}; ", symbol.Y3);
                            inputText2 += ":: ";
                        }

                        inputText1 += "; ";
                        
                        inputText1 += string.Format("P:{0:0.0000}; ", statisticEntry.PlateMetadata.Estimate);
                        inputText1 += string.Format("X0:{0}; ", statisticEntry.PlateMetadata.X0);
                        inputText1 += string.Format("Y0:{0}; ", statisticEntry.PlateMetadata.Y0);
                        inputText1 += string.Format("X1:{0}; ", statisticEntry.PlateMetadata.X1);
                        inputText1 += string.Format("Y1:{0}; ", statisticEntry.PlateMetadata.Y1);
                        inputText1 += string.Format("X2:{0}; ", statisticEntry.PlateMetadata.X2);
                        inputText1 += string.Format("Y2:{0}; ", statisticEntry.PlateMetadata.Y2);
                        inputText1 += string.Format("X3:{0}; ", statisticEntry.PlateMetadata.X3);
                        inputText1 += string.Format("Y3:{0}; ", statisticEntry.PlateMetadata.Y3);
                        inputText1 += ":: ";

                        var inputText = inputText1 + inputText2;

                        await sw.WriteLineAsync(inputText).ConfigureAwait(false);

                    }
                }
            }
        }
    }
}
