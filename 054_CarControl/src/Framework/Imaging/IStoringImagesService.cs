/*
 * Saves registration log images to a directory with progress and cancellation. The Filter,
 * Ordering and ResultsCount settings describe which records to use; StepRecordsCount is read-only.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;

namespace CarControl.Framework.Imaging
{
    public interface IStoringImagesService
    {
        int StepRecordsCount { get; }

        VehicleRegistrationLogFilter Filter { get; set; }

        Order<VehicleRegistrationLogEntryField> Ordering { get; set; }

        int ResultsCount { get; set; }

        Task SaveImagesAsync(string directory, int saveEvery, IProgress<int> progress, CancellationToken token);
    }
}
