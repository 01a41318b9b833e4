/*
 * Writes statistic entries to a caller-owned Stream, either synchronously or asynchronously.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CarControl.DataStorage;

namespace CarControl.Statistic
{
    public interface IStatisticSaveService
    {
        void Save(IReadOnlyList<StatisticEntry> statistic, Stream stream);
        Task SaveAsync(IReadOnlyList<StatisticEntry> statistic, Stream stream);
    }
}
