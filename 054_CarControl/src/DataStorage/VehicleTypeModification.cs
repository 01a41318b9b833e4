/*
 * Holds requested changes to a vehicle type, each null until set.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleTypeModification
    {
        private string _newName;

        [CanBeNull]
        public string NewName
        {
            get => _newName;
            // A non-null name must pass the same 0 to 100 length check as VehicleTypeData; null
            // skips the check and clears the change.
            set
            {
                if (value != null)
                {
                    Verify.Argument.IsInRange(0, value.Length, 100, nameof(value)); // Строка должна содержать от 0 до 100 символов.
                }

                if (_newName != value) 
                {
                    _newName = value;
                }
            }
        }

        [CanBeNull]
        public string NewDescription { get; set; } = null;

        [CanBeNull]
        public string NewComment { get; set; } = null;

        [CanBeNull]
        public double? NewSpaceRatio { get; set; } = null;

        [CanBeNull]
        public bool? NewIsDefault { get; set; } = null;
    }
}
