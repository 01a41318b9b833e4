namespace Recar2.Controls
{
    /// <summary>
    /// Перечисление значений параметров OpenVINO.
    /// </summary>
    public enum OpenVinoValue
    {
        ///<summary>Параметр отключен.</summary>
        NO = 0,

        ///<summary>Параметр включен.</summary>
        YES = 1,

        ///<summary>Режим привязки процессоров при достаточном количестве ядер на устройстве.</summary>
        NUMA = 2,

        ///<summary>Режим автоматической привязки процессоров.</summary>
        CPU_THROUGHPUT_NUMA = 3,

        ///<summary>Режим автоматическогo определения количества потоков исполнения для центрального процессора.</summary>
        CPU_THROUGHPUT_AUTO = 4,

        ///<summary>Параметры сетевых сверток не сохряняются в файл.</summary>
        TUNING_DISABLED = 5,

        ///<summary>Создание файла с параметрами сетевых сверток.</summary>
        TUNING_CREATE = 6,

        ///<summary>Настройка сетевых сверток имеющимися параметрами.</summary>
        TUNING_USE_EXISTING = 7,

        ///<summary>Режим автоматического определения количества потоков исполнения для видеоадаптера.</summary>
        GPU_THROUGHPUT_AUTO = 8,

        ///<summary>Режим автоматической настройки GNA.</summary>
        GNA_AUTO = 9,

        ///<summary>Режим аппаратного ускорения GNA.</summary>
        GNA_HW = 10,

        ///<summary>Режим вычисления GNA на центральном процессоре.</summary>
        GNA_SW = 11,

        ///<summary>Режим вычисления GNA на центральном процессоре с имитацией вычислений на ограниченном в битах значений.</summary>
        GNA_SW_EXACT = 12,

        ///<summary>Режим вычисления GNA на центральном процессоре.</summary>
        GNA_SW_FP32 = 13,
    }
}
