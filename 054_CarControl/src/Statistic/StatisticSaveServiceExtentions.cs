/*
 * Writes statistics straight to a file through an IStatisticSaveService, creating the file or
 * truncating an existing one. Failures other than those IsCritical lists are logged and swallowed,
 * so the caller gets no signal that the file is missing or incomplete.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using CarControl.DataStorage;
using Dalledor.AppServices;

namespace CarControl.Statistic
{
    public static class StatisticSaveServiceExtentions
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(StatisticSaveServiceExtentions));

        public static void SaveToFile(this IStatisticSaveService statisticSaveService,
                                      IReadOnlyList<StatisticEntry> statistic, string fileName)
        {
            // Argument checks sit outside the try, so invalid arguments still reach the caller
            // instead of being logged.
            Verify.Argument.IsNotNull(statisticSaveService, nameof(statisticSaveService));
            Verify.Argument.IsNotNull(statistic, nameof(statistic));
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            try
            {
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    statisticSaveService.Save(statistic, fileStream);
                }
            }
            catch (System.Exception exc) when (!exc.IsCritical())
            {
                // Critical exceptions skip this block through the filter and propagate unchanged.
                Log.Error("SaveToFile() failed.", exc);
            }
        }

        public static async Task SaveToFileAsync(this IStatisticSaveService statisticSaveService,
                                      IReadOnlyList<StatisticEntry> statistic, string fileName)
        {
            Verify.Argument.IsNotNull(statisticSaveService, nameof(statisticSaveService));
            Verify.Argument.IsNotNull(statistic, nameof(statistic));
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            try
            {
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    // The file stream stays open until SaveAsync completes, since the await sits
                    // inside the using block.
                    await statisticSaveService.SaveAsync(statistic, fileStream).ConfigureAwait(false);
                }
            }
            catch (System.Exception exc) when (!exc.IsCritical())
            {
                Log.Error("SaveToFileAsync() failed.", exc);
            }
        }

    }
}
