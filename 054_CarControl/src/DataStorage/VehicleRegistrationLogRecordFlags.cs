using System;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Flags on a registration record; several can be set together, for example 1 | 2 = 3 when
    /// driver access was denied and the vehicle was not let through.
    /// </summary>
    [Flags]
    [LocalizationScope("Automarshal.Framework.VehicleRegistrationLogRecordFlags")]
    public enum VehicleRegistrationLogRecordFlags
    {
        [StringId("None")]
        None = 0,

        /// <summary>
        /// Признак, опеделяющий, что водителю запрещён проезд
        /// </summary>
        [StringId("DriverAccessDenied")]
        DriverAccessDenied = 1,

        /// <summary>
        /// Признак, опеделяющий, что водителю запрещён проезд и это не было проигнорировано
        /// </summary>
        [StringId("NotPassedDriverAccessDenied")]
        NotPassedDriverAccessDenied = 2,

        /// <summary>
        /// Признак, опеделяющий, что нет мест на парковке
        /// </summary>
        [StringId("ParkingDenied")]
        ParkingDenied = 4,

        /// <summary>
        /// Признак, опеделяющий, что нет мест на парковке и это не было проигнорировано
        /// </summary>
        [StringId("NotPassedParkingDenied")]
        NotPassedParkingDenied = 8,
        
        /// <summary>
        /// Признак того, что данная запись была создана вручную (оператором)
        /// </summary>
        [StringId("ManualRecognition")]
        ManualRecognition = 16,

        /// <summary>
        /// Set on records created by a trigger rather than by recognition.
        /// </summary>
        [StringId("GeneratedByTrigger")]
        GeneratedByTrigger = 32, //Запись сгенерирована триггером.

        /// <summary>
        /// Set when the plate text of the record was changed.
        /// </summary>
        [StringId("PlateWasEdited")]
        PlateWasEdited = 64,
        
        /// <summary>
        /// Признак того, что в запись была внесены правки, не касающиеся самого номера
        /// </summary>
        [StringId("OtherIsEdited")]
        OtherIsEdited = 128
    }
}
