/*
 * Collects the result of a plate import: a list of distinct plate strings, whose size is the
 * imported count, plus counters for empty, too-long and duplicate plates that the caller sets
 * itself. Percent stays at zero because it is read-only and only the constructor assigns it.
 */
using System.Collections.Generic;
using CarControl.Framework.VehicleDatabases;
using Dalledor;

namespace CarControl.Core.VehicleDatabases
{
    internal sealed class ImportData : IImportData, IProgressReport
    {
        public ImportData()
        {
            EmptyPlatesCount     = DefaultEmptyPlatesCount;
            LongPlatesCount      = DefaultLongPlatesCount;
            DuplicatePlatesCount = DefaultDuplicatePlatesCount;

            Percent = DefaultPercent;

            _uniquePlates = new List<string>();
        }

        public int ImportedPlatesCount
        {
            get { return _uniquePlates.Count; }
        }

        public int EmptyPlatesCount { get; set; }

        public int LongPlatesCount { get; set; }

        public int DuplicatePlatesCount { get; set; }

        public string Message { get; set; }

        public double Percent { get; }

        public void AddUniqueRecord(string plate)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(plate, "plate");

            // Duplicates are skipped silently and DuplicatePlatesCount is not touched here;
            // matching uses List.Contains, so it is case-sensitive and scans every stored plate.
            if (!ContainsPlate(plate))
            {
                _uniquePlates.Add(plate);
            }
        }

        public bool ContainsPlate(string plate)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(plate, "plate");

            return _uniquePlates.Contains(plate);
        }

        private const int DefaultEmptyPlatesCount     = 0;
        private const int DefaultLongPlatesCount      = 0;
        private const int DefaultDuplicatePlatesCount = 0;

        private const int DefaultPercent = 0;

        private readonly List<string> _uniquePlates;
    }
}
