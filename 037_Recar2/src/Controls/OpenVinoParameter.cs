namespace Recar2.Controls
{
    /// <summary>
    /// Перечисление параметров OpenVINO.
    /// </summary>
    public enum OpenVinoParameter
    {
        ///<summary>
        ///<para>Если значение равно <c>YES</c>, то это параметр устройства.</para>
        ///<para>Флаг для запуска только одного асинхронного вызова на запрос на вывод.</para>
        ///</summary>
        EXCLUSIVE_ASYNC_REQUESTS = 0,

        ///<summary>
        ///<para>Если значение равно <c>YES</c>, то это параметр устройства.</para>
        ///<para>Флаг включения профилирования по узлам.</para>
        ///</summary>
        PERF_COUNT = 1,

        ///<summary>
        ///<para>Тип параметра представляет монотонно возрастающее целое число</para>
        ///<para>(дополнительная опция: измерение NUMA).</para>
        ///<para>Если значение равно <c>NUMA</c>, то это параметр устройства.</para>
        ///<para>Количество логических ядер CPU для вычислений (0 — выбор автоматически).</para>
        ///</summary>
        CPU_THREADS_NUM = 2,

        ///<summary>
        ///<para>Если значение равно <c>NUMA</c>, то это параметр устройства.</para>
        ///<para>Привязка потоков исполнения к физическим ядрам CPU.</para>
        ///</summary>
        CPU_BIND_THREAD = 3,

        ///<summary>
        ///<para>Тип параметра представляет монотонно возрастающее целое число</para>
        ///<para>(дополнительные опции: измерение NUMA, измерение AUTO).</para>
        ///<para>Если значение равно <c>CPU_THROUGHPUT_NUMA</c> или <c>CPU_THROUGHPUT_AUTO</c>,</para>
        ///<para>то это параметр устройства.</para>
        ///<para>Количество асинхронных потоков обработки на центральном процессоре.</para>
        ///</summary>
        CPU_THROUGHPUT_STREAMS = 4,

        ///<summary>
        ///<para>Если значение равно <c>YES</c>, то это параметр устройства.</para>
        ///<para>Флаг, включающий расчеты с точностью Bfloat16 во многих случаях.</para>
        ///</summary>
        ENFORCE_BF16 = 5,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Путь к файлу конфигурации устройства clDNN как альтернативный метод установки</para>
        ///<para>параметров заказа вручную (пример исходной модели находится в cldnn_global_custom_kernels).</para>
        ///</summary>
        CONFIG_FILE = 6,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Флаг дампов исходного кода OpenCL для сетевых слоёв</para>
        ///<para>(игнорируются, если библиотека была собрана без GT_DUMP_SOURCES_ENABLED).</para>
        ///</summary>
        DUMP_KERNELS = 7,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Режим настройки сетевых сверток согласно возможностям целевого устройства.</para>
        ///<para>Поддерживаются значения: <c>TUNING_*</c>.</para>
        ///</summary>
        TUNING_MODE = 8,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Путь к config-файлу c параметрами сетевых сверток, если выбран режим TUNING_USE_EXISTING.</para>
        ///</summary>
        TUNING_FILE = 9,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Приоритет клиента командной очереди для управления загрузкой вычислительного устройства.</para>
        ///<para>Поддерживаются значения <c>LOW</c>, <c>MEDIUM</c>, <c>HIGH</c>.</para>
        ///</summary>
        CLDNN_PLUGIN_PRIORITY = 10,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Загруженность вычислительного устройства (из-за регулировки длины очереди команд),</para>
        ///<para>если значение перечисления приоритета командной очереди равно <c>LOW</c>.</para>
        ///</summary>
        CLDNN_PLUGIN_THROTTLE = 11,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Каталог для дампов XML-графа clDNN и profiling_info.</para>
        ///</summary>
        CLDNN_GRAPH_DUMPS_DIR = 12,

        ///<summary>
        ///<para>Если значение равно <c>GPU</c>, то это параметр устройства.</para>
        ///<para>Каталог для дампов кода исходников OpenCL, если параметр перечисления DUMP_KERNELS</para>
        ///<para>установлен в <c>YES</c>.</para>
        ///</summary>
        CLDNN_SOURCES_DUMPS_DIR = 13,

        ///<summary>
        ///<para>Тип параметра представляет монотонно возрастающее целое число</para>
        ///<para>(дополнительная опция: измерение AUTO).</para>
        ///<para>Если значение равно <c>GPU_THROUGHPUT_AUTO</c>, то это параметр устройства.</para>
        ///<para>Количество асинхронных потоков обработки на графическом процессоре.</para>
        ///</summary>
        GPU_THROUGHPUT_STREAMS = 14,

        ///<summary>
        ///<para>Приоритеты устройств для MULTI-устройства.</para>
        ///</summary>
        MULTI_DEVICE_PRIORITIES = 15,

        ///<summary>
        ///<para>Если значение равно <c>GNA</c>, то это параметр устройства.</para>
        ///<para>Флаг компактного режима GNA-драйвера (для выделения меньшего количества страниц памяти для GNA-устройства).</para>
        ///</summary>
        GNA_COMPACT_MODE = 16,

        ///<summary>
        ///<para>Если значение равно <c>GNA</c>, то это параметр устройства.</para>
        ///<para>Коэффициент масштабирования (квантования) для операций в целочисленной арифметике.</para>
        ///</summary>
        GNA_SCALE_FACTOR = 17,

        ///<summary>
        ///<para>Если значение равно <c>GNA</c>, то это параметр устройства.</para>
        ///<para>Режим выполнения (эмуляция SW на CPU или обработка на HW (или если он отсутствует, то SW_EXACT). Поддерживаются значения: (<c>GNA_AUTO</c>, <c>GNA_HW</c>, <c>GNA_SW_EXACT</c>, <c>GNA_SW_FP32</c>).</para>
        ///</summary>
        GNA_DEVICE_MODE = 18,

        ///<summary>
        ///<para>Если значение равно <c>GNA</c>, то это параметр устройства.</para>
        ///<para>Файл прошивки GNA.</para>
        ///</summary>
        GNA_FIRMWARE_MODEL_IMAGE = 19,

        ///<summary>
        ///<para>Если значение равно <c>GNA</c>, то это параметр устройства.</para>
        ///<para>Битность данных в параметрах модели.</para>
        ///</summary>
        GNA_PRECISION = 20,

        ///<summary>
        ///<para>Если значение равно <c>YES</c>, то это параметр устройства.</para>
        ///</summary>
        NA_LIB_N_THREADS = 21,
    }
}
