using Dalledor.Localization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Each StringId is a key in the converter's localization scope and must match a resource
    /// entry.
    /// </summary>
    [LocalizationScope("Automarshal.Framework.RecognitionStatusConverter")]
    public enum RecognitionStatus
    {
        [StringId("Recognized")]
        Recognized,
        [StringId("NotRecognized")]
        NotRecognized,
        [StringId("Manual")]
        Manual         // Распознано вручную (оператор сам, без помощи анализа потока, создал или отредактировал данный автомобиль)
    }
}
